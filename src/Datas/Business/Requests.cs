/*
 * Wraps the request endpoints of the remote API. The two add methods post a JSON body through the
 * credentialed reader and return the reply's Data together with its Message text.
 * GetRequestStatusesList reads through the plain reader without credentials, and GetRequestsList
 * reads through the credentialed one. Replies are parsed into Model_Api_Common, and a missing or
 * blank reply yields -1 or null.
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
	public class Requests
	{
		private readonly Microsoft.Extensions.Logging.ILogger _log;
		private readonly Datas.ApiReader_v2 _apiReader;
		private readonly Datas.ApiReader_Secure_v2 _apiReaderSecure;

		public Requests()
		{
			this._log = Prefs.AppLog.CreateLogger(this.GetType());
			this._apiReader = new Datas.ApiReader_v2(false);
			this._apiReaderSecure = new Datas.ApiReader_Secure_v2(false);
		}

		/// <summary>
		/// Unlike the other write calls, this one returns the reply's Data rather than its Code. No
		/// argument is checked before sending, so blank values go to the server as they are.
		/// </summary>
		public int RequestAdd(
			string Login, string Salt,
			int ConsoleTypeID, string FIO, string Phone, string Email, string KeyVal,
			out string Message)
		{
			var _url = $"{AppConfig.Api_Url}/Requests/RequestAdd";
			var _data = new
			{
				ConsoleTypeID = ConsoleTypeID,
				FIO = FIO,
				Phone = Phone,
				Email = Email,
				KeyVal = KeyVal,
			};
			string _dataText = JsonSerializer.Serialize(
				_data,
				new JsonSerializerOptions()
				{
					PropertyNameCaseInsensitive = true
				});
			_apiReaderSecure.PostMyType<object>(_url, Login, Salt, _dataText, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<int?> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<int?>>(_resultText);
			}
			// Message carries the reply's Message text and falls back to an empty string when
			// there is no reply. The result is -1 when there is no reply or when Data is null.
			Message = _result?.Message ?? "";
			return _result?.Data ?? -1;
		}//public int RequestAdd
		/// <summary>
		/// Sends the same fields as RequestAdd plus the two account fields, and follows the same
		/// Data and Message rules.
		/// </summary>
		public int RequestAddTurkish(
			string Login, string Salt,
			int ConsoleTypeID, string FIO, string Phone, string Email, string KeyVal,
			string Account_Login_Turkish, 
			string Account_Password_Turkish, 
			out string Message)
		{
			var _url = $"{AppConfig.Api_Url}/Requests/RequestAddTurkish";
			var _data = new
			{
				ConsoleTypeID = ConsoleTypeID,
				FIO = FIO,
				Phone = Phone,
				Email = Email,
				KeyVal = KeyVal,
				Account_Login_Turkish = Account_Login_Turkish,
				Account_Password_Turkish = Account_Password_Turkish,
			};
			string _dataText = JsonSerializer.Serialize(
				_data,
				new JsonSerializerOptions()
				{
					PropertyNameCaseInsensitive = true
				});
			_apiReaderSecure.PostMyType<object>(_url, Login, Salt, _dataText, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<int?> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<int?>>(_resultText);
			}
			Message = _result?.Message ?? "";
			return _result?.Data ?? -1;
		}//public int RequestAddTurkish

		/// <summary>
		/// Uses the plain reader, so this list is read without credentials.
		/// </summary>
		public List<Model_Api_RequestStatus> GetRequestStatusesList()
		{
			var _url = $"{AppConfig.Api_Url}/Requests/GetRequestStatusesList";
			_apiReader.GetMyType<object>(_url, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<List<Model_Api_RequestStatus>> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<List<Model_Api_RequestStatus>>>(_resultText);
			}
			return _result?.Data;
		}//public List<Model_Api_RequestStatus> GetRequestStatusesList
		/// <summary>
		/// Returns null without a request when Login or Salt is blank, and also returns null when
		/// the reply is missing or blank.
		/// </summary>
		public List<Model_Api_Request> GetRequestsList(string Login, string Salt)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return null; }
			if (string.IsNullOrWhiteSpace(Salt)) { return null; }
			var _url = $"{AppConfig.Api_Url}/Requests/GetRequestsList";
			_apiReaderSecure.GetMyType<object>(_url, Login, Salt, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<List<Model_Api_Request>> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<List<Model_Api_Request>>>(_resultText);
			}
			return _result?.Data;
		}//public List<Model_Api_Request> GetRequestsList
	}
}
