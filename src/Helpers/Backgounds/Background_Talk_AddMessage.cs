/*
 * Runs a single Talks.AddMessage call on a BackgroundWorker, using the login and Guid that
 * AppConfig reads from the config file. Start puts the request ID and text into fields that
 * Bw_DoWork reads later, so a Start made while a call is running is ignored along with its
 * arguments. The completion handler gets -1 and the exception's message if the call threw;
 * otherwise it gets the server's number and an empty message.
 */
using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.Prefs;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    /// <summary>
    /// Sends one text to the talk of a request off the UI thread and reports the server's result
    /// through EvrinoEv_Complete.
    /// </summary>
    public class Background_Talk_AddMessage
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(int Result, string Message);

        public event EvHandler_Result? EvrinoEv_Complete;

        private string _message = "";
        private int _result;

        private string _value = "";

        private int _requestID;

        public Background_Talk_AddMessage()
        {
            _log = log4net.LogManager.GetLogger(GetType().Namespace + "." + GetType().Name);
            _bl = new BL_Context();


            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += Bw_DoWork;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
        }

        public void Start(int RequestID, string Value)
        {
            if (!_bw.IsBusy)
            {
                _requestID = RequestID;
                _value = Value;

                _bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// CancelAsync only sets CancellationPending, and Bw_DoWork never reads it, so a call that
        /// is already running still finishes and EvrinoEv_Complete still fires.
        /// </summary>
        public void Stop()
        {
            if (_bw.IsBusy)
                _bw.CancelAsync();
        }

        private void Bw_DoWork(object? sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The login and Guid are read from the file at the moment the worker runs, so if they
            // are cleared before this line they go out as empty strings.
            _result = _bl.Talks.AddMessage(AppConfig.Client_Login, AppConfig.Client_Guid, _requestID, _value);

            _message = "";
        }

        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            EvrinoEv_Complete?.Invoke(e.Error == null ? _result : -1, e.Error?.Message ?? _message);
        }
    }
}
