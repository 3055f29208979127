  /*
   * Runs the phone-login confirmation step: the user types a four-digit code into four
   * single-character boxes, and the OK button sends the phone and code to a background login
   * worker. On success the returned login and salt are saved to the app config and the
   * authorization flags are set. Client data and the request list then load, and the request-list
   * handler picks the next page. On failure, an error replaces the resend panel for three seconds.
   * A sixty-second countdown on a worker thread gates the resend button, and `_flag_IsUnload`, set
   * on unload, stops the timer threads from touching the UI after the page is gone.
   */
  using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EVRINO.PlayHelper.Datas.WebModels;
using EVRINO.PlayHelper.Helpers.Backgounds;
using EVRINO.PlayHelper.Helpers;

namespace EVRINO.PlayHelper.Pages
{
    /// <summary>
    /// Логика взаимодействия для Page_LoginConfirm.xaml
    /// </summary>
    public partial class Page_LoginConfirm : Page
    {
        #region Var

        #region Additionals vars

        /// <summary>
        /// Page loading state
        /// </summary>
        private bool _flag_IsUnload = false;

        #endregion

        /// <summary>
        /// Background: login phone
        /// </summary>
        private Background_Phone_Login background_Phone_Login;

        /// <summary>
        /// Background: new code for the phone
        /// </summary>
        private Background_Phone_GetCode background_Phone_GetCode;

        /// <summary>
        /// Загрузка списка запросов
        /// </summary>
        public Background_Request_GetList background_Request_GetList;

        #endregion

        #region Construct

        /// <summary>
        /// Старт страницы
        /// </summary>
        public Page_LoginConfirm()
        {
            background_Phone_Login = new();
            // The completion handler is attached before any click can start a login, so no result
            // is missed.
            background_Phone_Login.EvrinoEv_Complete += Background_Phone_Login_EvrinoEv_Complete;

            background_Request_GetList = new();

            background_Phone_GetCode = new();
            // This handler is the last step after a successful login and decides which page
            // follows.
            background_Request_GetList.EvrinoEv_Complete += Background_Request_GetList_EvrinoEv_Complete;

            InitializeComponent();

            // Runs each time the page is shown, and starts the resend countdown before the
            // authorization checks that may navigate away. If it does navigate away, unloading
            // sets the flag that stops the countdown thread.
            Loaded += (_, _) => {
                Helper_RootNavigation.Unselect_FirstItem();
                Helper_RootNavigation.Select_SecondItem();

                StartTimer_NewCode();

                textBlock_Subtitle.Text = $"Проверочный код отправлен по номеру\n{VarsWin.LoginPhoneSecure}";

                // A client that is already authorized skips code entry and goes straight to the
                // profile page.
                if (VarsWin.Flag_IsAuthorized)
                {
                    ((MainWindow?)Application.Current.MainWindow)?.RootNavigation.Navigate(typeof(Page_Profile));
                    return;
                }

                // While authorization is still in progress, the main page is shown with the main
                // window's auth dialog on top.
                if (VarsWin.Flag_IsAuthorizing)
                {
                    ((MainWindow?)Application.Current.MainWindow)?.RootNavigation.Navigate(typeof(Page_Main));

                    ((MainWindow)Application.Current.MainWindow).contentDialog_Auth.Visibility = Visibility.Visible;
                }
                else
                {
                    // Otherwise the cursor is placed in the first code box, ready for input.
                    textBox_1.Focus();
                }
            };

            // Unloading only sets the flag read by the background timer threads.
            Unloaded += Page_LoginConfirm_Unloaded;
        }

        /// <summary>
        /// Обработка результата загрузки списка запросов
        /// </summary>
        private void Background_Request_GetList_EvrinoEv_Complete(List<Model_Api_Request>? Data)
        {
            progressRing_Main.Visibility = Visibility.Hidden;

            // On a null result the previous `VarsWin.List_Request` is kept, and the routing below
            // uses it.
            if (Data != null)
            {
                VarsWin.List_Request = Data;
            }

            // Если есть текущие запросы на клиенте
            if (VarsWin.List_Request.Any())
            {
                ((MainWindow?)Application.Current.MainWindow)?.RootNavigation.Navigate(typeof(Page_Profile));
            }
            else
            {
                // Если не выбран тип устройства, отображаю выбор устройства
                if (VarsWin.Selected_KeyType == null)
                {
                    ((MainWindow?)Application.Current.MainWindow)?.RootNavigation.Navigate(typeof(Page_Main));
                }
                else
                {
                    ((MainWindow?)Application.Current.MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep2));
                }
            }
        }

