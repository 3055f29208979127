// Stand-in for WPF-UI: shows each symbol the app uses as a Unicode character.
namespace Wpf.Ui.Controls
{
    public enum SymbolRegular
    {
        Attach24,
        Send24,
    }

    public class SymbolIcon : System.Windows.Controls.TextBlock
    {
        private SymbolRegular _symbol;

        public SymbolRegular Symbol
        {
            get => _symbol;
            set
            {
                _symbol = value;
                Text = value == SymbolRegular.Attach24 ? "\U0001F4CE" : "\u27A4";
            }
        }
    }
}
