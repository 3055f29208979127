namespace EVRINO.PlayHelper.Datas.WebModels
{
	public class Model_Api_Chat_AddMessage_WithAttach_Attachment
	{
		public string? FileName { get; set; }
		/// <summary>
		/// The file's bytes as base64 text.
		/// </summary>
		public string? FileData { get; set; }
		public bool Flag_IsImage { get; set; }
	}
}