        /// <summary>
        /// Обработка входа
        /// </summary>
        private void Background_Phone_Login_EvrinoEv_Complete(int Result, string Message, string Salt)
        {
            // Hides the spinner that `Button_Click_OK` showed.
            progressRing_Main.Visibility = Visibility.Hidden;

            // Если не получен код подтверждения, отображаю соответствующую ошибку
            if (Result <= 0 || string.IsNullOrWhiteSpace(Salt))
            {
                // Failure means a non-positive Result or a blank Salt. The resend panel is hidden
                // so the error text can take its place.
                stackPanel_NewCode.Visibility = Visibility.Hidden;
                textBlock_Info_Error.Visibility = Visibility.Visible;
                // The three-second wait runs on its own thread so the UI thread keeps responding.
                new System.Threading.Thread(() =>
                {
                    System.Threading.Thread.Sleep(3000);
                    // Once the page has unloaded, its controls are no longer restored.
                    if (_flag_IsUnload)
                    {
                        return;
                    }

                    // The controls belong to the UI thread, so the swap back goes through the
                    // dispatcher.
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        stackPanel_NewCode.Visibility = Visibility.Visible;
                        textBlock_Info_Error.Visibility = Visibility.Hidden;
                    });
                }).Start();
            }
            else
            {
                // Если вход подтверждён, сохраняю данные входа и загружаю список запросов
                EVRINO.PlayHelper.Datas.Prefs.AppConfig.Client_Login = Result.ToString();
                // Result is stored as the client login string and Salt as the client GUID.
                EVRINO.PlayHelper.Datas.Prefs.AppConfig.Client_Guid = Salt;

                VarsWin.Flag_IsAuthorizing = false;
                // With these flags set, a later Loaded on this page redirects straight to the
                // profile.
                VarsWin.Flag_IsAuthorized = true;

                // If `ChangeDates` is null, this stores null.
                VarsWin.Last_Date_ClientChange = VarsWin.ChangeDates?.Date_ClientChange;

                ((MainWindow?)Application.Current.MainWindow)?.background_GetClientData.Start();

                // The spinner stays visible until the request-list handler hides it.
                progressRing_Main.Visibility = Visibility.Visible;
                background_Request_GetList.Start();
            }
        }

        /// <summary>
        /// Обработка выгрузки страницы
        /// </summary>
        private void Page_LoginConfirm_Unloaded(object sender, RoutedEventArgs e)
        {
            _flag_IsUnload = true;
        }

        #endregion

        #region Action

        /// <summary>
        /// Кнопка "Войти"
        /// </summary>
        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            // Joins the boxes in order, e.g. "1","2","3","4" gives "1234". Empty boxes just make
            // the code shorter, and its length is not checked here.
            string code = textBox_1.Text + textBox_2.Text + textBox_3.Text + textBox_4.Text;

            progressRing_Main.Visibility = Visibility.Visible;

            background_Phone_Login.Start(VarsWin.LoginPhone, code);
        }

        private void TextBox_1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (textBox_1.Text.Count() <= 0)
            {
                textBox_1.BorderBrush = System.Windows.Media.Brushes.Transparent;
                return;
            }

            // A second character with the next box empty is split across the two boxes, e.g. "12"
            // in box 1 becomes "1" here and "2" in box 2; a pasted "1234" passes "234" on to box 2,
            // which splits it the same way.
            if (textBox_1.Text.Count() > 1 && string.IsNullOrWhiteSpace(textBox_2.Text))
            {
                // Setting box 2's text raises its TextChanged, which splits any remainder onward
                // to boxes 3 and 4.
                textBox_2.BorderBrush = System.Windows.Media.Brushes.White;
                textBox_2.Text = textBox_1.Text.Substring(1);
                textBox_1.Text = textBox_1.Text.First().ToString();
                textBox_2.Focus();
                return;
            }

            textBox_1.BorderBrush = System.Windows.Media.Brushes.White;
            // Keeps only the newest character. For example, typing "5" into a box that holds "3"
            // gives "35", which becomes "5". The assignment raises TextChanged again with a single
            // character.
            textBox_1.Text = textBox_1.Text.Last().ToString();
            textBox_2.Focus();
        }

        private void TextBox_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (textBox_2.Text.Count() <= 0)
            {
                textBox_2.BorderBrush = System.Windows.Media.Brushes.Transparent;
                return;
            }

            // Applies the same split rule as box 1, one box further along.
            if (textBox_2.Text.Count() > 1 && string.IsNullOrWhiteSpace(textBox_3.Text))
            {
                textBox_3.BorderBrush = System.Windows.Media.Brushes.White;
                textBox_3.Text = textBox_2.Text.Substring(1);
                textBox_2.Text = textBox_2.Text.First().ToString();
                textBox_3.Focus();
                return;
            }

            textBox_2.BorderBrush = System.Windows.Media.Brushes.White;
            textBox_2.Text = textBox_2.Text.Last().ToString();
            textBox_3.Focus();
        }

        private void TextBox_3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (textBox_3.Text.Count() <= 0)
            {
                textBox_3.BorderBrush = System.Windows.Media.Brushes.Transparent;
                return;
            }

            // Applies the same split rule, passing the remainder to the last box.
            if (textBox_3.Text.Count() > 1 && string.IsNullOrWhiteSpace(textBox_4.Text))
            {
                textBox_4.BorderBrush = System.Windows.Media.Brushes.White;
                textBox_4.Text = textBox_3.Text.Substring(1);
                textBox_3.Text = textBox_3.Text.First().ToString();
                textBox_4.Focus();
                return;
            }

            textBox_3.BorderBrush = System.Windows.Media.Brushes.White;
            textBox_3.Text = textBox_3.Text.Last().ToString();
            textBox_4.Focus();
        }

        private void TextBox_4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (textBox_4.Text.Count() <= 0)
            {
                textBox_4.BorderBrush = System.Windows.Media.Brushes.Transparent;
                return;
            }

            textBox_4.BorderBrush = System.Windows.Media.Brushes.White;
            // The last box has no box after it, so extra characters are cut to the newest one and
            // focus moves to the OK button.
            textBox_4.Text = textBox_4.Text.Last().ToString();
            button_Ok.Focus();
        }

        /// <summary>
        /// Обработка кнопки "Back" и перемещение между полями ввода поля с кодом
        /// </summary>
        private void textBox_1_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyUp runs after the TextBox has handled the key. Back empties box 1, and since no
            // box precedes it, focus stays here.
            if (e.Key == Key.Back)
            {
                textBox_1.Clear();
            }

            if (e.Key == Key.Right)
            {
                textBox_2.Focus();
            }
        }

        /// <summary>
        /// Обработка кнопки "Back" и перемещение между полями ввода поля с кодом
        /// </summary>
        private void textBox_2_KeyUp(object sender, KeyEventArgs e)
        {
            // Back empties this box and moves to the previous one, so each further Back press
            // clears one more digit.
            if (e.Key == Key.Back)
            {
                textBox_2.Clear();
                textBox_1.Focus();
            }

            // Left and Right arrows move between neighbouring boxes without changing their text.
            if (e.Key == Key.Left)
            {
                textBox_1.Focus();
            }

            if (e.Key == Key.Right)
            {
                textBox_3.Focus();
            }
        }

        /// <summary>
        /// Обработка кнопки "Back" и перемещение между полями ввода поля с кодом
        /// </summary>
        private void textBox_3_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                textBox_3.Clear();
                textBox_2.Focus();
            }

            if (e.Key == Key.Left)
            {
                textBox_2.Focus();
            }

            if (e.Key == Key.Right)
            {
                textBox_4.Focus();
            }
        }

        /// <summary>
        /// Обработка кнопки "Back" и перемещение между полями ввода поля с кодом
        /// </summary>
        private void textBox_4_KeyUp(object sender, KeyEventArgs e)
        {
            // Back empties the last box and steps back to box 3.
            if (e.Key == Key.Back)
            {
                textBox_4.Clear();
                textBox_3.Focus();
            }

            // There is no Right handling here, because no code box follows box 4.
            if (e.Key == Key.Left)
            {
                textBox_3.Focus();
            }
        }

        /// <summary>
        /// Обработка кнопки "Получить код повторно"
        /// </summary>
        private void button_NewCode_Click(object sender, RoutedEventArgs e)
        {
            // The resend button is hidden during a countdown, so a new request and timer can start
            // only after the previous countdown ends.
            background_Phone_GetCode.Start(VarsWin.LoginPhone);
            StartTimer_NewCode();
        }

        /// <summary>
        /// Запуск таймера повторной отправки кода
        /// </summary>
        private void StartTimer_NewCode()
        {
            textBlock_NewCode.Visibility = Visibility.Visible;
            // The button is hidden before the thread starts, so it cannot be clicked twice in the
            // same moment.
            button_NewCode.Visibility = Visibility.Hidden;

            // The countdown runs on its own thread and updates the text through the dispatcher.
            new System.Threading.Thread(() =>
            {
                int seconds = 60;

                Application.Current?.Dispatcher.Invoke(() =>
                {
                    textBlock_NewCode.Text = $"Получить код повторно через {seconds} сек";
                });
                // Each pass sleeps first and then shows i, so "60" stays up for about two seconds
                // and "1" is the last value before the button returns, about 60 s after the start.
                for (int i = seconds; i > 0; i--)
                {
                    // After unloading, the thread exits without restoring the button.
                    if (_flag_IsUnload)
                    {
                        return;
                    }

                    System.Threading.Thread.Sleep(1000);
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        textBlock_NewCode.Text = $"Получить код повторно через {i} сек";
                    });
                }

                // Once the countdown ends, the text is swapped back for the resend button.
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    textBlock_NewCode.Visibility = Visibility.Hidden;
                    button_NewCode.Visibility = Visibility.Visible;
                });
            }).Start();
        }

        /// <summary>
        /// Кнопка "Назад"
        /// </summary>
        private void button_Back_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow?)Application.Current.MainWindow)?.RootNavigation.Navigate(typeof(Page_Login));
        }
        #endregion
    }
}
