/*
 * Stores and loads one file per chat message attachment at "<attachments folder><ID>\main.tmp".
 * Failures are reported through return values instead of exceptions.
 */
using System.IO;

namespace EVRINO.PlayHelper.Helpers
{
    public static class LocalFiles
    {
        private const string _fileName = "main.tmp";

        #region ChatMessageAttachment

        public static byte[]? Get_ChatMessageAttachment(long ID)
        {
            // The attachments base path in VarsWin ends with a backslash, so the ID can be
            // appended directly.
            var path = $"{VarsWin.FilesPath_Media_ChatMessageAttachments}{ID}\\{_fileName}";

            byte[]? result;

            if (File.Exists(path))
            {
                try
                {
                    result = File.ReadAllBytes(path);
                }
                catch
                {
                    // A read error gives null, which is the same result as a missing file.
                    result = null;
                }
            }
            else
                return null;

            return result;
        }

        /// <summary>
        /// Return: IS_OK
        /// </summary>
        public static int Add_ChatMessageAttachment(byte[]? FileData, long ID)
        {
            if (FileData == null)
                return -1;

            if (ID <= 0)
                return -1;

            var folder = $"{VarsWin.FilesPath_Media_ChatMessageAttachments}{ID}";
            var path = $"{folder}\\{_fileName}";

            // Folder creation is outside the try block, so its exceptions reach the caller instead
            // of becoming -1.
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            try
            {
                File.WriteAllBytes(path, FileData);
            }
            catch
            {
                return -1;
            }

            return 1;
        }

        #endregion
    }
}
