using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.Prefs;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    /// <summary>
    /// Submits a new purchase request for the signed-in client. The server's integer result is both
    /// reported and stored as the selected request ID.
    /// </summary>
    public class Background_Request_Add
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(int Result, string Message);

        public event EvHandler_Result? EvrinoEv_Complete;

        private string _message = "";
        private string _fIO = "";
        private string _phone = "";

        private string _email = "";
        private string _keyVal = "";
        private int _result;

        private int _consoleTypeID;

        public Background_Request_Add()
        {
            _log = log4net.LogManager.GetLogger(GetType().Namespace + "." + GetType().Name);
            _bl = new BL_Context();


            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += Bw_DoWork;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
        }

        /// <summary>
        /// All five values are stored before the worker starts. A call made while busy drops them
        /// all, so a form should wait for EvrinoEv_Complete before resubmitting.
        /// </summary>
        public void Start(int ConsoleTypeID, string FIO, string Phone, string Email, string KeyVal)
        {
            if (!_bw.IsBusy)
            {
                _consoleTypeID = ConsoleTypeID;
                _fIO = FIO;
                _phone = Phone;
                _email = Email;
                _keyVal = KeyVal;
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
            // The server's message is passed on as is; most other workers here send an empty one
            // unless DoWork threw.
            _result = _bl.Requests.RequestAdd(AppConfig.Client_Login, AppConfig.Client_Guid,
                _consoleTypeID, _fIO, _phone, _email, _keyVal, out _message);
            // This is set before the completion event, so handlers and later date-change lookups
            // see it. It is overwritten on every run, whatever the result.
            VarsWin.Selected_RequestID = _result;
        }

        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            EvrinoEv_Complete?.Invoke(e.Error == null ? _result : -1, e.Error?.Message ?? _message);
        }
    }
}
