using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;
using EVRINO.PlayHelper.Helpers;
using EVRINO.PlayHelper.Helpers.Backgounds;
using static PlayHelper.Tests.Shop;

namespace PlayHelper.Tests
{
    /// <summary>
    /// Each job through the Background_* workers, as the pages start them, against the stand-in.
    /// </summary>
    public class ApiJobTests
    {
        [Fact]
        public void Sign_in_by_phone_and_code()
        {
            var (sent, code) = GetCode("+7 (999) 000-00-01");
            Assert.Equal(1, sent);

            // Picks a code sure to differ from the real one: if the real code is 1111 it tries
            // 2222, otherwise 1111.
            var wrong = Login("+7 (999) 000-00-01", code == "1111" ? "2222" : "1111");
            // A refused login gives zero or below and an empty salt, not null.
            Assert.True(wrong.Result <= 0);
            Assert.Equal("", wrong.Salt);

            // The positive result is the value SignIn stores as Client_Login.
            var right = Login("+7 (999) 000-00-01", code);
            Assert.True(right.Result > 0);
            Assert.False(string.IsNullOrWhiteSpace(right.Salt));
        }

        [Fact]
        public void Client_data_after_sign_in()
        {
            SignIn("+7 (999) 000-00-02");

            var worker = new Background_Get_ClientData();
            // Await's callback takes only the result, so the handler drops the event's second
            // argument.
            var data = Await<Model_Api_ClientData?>(done => { worker.EvrinoEv_Complete += (r, _) => done(r); worker.Start(); });

            // The phone comes back as digits only: "+7 (999) 000-00-02" is stored as
            // "79990000002".
            Assert.Equal("79990000002", data?.Phone);
        }

        [Fact]
        public void Key_types_and_links()
        {
            _ = Store;
            var keyTypes = new Background_ConsoleType_GetList();
            // done.Invoke fits the event directly because this worker's EvrinoEv_Complete hands on
            // the list alone.
            var list = Await<List<Model_Api_KeyType>?>(done => { keyTypes.EvrinoEv_Complete += done.Invoke; keyTypes.Start(); });
            Assert.Equal(Store.Data.KeyTypes.Select(p => p.Name), list!.Select(p => p.Name));

            var links = new Background_GetLinkForBuy();
            // The worker's own result is not checked; the test needs only the three links it
            // writes into VarsWin.
            Await<string?>(done => { links.EvrinoEv_Complete += done.Invoke; links.Start(); });
            Assert.Equal(Store.Data.Link_ForBuy, VarsWin.LinkForBuy);
            Assert.Equal(Store.Data.Link_Privacy, VarsWin.LinkPrivacy);
            Assert.Equal(Store.Data.Link_Terms, VarsWin.LinkTerms);
        }

        [Fact]
        public void Activation_request_needs_a_sold_code()
        {
            SignIn("+7 (999) 000-00-03");

            var add = new Background_Request_Add();
            // A code never registered as sold with Store is refused with -301, and no request is
            // made, as the list below shows.
            var refused = Await<int>(done => { add.EvrinoEv_Complete += (r, _) => done(r); add.Start(1, "Иванов Иван", "+7 (999) 000-00-03", "ivan@example.com", "G-UNSOLD01"); });
            Assert.Equal(-301, refused);

            // AddRequest registers the code as sold first; the new ID is also written to
            // VarsWin.Selected_RequestID.
            var id = AddRequest("G-SOLD0001");
            Assert.True(id > 0);
            Assert.Equal(id, VarsWin.Selected_RequestID);

            // The Turkish request needs its code registered as sold as well, and it also carries
            // the account's login and password.
            Store.RegisterSoldCode("S-SOLD0002");
            var turkish = new Background_Request_AddTurkish();
            var turkishID = Await<int>(done => { turkish.EvrinoEv_Complete += (r, _) => done(r); turkish.Start(2, "Иванов Иван", "+7 (999) 000-00-03", "ivan@example.com", "S-SOLD0002", "login1", "pass1"); });
            // IDs grow, so the second request gets the larger ID, and the list below comes back in
            // that order.
            Assert.True(turkishID > id);

            // Sets request id to status 3 with a message and account login on the server side, as
            // staff would, before the list is read.
            Store.SetRequest(id, 3, "Готово", "acc", "secret");
            var list = new Background_Request_GetList();
            var requests = Await<List<Model_Api_Request>?>(done => { list.EvrinoEv_Complete += done.Invoke; list.Start(); })!;
            // Only this client's two requests come back, oldest first.
            Assert.Equal(new[] { id, turkishID }, requests.Select(p => p.ID));
            Assert.Equal((3, "Готово", "acc"), (requests[0].RequestStatusID, requests[0].MessageToClient, requests[0].Account_Login_Turkish));
            // KeyData holds the code value the request was made with.
            Assert.Equal(("S-SOLD0002", "login1", "pass1"), (requests[1].KeyData, requests[1].Account_Login_Turkish, requests[1].Account_Password_Turkish));
        }

