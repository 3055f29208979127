/*
 * Wraps the client account endpoints of the remote API. Phone_GetCode and Phone_Login go through
 * the plain reader with a JSON body and no credentials. GetClientData and GetChangeDatesAuth go
 * through the credentialed reader, which here gets the Guid argument in the second credential
 * slot. Each call parses the reply into Model_Api_Common and returns its Code or Data, with -1 or
 * null when input is blank or no usable reply arrives. The three link getters instead return the
 * reader's string result as it is.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Net.Http;
using System.Text.Json;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;
using EVRINO.PlayHelper.Helpers;
using EVRINO.Units_Core;

namespace EVRINO.PlayHelper.Datas.Business
{
	public class Clients
	{
		private readonly Microsoft.Extensions.Logging.ILogger _log;
		private readonly Datas.ApiReader_v2 _apiReader;
		private readonly Datas.ApiReader_Secure_v2 _apiReaderSecure;

		public Clients()
		{
			this._log = Prefs.AppLog.CreateLogger(this.GetType());
			this._apiReader = new Datas.ApiReader_v2(false);
			this._apiReaderSecure = new Datas.ApiReader_Secure_v2(false);
		}

		public Model_Api_ClientData GetClientData(string Login, string Guid)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return null; }
			if (string.IsNullOrWhiteSpace(Guid)) { return null; }
			var _url = $"{AppConfig.Api_Url}/Clients/GetClientData";
			_apiReaderSecure.GetMyType<object>(_url, Login, Guid, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<Model_Api_ClientData> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<Model_Api_ClientData>>(_resultText);
			}
			return _result?.Data;
		}

		/// <summary>
		/// The phone is passed through Helper_Mask.Get_ClearPhone before sending. The result is the
		/// reply's Code, or -1 for a blank phone or a missing reply.
		/// </summary>
		public int Phone_GetCode
		(
			string Phone
		)
		{
			if (string.IsNullOrWhiteSpace(Phone)) { return -1; }
			var _url = $"{AppConfig.Api_Url}/Clients/Phone_GetCode";
			var _data = new
			{
				Phone = Helper_Mask.Get_ClearPhone(Phone),
			};
			string _dataText = JsonSerializer.Serialize(
				_data,
				new JsonSerializerOptions()
				{
					PropertyNameCaseInsensitive = true
				});
			_apiReader.PostMyType<object>(_url, _dataText, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<string> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<string>>(_resultText);
			}
			return _result?.Code ?? -1;
		}
		/// <summary>
		/// Salt is an out parameter and must be assigned on every path, so the early exits set it
		/// to an empty string as well as returning -1.
		/// </summary>
		public int Phone_Login
		(
			string Phone, string Code,
			out string Salt
		)
		{
			if (string.IsNullOrWhiteSpace(Phone))
			{
				Salt = "";
				return -1;
			}
			if (string.IsNullOrWhiteSpace(Code))
			{
				Salt = "";
				return -1;
			}
			var _url = $"{AppConfig.Api_Url}/Clients/Phone_Login";
			var _data = new
			{
				Phone = Helper_Mask.Get_ClearPhone(Phone),
				Code = Code,
			};
			string _dataText = JsonSerializer.Serialize(
				_data,
				new JsonSerializerOptions()
				{
					PropertyNameCaseInsensitive = true
				});
			_apiReader.PostMyType<object>(_url, _dataText, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<string> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<string>>(_resultText);
			}
			// Salt takes the reply's Data string and the return value takes its Code. With no
			// reply these fall back to an empty string and -1.
			Salt = _result?.Data ?? "";
			return _result?.Code ?? -1;
		}

		/// <summary>
		/// Uses the plain reader, so no credentials are sent.
		/// </summary>
		public Model_Api_ChangeDates GetChangeDates()
		{
			var _url = $"{AppConfig.Api_Url}/ZDevelopers/GetChangeDates";
			_apiReader.GetMyType<object>(_url, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<Model_Api_ChangeDates> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<Model_Api_ChangeDates>>(_resultText);
			}
			return _result?.Data;
		}
		public Model_Api_ChangeDates GetChangeDatesAuth(string Login, string Guid, int RequestID)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return null; }
			if (string.IsNullOrWhiteSpace(Guid)) { return null; }
			var _url = $"{AppConfig.Api_Url}/ZDevelopers/GetChangeDatesAuth";
			// The query is added only for a positive RequestID. RequestID 7 gives
			// GetChangeDatesAuth?RequestID=7, while 0 sends the bare URL.
			if (RequestID > 0)
			{
				_url += "?";
				_url += $"RequestID={RequestID}";
			}
			_apiReaderSecure.GetMyType<object>(_url, Login, Guid, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<Model_Api_ChangeDates> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<Model_Api_ChangeDates>>(_resultText);
			}
			return _result?.Data;
		}

		/// <summary>
		/// The reader is asked for a string directly, so the result skips Model_Api_Common
		/// unwrapping and is passed back exactly as the reader yields it. The two link getters
		/// below work the same way.
		/// </summary>
		public string GetLink_ForBuy()
		{
			var _url = $"{AppConfig.Api_Url}/ZDevelopers/GetLink_ForBuy";
			_apiReader.GetMyType<string>(_url, out var _resultObject);
			return _resultObject;
		}
		public string GetLink_Privacy()
		{
			var _url = $"{AppConfig.Api_Url}/ZDevelopers/GetLink_Privacy";
			_apiReader.GetMyType<string>(_url, out var _resultObject);
			return _resultObject;
		}
		public string GetLink_Terms()
		{
			var _url = $"{AppConfig.Api_Url}/ZDevelopers/GetLink_Terms";
			_apiReader.GetMyType<string>(_url, out var _resultObject);
			return _resultObject;
		}
	}
}
