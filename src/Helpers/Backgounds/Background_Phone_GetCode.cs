/*
 * Calls Clients.Phone_GetCode for one phone number on a BackgroundWorker thread and reports the
 * integer result to EvrinoEv_Complete on the thread that called Start. No client login or GUID is
 * sent, only the number given to Start. Start stores that number in a field that DoWork reads, and
 * a call made while busy drops its number.
 */
using EVRINO.PlayHelper.Datas.Business;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    public class Background_Phone_GetCode
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(int Result, string Message);

        public event EvHandler_Result? EvrinoEv_Complete;

        private int _result;
        private string _message = "";
        private string _phone = "";

        public Background_Phone_GetCode()
        {
            _log = log4net.LogManager.GetLogger(GetType().Namespace + "." + GetType().Name);
            _bl = new BL_Context();


            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += Bw_DoWork;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
        }

        public void Start(string Phone)
        {
            if (!_bw.IsBusy)
            {
                _phone = Phone;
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
            // The number is passed exactly as given, and this class neither trims nor checks it,
            // so any checking is left to Phone_GetCode.
            _result = _bl.Clients.Phone_GetCode(_phone);

            _message = "";
        }

        /// <summary>
        /// Result is the server's integer status and Message is empty; if DoWork threw, they are -1
        /// and the exception's message.
        /// </summary>
        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            EvrinoEv_Complete?.Invoke(e.Error == null ? _result : -1, e.Error?.Message ?? _message);
        }
    }
}