        [Fact]
        public void Chat_of_a_request_with_an_attachment()
        {
            SignIn("+7 (999) 000-00-04");
            var id = AddRequest("G-CHAT0001");
            // The same bytes are checked twice below: once as sent back by the server and once
            // from the local cache.
            var file = new byte[] { 137, 80, 78, 71 };

            var text = new Background_Talk_AddMessage();
            // Each send must give a positive result.
            Assert.True(Await<int>(done => { text.EvrinoEv_Complete += (r, _) => done(r); text.Start(id, "Здравствуйте"); }) > 0);
            var attach = new Background_Talk_AddMessageWithAttach();
            // The last argument marks the file as an image, which comes back as Flag_IsImage.
            Assert.True(Await<int>(done => { attach.EvrinoEv_Complete += (r, _) => done(r); attach.Start(id, "photo.png", file, true); }) > 0);
            // Adds a fourth message to the talk, a reply from user 7 named "Оператор".
            Store.AddStaffReply(id, 7, "Оператор", "Принято");

            var worker = new Background_Talk_GetList();
            var talk = Await<List<Model_Api_ChatMessage>?>(done => { worker.EvrinoEv_Complete += done.Invoke; worker.Start(id); })!;
            // The talk opens with one entry flagged Flag_NewOrder true, made with the request; the
            // two client messages and the staff reply have null.
            Assert.Equal(new bool?[] { true, null, null, null }, talk.Select(p => p.Flag_NewOrder));
            Assert.Equal("Здравствуйте", talk[1].Message);
            var attachment = Assert.Single(talk[2].List_Attachments!);
            Assert.Equal(("photo.png", true), (attachment.FileName, attachment.Flag_IsImage));
            Assert.Equal(file, attachment.FileData);
            Assert.Equal((7, "Оператор"), (talk[3].UserID, talk[3].User));

            // The bytes are now cached: a later load reads them from LocalFiles, not the server.
            Assert.Equal(file, LocalFiles.Get_ChatMessageAttachment(attachment.ID));
            // Other bytes written under the same attachment ID prove the next load takes the
            // cached copy: the list then shows { 1 } instead of the server's four bytes.
            LocalFiles.Add_ChatMessageAttachment(new byte[] { 1 }, attachment.ID);
            talk = Await<List<Model_Api_ChatMessage>?>(done => { worker.EvrinoEv_Complete += done.Invoke; worker.Start(id); })!;
            Assert.Equal(new byte[] { 1 }, talk[2].List_Attachments![0].FileData);

            var read = new Background_Talk_MarkaAsReaded_AllFromUsers();
            // Marking the talk read gives 1 here.
            Assert.Equal(1, Await<int>(done => { read.EvrinoEv_Complete += (r, _) => done(r); read.Start(id); }));
        }

        [Fact]
        public void Change_dates_move_after_a_talk_message()
        {
            SignIn("+7 (999) 000-00-05");
            var id = AddRequest("G-DATE0001");
            var worker = new Background_Get_ChangeDates();

            // The first load writes the dates into VarsWin.ChangeDates; the worker's own result is
            // not checked.
            Await<Model_Api_ChangeDates?>(done => { worker.EvrinoEv_Complete += done.Invoke; worker.Start(); });
            var before = VarsWin.ChangeDates;
            Assert.NotNull(before?.Date_ChatChange);

            var text = new Background_Talk_AddMessage();
            Await<int>(done => { text.EvrinoEv_Complete += (r, _) => done(r); text.Start(id, "Ещё вопрос"); });
            Await<Model_Api_ChangeDates?>(done => { worker.EvrinoEv_Complete += done.Invoke; worker.Start(); });

            // A new talk message moves only Date_ChatChange; Date_RequestChange stays as it was.
            Assert.NotEqual(before!.Date_ChatChange, VarsWin.ChangeDates?.Date_ChatChange);
            Assert.Equal(before.Date_RequestChange, VarsWin.ChangeDates?.Date_RequestChange);
        }
    }
}
