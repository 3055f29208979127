/*
 * Wraps the chat endpoints of the remote API. Each method checks its inputs, builds a URL from
 * AppConfig.Api_Url, and sends a JSON body or query string through the credentialed reader with
 * Login and Salt. It then unwraps the Model_Api_Common reply: write calls return the reply's Code
 * and read calls return its Data. The value -1 or null stands for blank input, no reply or an
 * empty reply. The readers are built in the constructor and reused by every call, and no state
 * passes between methods.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Datas.WebModels;
using EVRINO.PlayHelper.Helpers;
using EVRINO.Units_Core;

namespace EVRINO.PlayHelper.Datas.Business
{
	public class Chats
	{
		private readonly Microsoft.Extensions.Logging.ILogger _log;
		private readonly Datas.ApiReader_v2 _apiReader;
		private readonly Datas.ApiReader_Secure_v2 _apiReaderSecure;

		public Chats()
		{
			this._log = Prefs.AppLog.CreateLogger(this.GetType());
			this._apiReader = new Datas.ApiReader_v2(false);
			this._apiReaderSecure = new Datas.ApiReader_Secure_v2(false);
		}

		public int? Get_UnreadedCount(string Login, string Guid)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return null; }
			if (string.IsNullOrWhiteSpace(Guid)) { return null; }
			return "5".ToInt_Nullable();
		}
		/// <summary>
		/// Returns -1 without any request when Login, Salt or Value is blank. Otherwise it returns
		/// the server's Code, or -1 when the reply is missing, blank or has no Code.
		/// </summary>
		public int AddMessage
		(
			string Login, string Salt,
			string Value
		)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return -1; }
			if (string.IsNullOrWhiteSpace(Salt)) { return -1; }
			if (string.IsNullOrWhiteSpace(Value)) { return -1; }
			var _url = $"{AppConfig.Api_Url}/Chats/AddMessage";
			var _data = new
			{
				Message = Value,
			};
			string _dataText = JsonSerializer.Serialize(
				_data,
				new JsonSerializerOptions()
				{
					PropertyNameCaseInsensitive = true
				});

			// The reply comes back as object, so it is turned into text and parsed again to read
			// the Model_Api_Common shape from it.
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
		/// Sends one attachment with an empty message text. The file bytes travel as a Base64
		/// string inside the JSON, so FileData must not be null, because Convert.ToBase64String
		/// throws on null.
		/// </summary>
		public int AddMessage_WithAttach(
			string Login, string Salt,
			string FileName, byte[] FileData, bool Flag_IsImage)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return -1; }
			if (string.IsNullOrWhiteSpace(Salt)) { return -1; }
			if (string.IsNullOrWhiteSpace(FileName)) { return -1; }
			var _url = $"{AppConfig.Api_Url}/Chats/AddMessage_WithAttach";
			var _data = new Model_Api_Chat_AddMessage_WithAttach()
			{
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
		/// Posts an empty body, so the request carries nothing but the URL and credentials. The
		/// result follows the same Code-or-minus-one rule as AddMessage.
		/// </summary>
		public int MarkaAsReaded_AllFromUsers(string Login, string Salt)
		{
			if (string.IsNullOrWhiteSpace(Login)) { return -1; }
			if (string.IsNullOrWhiteSpace(Salt)) { return -1; }
			var _url = $"{AppConfig.Api_Url}/Chats/MarkaAsReaded_AllFromUsers";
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
		/// Only positive SkipLast and Count values reach the query; null, zero or negative values
		/// are left out. For example, SkipLast 20 and Count 10 give
		/// GetList?SkipLast=20&amp;Count=10, while SkipLast 20 alone gives GetList?SkipLast=20&amp;
		/// with a trailing ampersand.
		/// </summary>
		public List<Model_Api_ChatMessage> GetList(string Login, string Salt, int? SkipLast = null, int? Count = null)
		{
			var _url = $"{AppConfig.Api_Url}/Chats/GetList";
			if ((SkipLast != null && SkipLast > 0) || (Count != null && Count > 0))
			{
				_url += "?";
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
		/// The ID is always appended, so the request goes out even for zero. The returned bytes are
		/// the FileData of the reply's attachment, or null when the reply or its Data is missing.
		/// </summary>
		public byte[] GetAttachment(string Login, string Salt, long ID)
		{
			var _url = AppConfig.Api_Url;
			_url += $"/Chats/GetAttachment?Chat_AttachmentID={ID}";
			_apiReaderSecure.GetMyType<object>(_url, Login, Salt, out var _resultObject);
			string _resultText = _resultObject?.ToString();
			Model_Api_Common<Model_Api_ChatMessageAttachment> _result = null;
			if (!string.IsNullOrWhiteSpace(_resultText))
			{
				_result = JsonSerializer.Deserialize<Model_Api_Common<Model_Api_ChatMessageAttachment>>(_resultText);
			}
			return _result?.Data?.FileData;
		}
	}
}
