namespace EVRINO.PlayHelper.Datas.WebModels
{
	/// <summary>
	/// The envelope of every API answer: a result code, a message and the data itself.
	/// </summary>
	public class Model_Api_Common<T>
	{
		public int Code { get; set; }
		public string? Message { get; set; }
		public T? Data { get; set; }
	}
}
