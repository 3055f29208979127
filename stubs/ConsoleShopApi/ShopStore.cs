// Stand-in for the shop's REST API: its state, in memory. The shop's staff (replies, request
// status, credentials) and sold activation codes are set only through this class, in process.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ConsoleShopApi
{
    public class KeyType
    {
        public int ID { get; set; }
        public string? Name { get; set; }
        public int ConsoleTypeID { get; set; }
        public byte[]? Image_Small { get; set; }
    }

    public class RequestStatus
    {
        public int ID { get; set; }
        public string? Name { get; set; }
    }

    public class ShopData
    {
        public List<KeyType> KeyTypes { get; set; } = new();
        public List<RequestStatus> RequestStatuses { get; set; } = new();
        public string? Link_ForBuy { get; set; }
        public string? Link_Privacy { get; set; }
        public string? Link_Terms { get; set; }
    }

    public class Client
    {
        public int ID { get; set; }
        public string Phone { get; set; } = "";
        public string? Salt { get; set; }
        public string? FIO { get; set; }
        public string? Email { get; set; }
        public string? Date_ClientChange { get; set; }
        public string? Date_RequestChange { get; set; }
    }

    public class TalkAttachment
    {
        public long ID { get; set; }
        public string? FileName { get; set; }
        public byte[]? FileData { get; set; }
        public bool? Flag_IsImage { get; set; }
    }

    public class TalkMessage
    {
        public int ID { get; set; }
        public bool? Flag_NewOrder { get; set; }
        public string? Message { get; set; }
        public string? Date_Msg { get; set; }
        public int? UserID { get; set; }
        public string? User { get; set; }
        [JsonIgnore] public bool Flag_Readed { get; set; }
        public List<TalkAttachment> List_Attachments { get; set; } = new();
    }

    public class Request
    {
        public int ID { get; set; }
        [JsonIgnore] public int ClientID { get; set; }
        public string? KeyData { get; set; }
        public int ConsoleTypeID { get; set; }
        public int RequestStatusID { get; set; }
        public string? MessageToClient { get; set; }
        public string? Account_Login_Turkish { get; set; }
        public string? Account_Password_Turkish { get; set; }
        [JsonIgnore] public List<TalkMessage> Talk { get; } = new();
        [JsonIgnore] public string? Date_ChatChange { get; set; }
    }

    /// <summary>
    /// The body of Requests/RequestAdd and Requests/RequestAddTurkish.
    /// </summary>
    public class RequestInput
    {
        public int ConsoleTypeID { get; set; }
        public string? FIO { get; set; }
        public string? Phone { get; set; }
        public string? Email { get; set; }
        public string? KeyVal { get; set; }
        public string? Account_Login_Turkish { get; set; }
        public string? Account_Password_Turkish { get; set; }
    }

    public class ShopStore
    {
        private readonly object _lock = new();
        private readonly Dictionary<string, string> _codes = new();
        private readonly HashSet<string> _soldCodes = new();
        private readonly List<Client> _clients = new();
        private readonly List<Request> _requests = new();
        private DateTime _lastStamp;
        private int _lastMessageID;
        private long _lastAttachmentID;

        public ShopData Data { get; }
        public string? Date_KeyData_TypeChange { get; }

        public ShopStore()
        {
            Data = JsonSerializer.Deserialize<ShopData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "shopdata.json")))!;
            Date_KeyData_TypeChange = Stamp();
        }

        /// <summary>
        /// A date that moves on every change, so no two changes share one.
        /// </summary>
        private string Stamp()
        {
            var now = DateTime.Now;
            _lastStamp = now > _lastStamp ? now : _lastStamp.AddTicks(1);
            return _lastStamp.ToString("o");
        }

        public string NewCode(string Phone)
        {
            lock (_lock) return _codes[Phone] = Random.Shared.Next(1000, 10000).ToString();
        }

        /// <summary>
        /// Gives the client's ID and a new salt for the right code, or -1 and no salt.
        /// </summary>
        public int Login(string Phone, string? Code, out string? Salt)
        {
            lock (_lock)
            {
                Salt = null;
                if (Code == null || !_codes.TryGetValue(Phone, out var code) || code != Code) return -1;
                _codes.Remove(Phone);
                var client = _clients.FirstOrDefault(p => p.Phone == Phone);
                if (client == null)
                {
                    client = new Client() { ID = _clients.Count + 1, Phone = Phone, Date_ClientChange = Stamp() };
                    _clients.Add(client);
                }
                client.Salt = Salt = Guid.NewGuid().ToString("N");
                return client.ID;
            }
        }

        public Client? Authorize(string Login, string Salt)
        {
            lock (_lock) return _clients.FirstOrDefault(p => p.ID.ToString() == Login && p.Salt != null && p.Salt == Salt);
        }

        /// <summary>
        /// Test-only: the shop sells this activation code.
        /// </summary>
        public void RegisterSoldCode(string Code)
        {
            lock (_lock) _soldCodes.Add(Code);
        }

        /// <summary>
        /// Makes a request for a sold code and uses the code up; -301 for any other code.
        /// </summary>
        public int AddRequest(Client Client, RequestInput Input)
        {
            lock (_lock)
            {
                if (Input.KeyVal == null || !_soldCodes.Remove(Input.KeyVal)) return -301;
                var request = new Request()
                {
                    ID = _requests.Count + 1,
                    ClientID = Client.ID,
                    KeyData = Input.KeyVal,
                    ConsoleTypeID = Input.ConsoleTypeID,
                    RequestStatusID = Data.RequestStatuses.First().ID,
                    Account_Login_Turkish = Input.Account_Login_Turkish,
                    Account_Password_Turkish = Input.Account_Password_Turkish,
                };
                _requests.Add(request);
                request.Talk.Add(new TalkMessage() { ID = ++_lastMessageID, Flag_NewOrder = true, Message = $"Заявка №{request.ID}", Date_Msg = Stamp() });
                request.Date_ChatChange = Stamp();
                Client.FIO = Input.FIO;
                Client.Email = Input.Email;
                Client.Date_ClientChange = Client.Date_RequestChange = Stamp();
                return request.ID;
            }
        }

        public List<Request> Requests(Client Client)
        {
            lock (_lock) return _requests.Where(p => p.ClientID == Client.ID).ToList();
        }

        public Request? Request(Client Client, int RequestID)
        {
            lock (_lock) return _requests.FirstOrDefault(p => p.ID == RequestID && p.ClientID == Client.ID);
        }

        /// <summary>
        /// Adds a message to the talk of a request and gives its ID. UserID is null for the client
        /// and the staff member's ID for a reply.
        /// </summary>
        public int AddMessage(Request Request, string? Text, IEnumerable<TalkAttachment>? Attachments, int? UserID = null, string? User = null)
        {
            lock (_lock)
            {
                var message = new TalkMessage() { ID = ++_lastMessageID, Message = Text, Date_Msg = Stamp(), UserID = UserID, User = User };
                foreach (var attachment in Attachments ?? Array.Empty<TalkAttachment>())
                {
                    attachment.ID = ++_lastAttachmentID;
                    message.List_Attachments.Add(attachment);
                }
                Request.Talk.Add(message);
                Request.Date_ChatChange = Stamp();
                return message.ID;
            }
        }

        /// <summary>
        /// Test-only: a reply of the shop's staff in the talk of a request.
        /// </summary>
        public int AddStaffReply(int RequestID, int UserID, string User, string Text)
            => AddMessage(_requests.First(p => p.ID == RequestID), Text, null, UserID, User);

        /// <summary>
        /// Test-only: the staff sets a request's status, message and account credentials.
        /// </summary>
        public void SetRequest(int RequestID, int RequestStatusID, string? MessageToClient, string? Login, string? Password)
        {
            lock (_lock)
            {
                var request = _requests.First(p => p.ID == RequestID);
                request.RequestStatusID = RequestStatusID;
                request.MessageToClient = MessageToClient;
                request.Account_Login_Turkish = Login;
                request.Account_Password_Turkish = Password;
                _clients.First(p => p.ID == request.ClientID).Date_RequestChange = Stamp();
            }
        }

        /// <summary>
        /// The talk with attachments listed without their bytes: the last Count messages after
        /// leaving out the last SkipLast.
        /// </summary>
        public List<TalkMessage> Talk(Request Request, int SkipLast, int Count)
        {
            lock (_lock)
            {
                IEnumerable<TalkMessage> talk = Request.Talk.SkipLast(SkipLast);
                if (Count > 0) talk = talk.TakeLast(Count);
                return talk.Select(p => new TalkMessage()
                {
                    ID = p.ID, Flag_NewOrder = p.Flag_NewOrder, Message = p.Message, Date_Msg = p.Date_Msg, UserID = p.UserID, User = p.User,
                    List_Attachments = p.List_Attachments.Select(a => new TalkAttachment() { ID = a.ID, FileName = a.FileName, Flag_IsImage = a.Flag_IsImage }).ToList(),
                }).ToList();
            }
        }

        public void MarkAsReaded_AllFromUsers(Request Request)
        {
            lock (_lock)
                foreach (var message in Request.Talk.Where(p => p.UserID > 0)) message.Flag_Readed = true;
        }

        public TalkAttachment? Attachment(Client Client, long ID)
        {
            lock (_lock)
                return _requests.Where(p => p.ClientID == Client.ID).SelectMany(p => p.Talk).SelectMany(p => p.List_Attachments).FirstOrDefault(p => p.ID == ID);
        }
    }
}
