/*
 * A console type, given as an ID and a name.
 */
namespace EVRINO.PlayHelper.Datas.WebModels
{
	public class Model_Api_ConsoleType
	{
		public int ID { get; set; }
		public string? Name { get; set; }
	}
}
