/*
 * Data shapes for display color feature flags and global driver settings. GlobalSettingsPayload
 * names the changed setting and nests the pixel scaling and CFPS data, each pairing a supported
 * flag with its current mode or state. GlobalSettingReturnPayload carries a single status flag.
 */
using System;
using ML.CommonLibrary.Model.Display;

namespace ML.CommonLibrary.Model.Bridge.Display
{
	[Serializable]
	public sealed class DisplayColorFeatureData
	{
		/// <summary>
		/// These are plain public fields, unlike the properties used everywhere else in this file.
		/// </summary>
		public bool HueSaturationSupported;
		public bool YCbCrSupport;
		public bool YCbCrEnablePreference;
		public bool ColorAccuracySupported;
		public bool LACESupported;
		public bool LACEValue;
	}

	[Serializable]
	public sealed class PixelScalingData
	{
		public bool Supported { get; set; }
		public PixelScalingMode ScalingMode { get; set; }
		public string LocalizedNotificationString { get; set; }
	}

	[Serializable]
	public sealed class GlobalSettingsPayload
	{
		public ApplyDriverSettings ChangedSetting { get; set; }

		public PixelScalingData PixelScaling { get; set; }

		public bool AdaptiveTessellation { get; set; }

		public bool AdaptiveSyncSupported { get; set; }

		public bool AdaptiveSync { get; set; }

		public bool AdaptiveSyncHighFPS { get; set; }

		public bool AdaptiveSyncLowFPS { get; set; }

		public CFPSPayload CFPS_Payload { get; set; }
	}

	[Serializable]
	public sealed class CFPSPayload
	{
		public bool Supported { get; set; }
		public CFPS_State CFPSState { get; set; }
	}

	public sealed class GlobalSettingReturnPayload
	{
		public bool status { get; set; }
	}
}
