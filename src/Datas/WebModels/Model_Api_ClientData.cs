/*
 * The client's FIO, email and phone, kept by MainWindow in VarsWin.ClientData.
 */
namespace EVRINO.PlayHelper.Datas.WebModels
{
	public class Model_Api_ClientData
	{
		public string? FIO { get; set; }
		public string? Email { get; set; }
		public string? Phone { get; set; }
	}
}
