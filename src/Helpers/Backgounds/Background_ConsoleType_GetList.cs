/*
 * Fetches the list of key types from the server on a BackgroundWorker thread and hands it to
 * EvrinoEv_Complete on the thread that called Start. The call passes no client login or GUID. The
 * handler gets null both when the server returns none and when DoWork threw, and cannot tell the
 * two apart.
 */
using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.WebModels;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    public class Background_ConsoleType_GetList
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(List<Model_Api_KeyType>? Data);

        public event EvHandler_Result? EvrinoEv_Complete;

        private List<Model_Api_KeyType>? _data;

        public Background_ConsoleType_GetList()
        {
            _log = log4net.LogManager.GetLogger(GetType().Namespace + "." + GetType().Name);
            _bl = new BL_Context();


            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += Bw_DoWork;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
        }

        /// <summary>
        /// A second Start during a load is ignored, and its caller hears the outcome only through
        /// the running load's event.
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
            _data = _bl.KeyTypes.GetList();
        }

        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            EvrinoEv_Complete?.Invoke(e.Error == null ? _data : null);
        }
    }
}
