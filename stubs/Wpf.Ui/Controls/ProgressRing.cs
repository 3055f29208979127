// Stand-in for WPF-UI: a WPF ProgressBar, which has IsIndeterminate of its own.
namespace Wpf.Ui.Controls
{
    public class ProgressRing : System.Windows.Controls.ProgressBar
    {
        public ProgressRing()
        {
            Height = 4;
        }
    }
}
