namespace ML.CommonLibrary.Model.Display
{
	/// <summary>
	/// Class definition to wrap HDCP Constants and Operation status
	/// </summary>
	public class HDCPData
	{
		/// <summary>
		/// HDCPConstants
		/// </summary>
		public HDCPConstants HDCPConstants { get; set; }

		/// <summary>
		/// Is the Operation Successfully i.e for SET HDCP : setting the HDCP successfull or not
		/// </summary>
		public bool Success { get; set; }
	}
}
