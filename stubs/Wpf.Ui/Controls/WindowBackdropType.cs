// Stand-in for WPF-UI: the window backdrop kinds the app names.
namespace Wpf.Ui.Controls
{
    public enum WindowBackdropType
    {
        None,
        Mica,
    }
}
