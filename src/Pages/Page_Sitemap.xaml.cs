/*
 * Offers direct buttons to the main page, activation steps 2 to 5, chat, login, login confirmation
 * and the profile. Each button navigates MainWindow's RootNavigation to that page type and does
 * nothing if the main window is not a MainWindow. The sitemap is neither of the two tracked menu
 * entries, so it clears both when it loads.
 */
using System.Windows;
using System.Windows.Controls;
using EVRINO.PlayHelper.Helpers;

namespace EVRINO.PlayHelper.Pages
{
    /// <summary>
    /// Interaction logic for Page_Sitemap.xaml
    /// </summary>
    public partial class Page_Sitemap : Page
    {
        public Page_Sitemap()
        {
            this.InitializeComponent();

            // Both menu entries are cleared so that neither stays active while this page is shown.
            this.Loaded += (_, _) => {

                Helper_RootNavigation.Unselect_FirstItem();
                Helper_RootNavigation.Unselect_SecondItem();
            };
        }

        #region Click

        /// <summary>
        /// Page_Main's Loaded selects the first menu entry again and starts its key-type fetch.
        /// </summary>
        private void Button_Main_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Main));
        }
    
        /// <summary>
        /// Opens activation step 2 directly. Page_Main's confirm button would first check
        /// Flag_IsAuthorized.
        /// </summary>
        private void Button_Step2_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep2));
        }

        private void Button_Step3_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep3));
        }

        private void Button_Step4_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep4));
        }

        private void Button_Step5_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep5));
        }

        private void Button_Chat_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Chat));
        }

        private void Button_Login_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Login));
        }

        private void Button_LoginConfirm_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_LoginConfirm));
        }

        /// <summary>
        /// Page_Profile's Loaded selects the second menu entry and starts the request fetch.
        /// </summary>
        private void Button_Profile_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Profile));
        }

        #endregion
    }
}
