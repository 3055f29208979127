/*
 * Fetches the list of request statuses on a BackgroundWorker thread and hands it to
 * EvrinoEv_Complete on the thread that called Start. GetRequestStatusesList takes no client login
 * or GUID. The handler receives null both when the call returns null and when DoWork threw, since
 * the exception itself is not passed on.
 */
using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.WebModels;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    public class Background_RequestStatus_GetList
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(List<Model_Api_RequestStatus>? Data);

        public event EvHandler_Result? EvrinoEv_Complete;

        private List<Model_Api_RequestStatus>? _data;

        public Background_RequestStatus_GetList()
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
            _data = _bl.Requests.GetRequestStatusesList();
        }

        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // _data still holds any list from a previous run, so a throw is mapped to null rather
            // than reporting that old list.
            EvrinoEv_Complete?.Invoke(e.Error == null ? _data : null);
        }
    }
}
