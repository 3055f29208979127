/*
 * Runs the final activation page's timed sequence: each Loaded starts a background thread that
 * fills a progress bar in three two-second phases, reveals info panels between them, then counts
 * down ten seconds and navigates to the chat page. The worker touches controls only through the
 * dispatcher. Two pieces of state coordinate it. _thread marks the current worker so that an older
 * one exits. _flag_IsUnload, set by Unloaded or the OK button, stops the countdown and the
 * automatic navigation.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EVRINO.PlayHelper.Helpers;

namespace EVRINO.PlayHelper.Pages
{
    /// <summary>
    /// Interaction logic for Page_ActivateStep4.xaml
    /// </summary>
    public partial class Page_ActivateStep4 : Page
    {
        /// <summary>
        /// Set by Unloaded and by the OK button, and cleared on each Loaded. The worker reads it
        /// only during the countdown and just before navigating, so a page that has been left does
        /// not jump to chat.
        /// </summary>
        private bool _flag_IsUnload = false;

        /// <summary>
        /// The worker thread of the latest load; an older one stops at its next check.
        /// </summary>
        private Thread? _thread;

        public Page_ActivateStep4()
        {
            InitializeComponent();

            this.Loaded += (_, _) =>
            {
                Helper_RootNavigation.Unselect_SecondItem();
                Helper_RootNavigation.Select_FirstItem();

                // Reset on every Loaded because the page can be loaded again after Unloaded set
                // the flag. Each load starts its own worker thread and retires the previous one.
                _flag_IsUnload = false;

                // Assigned before Start, so the new thread already counts as current at its first
                // check.
                _thread = new Thread(Run_Progress);
                _thread.Start();
            };
            this.Unloaded += Page_ActivateStep4_Unloaded;
        }

        private void Page_ActivateStep4_Unloaded(object sender, RoutedEventArgs e)
        {
            this._flag_IsUnload = true;
        }

        private void BreadcrumbBarItem_PreviewMouseLeftButtonDown_Main(object sender, MouseButtonEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Main));
        }

        private void BreadcrumbBarItem_PreviewMouseLeftButtonDown_Step2(object sender, MouseButtonEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep2));
        }

        private void BreadcrumbBarItem_PreviewMouseLeftButtonDown_Step3(object sender, MouseButtonEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep3));
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            // Setting the flag before navigating stops a running countdown, so it does not
            // navigate to chat a second time.
            _flag_IsUnload = true;
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Chat));
        }

        private void Run_Progress()
        {
            // Worker code cannot touch WPF controls directly. Invoke runs the lambda on the UI
            // thread and waits for it to finish. The bar starts at 10.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                this.progressBar_Main.Value = 10;
            });

            // Each phase is 40 steps of 50 ms, about two seconds, and adds 40 × 0.5 = 20. The bar
            // therefore reaches 30, then 50, then 70.
            for (int i = 0; i < 40; i++)
            {
                Thread.Sleep(50);
                // Only the thread-identity check applies during the progress phases. The unload
                // flag is not consulted until the countdown.
                if (this._thread != Thread.CurrentThread) return;

                Application.Current?.Dispatcher.Invoke(() =>
                {
                    this.progressBar_Main.Value += .5;
                });
            }

            Application.Current?.Dispatcher.Invoke(() =>
            {
                this.textBlock_Info1.Visibility = Visibility.Collapsed;
                this.stackPanel_Info1.Visibility = Visibility.Visible;
                this.textBlock_Info2.Visibility = Visibility.Visible;
            });

            for (int i = 0; i < 40; i++)
            {
                Thread.Sleep(50);
                if (this._thread != Thread.CurrentThread) return;

                Application.Current?.Dispatcher.Invoke(() =>
                {
                    this.progressBar_Main.Value += .5;
                });
            }

            Application.Current?.Dispatcher.Invoke(() =>
            {
                this.textBlock_Info2.Visibility = Visibility.Collapsed;
                this.stackPanel_Info2.Visibility = Visibility.Visible;
                this.textBlock_Info3.Visibility = Visibility.Visible;
            });

            for (int i = 0; i < 40; i++)
            {
                Thread.Sleep(50);
                if (this._thread != Thread.CurrentThread) return;

                Application.Current?.Dispatcher.Invoke(() =>
                {
                    this.progressBar_Main.Value += .5;
                });
            }

            Application.Current?.Dispatcher.Invoke(() =>
            {
                this.textBlock_Info3.Visibility = Visibility.Collapsed;
                this.stackPanel_Info3.Visibility = Visibility.Visible;

                this.textBlock_Title_1.Visibility = Visibility.Collapsed;
                this.textBlock_Title_2.Visibility = Visibility.Visible;

                this.textBlock_Title_3.Visibility = Visibility.Collapsed;
                this.textBlock_Title_4.Visibility = Visibility.Visible;
                this.textBlock_Title_5.Visibility = Visibility.Visible;

                // Jumps from 70 to 90 once all three phases are done.
                this.progressBar_Main.Value = 90;

                this.stackPanel_Chat.Visibility = Visibility.Visible;
            });

            // The first update appears after one second and shows 10. The last shows 1, and
            // navigation follows after the tenth second.
            for (int i = 10; i > 0; i--)
            {
                Thread.Sleep(1000);

                // Checked after each sleep and again before navigating, so leaving the page during
                // the countdown, or loading it again, cancels this thread's jump to chat.
                if (this._flag_IsUnload || this._thread != Thread.CurrentThread) return;

                Application.Current?.Dispatcher.Invoke(() =>
                {
                    // The lambda captures i, but Invoke is synchronous, so it reads the current
                    // loop value.
                    this.textBlock_Chat.Text = $"Автоматический переход в чат через {i} сек.";
                });
            }

            if (this._flag_IsUnload || this._thread != Thread.CurrentThread) return;

            // Navigation also has to run on the UI thread.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Chat));
            });
        }
    }
}
