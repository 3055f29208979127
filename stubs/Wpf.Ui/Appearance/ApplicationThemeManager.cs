// Stand-in for WPF-UI: applies a theme as the main window's background and text colours. The
// backdrop is not drawn.
using System.Windows;
using System.Windows.Media;
using Wpf.Ui.Controls;

namespace Wpf.Ui.Appearance
{
    public static class ApplicationThemeManager
    {
        public static void Apply(ApplicationTheme applicationTheme, WindowBackdropType backgroundEffect = WindowBackdropType.Mica, bool updateAccent = true)
        {
            var window = Application.Current?.MainWindow;
            if (window == null) return;
            var dark = applicationTheme == ApplicationTheme.Dark;
            window.Background = dark ? new SolidColorBrush(Color.FromRgb(32, 32, 32)) : Brushes.White;
            window.Foreground = dark ? Brushes.White : Brushes.Black;
        }
    }
}
