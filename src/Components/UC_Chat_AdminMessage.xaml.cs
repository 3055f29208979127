/*
 * Displays a plain chat message with its date. Both properties read and write the text blocks
 * directly, keeping no copy of their own.
 */
using System.Windows.Controls;

namespace EVRINO.PlayHelper.Components
{
    /// <summary>
    /// Interaction logic for UC_Chat_AdminMessage.xaml
    /// </summary>
    public partial class UC_Chat_AdminMessage : UserControl
    {

        public UC_Chat_AdminMessage()
        {
            InitializeComponent();
        }

        #region PROPERTIES
        public string EvrinoProp_Value
        {
            get { return textBlock_Main.Text; }
            set { textBlock_Main.Text = value; }
        }
        public string EvrinoProp_Date
        {
            get { return textBlock_Date.Text; }
            set { textBlock_Date.Text = value; }
        }
        #endregion
    }
}
