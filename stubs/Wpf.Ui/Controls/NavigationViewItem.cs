// Stand-in for WPF-UI: a menu button that opens its page in its NavigationView.
using System.Windows;

namespace Wpf.Ui.Controls
{
    public class NavigationViewItem : System.Windows.Controls.Button
    {
        private bool _isActive;

        public Type? TargetPageType { get; set; }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                // Here IsActive only makes the text bold, not WPF-UI's active look.
                FontWeight = value ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        internal NavigationView? NavigationView { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            if (TargetPageType != null) NavigationView?.Navigate(TargetPageType);
        }
    }
}
