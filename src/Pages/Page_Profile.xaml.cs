/*
 * Lists the user's requests two per row, offers a buy link, and logs out. When the page loads, it
 * selects the second menu entry and subscribes to MainWindow's request refresh event. It shows a
 * spinner if no requests are cached yet, and otherwise draws them at once. It then records the
 * request change date and starts MainWindow's background request fetch. Each refresh event
 * rebuilds every row from VarsWin.List_Request.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EVRINO.PlayHelper.Components;
using EVRINO.PlayHelper.Helpers;
using EVRINO.PlayHelper.Datas.Prefs;

namespace EVRINO.PlayHelper.Pages
{
    /// <summary>
    /// Interaction logic for Page_Profile.xaml
    /// </summary>
    public partial class Page_Profile : Page
    {
        #region Base

        public Page_Profile()
        {
            this.InitializeComponent();

            // Loaded runs each time the page enters the visual tree, so the subscription is
            // repeated on every visit. Unloaded is paired with it.
            this.Loaded += (_, _) => {

                Helper_RootNavigation.Unselect_FirstItem();
                Helper_RootNavigation.Select_SecondItem();

                // Updater
                (Application.Current.MainWindow as MainWindow).EvrinoEv_Request_Refresh += Page_Profile_EvrinoEv_Request_Refresh;

                // ProgressRing
                if (!VarsWin.List_Request.Any())
                    progressRing_Main.Visibility = Visibility.Visible;
                else
                    Page_Profile_EvrinoEv_Request_Refresh();

                VarsWin.Last_Date_RequestChange = VarsWin.ChangeDates?.Date_RequestChange;

                // Background
                (Application.Current.MainWindow as MainWindow)?.background_Request_GetList.Start();
            };

            this.Unloaded += Page_Profile_Unloaded;
        }

        #endregion

        #region Methods

        private void Page_Profile_Unloaded(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)?.Del_Delegate_Request_Refresh();
        }

        /// <summary>
        /// Five requests give three rows. The last row holds only Value1 and has
        /// EvrinoProp_IsShowItem2 not set.
        /// </summary>
        private void Page_Profile_EvrinoEv_Request_Refresh()
        {
            // Any refresh, including the first event after an empty start, hides the spinner.
            progressRing_Main.Visibility = Visibility.Collapsed;

            stackPanel_Main.Children.Clear();

            var count = VarsWin.List_Request.Count;

            // Steps through the list by two, one row per pair. For example, five requests give
            // rows for (0,1), (2,3) and (4).
            for (var i = 0; i < count; i += 2)
            {
                var uc = new UC_ProfileRequest();

                if (i < count)
                {
                    uc.EvrinoProp_Value1 = VarsWin.List_Request[i];

                    if (i + 1 < count)
                    {
                        uc.EvrinoProp_Value2 = VarsWin.List_Request[i + 1];
                        uc.EvrinoProp_IsShowItem2 = true;
                    }

                    stackPanel_Main.Children.Add(uc);
                }
            }
        }

        #endregion

        #region Click

        private void Button_Logout_Click(object sender, RoutedEventArgs e)
        {
            // Clears the stored login and GUID in AppConfig before the flags are reset and
            // navigation moves to Page_Login.
            AppConfig.Client_Login = "";
            AppConfig.Client_Guid = "";

            VarsWin.Flag_IsAuthorizing = false;
            VarsWin.Flag_IsAuthorized = false;

            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Login));
        }

        private void Button_LinkBuy_Click(object sender, RoutedEventArgs e)
        {
            Helper_Link.OpenLink(VarsWin.LinkForBuy);
        }

        #endregion
    }
}
