/*
 * Shows a chat message with a file attachment, with text and date passed straight to two text
 * blocks and the attachment model merely stored. Clicking the main text opens a save dialog
 * prefilled with the attachment's file name and writes its bytes there. Missing data, a cancelled
 * write that throws, or any other failed path ends in an error message on the main window.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EVRINO.PlayHelper.Components
{
    /// <summary>
    /// Interaction logic for UC_Chat_ClientFile.xaml
    /// </summary>
    public partial class UC_Chat_ClientFile : UserControl
    {

        public UC_Chat_ClientFile()
        {
            InitializeComponent();
        }

        #region PROPERTIES
        /// <summary>
        /// The getter reads textBlock_Main directly, so it reflects whatever is on screen.
        /// </summary>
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
        /// <summary>
        /// Not connected to the display; the caller sets the visible text separately through
        /// EvrinoProp_Value.
        /// </summary>
        public Datas.WebModels.Model_Api_ChatMessageAttachment? EvrinoProp_File
        {
            get { return _evrinoProp_File; }
            set { _evrinoProp_File = value; }
        }
        private Datas.WebModels.Model_Api_ChatMessageAttachment? _evrinoProp_File;
        #endregion
        #region EVENTS
        private void textBlock_Main_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Null-conditional access makes the comparison false for a null attachment, so null,
            // an ID of zero or less, and null data all lead to the error dialog.
            if (EvrinoProp_File?.ID > 0 && EvrinoProp_File.FileData != null)
            {
                var SaveFileDialog_1 = new Microsoft.Win32.SaveFileDialog();
                SaveFileDialog_1.FileName = EvrinoProp_File.FileName;
                var result = SaveFileDialog_1.ShowDialog();
                // Cancelling the dialog is treated as a deliberate exit and shows nothing.
                if (result != true) return;
                // Only a successful write reaches this return; a thrown exception is caught and
                // the code continues into the error dialog.
                try { File.WriteAllBytes(SaveFileDialog_1.FileName, EvrinoProp_File.FileData); return; }
                catch { }
            }
            // Error reporting depends on the main window being the MainWindow type; with any other
            // main window, failures are silent.
            if (Application.Current.MainWindow is MainWindow)
            {
                (Application.Current.MainWindow as MainWindow)!.contentDialog_Info.Visibility = Visibility.Visible;
                (Application.Current.MainWindow as MainWindow)!.textBlock_ModalInfo_Error_Title.Text = "Ошибка";
                (Application.Current.MainWindow as MainWindow)!.textBlock_ModalInfo_Error_Content.Text = "Ошибка скачивания файла";
            }
        }
        #endregion
    }
}
