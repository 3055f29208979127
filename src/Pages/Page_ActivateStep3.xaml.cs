/*
 * Implements the third activation step as a WPF page. It collects the client's name, phone, e-mail
 * and an activation code, plus a login and password when VarsWin marks the account as Turkish. It
 * validates these fields and sends an add request through one of two background request objects.
 * Both request objects report to one shared completion handler, which stops the progress ring and
 * then either shows an error or opens step four. While a request is pending, the progress ring's
 * visibility acts as the busy flag that blocks a second submission.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using EVRINO.PlayHelper.Components;
using EVRINO.PlayHelper.Helpers;
using EVRINO.PlayHelper.Helpers.Backgounds;

namespace EVRINO.PlayHelper.Pages
{
    /// <summary>
    /// Логика взаимодействия для Page_ActivateStep3.xaml
    /// </summary>
    public partial class Page_ActivateStep3 : Page
    {
        /// <summary>
        /// One request object per account kind; Button_Click_OK picks between them by
        /// VarsWin.Flag_IsTurkishAccount.
        /// </summary>
        private readonly Background_Request_Add background_Request_Add;
        private readonly Background_Request_AddTurkish background_Request_AddTurkish;

        public Page_ActivateStep3()
        {
            background_Request_Add = new Background_Request_Add();
            // Both request objects feed the same handler, so success and error display behave
            // identically for either account kind.
            background_Request_Add.EvrinoEv_Complete += Background_Request_Add_EvrinoEv_Complete;

            background_Request_AddTurkish = new Background_Request_AddTurkish();
            background_Request_AddTurkish.EvrinoEv_Complete += Background_Request_Add_EvrinoEv_Complete;

            // Set before InitializeComponent so bindings in the XAML resolve against the page
            // itself.
            DataContext = this;
            InitializeComponent();

            Loaded += (_, _) =>
            {
                Helper_RootNavigation.Unselect_SecondItem();
                Helper_RootNavigation.Select_FirstItem();

				// В поле кода вставляем знак
				if (!string.IsNullOrWhiteSpace(VarsWin.Selected_KeyType?.Name))
				{
					// Prefills the code with the first character of the key type name and a
					// hyphen, e.g. a name "Steam" gives "S-"; the whitespace check above
					// guarantees First() finds a character.
					textBox_Code.EvrinoProp_Value = (VarsWin.Selected_KeyType.Name?.First().ToString()) + "-";
					textBox_Code.EvrinoProp_Error = "";
				}

				// Показ или скрытие информации об аккаунте для Турции
				if (VarsWin.Flag_IsTurkishAccount == true)
				{
					textBlock_TurkishAccount.Visibility = Visibility.Visible;
					grid_TurkishAccount.Visibility = Visibility.Visible;
				}
				else
				{
					// Hidden rather than Collapsed keeps the Turkish section's space in the
					// layout, so the form does not shift between account kinds.
					textBlock_TurkishAccount.Visibility = Visibility.Hidden;
					grid_TurkishAccount.Visibility = Visibility.Hidden;
				}

				// Проставляет данные клиента
				if (VarsWin.ClientData != null)
				{
					textBox_FIO.Text = VarsWin.ClientData.FIO;
					textBox_Email.Text = VarsWin.ClientData.Email;
					// A null phone becomes an empty string so the length check in Button_Click_OK
					// can count it.
					textBox_Phone.EvrinoProp_Value = VarsWin.ClientData.Phone ?? "";
				}
            };

            SizeChanged += Page_ActivateStep3_SizeChanged;
            // Run once here as well, because SizeChanged only fires after the page is first laid
            // out.
            Change_MainHeight();
        }

        private void Change_MainHeight()
        {
            // Falls back to 1000 when there is no MainWindow; e.g. a window height of 1000 gives x
            // = 2 and a grid height of 762, and a height of 1200 gives x = 202 and 962.
            var x = (Application.Current.MainWindow as MainWindow)?.Height ?? 1000;
            x -= 1000 - 2; // минимальная ширина окна
            grid_Main.Height = 760 + x;
        }
        private void Page_ActivateStep3_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Change_MainHeight();
        }

        /// <summary>
        /// A Result of zero or less is failure. With an empty message, -301 shows "Код не найден"
        /// and any other code shows "Ошибка". A positive Result hides the error and navigates to
        /// step four. The ring is hidden first in every case, which lets the OK button work again.
        /// </summary>
        private void Background_Request_Add_EvrinoEv_Complete(int Result, string Message)
        {
            progressRing_Main.Visibility = Visibility.Hidden;
            if (Result <= 0)
            {
                textBlock_Info_Error.Visibility = Visibility.Visible;
                if (string.IsNullOrWhiteSpace(Message))
                {
                    if (Result == -301) textBlock_Info_Error.Text = "Код не найден";
                    else textBlock_Info_Error.Text = "Ошибка";
                }
                else textBlock_Info_Error.Text = Message;
                return;
            }

            // Следующая страница
            textBlock_Info_Error.Visibility = Visibility.Hidden;
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep4), null);
        }

        /// <summary>
        /// Clicking the red overlay copy of the e-mail brings back the editable box and moves focus
        /// to it; the login and pass handlers below do the same for their fields.
        /// </summary>
        private void textBox_Email_Error_GotFocus(object sender, RoutedEventArgs e)
        {
            textBox_Email_Error.Visibility = Visibility.Hidden;
            textBlock_Email_Error.Visibility = Visibility.Hidden;
            textBox_Email.Visibility = Visibility.Visible;
            textBox_Email.Focus();
        }

        private void textBox_Login_Error_GotFocus(object sender, RoutedEventArgs e)
        {
            textBox_Login_Error.Visibility = Visibility.Hidden;
            textBlock_Login_Error.Visibility = Visibility.Hidden;
            textBox_Login.Visibility = Visibility.Visible;
            textBox_Login.Focus();
        }
        private void textBox_Login_Pass_GotFocus(object sender, RoutedEventArgs e)
        {
            textBox_Pass_Error.Visibility = Visibility.Hidden;
            textBlock_Pass_Error.Visibility = Visibility.Hidden;
            textBox_Pass.Visibility = Visibility.Visible;
            textBox_Pass.Focus();
        }

        private void BreadcrumbBarItem_PreviewMouseLeftButtonDown_Main(object sender, MouseButtonEventArgs e)
        {
            // Главное меню
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Main), null);
        }
        private void BreadcrumbBarItem_PreviewMouseLeftButtonDown_Step2(object sender, MouseButtonEventArgs e)
        {
            // Предыдущая страница - просмотр данных клиента
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep2), null);
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            // The ring is visible while a request runs, so repeated clicks are ignored until the
            // completion handler hides it.
            if (progressRing_Main.Visibility == Visibility.Visible) return;

            // Every check runs without returning early, so all invalid fields are marked in one
            // pass before the single exit below.
            bool flag_ok = true;

            // Телефон
            if (textBox_Phone.EvrinoProp_Value.Count() != 18)
            {
                flag_ok = false;
				// 18 is the exact length of the masked format, e.g. "+7 (111) 111-11-11" has 18
				// characters, so a partly typed number fails.
				textBox_Phone.EvrinoProp_Error = "Проверьте ввод, пример - +7 (111) 111-11-11";
            }

            // EMail
            try
            {
                // Only the parse matters: the MailAddress constructor throws on an empty or
                // malformed address and the object is discarded.
                MailAddress eMail = new MailAddress(textBox_Email.Text);
            }
            catch
            {
                flag_ok = false;
                // The rejected text is copied into the overlay box, which is shown in place of the
                // hidden editable box.
                textBox_Email_Error.Text = textBox_Email.Text;
                textBox_Email_Error.Visibility = Visibility.Visible;
                textBlock_Email_Error.Visibility = Visibility.Visible;
                textBox_Email.Visibility = Visibility.Hidden;
            }

            // Логин, пароль
            if (VarsWin.Flag_IsTurkishAccount == true)
            {
                // These checks apply only to Turkish accounts, where the login and pass boxes are
                // visible.
                if (string.IsNullOrWhiteSpace(textBox_Login.Text))
                {
                    flag_ok = false;
                    textBox_Login_Error.Visibility = Visibility.Visible;
                    textBlock_Login_Error.Visibility = Visibility.Visible;
                    textBox_Login.Visibility = Visibility.Hidden;
                }
                if (string.IsNullOrWhiteSpace(textBox_Pass.Text))
                {
                    flag_ok = false;
                    textBox_Pass_Error.Visibility = Visibility.Visible;
                    textBlock_Pass_Error.Visibility = Visibility.Visible;
                    textBox_Pass.Visibility = Visibility.Hidden;
                }
            }

            // Политика
            if (checkBox_Policy.IsChecked != true)
            {
                flag_ok = false;
                // Not accepting the policy and consent is reported in the shared info line, which
                // the completion handler also uses for request errors.
                textBlock_Info_Error.Text = "Необходимо принять политику и согласие персональных данных";
                textBlock_Info_Error.Visibility = Visibility.Visible;
            }

            if (flag_ok == false) return;

            // Запрос добавления аккаунта в аренду
            progressRing_Main.Visibility = Visibility.Visible;
            // Clears any earlier error before the new request so a stale message is not shown
            // alongside the ring.
            textBlock_Info_Error.Visibility = Visibility.Hidden;
            if (VarsWin.Flag_IsTurkishAccount == true)
            {
                // The key type ID falls back to 0 when nothing is selected; the Turkish request
                // also sends the login and the password.
                background_Request_AddTurkish.Start(VarsWin.Selected_KeyType?.ID ?? 0, textBox_FIO.Text, textBox_Phone.EvrinoProp_Value,
                    textBox_Email.Text, textBox_Code.EvrinoProp_Value, textBox_Login.Text, textBox_Pass.Password);
            }
            else
            {
                background_Request_Add.Start(VarsWin.Selected_KeyType?.ID ?? 0, textBox_FIO.Text, textBox_Phone.EvrinoProp_Value,
                    textBox_Email.Text, textBox_Code.EvrinoProp_Value);
            }
        }
        /// <summary>
        /// Goes to the same step-two page as the breadcrumb handler above.
        /// </summary>
        private void button_Back_Click(object sender, RoutedEventArgs e)
        {
            // Предыдущая страница - просмотр данных клиента
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep2), null);
        }

        /// <summary>
        /// Underlines the first link while hovered; the leave handler removes it, and the two
        /// handlers below do the same for the second link.
        /// </summary>
        private void run_Policy_MouseMove(object sender, MouseEventArgs e)
        {
            run_Policy.TextDecorations = TextDecorations.Underline;
        }
        private void run_Policy_MouseLeave(object sender, MouseEventArgs e)
        {
            run_Policy.TextDecorations = null;
        }
        private void run_Policy_MouseMove2(object sender, MouseEventArgs e)
        {
            run_Policy2.TextDecorations = TextDecorations.Underline;
        }
        private void run_Policy_MouseLeave2(object sender, MouseEventArgs e)
        {
            run_Policy2.TextDecorations = null;
        }
        /// <summary>
        /// Opens the privacy policy address held in VarsWin.
        /// </summary>
        private void run_Policy_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Политика
            Helper_Link.OpenLink(VarsWin.LinkPrivacy);
        }
        /// <summary>
        /// Opens the terms address held in VarsWin.
        /// </summary>
        private void run_Policy2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Соглашение
            Helper_Link.OpenLink(VarsWin.LinkTerms);
        }
    }
}
