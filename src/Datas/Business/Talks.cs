/*
 * Wraps the talk endpoints of the remote API; they mirror the chat calls, but each is tied to a
 * request by RequestID. Every method goes through the credentialed reader with Login and Salt.
 * Writes return the reply's Code, and lists and attachments return its Data. The two unread
 * counters parse the raw reply text as a number with ToInt_Nullable instead of reading
 * Model_Api_Common. Blank credentials, a non-positive RequestID where one is required, or a
 * missing reply give -1 or null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;
using EVRINO.Units_Core;

namespace EVRINO.PlayHelper.Datas.Business
{
	public class Talks
	{
		private readonly Microsoft.Extensions.Logging.ILogger _log;
		private readonly Datas.ApiReader_v2 _apiReader;
		private readonly Datas.ApiReader_Secure_v2 _apiReaderSecure;

		public Talks()
		{
			this._log = Prefs.AppLog.CreateLogger(this.GetType());
			this._apiReader = new Datas.ApiReader_v2(false);
			this._apiReaderSecure = new Datas.ApiReader_Secure_v2(false);
		}

		/// <summary>
		/// The reply text is handed straight to ToInt_Nullable with no Model_Api_Common wrapper
		/// around it. Blank Login or Salt returns null before any request is made.
		/// </summary>
		public int? Get_UnreadedCount(string Login, string Salt)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return null; }
			if (string.IsNullOrWhiteSpace(Salt)) { return null; }
			var _url = $"{AppConfig.Api_Url}/Talks/Get_UnreadedCount";
			_apiReaderSecure.GetMyType<object>(_url, Login, Salt, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			return _resultText.ToInt_Nullable();
		}
		public int? Get_UnreadedCountByRequestID(string Login, string Salt, int RequestID)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return null; }
			if (string.IsNullOrWhiteSpace(Salt)) { return null; }
			var _url = $"{AppConfig.Api_Url}/Talks/Get_UnreadedCountByRequestID";
			// The query is added only for a positive RequestID. RequestID 5 gives
			// Get_UnreadedCountByRequestID?RequestID=5, while 0 or less sends the bare URL.
			if (RequestID > 0)
			{
				_url += "?";
				_url += $"RequestID={RequestID}";
			}
			_apiReaderSecure.GetMyType<object>(_url, Login, Salt, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			return _resultText.ToInt_Nullable();
		}
		/// <summary>
		/// Returns -1 without sending when Login, Salt or Value is blank or when RequestID is not
		/// positive. The RequestID goes in the JSON body beside the message.
		/// </summary>
		public int AddMessage
		(
			string Login, string Salt,
			int RequestID, 
			string Value
		)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return -1; }
			if (string.IsNullOrWhiteSpace(Salt)) { return -1; }
			if (RequestID <= 0) { return -1; }
			if (string.IsNullOrWhiteSpace(Value)) { return -1; }
			var _url = $"{AppConfig.Api_Url}/Talks/AddMessage";
			var _data = new
			{
				RequestID = RequestID,
				Message = Value,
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
			return _result?.Code ?? -1;
		}
		/// <summary>
		/// Reuses the chat attachment model with RequestID set and an empty message. FileData must
		/// not be null, since Convert.ToBase64String throws on null.
		/// </summary>
		public int AddMessage_WithAttach(
			string Login, string Salt,
			int RequestID, 
			string FileName, byte[] FileData, bool Flag_IsImage)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return -1; }
			if (string.IsNullOrWhiteSpace(Salt)) { return -1; }
			if (RequestID <= 0) { return -1; }
			if (string.IsNullOrWhiteSpace(FileName)) { return -1; }
			var _url = $"{AppConfig.Api_Url}/Talks/AddMessage_WithAttach";
			var _data = new Model_Api_Chat_AddMessage_WithAttach()
			{
				RequestID = RequestID,
				Message = "",
				List_Attachments = new List<Model_Api_Chat_AddMessage_WithAttach_Attachment>()
				{
					new Model_Api_Chat_AddMessage_WithAttach_Attachment()
					{
						FileName = FileName,
						FileData = Convert.ToBase64String(FileData),
						Flag_IsImage = Flag_IsImage
					}
				}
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
			return _result?.Code ?? -1;
		}
		/// <summary>
		/// RequestID travels in the query string and the body is empty. The result is the reply's
		/// Code, or -1.
		/// </summary>
		public int MarkaAsReaded_AllFromUsers(string Login, string Salt, int RequestID)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return -1; }
			if (string.IsNullOrWhiteSpace(Salt)) { return -1; }
			if (RequestID <= 0) { return -1; }
			var _url = $"{AppConfig.Api_Url}/Talks/MarkaAsReaded_AllFromUsers";
			if (RequestID > 0)
			{
				_url += "?";
				_url += $"RequestID={RequestID}";
			}
			_apiReaderSecure.PostMyType<object>(_url, Login, Salt, "", out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<int?> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<int?>>(_resultText);
			}
			return _result?.Code ?? -1;
		}
		/// <summary>
		/// RequestID comes first in the query, and each positive value is added. RequestID 3 with
		/// Count 10 gives GetList?RequestID=3&amp;Count=10, while RequestID 3 alone gives
		/// GetList?RequestID=3&amp; with a trailing ampersand.
		/// </summary>
		public List<Model_Api_ChatMessage> GetList(string Login, string Salt, int RequestID, int? SkipLast = null, int? Count = null)
		{
			var _url = $"{AppConfig.Api_Url}/Talks/GetList";
			if ((SkipLast != null && SkipLast > 0) || (Count != null && Count > 0) || (RequestID > 0))
			{
				_url += "?";
				if (RequestID > 0) { _url += $"RequestID={RequestID}&"; }
				if (SkipLast != null && SkipLast > 0) { _url += $"SkipLast={SkipLast}&"; }
				if (Count != null && Count > 0) { _url += $"Count={Count}"; }
			}
			_apiReaderSecure.GetMyType<object>(_url, Login, Salt, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<List<Model_Api_ChatMessage>> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<List<Model_Api_ChatMessage>>>(_resultText);
			}
			return _result?.Data;
		}
		/// <summary>
		/// Same as the chat attachment call but on the Talks path. The ID is always appended, and
		/// the result is the attachment's FileData or null.
		/// </summary>
		public byte[] GetAttachment(string Login, string Salt, long ID)
		{
			var _url = AppConfig.Api_Url;
			_url += $"/Talks/GetAttachment?Chat_AttachmentID={ID}";
			_apiReaderSecure.GetMyType<object>(_url, Login, Salt, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<Model_Api_ChatMessageAttachment> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<Model_Api_ChatMessageAttachment>>(_resultText);
			}
			return _result?.Data?.FileData;
		}
	}//public class Talks
}
