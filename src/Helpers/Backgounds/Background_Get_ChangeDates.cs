/*
 * Loads change dates on a BackgroundWorker thread, keeps a non-null result in VarsWin.ChangeDates
 * and passes it to EvrinoEv_Complete. Which server call is made depends on
 * VarsWin.Flag_IsAuthorized at the time DoWork runs, not when Start was called.
 */
using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    public class Background_Get_ChangeDates
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(Model_Api_ChangeDates? Data);

        public event EvHandler_Result? EvrinoEv_Complete;

        private Model_Api_ChangeDates? _data;
        public Background_Get_ChangeDates()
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
            // The signed-in branch sends VarsWin.Selected_RequestID, which the request-adding
            // workers in this folder overwrite with their result, so the dates follow the request
            // last written there.
            if (VarsWin.Flag_IsAuthorized)
                _data = _bl.Clients.GetChangeDatesAuth(AppConfig.Client_Login, AppConfig.Client_Guid, VarsWin.Selected_RequestID);
            else
                _data = _bl.Clients.GetChangeDates();

            // A null response leaves the previous VarsWin.ChangeDates in place, while the handler
            // still receives null.
            if (_data != null)
                VarsWin.ChangeDates = _data;
        }

        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            EvrinoEv_Complete?.Invoke(e.Error == null ? _data : null);
        }
    }
}
