using EVRINO.PlayHelper.Datas;
using EVRINO.PlayHelper.Datas.Business;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;
using EVRINO.PlayHelper.Helpers.Backgounds;
using static PlayHelper.Tests.Shop;

namespace PlayHelper.Tests
{
    /// <summary>
    /// The refusals the jobs rest on: blank input, wrong credentials and error answers.
    /// </summary>
    public class ErrorPathTests
    {
        [Fact]
        public void Blank_input_answers_minus_one_or_null()
        {
            SignIn("+7 (999) 000-00-11");
            var id = AddRequest("G-BLANK001");
            // BL_Context is called without a worker here, with login and salt passed in as
            // arguments.
            var bl = new BL_Context();

            // Each blank or zero argument below is refused: an empty phone, a space as code, an
            // empty salt, request ID 0, a blank message or an empty file name.
            Assert.Equal(-1, bl.Clients.Phone_GetCode(""));
            Assert.Equal(-1, bl.Clients.Phone_Login("+7 (999) 000-00-11", " ", out var salt));
            // A refused login still sets the out salt to "" rather than null.
            Assert.Equal("", salt);
            Assert.Null(bl.Clients.GetClientData("", AppConfig.Client_Guid));
            Assert.Null(bl.Requests.GetRequestsList(AppConfig.Client_Login, ""));
            Assert.Equal(-1, bl.Talks.AddMessage(AppConfig.Client_Login, AppConfig.Client_Guid, 0, "text"));
            Assert.Equal(-1, bl.Talks.AddMessage(AppConfig.Client_Login, AppConfig.Client_Guid, id, " "));
            Assert.Equal(-1, bl.Talks.AddMessage_WithAttach(AppConfig.Client_Login, AppConfig.Client_Guid, id, "", new byte[] { 1 }, false));

            // The worker hands on the refusal, not a made-up 0.
            var chat = new Background_Chat_AddMessage();
            Assert.Equal(-1, Await<int>(done => { chat.EvrinoEv_Complete += (r, _) => done(r); chat.Start(" "); }));
        }

        [Fact]
        public void Wrong_credentials_and_error_answers_give_false_and_minus_one_or_null()
        {
            SignIn("+7 (999) 000-00-12");
            var id = AddRequest("G-WRONG001");
            var login = AppConfig.Client_Login;
            var salt = AppConfig.Client_Guid;

            // Another client cannot read this request's talk: the stand-in answers 404.
            SignIn("+7 (999) 000-00-13");
            Assert.Null(new BL_Context().Talks.GetList(AppConfig.Client_Login, AppConfig.Client_Guid, id));

            // Back to the first client's login but with a wrong salt, so each worker below is
            // refused.
            AppConfig.Client_Login = login;
            AppConfig.Client_Guid = "wrong";
            var clientData = new Background_Get_ClientData();
            Assert.Null(Await<Model_Api_ClientData?>(done => { clientData.EvrinoEv_Complete += (r, _) => done(r); clientData.Start(); }));
            var requests = new Background_Request_GetList();
            Assert.Null(Await<List<Model_Api_Request>?>(done => { requests.EvrinoEv_Complete += done.Invoke; requests.Start(); }));
            var text = new Background_Talk_AddMessage();
            // With the wrong salt, adding a message gives -1, not a message ID.
            Assert.Equal(-1, Await<int>(done => { text.EvrinoEv_Complete += (r, _) => done(r); text.Start(id, "text"); }));

            // A wrong salt gives false and a null result; the signed-in salt on the same URL gives
            // true.
            Assert.False(new ApiReader_Secure_v2().GetMyType<object>($"{AppConfig.Api_Url}/Clients/GetClientData", login, "wrong", out var result));
            Assert.Null(result);
            Assert.True(new ApiReader_Secure_v2().GetMyType<object>($"{AppConfig.Api_Url}/Clients/GetClientData", login, salt, out result));
            Assert.False(new ApiReader_v2().GetString($"{AppConfig.Api_Url}/Nothing", out var body));
            Assert.Equal("-", body);
        }

        [Fact]
        public void GetMyType_reports_the_status_code()
        {
            _ = Store;
            var reader = new ApiReader_v2();

            // The out status carries the HTTP code: 200 with a result on success.
            Assert.True(reader.GetMyType<object>($"{AppConfig.Api_Url}/KeyData_Types/GetKeyData_TypesList", null, out int status, out var result));
            Assert.Equal(200, status);
            Assert.NotNull(result);

            // Client data with no sign-in is refused with 401, and the result stays null.
            Assert.False(reader.GetMyType<object>($"{AppConfig.Api_Url}/Clients/GetClientData", null, out status, out result));
            Assert.Equal(401, status);
            Assert.Null(result);

            // No answer at all: nothing listens on port 1.
            Assert.False(reader.GetMyType<object>("http://127.0.0.1:1/v1/KeyData_Types/GetKeyData_TypesList", null, out status, out result));
            // With no response there is no code to report, so the status stays 0.
            Assert.Equal(0, status);
        }
    }
}
