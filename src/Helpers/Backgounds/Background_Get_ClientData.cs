/*
 * Fetches the signed-in client's data on a BackgroundWorker thread, using AppConfig.Client_Login
 * and Client_Guid. It passes the data with a message to EvrinoEv_Complete on the thread that
 * called Start. Unlike the change-date and link workers, it writes nothing to VarsWin, so the
 * handler alone decides what happens to the result.
 */
using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    public class Background_Get_ClientData
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(Model_Api_ClientData? Result, string Message);

        public event EvHandler_Result? EvrinoEv_Complete;

        private Model_Api_ClientData? _result;
        private string _message = "";

        public Background_Get_ClientData()
        {
            _log = log4net.LogManager.GetLogger(GetType().Namespace + "." + GetType().Name);
            _bl = new BL_Context();


            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += Bw_DoWork;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
        }

        /// <summary>
        /// Ignored while a fetch runs, so the running fetch's event is the only one raised.
        /// </summary>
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
            _result = _bl.Clients.GetClientData(AppConfig.Client_Login, AppConfig.Client_Guid);

            // Reset on every successful run so the handler gets an empty message; only a throw
            // yields a non-empty one.
            _message = "";
        }

        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Result may be null, and is null when DoWork threw; Message is then the exception's.
            EvrinoEv_Complete?.Invoke(e.Error == null ? _result : null, e.Error?.Message ?? _message);
        }
    }
}
