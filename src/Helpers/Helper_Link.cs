/*
 * Opens a link with the operating system's default handler and reports problems in the info dialog
 * of MainWindow. A blank value does not start any process. It shows a "getting the link, please
 * wait" message instead. A non-blank value is first passed straight to Process.Start. If that
 * throws, a second attempt picks a launcher by platform. If the second attempt also fails, a
 * "could not open the link" error appears. Both messages need Application.Current.MainWindow to be
 * a MainWindow, and otherwise the method returns without any feedback.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;

namespace EVRINO.PlayHelper.Helpers
{
    public static class Helper_Link
    {
        #region Public

        public static void OpenLink(string Value)
        {
            if (String.IsNullOrWhiteSpace(Value))
            {
                // The dialog opens only when the main window is a MainWindow, because the text
                // blocks belong to that class.
                if (Application.Current.MainWindow is MainWindow)
                {
                    (Application.Current.MainWindow as MainWindow).contentDialog_Info.Visibility = Visibility.Visible;
                    (Application.Current.MainWindow as MainWindow).textBlock_ModalInfo_Error_Title.Text = "Получение ссылки";
                    (Application.Current.MainWindow as MainWindow).textBlock_ModalInfo_Error_Content.Text = "Дождитесь получения ссылки...";
                }

                return;
            }

            try { Process.Start(Value); }
            catch
            {
                try
                {
                    // Windows opens the value through the shell, Linux hands it to xdg-open, and
                    // macOS hands it to open.
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        // UseShellExecute lets Windows open a URL or document with its registered
                        // handler rather than treating it as an executable.
                        Process.Start(new ProcessStartInfo(Value) { UseShellExecute = true });
                    }
                    else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                        Process.Start(fileName: "xdg-open", Value);
                    else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                        Process.Start("open", Value);
                    else
                        throw;
                }
                catch
                {
                    // The bare throw used for other platforms rethrows the first exception, and
                    // this catch handles it, so every failure path ends here.
                    if (Application.Current.MainWindow is MainWindow)
                    {
                        (Application.Current.MainWindow as MainWindow).contentDialog_Info.Visibility = Visibility.Visible;
                        (Application.Current.MainWindow as MainWindow).textBlock_ModalInfo_Error_Title.Text = "Ошибка";
                        (Application.Current.MainWindow as MainWindow).textBlock_ModalInfo_Error_Content.Text = "Не удалось открыть ссылку";
                    }
                }
            }
        }

        #endregion
    }
}
