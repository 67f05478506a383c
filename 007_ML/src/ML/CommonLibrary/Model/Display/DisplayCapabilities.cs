namespace ML.CommonLibrary.Model.Display
{
	/// <summary>
	/// Wrapping object for display capability details
	/// </summary>
	public class DisplayCapabilities
	{
		/// <summary>
		/// HDCP Enabled on this display
		/// </summary>
		public HDCPConstants HDCPEnabled { get; set; }

		/// <summary>
		/// If the display is HDMI capable or not
		/// </summary>
		public bool HDMICapable { get; set; }
	}
}
