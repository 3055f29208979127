/*
 * Connects five background workers to the shared state in VarsWin. When the window loads it opens
 * Page_Main and starts the buy-link and status-list loads. If AppConfig holds both a login and a
 * Guid, it also starts a sign-in by loading client data with Flag_IsAuthorizing set. A five-second
 * DispatcherTimer then requests change dates while Flag_IsAuthorized is true. Each date that has
 * moved starts its own reload: the request list, whose arrival raises EvrinoEv_Request_Refresh, or
 * the client data.
 */
using System.Windows;
using System.Windows.Threading;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;
using EVRINO.PlayHelper.Helpers;
using EVRINO.PlayHelper.Helpers.Backgounds;
using EVRINO.PlayHelper.Pages;

namespace EVRINO.PlayHelper
{
    /// <summary>
    /// The app's window: the menu with its pages, the dialogs the pages show, and the workers that
    /// keep the client's data and requests up to date while signed in.
    /// </summary>
    public partial class MainWindow : Window
    {
        public delegate void EvHandler();

        /// <summary>
        /// Raised when the OK button of contentDialog_Main is pressed.
        /// </summary>
        public event EvHandler? EvrinoEv_ContentDialog_Main_ClickOk;

        /// <summary>
        /// Raised when a new request list has landed in VarsWin.List_Request.
        /// </summary>
        public event EvHandler? EvrinoEv_Request_Refresh;

        public Background_Get_ClientData background_GetClientData;
        public Background_Request_GetList background_Request_GetList;

        private readonly Background_GetLinkForBuy background_GetLinkForBuy;
        private readonly Background_RequestStatus_GetList background_RequestStatus_GetList;
        private readonly Background_Get_ChangeDates background_Get_ChangeDates;

        private readonly DispatcherTimer timer_ChangeDates;

        public MainWindow()
        {
            background_GetClientData = new Background_Get_ClientData();
            background_GetClientData.EvrinoEv_Complete += Background_GetClientData_EvrinoEv_Complete;

            background_Request_GetList = new Background_Request_GetList();
            background_Request_GetList.EvrinoEv_Complete += Background_Request_GetList_EvrinoEv_Complete;

            background_GetLinkForBuy = new Background_GetLinkForBuy();

            background_RequestStatus_GetList = new Background_RequestStatus_GetList();
            background_RequestStatus_GetList.EvrinoEv_Complete += Background_RequestStatus_GetList_EvrinoEv_Complete;

            background_Get_ChangeDates = new Background_Get_ChangeDates();
            background_Get_ChangeDates.EvrinoEv_Complete += Background_Get_ChangeDates_EvrinoEv_Complete;

            // DispatcherTimer ticks on the UI thread, so the tick and worker handlers all touch
            // VarsWin from that same thread.
            timer_ChangeDates = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(5) };
            timer_ChangeDates.Tick += Timer_ChangeDates_Tick;

            InitializeComponent();

            // Loaded comes after InitializeComponent has built the XAML, so RootNavigation and the
            // dialogs exist before any worker can report back.
            Loaded += (_, _) =>
            {
                RootNavigation.Navigate(typeof(Page_Main));

                background_GetLinkForBuy.Start();
                background_RequestStatus_GetList.Start();

                // A saved login signs in again.
                if (!string.IsNullOrWhiteSpace(AppConfig.Client_Login) && !string.IsNullOrWhiteSpace(AppConfig.Client_Guid))
                {
                    // Set before Start so the client-data handler treats this load as the end of a
                    // sign-in rather than a routine refresh.
                    VarsWin.Flag_IsAuthorizing = true;
                    background_GetClientData.Start();
                }

                // The timer runs even when signed out; the tick checks Flag_IsAuthorized, so no
                // change-date call is made until sign-in succeeds.
                timer_ChangeDates.Start();
            };
        }

        /// <summary>
        /// Drops every subscriber of EvrinoEv_Request_Refresh.
        /// </summary>
        public void Del_Delegate_Request_Refresh()
        {
            // Assigning null from inside the class removes all handlers at once; anyone who wants
            // refreshes again must subscribe again.
            EvrinoEv_Request_Refresh = null;
        }

        private void Background_GetClientData_EvrinoEv_Complete(Model_Api_ClientData? Result, string Message)
        {
            // A null result keeps the earlier VarsWin.ClientData, so a failed refresh does not
            // clear data that is already known.
            if (Result != null)
                VarsWin.ClientData = Result;

            // The end of the sign-in with a saved login: without data the saved login is dropped.
            if (VarsWin.Flag_IsAuthorizing)
            {
                VarsWin.Flag_IsAuthorizing = false;
                // For example, if the saved login is stale and the load gives null,
                // Flag_IsAuthorized becomes false and both saved values are cleared, so the next
                // start skips the sign-in.
                VarsWin.Flag_IsAuthorized = Result != null;
                if (Result == null)
                {
                    AppConfig.Client_Login = "";
                    AppConfig.Client_Guid = "";
                }
                // The sign-in dialog is hidden whether or not the sign-in worked.
                contentDialog_Auth.Visibility = Visibility.Collapsed;
            }
        }

        private void Background_Request_GetList_EvrinoEv_Complete(List<Model_Api_Request>? Data)
        {
            // A failed load keeps the old list and raises no refresh.
            if (Data == null) return;

            VarsWin.List_Request = Data;
            EvrinoEv_Request_Refresh?.Invoke();
        }

        private void Background_RequestStatus_GetList_EvrinoEv_Complete(List<Model_Api_RequestStatus>? Data)
        {
            if (Data != null)
                VarsWin.List_RequestStatus = Data;
        }

        private void Timer_ChangeDates_Tick(object? sender, EventArgs e)
        {
            // Checked on every tick, so polling pauses whenever Flag_IsAuthorized is false while
            // the timer keeps running.
            if (VarsWin.Flag_IsAuthorized)
                background_Get_ChangeDates.Start();
        }

        /// <summary>
        /// Reloads the requests and the client's data when their change dates move.
        /// </summary>
        private void Background_Get_ChangeDates_EvrinoEv_Complete(Model_Api_ChangeDates? Data)
        {
            // The flag is checked again because it can change between the tick and the arrival of
            // this answer.
            if (Data == null || !VarsWin.Flag_IsAuthorized) return;

            // A plain string comparison: if the stored value is "A" and "B" arrives, one request
            // reload starts; if "B" arrives again on the next tick, nothing starts.
            if (Data.Date_RequestChange != VarsWin.Last_Date_RequestChange)
            {
                // The new date is stored before the reload starts, so a reload that fails is not
                // tried again until the date moves once more.
                VarsWin.Last_Date_RequestChange = Data.Date_RequestChange;
                background_Request_GetList.Start();
            }

            if (Data.Date_ClientChange != VarsWin.Last_Date_ClientChange)
            {
                VarsWin.Last_Date_ClientChange = Data.Date_ClientChange;
                background_GetClientData.Start();
            }
        }

        private void Button_ContentDialog_Info_Click(object sender, RoutedEventArgs e)
        {
            contentDialog_Info.Visibility = Visibility.Collapsed;
        }

        private void Button_ContentDialog_Main_Ok_Click(object sender, RoutedEventArgs e)
        {
            contentDialog_Main.Visibility = Visibility.Collapsed;
            // The dialog is hidden before the handlers run, so a handler can show it again.
            EvrinoEv_ContentDialog_Main_ClickOk?.Invoke();
        }

        private void Button_ContentDialog_Main_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel hides the dialog and raises no event.
            contentDialog_Main.Visibility = Visibility.Collapsed;
        }
    }
}
