// Stand-in for WPF-UI: a plain WPF TextBlock.
namespace Wpf.Ui.Controls
{
    public class TextBlock : System.Windows.Controls.TextBlock
    {
    }
}
