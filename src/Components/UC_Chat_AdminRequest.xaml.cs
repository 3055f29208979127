/*
 * Displays one line of text. EvrinoProp_Value reads and writes textBlock_Main.Text directly, with
 * no backing field.
 */
using System.Windows.Controls;

namespace EVRINO.PlayHelper.Components
{
    /// <summary>
    /// Interaction logic for UC_Chat_AdminRequest.xaml
    /// </summary>
    public partial class UC_Chat_AdminRequest : UserControl
    {

        public UC_Chat_AdminRequest()
        {
            InitializeComponent();
        }

        #region PROPERTIES
        public string EvrinoProp_Value
        {
            get { return textBlock_Main.Text; }
            set { textBlock_Main.Text = value; }
        }
        #endregion
    }
}
