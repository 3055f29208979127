using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.Prefs;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    /// <summary>
    /// Calls Chats.MarkaAsReaded_AllFromUsers off the UI thread. The server's integer result goes
    /// to EvrinoEv_Complete, and Message is empty unless DoWork threw.
    /// </summary>
    public class Background_MarkaAsReaded_AllFromUsers
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(int Result, string Message);

        public event EvHandler_Result? EvrinoEv_Complete;

        private string _message = "";
        private int _result;

        public Background_MarkaAsReaded_AllFromUsers()
        {
            _log = log4net.LogManager.GetLogger(GetType().Namespace + "." + GetType().Name);
            _bl = new BL_Context();


            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += Bw_DoWork;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
        }

        public void Start()
        {
            if (!_bw.IsBusy)
            {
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
            _result = _bl.Chats.MarkaAsReaded_AllFromUsers(AppConfig.Client_Login, AppConfig.Client_Guid);

            _message = "";
        }

        /// <summary>
        /// This runs after DoWork on the thread that called Start. If DoWork threw, it reports -1
        /// and the exception's message.
        /// </summary>
        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            EvrinoEv_Complete?.Invoke(e.Error == null ? _result : -1, e.Error?.Message ?? _message);
        }
    }
}
