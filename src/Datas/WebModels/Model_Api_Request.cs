/*
 * One of the client's requests: the key, the console type and status IDs, a message to the client,
 * and the Turkish account login and password.
 */
namespace EVRINO.PlayHelper.Datas.WebModels
{
	public class Model_Api_Request
	{
		public int ID { get; set; }
		public string? KeyData { get; set; }
		public int ConsoleTypeID { get; set; }
		public int RequestStatusID { get; set; }
		public string? MessageToClient { get; set; }
		public string? Account_Login_Turkish { get; set; }
		public string? Account_Password_Turkish { get; set; }
	}
}
