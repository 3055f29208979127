// Stand-in for the shop's REST API: the endpoints the app's jobs reach, under /v1, answering in
// the app's Model_Api_Common envelope with property names as declared. A sign-in service is not
// rebuilt: Phone_GetCode prints the code on the console in place of the SMS.
using System.Net.Http.Headers;
using System.Text;

namespace ConsoleShopApi
{
    public static class ShopApi
    {
        private record Common(int Code, string? Message, object? Data);

        private record PhoneInput(string? Phone, string? Code);

        private record AttachmentInput(string? FileName, string? FileData, bool Flag_IsImage);

        private record MessageInput(int RequestID, string? Message, List<AttachmentInput>? List_Attachments);

        private static IResult Ok(object? Data, int Code = 1) => Results.Json(new Common(Code, null, Data));

        /// <summary>
        /// The client whose ID and salt come as Basic credentials, or null.
        /// </summary>
        private static Client? Authorize(ShopStore Store, HttpRequest Request)
        {
            if (!AuthenticationHeaderValue.TryParse(Request.Headers.Authorization, out var header) || header.Scheme != "Basic") return null;
            try
            {
                var pair = Encoding.ASCII.GetString(Convert.FromBase64String(header.Parameter ?? "")).Split(':', 2);
                return pair.Length == 2 ? Store.Authorize(pair[0], pair[1]) : null;
            }
            catch (FormatException) { return null; }
        }

        /// <summary>
        /// Runs the handler for the signed-in client, or answers 401.
        /// </summary>
        private static Func<HttpRequest, IResult> Secure(ShopStore Store, Func<Client, HttpRequest, IResult> Handler)
            => request => Authorize(Store, request) is Client client ? Handler(client, request) : Results.Unauthorized();

        private static Func<HttpRequest, Task<IResult>> Secure<T>(ShopStore Store, Func<Client, T, HttpRequest, IResult> Handler)
            => async request => Authorize(Store, request) is Client client
                ? Handler(client, (await request.ReadFromJsonAsync<T>())!, request)
                : Results.Unauthorized();

        private static int Query(HttpRequest Request, string Name) => int.TryParse(Request.Query[Name], out var value) ? value : 0;

        public static WebApplication Build(string[] Args, ShopStore Store)
        {
            var builder = WebApplication.CreateBuilder(Args);
            builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var v1 = app.MapGroup("/v1");

            v1.MapGet("/ZDevelopers/GetChangeDates", () => Ok(new { Store.Date_KeyData_TypeChange }));
            v1.MapGet("/ZDevelopers/GetLink_ForBuy", () => Results.Json(Store.Data.Link_ForBuy));
            v1.MapGet("/ZDevelopers/GetLink_Privacy", () => Results.Json(Store.Data.Link_Privacy));
            v1.MapGet("/ZDevelopers/GetLink_Terms", () => Results.Json(Store.Data.Link_Terms));
            v1.MapGet("/KeyData_Types/GetKeyData_TypesList", () => Ok(Store.Data.KeyTypes));
            v1.MapGet("/Requests/GetRequestStatusesList", () => Ok(Store.Data.RequestStatuses));

            v1.MapPost("/Clients/Phone_GetCode", (PhoneInput input) =>
            {
                if (string.IsNullOrWhiteSpace(input.Phone)) return Ok(null, -1);
                Console.WriteLine($"SMS {input.Phone}: {Store.NewCode(input.Phone)}");
                return Ok(null);
            });
            v1.MapPost("/Clients/Phone_Login", (PhoneInput input) =>
            {
                var id = Store.Login(input.Phone ?? "", input.Code, out var salt);
                return Ok(salt, id);
            });

            v1.MapGet("/Clients/GetClientData", Secure(Store, (client, _) => Ok(new { client.FIO, client.Email, client.Phone })));
            v1.MapGet("/ZDevelopers/GetChangeDatesAuth", Secure(Store, (client, request) => Ok(new
            {
                Store.Date_KeyData_TypeChange,
                client.Date_ClientChange,
                client.Date_RequestChange,
                Store.Request(client, Query(request, "RequestID"))?.Date_ChatChange,
            })));

            v1.MapPost("/Requests/RequestAdd", Secure<RequestInput>(Store, (client, input, _) =>
            {
                input.Account_Login_Turkish = input.Account_Password_Turkish = null;
                var id = Store.AddRequest(client, input);
                return Ok(id, id);
            }));
            v1.MapPost("/Requests/RequestAddTurkish", Secure<RequestInput>(Store, (client, input, _) =>
            {
                var id = Store.AddRequest(client, input);
                return Ok(id, id);
            }));
            v1.MapGet("/Requests/GetRequestsList", Secure(Store, (client, _) => Ok(Store.Requests(client))));

            v1.MapGet("/Talks/GetList", Secure(Store, (client, request) =>
                Store.Request(client, Query(request, "RequestID")) is Request talk
                    ? Ok(Store.Talk(talk, Query(request, "SkipLast"), Query(request, "Count")))
                    : Results.NotFound()));
            v1.MapPost("/Talks/AddMessage", Secure<MessageInput>(Store, (client, input, _) =>
                Store.Request(client, input.RequestID) is Request talk && !string.IsNullOrWhiteSpace(input.Message)
                    ? Ok(null, Store.AddMessage(talk, input.Message, null))
                    : Ok(null, -1)));
            v1.MapPost("/Talks/AddMessage_WithAttach", Secure<MessageInput>(Store, (client, input, _) =>
                Store.Request(client, input.RequestID) is Request talk && input.List_Attachments?.Count > 0
                    ? Ok(null, Store.AddMessage(talk, input.Message, input.List_Attachments.Select(p => new TalkAttachment()
                    {
                        FileName = p.FileName,
                        FileData = Convert.FromBase64String(p.FileData ?? ""),
                        Flag_IsImage = p.Flag_IsImage,
                    })))
                    : Ok(null, -1)));
            v1.MapPost("/Talks/MarkaAsReaded_AllFromUsers", Secure(Store, (client, request) =>
            {
                if (Store.Request(client, Query(request, "RequestID")) is not Request talk) return Ok(null, -1);
                Store.MarkAsReaded_AllFromUsers(talk);
                return Ok(null);
            }));
            v1.MapGet("/Talks/GetAttachment", Secure(Store, (client, request) =>
                Store.Attachment(client, long.TryParse(request.Query["Chat_AttachmentID"], out var id) ? id : 0) is TalkAttachment attachment
                    ? Ok(attachment)
                    : Results.NotFound()));

            return app;
        }
    }
}
