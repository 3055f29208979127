/*
 * Starts phone login. On each load it redirects to the profile when the user is authorized, or to
 * the main page with the auth dialog when authorization is under way; otherwise it clears and
 * focuses the phone box. The OK button checks the phone and the policy checkbox, saves the phone
 * into VarsWin, shows a progress ring and starts a background code request. That request's
 * completion event hides the ring and either moves to confirmation or shows an error. The
 * remaining handlers underline and open the privacy and terms links.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EVRINO.PlayHelper.Helpers;
using EVRINO.PlayHelper.Helpers.Backgounds;

namespace EVRINO.PlayHelper.Pages {
    /// <summary>
    /// Логика взаимодействия для Page_Login.xaml
    /// </summary>
    public partial class Page_Login : Page {

        private Background_Phone_GetCode background_Phone_GetCode;

        public Page_Login() {
            background_Phone_GetCode = new();
            // Subscribed once, in the constructor, so the completion of every later Start call
            // reaches this page's handler.
            background_Phone_GetCode.EvrinoEv_Complete += Background_Phone_GetCode_EvrinoEv_Complete;

            InitializeComponent();

            // Runs on every Loaded, so coming back to the page checks the flags again and clears
            // the phone field.
            Loaded += (_, __) => {
                Helper_RootNavigation.Unselect_FirstItem();
                Helper_RootNavigation.Select_SecondItem();

                // The authorized check comes first, so it wins when both flags are set.
                if (VarsWin.Flag_IsAuthorized) {
                    (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Profile));
                    return;
                }
                if(VarsWin.Flag_IsAuthorizing) {
                    (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Main));
                    (Application.Current.MainWindow as MainWindow)!.contentDialog_Auth.Visibility = Visibility.Visible;
                    return;
                }

                textBox_Phone.EvrinoProp_Value = "";
                textBox_Phone.TextBox_Main_Focus();
            };

        }
        #region Background
        /// <summary>
        /// Hides the ring shown by Button_Click_OK, then moves to the confirmation page, or shows the
        /// error and stays when no code was sent.
        /// </summary>
        private void Background_Phone_GetCode_EvrinoEv_Complete(int Result, string Message) {
            progressRing_Main.Visibility = Visibility.Hidden;
            // A zero or negative Result counts as failure; a blank Message falls back to the
            // generic text.
            if (Result <= 0) {
                textBlock_Info_Error.Text = string.IsNullOrWhiteSpace(Message) ? "Ошибка отправки кода" : Message;
                textBlock_Info_Error.Visibility = Visibility.Visible;
                return;
            }
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_LoginConfirm));
        }
        #endregion

        private void textBox_Phone_KeyUp(object sender, KeyEventArgs e) {
            // Any key release in the phone box clears an error shown earlier.
            textBlock_Info_Error.Visibility = Visibility.Hidden;
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e) {
            // IsChecked is a nullable bool, so an indeterminate checkbox counts as not accepted;
            // the masked phone must count exactly 18 elements.
            if (Helper_Mask.GetPhoneByMask(textBox_Phone.EvrinoProp_Value).Count() != 18 || checkBox_Policy.IsChecked != true) {
                textBlock_Info_Error.Text = "Необходимо принять соглашение и заполнить телефон";
                textBlock_Info_Error.Visibility = Visibility.Visible;
                return;
            }

            // Both the secure form and the raw typed value are kept in VarsWin so they stay
            // available after this page is left.
            VarsWin.LoginPhoneSecure = Helper_Mask.GetPhoneSecure(textBox_Phone.EvrinoProp_Value);
            VarsWin.LoginPhone = textBox_Phone.EvrinoProp_Value;

            // The ring stays visible until the completion handler hides it.
            progressRing_Main.Visibility = Visibility.Visible;
            textBlock_Info_Error.Visibility = Visibility.Hidden;
            background_Phone_GetCode.Start(textBox_Phone.EvrinoProp_Value);
        }

        private void run_Policy_MouseMove(object sender, MouseEventArgs e) {
            // MouseMove fires repeatedly while hovering; setting the same underline again changes
            // nothing.
            run_Policy.TextDecorations = TextDecorations.Underline;
        }

        private void run_Policy_MouseLeave(object sender, MouseEventArgs e) {
            run_Policy.TextDecorations = null;
        }

        private void run_Policy_MouseMove2(object sender, MouseEventArgs e) {
            run_Policy2.TextDecorations = TextDecorations.Underline;
        }

        private void run_Policy_MouseLeave2(object sender, MouseEventArgs e) {
            run_Policy2.TextDecorations = null;
        }

        private void run_Policy_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // The left click on each run opens its own link: privacy here, terms in the handler
            // below.
            Helper_Link.OpenLink(VarsWin.LinkPrivacy);
        }

        private void run_Policy2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            Helper_Link.OpenLink(VarsWin.LinkTerms);
        }
    }
}
