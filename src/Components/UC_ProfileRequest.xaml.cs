/*
 * Shows up to two request cards and keeps each card's panels in step with its request model. Each
 * card's property setter collapses all status panels, copies the login, password, message and key
 * text from the model, and takes a console image from the shared VarsWin.List_KeyType list. It
 * then shows the panels for the model's RequestStatusID and stores the model last. The chat
 * buttons read the stored models and put the chosen request ID into VarsWin.Selected_RequestID
 * before moving the main window to the chat page. The copy buttons put the login or password box
 * text on the clipboard.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EVRINO.PlayHelper.Helpers;

namespace EVRINO.PlayHelper.Components
{
    /// <summary>
    /// Interaction logic for UC_ProfileRequest.xaml
    /// </summary>
    public partial class UC_ProfileRequest : UserControl
    {
        #region Params
        /// <summary>
        /// Backing model for the first card. It starts as a new empty model, so the getter and the
        /// chat button work before any assignment, using that empty model's ID.
        /// </summary>
        private EVRINO.PlayHelper.Datas.WebModels.Model_Api_Request _evrinoProp_Value1 = new Datas.WebModels.Model_Api_Request();
        public EVRINO.PlayHelper.Datas.WebModels.Model_Api_Request EvrinoProp_Value1
        {
            get
            {
                return _evrinoProp_Value1;
            }
            set
            {
                // Every panel is collapsed first so that a card given a new status doesn't keep
                // the panels of its old status visible. The switch below then turns on only the
                // panels the new status needs.
                border_1_Status_0.Visibility = Visibility.Collapsed;
                border_1_Status_1.Visibility = Visibility.Collapsed;
                border_1_Status_2.Visibility = Visibility.Collapsed;
                border_1_Status_3.Visibility = Visibility.Collapsed;
                stackPanel_1_LoginAndPass.Visibility = Visibility.Collapsed;
                textBlock_1_Info.Visibility = Visibility.Collapsed;
                border_1_Info.Visibility = Visibility.Collapsed;
                border_1_InfoEror.Visibility = Visibility.Collapsed;
                button_1_Chat.Visibility = Visibility.Visible;

                // Both message blocks get the same text. Which one the user sees depends on
                // whether the switch shows the info border or the error border.
                textBox_1_Login.Text = value.Account_Login_Turkish;
                textBox_1_Pass.Text = value.Account_Password_Turkish;
                textBlock_1_Message.Text = value.MessageToClient;
                textBlock_1_MessageError.Text = value.MessageToClient;
                // The first character of KeyData is shown as the code label. A null or empty
                // KeyData shows "?".
                textBlock_1_Code.Text = string.IsNullOrEmpty(value.KeyData) ? "?" : value.KeyData.First().ToString();
                // For KeyData of three or more characters, everything after the first character is
                // upper-cased and spaced out, so "ab1c" gives "B 1 C". With null, empty or shorter
                // KeyData the null-conditional check is false and this label keeps whatever text
                // it had before.
                if (value.KeyData?.Length> 2)
                {
                    string strPrint = "";
                    string strKeyToPrint = value.KeyData.Substring(1);
                    foreach (char c in strKeyToPrint)
                    {
                        // Each character gets a trailing space, and the Trim below removes the
                        // last one.
                        strPrint += $"{c} ".ToUpper();
                    }
                    strPrint = strPrint.Trim();
                    textBlock_1_CodeValue.Text = strPrint;
                    
                }

                // Only the first key type whose ConsoleTypeID matches is used. With no match, or a
                // match without Image_Small, the four status images keep their current source.
                var modelKey = VarsWin.List_KeyType.Where(p => p.ConsoleTypeID == value.ConsoleTypeID).FirstOrDefault();
                if (modelKey != null)
                {
                    if (modelKey.Image_Small != null)
                    {
                        // One decoded bitmap is shared by all four status images, because the
                        // switch below shows at most one status border. A decoding exception is
                        // caught and ignored, and the images keep their previous source.
                        try
                        {
                            var data = Helpers.Helper_Image.Get_BitmapImage_FromBytes(modelKey.Image_Small);
                            image_1_Status_0.Source = data;
                            image_1_Status_1.Source = data;
                            image_1_Status_2.Source = data;
                            image_1_Status_3.Source = data;
                        }
                        catch 
                        {
                        }
                    }
                }


                // Statuses 3, 5 and 7 each show their own border plus the login and password
                // panel. Any other value shows status border 0 without credentials. A non-blank
                // message goes to the error border only for 7, to the normal info border for 3 and
                // the default, and is not shown for 5.
                switch (value.RequestStatusID)
                {
                    case 3:
                        {
                            border_1_Status_1.Visibility = Visibility.Visible;
                            stackPanel_1_LoginAndPass.Visibility = Visibility.Visible;
                            if (string.IsNullOrWhiteSpace(value.MessageToClient) == false)
                            {
                                textBlock_1_Info.Visibility = Visibility.Visible;
                                border_1_Info.Visibility = Visibility.Visible;
                            }
                            button_1_Chat.Visibility = Visibility.Visible;
                            break;
                        }
                    case 5:
                        {
                            border_1_Status_2.Visibility = Visibility.Visible;
                            stackPanel_1_LoginAndPass.Visibility = Visibility.Visible;
                            button_1_Chat.Visibility = Visibility.Visible;
                            break;
                        }
                    case 7:
                        {
                            border_1_Status_3.Visibility = Visibility.Visible;
                            stackPanel_1_LoginAndPass.Visibility = Visibility.Visible;
                            if (string.IsNullOrWhiteSpace(value.MessageToClient) == false)
                            {
                                textBlock_1_Info.Visibility = Visibility.Visible;
                                border_1_InfoEror.Visibility = Visibility.Visible;
                            }
                            button_1_Chat.Visibility = Visibility.Visible;
                            break;
                        }
                    default:
                        {
                            border_1_Status_0.Visibility = Visibility.Visible;
                            if (string.IsNullOrWhiteSpace(value.MessageToClient) == false)
                            {
                                textBlock_1_Info.Visibility = Visibility.Visible;
                                border_1_Info.Visibility = Visibility.Visible;
                            }
                            button_1_Chat.Visibility = Visibility.Visible;
                            break;
                        }
                }

                // The model is stored only after the controls are updated, so the getter still
                // returns the previous model while this setter runs.
                this._evrinoProp_Value1 = value;
            }
        }

        
        /// <summary>
        /// Second card, built the same way as the first. Its outer border stays collapsed until
        /// EvrinoProp_IsShowItem2 is set.
        /// </summary>
        private EVRINO.PlayHelper.Datas.WebModels.Model_Api_Request _evrinoProp_Value2 = new Datas.WebModels.Model_Api_Request();
        public EVRINO.PlayHelper.Datas.WebModels.Model_Api_Request EvrinoProp_Value2
        {
            get
            {
                return _evrinoProp_Value2;
            }
            set
            {
                // Same reset as the first card, applied to the second card's controls. The outer
                // border_2 is not touched here.
                border_2_Status_0.Visibility = Visibility.Collapsed;
                border_2_Status_1.Visibility = Visibility.Collapsed;
                border_2_Status_2.Visibility = Visibility.Collapsed;
                border_2_Status_3.Visibility = Visibility.Collapsed;
                stackPanel_2_LoginAndPass.Visibility = Visibility.Collapsed;
                textBlock_2_Info.Visibility = Visibility.Collapsed;
                border_2_Info.Visibility = Visibility.Collapsed;
                border_2_InfoEror.Visibility = Visibility.Collapsed;
                button_2_Chat.Visibility = Visibility.Visible;

                textBox_2_Login.Text = value.Account_Login_Turkish;
                textBox_2_Pass.Text = value.Account_Password_Turkish;
                textBlock_2_Message.Text = value.MessageToClient;
                textBlock_2_MessageError.Text = value.MessageToClient;
                // Same code label rule as the first card: the first character of KeyData, or "?"
                // when it is null or empty.
                textBlock_2_Code.Text = string.IsNullOrEmpty(value.KeyData) ? "?" : value.KeyData.First().ToString();
                if (value.KeyData?.Length > 2)
                {
                    string strPrint = "";
                    string strKeyToPrint = value.KeyData.Substring(1);
                    foreach (char c in strKeyToPrint)
                    {
                        strPrint += $"{c} ".ToUpper();
                    }
                    strPrint = strPrint.Trim();
                    textBlock_2_CodeValue.Text = strPrint;
                }

                // Same lookup as the first card. A missing match or a missing Image_Small leaves
                // the second card's images as they were.
                var modelKey = VarsWin.List_KeyType.Where(p => p.ConsoleTypeID == value.ConsoleTypeID).FirstOrDefault();
                if (modelKey != null)
                {
                    if (modelKey.Image_Small != null)
                    {
                        try
                        {
                            var data = Helpers.Helper_Image.Get_BitmapImage_FromBytes(modelKey.Image_Small);
                            image_2_Status_0.Source = data;
                            image_2_Status_1.Source = data;
                            image_2_Status_2.Source = data;
                            image_2_Status_3.Source = data;
                        }
                        catch
                        {
                        }
                    }
                }

                // Same status mapping as the first card: 3, 5 and 7 show credentials, 7 sends a
                // message to the error border, and any other value shows status border 0.
                switch (value.RequestStatusID)
                {
                    case 3:
                        {
                            border_2_Status_1.Visibility = Visibility.Visible;
                            stackPanel_2_LoginAndPass.Visibility = Visibility.Visible;
                            if (string.IsNullOrWhiteSpace(value.MessageToClient) == false)
                            {
                                textBlock_2_Info.Visibility = Visibility.Visible;
                                border_2_Info.Visibility = Visibility.Visible;
                            }
                            button_2_Chat.Visibility = Visibility.Visible;
                            break;
                        }
                    case 5:
                        {
                            border_2_Status_2.Visibility = Visibility.Visible;
                            stackPanel_2_LoginAndPass.Visibility = Visibility.Visible;
                            button_2_Chat.Visibility = Visibility.Visible;
                            break;
                        }
                    case 7:
                        {
                            border_2_Status_3.Visibility = Visibility.Visible;
                            stackPanel_2_LoginAndPass.Visibility = Visibility.Visible;
                            if (string.IsNullOrWhiteSpace(value.MessageToClient) == false)
                            {
                                textBlock_2_Info.Visibility = Visibility.Visible;
                                border_2_InfoEror.Visibility = Visibility.Visible;
                            }
                            button_2_Chat.Visibility = Visibility.Visible;
                            break;
                        }
                    default:
                        {
                            border_2_Status_0.Visibility = Visibility.Visible;
                            if (string.IsNullOrWhiteSpace(value.MessageToClient) == false)
                            {
                                textBlock_2_Info.Visibility = Visibility.Visible;
                                border_2_Info.Visibility = Visibility.Visible;
                            }
                            button_2_Chat.Visibility = Visibility.Visible;
                            break;
                        }
                }

                // Stored last, as for the first card, so the second chat button reads the model
                // whose values are on screen.
                this._evrinoProp_Value2 = value;
            }
        }

        
        /// <summary>
        /// Write-only. It only toggles the second card's outer border, and assigning
        /// EvrinoProp_Value2 does not show that card by itself.
        /// </summary>
        public bool EvrinoProp_IsShowItem2
        {
            set
            {
                border_2.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion Params

        
        public UC_ProfileRequest()
        {
            // InitializeComponent has to run before either Value property is assigned, because the
            // setters write to the named controls it creates.
            InitializeComponent();
        }

        #region Events
        private void button_1_Chat_Click(object sender, RoutedEventArgs e)
        {
            // The ID goes into shared state before navigation so the chat page can read which
            // request was picked. Navigate gets null as its extra parameter. If the main window is
            // not a MainWindow, the ID is still stored but the page does not change.
            VarsWin.Selected_RequestID = EvrinoProp_Value1.ID;
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Pages.Page_Chat), null);
        }
        private void button_2_Chat_Click(object sender, RoutedEventArgs e)
        {
            // Same as the first chat button, but with the second card's request ID.
            VarsWin.Selected_RequestID = EvrinoProp_Value2.ID;
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Pages.Page_Chat), null);
        }
       
        private void Button_1_Login_Click(object sender, RoutedEventArgs e)
        {
            // Copies what the login box holds at the moment of the click, which the first setter
            // filled from Account_Login_Turkish.
            Clipboard.SetText(textBox_1_Login.Text);
        }
        private void Button_1_Pass_Click(object sender, RoutedEventArgs e)
        {
            // Copies the first card's password box text, filled from Account_Password_Turkish.
            Clipboard.SetText(textBox_1_Pass.Text);
        }
        private void Button_2_Login_Click(object sender, RoutedEventArgs e)
        {
            // The second card's copy buttons read the second card's own text boxes, filled by the
            // EvrinoProp_Value2 setter.
            Clipboard.SetText(textBox_2_Login.Text);
        }

        private void Button_2_Pass_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(textBox_2_Pass.Text);
        }
        #endregion Events
    }
}
