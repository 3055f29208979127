/*
 * The second activation step shows the key type chosen earlier and records the user's choice in
 * VarsWin.Flag_IsTurkishAccount before opening Page_ActivateStep3. The breadcrumb goes back to
 * Page_Main without changing the flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EVRINO.PlayHelper.Helpers;

namespace EVRINO.PlayHelper.Pages
{
    /// <summary>
    /// Логика взаимодействия для Page_ActivateStep2.xaml
    /// </summary>
    public partial class Page_ActivateStep2 : Page
    {
        /// <summary>
        /// The user picks a plain key or a Turkish account for the chosen key type.
        /// </summary>
        public Page_ActivateStep2()
        {
            InitializeComponent();

            Loaded += (_, _) =>
            {
                // This runs on every Loaded, so coming back to the page moves the menu selection
                // to the first item again.
                Helper_RootNavigation.Unselect_SecondItem();
                Helper_RootNavigation.Select_FirstItem();

                // Shows empty text when no key type was chosen before coming here.
                textBlock_KeyType.Text = VarsWin.Selected_KeyType?.Name ?? "";
            };
        }

        private void BreadcrumbBarItem_PreviewMouseLeftButtonDown_Main(object sender, MouseButtonEventArgs e)
        {
            // Главное меню
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Main), null);
        }

        private void Button_Key_Click(object sender, RoutedEventArgs e)
        {
            // Set before Navigate, so the value is already in place when Page_ActivateStep3 is
            // created.
            VarsWin.Flag_IsTurkishAccount = false;
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep3), null);
        }

        private void Button_TurkishAccount_Click(object sender, RoutedEventArgs e)
        {
            VarsWin.Flag_IsTurkishAccount = true;
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep3), null);
        }
    }
}
