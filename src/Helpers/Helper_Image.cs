/*
 * Turns raw image bytes into a WPF BitmapImage by pointing its stream source at the bytes between
 * BeginInit and EndInit.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace EVRINO.PlayHelper.Helpers
{
    public static class Helper_Image
    {
        #region BitmapImage

        /// <summary>
        /// Get BitmapImage from data
        /// </summary>
        public static BitmapImage Get_BitmapImage_FromBytes(byte[] FileData)
        {
            using var memory = new MemoryStream();

            var bitmap = new BitmapImage();

            bitmap.BeginInit();
            // The decoder reads from a new stream that wraps FileData, and the MemoryStream
            // constructor throws if FileData is null.
            bitmap.StreamSource = new MemoryStream(FileData);
            bitmap.EndInit();

            return bitmap;
        }

        #endregion
    }
}
