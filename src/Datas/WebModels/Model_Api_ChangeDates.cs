/*
 * Holds change dates as text; MainWindow compares two of them with the last ones it saw to decide
 * what to reload.
 */
namespace EVRINO.PlayHelper.Datas.WebModels
{
	public class Model_Api_ChangeDates
	{
		public string? Date_KeyData_TypeChange { get; set; }
		public string? Date_ClientChange { get; set; }
		public string? Date_RequestChange { get; set; }
		public string? Date_ChatChange { get; set; }
	}
}
