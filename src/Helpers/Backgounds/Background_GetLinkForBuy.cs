/*
 * Loads three links from the server on a BackgroundWorker thread, stores them in VarsWin, then
 * raises EvrinoEv_Complete. The links reach callers through VarsWin rather than through the event
 * argument. The three calls run in order, so if one throws, the later values keep what they held
 * before. The completed handler does not look at e.Error and raises the event the same way in
 * either case.
 */
using EVRINO.PlayHelper.Datas.Business;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    public class Background_GetLinkForBuy
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(string? Result);

        public event EvHandler_Result? EvrinoEv_Complete;

        private string? _result;

        public Background_GetLinkForBuy()
        {
            _log = log4net.LogManager.GetLogger(GetType().Namespace + "." + GetType().Name);
            _bl = new BL_Context();


            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += Bw_DoWork;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
        }

        /// <summary>
        /// Ignored while busy, so a second Start during a load neither repeats the calls nor raises
        /// a second event.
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
            // These three values are written on the worker thread. Read them only after
            // EvrinoEv_Complete fires, when all three have been set.
            VarsWin.LinkForBuy = _bl.Clients.GetLink_ForBuy();
            VarsWin.LinkPrivacy = _bl.Clients.GetLink_Privacy();
            VarsWin.LinkTerms = _bl.Clients.GetLink_Terms();
        }

        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            EvrinoEv_Complete?.Invoke(_result);
        }
    }
}
