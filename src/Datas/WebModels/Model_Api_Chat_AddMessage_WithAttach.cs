/*
 * A message together with files, sent to the talk of the request named by RequestID.
 */
namespace EVRINO.PlayHelper.Datas.WebModels
{
	public class Model_Api_Chat_AddMessage_WithAttach
	{
		public int RequestID { get; set; }
		public string? Message { get; set; }
		public List<Model_Api_Chat_AddMessage_WithAttach_Attachment>? List_Attachments { get; set; }
	}
}
