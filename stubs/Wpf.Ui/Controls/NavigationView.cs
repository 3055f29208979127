// Stand-in for WPF-UI: a menu of NavigationViewItems beside a frame that shows the chosen page.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Wpf.Ui.Controls
{
    public class NavigationView : DockPanel
    {
        private readonly StackPanel _menu = new StackPanel() { Width = 200 };
        private readonly Frame _frame = new Frame() { NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden };

        public ObservableCollection<object> MenuItems { get; } = new ObservableCollection<object>();

        public NavigationView()
        {
            SetDock(_menu, Dock.Left);
            Children.Add(_menu);
            Children.Add(_frame);
            MenuItems.CollectionChanged += (_, e) =>
            {
                foreach (var item in e.NewItems ?? Array.Empty<object>())
                {
                    if (item is NavigationViewItem navigationItem) navigationItem.NavigationView = this;
                    if (item is System.Windows.UIElement element) _menu.Children.Add(element);
                }
            };
        }

        /// <summary>
        /// Shows a new instance of the page type.
        /// </summary>
        public bool Navigate(Type pageType, object? dataContext = null)
        {
            // Unlike WPF-UI, which marks the item for the page as active, this stub leaves every
            // item's IsActive as it was.
            var page = Activator.CreateInstance(pageType);
            if (page is System.Windows.FrameworkElement element && dataContext != null) element.DataContext = dataContext;
            return _frame.Navigate(page);
        }
    }
}
