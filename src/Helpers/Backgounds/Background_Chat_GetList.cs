/*
 * Loads the signed-in client's chat messages on a BackgroundWorker thread and fills in each
 * attachment's bytes before handing the list to EvrinoEv_Complete. Each attachment is looked up
 * first in LocalFiles by its ID. Only when that returns null is it fetched from the server and
 * saved through LocalFiles, so later loads find it there. IsBusy lets callers check the worker's
 * state before calling Start.
 */
using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;

namespace EVRINO.PlayHelper.Helpers.Backgounds
{
    public class Background_Chat_GetList
    {
        private readonly log4net.ILog _log;

        private readonly System.ComponentModel.BackgroundWorker _bw = new System.ComponentModel.BackgroundWorker();

        private BL_Context _bl;

        public delegate void EvHandler_Result(List<Model_Api_ChatMessage> Data);

        public event EvHandler_Result? EvrinoEv_Complete;

        private List<Model_Api_ChatMessage>? _data;

        public Background_Chat_GetList()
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

        /// <summary>
        /// Exposes the worker's state, so a caller can tell when Start would be ignored silently
        /// because a load is still running.
        /// </summary>
        public bool IsBusy()
        {
            return _bw.IsBusy;
        }

        public void Stop()
        {
            if (_bw.IsBusy)
                _bw.CancelAsync();
        }

        private void Bw_DoWork(object? sender, System.ComponentModel.DoWorkEventArgs e)
        {
            _data = _bl.Chats.GetList(AppConfig.Client_Login, AppConfig.Client_Guid);

            // прогрузка вложений
            if (_data != null && _data.Any())
            {
                // The attachment objects are changed in place, so the list handed to the handler
                // already carries the bytes.
                foreach (Model_Api_ChatMessage mes in _data)
                {
                    if (mes.List_Attachments != null && mes.List_Attachments.Any())
                    {
                        foreach (Model_Api_ChatMessageAttachment att in mes.List_Attachments)
                        {
                            byte[]? temp = LocalFiles.Get_ChatMessageAttachment(att.ID);
                            // Example: a message with two attachments, one already stored locally,
                            // costs one GetAttachment call, and the stored one is read through
                            // LocalFiles only.
                            if (temp == null)
                            {
                                temp = _bl.Chats.GetAttachment(AppConfig.Client_Login, AppConfig.Client_Guid, att.ID);
                                // When the server also returns null, FileData is left as GetList
                                // set it and nothing is stored, so the next load asks the server
                                // again.
                                if (temp != null)
                                {
                                    LocalFiles.Add_ChatMessageAttachment(temp, att.ID);

                                    att.FileData = temp;
                                }
                            } else
                            {
                                att.FileData = temp;
                            }
                        }
                    }
                }
            }
        }

        private void Bw_RunWorkerCompleted(object? sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Handlers receive null when the list call returns null or DoWork threw, even though
            // the parameter type is non-nullable.
            EvrinoEv_Complete?.Invoke((e.Error == null ? _data : null)!);
        }
    }
}
