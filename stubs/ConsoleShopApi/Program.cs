// Stand-in for the shop's REST API: start it with
// dotnet run --project stubs/ConsoleShopApi -- --urls http://127.0.0.1:5080
ConsoleShopApi.ShopApi.Build(args, new ConsoleShopApi.ShopStore()).Run();
