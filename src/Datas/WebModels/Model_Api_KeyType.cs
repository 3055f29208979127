/*
 * A key type with a small image, linked to a console type by ConsoleTypeID.
 */
namespace EVRINO.PlayHelper.Datas.WebModels
{
	public class Model_Api_KeyType
	{
		public int ID { get; set; }
		public string? Name { get; set; }
		public int ConsoleTypeID { get; set; }
		public byte[]? Image_Small { get; set; }
	}
}
