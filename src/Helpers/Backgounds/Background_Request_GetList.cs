/*
 * Fetches the signed-in client's requests on a BackgroundWorker thread, sending
 * AppConfig.Client_Login and Client_Guid. It passes the list to EvrinoEv_Complete on the thread
 * that called Start. Nothing is cached or written to VarsWin, so each Start that is not ignored
 * makes one fresh server call.
 */
using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    public class Background_Request_GetList
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(List<Model_Api_Request>? Data);

        public event EvHandler_Result? EvrinoEv_Complete;

        private List<Model_Api_Request>? _data;

        public Background_Request_GetList()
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
            _data = _bl.Requests.GetRequestsList(AppConfig.Client_Login, AppConfig.Client_Guid);
        }

        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A null list means either that the call returned null or that DoWork threw; unlike
            // the integer-result workers, this one does not pass on the exception's text.
            EvrinoEv_Complete?.Invoke(e.Error == null ? _data : null);
        }
    }
}
