// Stand-in for WPF-UI: the themes the app names.
namespace Wpf.Ui.Appearance
{
    public enum ApplicationTheme
    {
        Light,
        Dark,
    }
}
