using Microsoft.Extensions.Logging;

namespace EVRINO.PlayHelper.Datas.Prefs
{
	/// <summary>
	/// The app's logger factory. App hands it the host's factory; until then loggers come from a
	/// factory with no providers.
	/// </summary>
	public static class AppLog
	{
		public static ILoggerFactory LoggerFactory { get; set; } = new LoggerFactory();

		public static ILogger CreateLogger(Type Type) => LoggerFactory.CreateLogger(Type);
	}
}
