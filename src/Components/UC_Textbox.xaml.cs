/*
 * A WPF input control that wraps a text box with a placeholder text block and an error text block,
 * and reformats the typed text on each change according to the mask string. The mask picks one of
 * four fixed branches in the TextChanged handler; any other non-blank mask leaves the text as
 * typed. Because each branch writes EvrinoProp_Value inside that handler, TextChanged can fire
 * again, and each branch's output is built so that it reformats to itself on the next pass. Error
 * text drives the border colour and the error block's visibility, and key presses are passed on to
 * subscribers of EvrinoEv_KeyDown.
 */
using System;
using System.Linq;
using EVRINO.PlayHelper.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EVRINO.PlayHelper.Components
{
    /// <summary>
    /// Логика взаимодействия для UC_Textbox.xaml
    /// </summary>
    public partial class UC_Textbox : UserControl
    {
        /// <summary>
        /// Empty by default, so no formatting runs until a mask is assigned.
        /// </summary>
        private string _evrinoProp_Mask = "";

        public UC_Textbox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only; it only sets the hint text, and nothing in this class shows or hides the
        /// placeholder.
        /// </summary>
        public string EvrinoProp_Placeholder
        { set { textBlock_Placeholder.Text = value; } }
        public string EvrinoProp_Mask { get 
            { return _evrinoProp_Mask; } 
            set 
            { 
            _evrinoProp_Mask    = value;
            }
        }
        public string EvrinoProp_Value { get { return textBox_Main.Text; } set { textBox_Main.Text = value; } }
        /// <summary>
        /// A null or whitespace value clears the border brush and collapses the error block;
        /// anything else paints a red border and shows it. The text itself is stored in either
        /// case.
        /// </summary>
        public string EvrinoProp_Error
        {
            get
            {
                return textBlock_Error.Text;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    textBox_Main.BorderBrush = null;
                    textBlock_Error.Visibility = Visibility.Collapsed;
                }
                else
                {
                    textBox_Main.BorderBrush = new SolidColorBrush(Color.FromRgb(242, 83, 55));
                    textBlock_Error.Visibility = Visibility.Visible;
                }
                textBlock_Error.Text = value;
            }
        }

        /// <summary>
        /// Write-only pass-through; a later change to EvrinoProp_Error or the mask handler
        /// overwrites this brush.
        /// </summary>
        public Brush EVRINO_BorderBrush { set { textBox_Main.BorderBrush = value; }  }

        private void textBox_Main_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.EvrinoProp_Mask))
            {
                string _formatted = "";
                int _index = -1;
                // The + quantifier needs at least one character, so an empty string fails to
                // match; each check pairs it with an IsNullOrWhiteSpace test so empty input is not
                // reported as invalid.
                string _pattern = "^[A-Za-z0-9]+$"; // паттерн, для проверки на разрешенные символы

                switch (this.EvrinoProp_Mask)
                {
                    // Dashes go before the characters at index 1 and 5, and the result is cut to
                    // 11 characters. Example: "ab12cd34ef" becomes "a-b12c-d34ef", cut to
                    // "a-b12c-d34e", shown as "A-B12C-D34E". This branch does no character check.
                    case "*-****-****.ToUpper()":

                        string _value = this.EvrinoProp_Value.Replace("-", "");
                        _formatted = ""; _index = -1;
                        foreach (Char c in _value)
                        {
                            _index++;
                            if (_index == 1 || _index == 5)
                            {
                                _formatted += "-";
                            }
                            _formatted += c;

                        }
                        if (_formatted.Length > 11) { _formatted = _formatted.Substring(0, 11); }
                        this.EvrinoProp_Value = _formatted.ToUpper();
                        // Reassigning the text moves the caret, so it is put back at the end so
                        // typing continues there.
                        this.textBox_Main.SelectionStart = this.textBox_Main.Text.Length;
                        
                        break;
                    case "*-********.ToUpper()":
                        // Text like "a-" is only uppercased, because stripping and re-adding
                        // dashes would turn it into "a" and drop the dash the user just typed.
                        if(this.EvrinoProp_Value.Count() == 2 && this.EvrinoProp_Value[1] == '-' && this.EvrinoProp_Value[0] != '-')
                        {
                            this.EvrinoProp_Value = this.EvrinoProp_Value.ToUpper();
                            this.textBox_Main.SelectionStart = this.textBox_Main.Text.Length;
                            if (!System.Text.RegularExpressions.Regex.Match(this.EvrinoProp_Value.Replace("-",""), _pattern).Success && !string.IsNullOrWhiteSpace(this.EvrinoProp_Value)) { this.EvrinoProp_Error = "Введены недопустимые символы"; }
                            else                                                          {                                                               this.EvrinoProp_Error = ""; }
                            break;
                        }
                        
                        // A dash goes before the second character and the result is cut to 10
                        // characters. Example: "ab1234567890" becomes "a-b1234567".
                        _value = this.EvrinoProp_Value.Replace("-", "");
                        _formatted = ""; _index = -1;
                        foreach (Char c in _value)
                        {
                            _index++;
                            if (_index == 1){_formatted += "-";}
                            _formatted += c;

                        }
                        if (_formatted.Length > 10) { _formatted = _formatted.Substring(0, 10); }

                        // The pattern is tested on the trimmed, dash-free text, while the blank
                        // test looks at the value before formatting.
                        if (!System.Text.RegularExpressions.Regex.Match(_formatted.Replace("-", ""), _pattern).Success && !string.IsNullOrWhiteSpace(this.EvrinoProp_Value))
                        {
                            this.textBox_Main.BorderBrush = new SolidColorBrush(Color.FromRgb(242, 83, 55));
                            this.EvrinoProp_Error = "Введены недопустимые символы"; this.EvrinoProp_Error = "Введены недопустимые символы";
                        }
                        else
                        {
                            this.textBox_Main.BorderBrush = null;
                            this.EvrinoProp_Error = "";this.EvrinoProp_Error = "";
                        }

                        this.EvrinoProp_Value = _formatted.ToUpper();
                        this.textBox_Main.SelectionStart = this.textBox_Main.Text.Length;

                        break;
                    // Same steps as the previous mask, but with no length limit.
                    case "*-n.ToUpper()":
                        if (this.EvrinoProp_Value.Count() == 2 && this.EvrinoProp_Value[1] == '-' && this.EvrinoProp_Value[0] != '-')
                        {
                            this.EvrinoProp_Value = this.EvrinoProp_Value.ToUpper();
                            this.textBox_Main.SelectionStart = this.textBox_Main.Text.Length;
                            if (!System.Text.RegularExpressions.Regex.Match(this.EvrinoProp_Value.Replace("-", ""), _pattern).Success && !string.IsNullOrWhiteSpace(this.EvrinoProp_Value)) { this.EvrinoProp_Error = "Введены недопустимые символы"; }
                            else                                                                                                                                    { this.EvrinoProp_Error = ""; }
                            break;
                        }

                        _value = this.EvrinoProp_Value.Replace("-", "");
                        _formatted = ""; _index = -1;
                        foreach (Char c in _value)
                        {
                            _index++;
                            if (_index == 1) { _formatted += "-"; }
                            _formatted += c;

                        }

                        if (!System.Text.RegularExpressions.Regex.Match(_formatted.Replace("-", ""), _pattern).Success && !string.IsNullOrWhiteSpace(this.EvrinoProp_Value))
                        {
                            this.textBox_Main.BorderBrush = new SolidColorBrush(Color.FromRgb(242, 83, 55));
                            this.EvrinoProp_Error = "Введены недопустимые символы"; this.EvrinoProp_Error = "Введены недопустимые символы";
                        }
                        else
                        {
                            this.textBox_Main.BorderBrush = null;
                            this.EvrinoProp_Error = ""; this.EvrinoProp_Error = "";
                        }

                        this.EvrinoProp_Value = _formatted.ToUpper();
                        this.textBox_Main.SelectionStart = this.textBox_Main.Text.Length;
                        break;
                    case "phone":
                        // Formatting is left to Helper_Mask.GetPhoneByMask, and any earlier error
                        // is always cleared.
                        string phone = EVRINO.PlayHelper.Helpers.Helper_Mask.GetPhoneByMask(this.EvrinoProp_Value);
                        this.EvrinoProp_Value = phone;
                        this.textBox_Main.SelectionStart = this.textBox_Main.Text.Length;
                        this.EvrinoProp_Error = ""; this.EvrinoProp_Error = "";
                        break;
                }
            }
        }



        /// <summary>
        /// Forwards the inner text box's key presses, with the original sender, to subscribers;
        /// nothing happens when there are none.
        /// </summary>
        private void textBox_Main_KeyDown(object sender, KeyEventArgs e)
        {
            if (EvrinoEv_KeyDown != null) { EvrinoEv_KeyDown(sender, e); }
        }

        public void TextBox_Main_Focus()
        {
            textBox_Main.Focus();
        }

        #region События

        public delegate void EvHandler(object sender, KeyEventArgs e);
        /// <summary>
        /// Nullable, and raised only from the inner text box's KeyDown handler.
        /// </summary>
        public event EvHandler? EvrinoEv_KeyDown;
        #endregion
    }
}
