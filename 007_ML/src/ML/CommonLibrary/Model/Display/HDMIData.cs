namespace ML.CommonLibrary.Model.Display
{
	/// <summary>
	/// Class definition to wrap HDMI Constants and Operation status
	/// </summary>
	public class HDMIData
	{
		/// <summary>
		/// HDMIConstants
		/// </summary>
		public HDMIConstants HDMIConstants { get; set; }

		/// <summary>
		/// Is the Operation Successfully i.e for SET HDMI: setting the HDMI successfull or not
		/// </summary>
		public bool Success { get; set; }
	}
}
