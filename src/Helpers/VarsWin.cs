/*
 * Holds process-wide state that is shared across pages: authorization flags, the login phone, the
 * selected key type, storage paths, cached server lists, the last change date per data kind, and
 * service links. None of these values are persisted here. Pages read and replace them directly.
 * For example, Page_Main swaps in List_KeyType and Page_Profile reads List_Request.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EVRINO.PlayHelper.Datas.WebModels;

namespace EVRINO.PlayHelper.Helpers
{
    public static class VarsWin
    {
        #region Base

        // VERSION
        public const string Version_Str = "1.24.7.19";

        // FLAG
        public static bool Flag_IsAuthorizing { get; set; } = false;
        /// <summary>
        /// Page_Main checks this before moving to activation. The logout in Page_Profile sets it to
        /// false together with Flag_IsAuthorizing.
        /// </summary>
        public static bool Flag_IsAuthorized { get; set; } = false;
        public static string LoginPhone = "";
        public static string LoginPhoneSecure = "";

        // KEYS
        public static Model_Api_KeyType Selected_KeyType = null;
        /// <summary>
        /// Null means that whether the account is Turkish has not been determined yet.
        /// </summary>
        public static bool? Flag_IsTurkishAccount = null;

        // DIRECTORYS / FILES
        public static readonly string Directory_Base = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "");
        /// <summary>
        /// The config, log4net config and media paths all sit under PlayHelper in the user's
        /// roaming ApplicationData folder.
        /// </summary>
        public static readonly string FilePath_EVRINO_Config = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "PlayHelper/EVRINO.Config");
        public static readonly string FilePath_log4net_config = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "PlayHelper/log4net.config");
        /// <summary>
        /// The trailing backslash lets LocalFiles append an attachment ID straight after this path.
        /// </summary>
        public static readonly string FilesPath_Media_ChatMessageAttachments = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "PlayHelper\\media", "chat_message_attachments\\");

        #endregion

        #region Client

        public static Model_Api_ClientData ClientData = null;

        public static string Last_Date_ClientChange = null;

        #endregion

        #region ChangeDates

        public static Model_Api_ChangeDates ChangeDates = null;

        #endregion

        #region KeyType

        /// <summary>
        /// Starts empty, so Page_Main shows no buttons until the first fetch completes. After that,
        /// each non-empty result replaces the whole list.
        /// </summary>
        public static List<Model_Api_KeyType> List_KeyType = new List<Model_Api_KeyType>();

        /// <summary>
        /// Page_Main copies this from ChangeDates.Date_KeyData_TypeChange, so it stays null while
        /// ChangeDates is null.
        /// </summary>
        public static string Last_Date_KeyTypeChange = null;

        #endregion

        #region RequestStatus

        public static List<Model_Api_RequestStatus> List_RequestStatus = new List<Model_Api_RequestStatus>();

        #endregion

        #region Request

        /// <summary>
        /// Page_Profile shows these two per row in list order.
        /// </summary>
        public static List<Model_Api_Request> List_Request = new List<Model_Api_Request>();

        public static string Last_Date_RequestChange = null;

        #endregion

        #region Chat

        public static string Last_Date_ChatChange = null;

        #endregion

        #region Links

        /// <summary>
        /// OpenLink treats null as "not received yet" and shows the wait message.
        /// </summary>
        public static string LinkForBuy = null;
        public static string LinkPrivacy = null;
        public static string LinkTerms = null;

        #endregion

        public static int Chat_UnreadedCount = 0;

        public static int Selected_RequestID = 0;
    }
}
