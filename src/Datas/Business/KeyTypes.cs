/*
 * Fetches the list of key types from the KeyData_Types endpoint through the plain reader, without
 * credentials, and returns the Data of the parsed reply.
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
	public class KeyTypes
	{
		private readonly Microsoft.Extensions.Logging.ILogger _log;
		private readonly Datas.ApiReader_v2 _apiReader;

		public KeyTypes()
		{
			this._log = Prefs.AppLog.CreateLogger(this.GetType());
			this._apiReader = new Datas.ApiReader_v2(false);
		}

		public List<Model_Api_KeyType> GetList()
		{
			var _url = $"{AppConfig.Api_Url}/KeyData_Types/GetKeyData_TypesList";
			_apiReader.GetMyType<object>(_url, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<List<Model_Api_KeyType>> _result = null;
			// When the reply is missing or blank, nothing is parsed and null is returned instead
			// of an empty list.
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<List<Model_Api_KeyType>>>(_resultText);
			}
			return _result?.Data;
		}
	}
}
