using System.IO;

namespace EVRINO.PlayHelper.Datas.Prefs
{
	/// <summary>
	/// The saved login, kept as Name=Value lines in the file at AppConfigWin_Helpers.ConfigPath,
	/// so it survives a restart. A missing or empty file reads as no login.
	/// </summary>
	public static class AppConfig
	{
		/// <summary>
		/// The API's address up to /v1, not kept in the file. The environment variable
		/// PLAYHELPER_API_URL overrides it, and tests may set it.
		/// </summary>
		public static string Api_Url { get; set; } = Environment.GetEnvironmentVariable("PLAYHELPER_API_URL") ?? "https://api.consoleshop.example/v1";

		public static string Client_Login
		{
			get => Get(nameof(Client_Login));
			set => Set(nameof(Client_Login), value);
		}

		public static string Client_Guid
		{
			get => Get(nameof(Client_Guid));
			set => Set(nameof(Client_Guid), value);
		}

		private static Dictionary<string, string> Read()
		{
			var result = new Dictionary<string, string>();
			if (!File.Exists(AppConfigWin_Helpers.ConfigPath)) return result;
			foreach (var line in File.ReadAllLines(AppConfigWin_Helpers.ConfigPath))
			{
				var i = line.IndexOf('=');
				if (i > 0) result[line.Substring(0, i)] = line.Substring(i + 1);
			}
			return result;
		}

		private static string Get(string Name) => Read().TryGetValue(Name, out var value) ? value : "";

		private static void Set(string Name, string Value)
		{
			var values = Read();
			values[Name] = Value;
			File.WriteAllLines(AppConfigWin_Helpers.ConfigPath!, values.Select(p => $"{p.Key}={p.Value}"));
		}
	}
}
