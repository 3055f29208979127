/*
 * Uploads one file as a chat attachment for the signed-in client on a BackgroundWorker thread,
 * then reports the server's integer result to EvrinoEv_Complete on the thread that called Start.
 * Start copies the name, bytes and image flag into fields. DoWork passes them with the client's
 * login and GUID to AddMessage_WithAttach. The completed handler reports -1 with the exception's
 * message when DoWork threw, and otherwise the result with an empty message.
 */
using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.Prefs;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    public class Background_Chat_AddMessageWithAttach
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(int Result, string Message);

        public event EvHandler_Result? EvrinoEv_Complete;

        private bool _flag_IsImage;
        private string _message = "";
        private string _fileName = "";
        private byte[] _fileData = Array.Empty<byte>();
        private int _result;

        public Background_Chat_AddMessageWithAttach()
        {
            _log = log4net.LogManager.GetLogger(GetType().Namespace + "." + GetType().Name);
            _bl = new BL_Context();


            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += Bw_DoWork;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
        }

        /// <summary>
        /// The byte array is kept by reference, so the caller should leave it unchanged until
        /// EvrinoEv_Complete fires. A call made while busy is dropped with all three values.
        /// </summary>
        public void Start(string FileName, byte[] FileData, bool Flag_IsImage)
        {
            if (!_bw.IsBusy)
            {
                _fileName = FileName;
                _fileData = FileData;
                _flag_IsImage = Flag_IsImage;

                _bw.RunWorkerAsync();
            }
        }

        public void Stop()
        {
            if (_bw.IsBusy)
                _bw.CancelAsync();
        }

        private void Bw_DoWork(object? sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on the worker thread and reads only the fields set in Start, which no other
            // call changes while IsBusy is true.
            _result = _bl.Chats.AddMessage_WithAttach(AppConfig.Client_Login, AppConfig.Client_Guid, _fileName, _fileData, _flag_IsImage);

            _message = "";
        }

        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A throw leaves _result holding the previous run's value, so -1 is reported instead
            // of reading the field.
            EvrinoEv_Complete?.Invoke(e.Error == null ? _result : -1, e.Error?.Message ?? _message);
        }
    }
}
