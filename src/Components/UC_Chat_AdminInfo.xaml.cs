/*
 * Displays an informational chat entry as a line of text beside an image, with both properties
 * writing straight into named XAML elements.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EVRINO.PlayHelper.Components
{
    /// <summary>
    /// Interaction logic for UC_Chat_AdminInfo.xaml
    /// </summary>
    public partial class UC_Chat_AdminInfo : UserControl
    {

        public UC_Chat_AdminInfo()
        {
            InitializeComponent();
        }

        #region PROPERTIES
        public string EvrinoProp_Value
        {
            get { return textBlock_Main.Text; }
            set { textBlock_Main.Text = value; }
        }
        /// <summary>
        /// Write-only; the value goes directly to image_Main.Source, so it cannot be read back from
        /// this control.
        /// </summary>
        public ImageSource EvrinoProp_Image
        {
            set{ image_Main.Source = value; }
        }
        #endregion
    }
}
