/*
 * Carries display color requests and results. Each custom-mode payload pairs a display UID with
 * one mode's parameters, the result payload carries a code and a success flag, and the swatch
 * payload carries a show flag.
 */
using System;
using ML.CommonLibrary.Model.Display;

namespace ML.CommonLibrary.Model.Bridge.Display
{
	[Serializable]
	public sealed class DisplayBasicCustomPayload
	{
		public string DisplayUID { get; set; }
		public Gen9BasicCustomMode BasicModeParams { get; set; }
	}

	[Serializable]
	public sealed class DisplayAdvancedCustomPayload
	{
		public string DisplayUID { get; set; }
		public Gen9AdvancedCustomMode AdvancedModeParams { get; set; }
	}

	[Serializable]
	public sealed class DisplayStandardCustomPayload
	{
		public string DisplayUID { get; set; }
		public Gen11StandardCustomMode StandardModeParams { get; set; }
	}

	[Serializable]
	public sealed class DisplayResultPayload
	{
		public int Result { get; set; }
		public bool Success { get; set; }
	}

	public sealed class DisplaySwatchPayload
	{
		public bool Show { get; set; }
	}
}
