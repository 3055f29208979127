using EVRINO.PlayHelper.Datas.Business;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    /// <summary>
    /// Second sign-in step: sends the phone and code, then hands the server's result and salt to
    /// EvrinoEv_Complete.
    /// </summary>
    public class Background_Phone_Login
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(int Result, string Message, string Salt);

        public event EvHandler_Result? EvrinoEv_Complete;

        private int _result;
        private string _message = "";
        private string _phone = "";
        private string _code = "";

        private string _salt = "";


        public Background_Phone_Login()
        {
            _log = log4net.LogManager.GetLogger(GetType().Namespace + "." + GetType().Name);
            _bl = new BL_Context();


            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += Bw_DoWork;
            _bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
        }

        /// <summary>
        /// Phone and code are stored together. A call made while busy drops the pair.
        /// </summary>
        public void Start(string Phone, string Code)
        {
            if (!_bw.IsBusy)
            {
                _phone = Phone;
                _code = Code;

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
            // The salt comes back as an out value into a field, so the completed handler can
            // pass it on.
            _result = _bl.Clients.Phone_Login(_phone, _code, out _salt);

            _message = "";
        }

        /// <summary>
        /// This runs after DoWork on the starting thread. Salt is whatever Phone_Login wrote to its
        /// out value, and Message is empty. If DoWork threw, Result is -1, Salt is empty and Message
        /// is the exception's.
        /// </summary>
        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            EvrinoEv_Complete?.Invoke(e.Error == null ? _result : -1, e.Error?.Message ?? _message, e.Error == null ? _salt : "");
        }
    }
}
