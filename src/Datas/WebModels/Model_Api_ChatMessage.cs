/*
 * One message in a request's talk; Background_Talk_GetList fills each attachment's FileData from
 * the cache or a download after the list arrives.
 */
namespace EVRINO.PlayHelper.Datas.WebModels
{
	public class Model_Api_ChatMessage
	{
		public bool? Flag_NewOrder { get; set; }
		public string? Message { get; set; }
		public string? Date_Msg { get; set; }
		public int? UserID { get; set; }
		public string? User { get; set; }
		public byte[]? UserImg_Icon { get; set; }
		public List<Model_Api_ChatMessageAttachment>? List_Attachments { get; set; }
	}
}
