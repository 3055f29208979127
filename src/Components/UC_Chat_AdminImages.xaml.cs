/*
 * Shows a chat message with one or two image attachments and lets the user save either one to
 * disk. EvrinoProp_IsTwo switches between a two-image panel and a single-image button. The image
 * setters fill the brushes of both layouts, and the attachment models are stored apart from the
 * pictures. Each click handler saves its own attachment through a save dialog. It falls back to an
 * error message on the main window when nothing is written.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EVRINO.PlayHelper.Components
{
    /// <summary>
    /// Interaction logic for UC_Chat_AdminImages.xaml
    /// </summary>
    public partial class UC_Chat_AdminImages : UserControl
    {

        public UC_Chat_AdminImages()
        {
            InitializeComponent();
        }

        #region PROPERTIES
        /// <summary>
        /// Write-only switch. True shows stackPanel_1 and collapses button_2, and false does the
        /// reverse, so after any set exactly one of the two is visible.
        /// </summary>
        public bool EvrinoProp_IsTwo
        {
            set
            {
                if (value == true)
                {
                    stackPanel_1.Visibility = Visibility.Visible;
                    button_2.Visibility = Visibility.Collapsed;
                }
                else
                {
                    stackPanel_1.Visibility = Visibility.Collapsed;
                    button_2.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The first image goes to both imageBrush_1_1 and imageBrush_2, so it appears whichever
        /// layout EvrinoProp_IsTwo selects. Like the other image setter, it has no getter.
        /// </summary>
        public ImageSource EvrinoProp_Image1
        {
            set
            {
                imageBrush_1_1.ImageSource = value;
                imageBrush_2.ImageSource = value;
            }
        }
        /// <summary>
        /// Plain storage: what is drawn comes from EvrinoProp_Image1, so the caller must set both
        /// for the saved file to match the shown picture.
        /// </summary>
        public Datas.WebModels.Model_Api_ChatMessageAttachment? EvrinoProp_File1
        {
            get { return _evrinoProp_File1; }
            set { _evrinoProp_File1 = value; }
        }
        private Datas.WebModels.Model_Api_ChatMessageAttachment? _evrinoProp_File1;

        /// <summary>
        /// Only imageBrush_1_2 receives the second image; the single-image layout never shows it.
        /// </summary>
        public ImageSource EvrinoProp_Image2
        {
            set
            {
                imageBrush_1_2.ImageSource = value;
            }
        }
        public Datas.WebModels.Model_Api_ChatMessageAttachment? EvrinoProp_File2
        {
            get { return _evrinoProp_File2; }
            set { _evrinoProp_File2 = value; }
        }
        private Datas.WebModels.Model_Api_ChatMessageAttachment? _evrinoProp_File2;
        #endregion
        #region EVENTS
        /// <summary>
        /// Saves EvrinoProp_File1. A null attachment, an ID of zero or less, or null data skips
        /// directly to the error dialog.
        /// </summary>
        private void Button_Image_1_Click(object sender, RoutedEventArgs e)
        {
            if (EvrinoProp_File1?.ID > 0 && EvrinoProp_File1.FileData != null)
            {
                var SaveFileDialog_1 = new Microsoft.Win32.SaveFileDialog();
                SaveFileDialog_1.FileName = EvrinoProp_File1.FileName;
                var result = SaveFileDialog_1.ShowDialog();
                // Cancelling the dialog returns without showing an error.
                if (result != true) return;
                // The return after writing is what keeps a successful save from reaching the error
                // dialog; any exception from the write is caught and falls through to it.
                try { File.WriteAllBytes(SaveFileDialog_1.FileName, EvrinoProp_File1.FileData); return; }
                catch { }
            }
            // The error title and text are set only when the main window is the MainWindow type.
            if (Application.Current.MainWindow is MainWindow)
            {
                (Application.Current.MainWindow as MainWindow)!.contentDialog_Info.Visibility = Visibility.Visible;
                (Application.Current.MainWindow as MainWindow)!.textBlock_ModalInfo_Error_Title.Text = "Ошибка";
                (Application.Current.MainWindow as MainWindow)!.textBlock_ModalInfo_Error_Content.Text = "Ошибка скачивания изображения";
            }
        }

        /// <summary>
        /// Same flow as Button_Image_1_Click but for EvrinoProp_File2, with the same error text on
        /// failure.
        /// </summary>
        private void Button_Image_2_Click(object sender, RoutedEventArgs e)
        {
            if (EvrinoProp_File2?.ID > 0 && EvrinoProp_File2.FileData != null)
            {
                var SaveFileDialog_1 = new Microsoft.Win32.SaveFileDialog();
                SaveFileDialog_1.FileName = EvrinoProp_File2.FileName;
                var result = SaveFileDialog_1.ShowDialog();
                if (result != true) return;
                try { File.WriteAllBytes(SaveFileDialog_1.FileName, EvrinoProp_File2.FileData); return; }
                catch { }
            }
            if (Application.Current.MainWindow is MainWindow)
            {
                (Application.Current.MainWindow as MainWindow)!.contentDialog_Info.Visibility = Visibility.Visible;
                (Application.Current.MainWindow as MainWindow)!.textBlock_ModalInfo_Error_Title.Text = "Ошибка";
                (Application.Current.MainWindow as MainWindow)!.textBlock_ModalInfo_Error_Content.Text = "Ошибка скачивания изображения";
            }
        }
        #endregion
    }
}
