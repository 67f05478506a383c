/*
 * Integer bounds, defaults and step sizes for main gamma, brightness, contrast, hue and saturation
 * adjustments.
 */
namespace ML.CommonLibrary.Model.Display
{
	public sealed class DisplayConst
	{
		/// <summary>
		/// Gamma has no step constant, unlike the other four settings; its default of 100 lies
		/// inside 40 to 500.
		/// </summary>
		public const int MAIN_GAMMA_MIN = 40;
		public const int MAIN_GAMMA_MAX = 500;
		public const int MAIN_GAMMA_DEFAULT = 100;
		/// <summary>
		/// Brightness runs asymmetrically from -60 to 100 around a default of 0.
		/// </summary>
		public const int MAIN_BRIGHT_MIN = -60;
		public const int MAIN_BRIGHT_MAX = 100;
		public const int MAIN_BRIGHT_DEFAULT = 0;
		public const int MAIN_BRIGHT_STEP = 1;
		/// <summary>
		/// The contrast default of 50 is near the low end of 40 to 100, not at its midpoint of 70.
		/// </summary>
		public const int MAIN_CONTRAST_MIN = 40;
		public const int MAIN_CONTRAST_MAX = 100;
		public const int MAIN_CONTRAST_DEFAULT = 50;
		public const int MAIN_CONTRAST_STEP = 1;
		public const int MAIN_HUE_MIN = 0;
		public const int MAIN_HUE_MAX = 360;
		public const int MAIN_HUE_DEFAULT = 0;
		public const int MAIN_HUE_STEP = 1;
		public const int MAIN_SATURATION_MIN = -100;
		public const int MAIN_SATURATION_MAX = 100;
		public const int MAIN_SATURATION_DEFAULT = 0;
		public const int MAIN_SATURATION_STEP = 1;
	}
}
