/*
 * One attachment of a chat message; its ID is the key used for the cache and for downloads.
 */
namespace EVRINO.PlayHelper.Datas.WebModels
{
	public class Model_Api_ChatMessageAttachment
	{
		public long ID { get; set; }
		public string? FileName { get; set; }
		public byte[]? FileData { get; set; }
		public bool? Flag_IsImage { get; set; }
	}
}
