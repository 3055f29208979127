/*
 * Fetches the list of console types from the API through the plain reader, without credentials,
 * and returns the Data of the Model_Api_Common reply.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;
using EVRINO.PlayHelper.Helpers;
using EVRINO.Units_Core;

namespace EVRINO.PlayHelper.Datas.Business
{
	public class ConsoleTypes
	{
		private readonly Microsoft.Extensions.Logging.ILogger _log;
		private readonly Datas.ApiReader_v2 _apiReader;

		public ConsoleTypes()
		{
			this._log = Prefs.AppLog.CreateLogger(this.GetType());
			this._apiReader = new Datas.ApiReader_v2(false);
		}

		public List<Model_Api_ConsoleType> GetConsole_TypesList()
		{
			var _url = $"{AppConfig.Api_Url}/Console_Types/GetConsole_TypesList";
			_apiReader.GetMyType<object>(_url, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<List<Model_Api_ConsoleType>> _result = null;
			// A missing or blank reply skips parsing, so the method returns null rather than an
			// empty list.
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<List<Model_Api_ConsoleType>>>(_resultText);
			}
			return _result?.Data;
		}
	}
}
