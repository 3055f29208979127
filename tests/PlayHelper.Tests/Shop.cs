using ConsoleShopApi;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Helpers;
using EVRINO.PlayHelper.Helpers.Backgounds;
using Microsoft.AspNetCore.Builder;

namespace PlayHelper.Tests
{
    /// <summary>
    /// The API stand-in, started once in process on a free loopback port, with the app pointed at
    /// it; and the waits for the app's workers.
    /// </summary>
    internal static class Shop
    {
        private static readonly Lazy<ShopStore> _store = new(() =>
        {
            var store = new ShopStore();
            var app = ShopApi.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" }, store);
            app.StartAsync().GetAwaiter().GetResult();
            AppConfig.Api_Url = app.Urls.First() + "/v1";
            return store;
        });

        public static ShopStore Store => _store.Value;

        /// <summary>
        /// Runs a worker and gives what its EvrinoEv_Complete handed on.
        /// </summary>
        public static T Await<T>(Action<Action<T>> Run)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Run(result => done.TrySetResult(result));
            return done.Task.WaitAsync(TimeSpan.FromSeconds(30)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Asks for a code for the phone and gives the code the stand-in printed in place of the SMS.
        /// </summary>
        public static (int Result, string Code) GetCode(string Phone)
        {
            _ = Store;
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                var worker = new Background_Phone_GetCode();
                var result = Await<int>(done => { worker.EvrinoEv_Complete += (r, _) => done(r); worker.Start(Phone); });
                var line = printed.ToString().Split('\n').Last(p => p.StartsWith($"SMS {Helper_Mask.Get_ClearPhone(Phone)}: "));
                return (result, line.Split(": ")[1].Trim());
            }
            finally { Console.SetOut(console); }
        }

        public static (int Result, string Salt) Login(string Phone, string Code)
        {
            var worker = new Background_Phone_Login();
            return Await<(int, string)>(done => { worker.EvrinoEv_Complete += (r, _, s) => done((r, s)); worker.Start(Phone, Code); });
        }

        /// <summary>
        /// Signs in as Page_LoginConfirm does.
        /// </summary>
        public static void SignIn(string Phone)
        {
            var (result, salt) = Login(Phone, GetCode(Phone).Code);
            AppConfig.Client_Login = result.ToString();
            AppConfig.Client_Guid = salt;
            VarsWin.Flag_IsAuthorized = true;
        }

        /// <summary>
        /// Makes a request for a sold code through Background_Request_Add and gives its ID.
        /// </summary>
        public static int AddRequest(string KeyVal)
        {
            Store.RegisterSoldCode(KeyVal);
            var worker = new Background_Request_Add();
            return Await<int>(done => { worker.EvrinoEv_Complete += (r, _) => done(r); worker.Start(1, "Иванов Иван", "+7 (999) 111-22-33", "ivan@example.com", KeyVal); });
        }
    }
}
