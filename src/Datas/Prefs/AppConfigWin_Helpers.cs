namespace EVRINO.PlayHelper.Datas.Prefs
{
	/// <summary>
	/// Where AppConfig keeps its values. App sets the path once the file exists.
	/// </summary>
	public static class AppConfigWin_Helpers
	{
		public static string? ConfigPath { get; set; }
	}
}
