/*
 * A request status as an ID and a name; MainWindow loads the list into VarsWin.List_RequestStatus
 * when the window loads.
 */
namespace EVRINO.PlayHelper.Datas.WebModels
{
	public class Model_Api_RequestStatus
	{
		public int ID { get; set; }
		public string? Name { get; set; }
	}
}
