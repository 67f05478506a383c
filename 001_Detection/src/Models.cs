/*
 * Plain data holders for a title and for one way of starting it; they hold no logic, and the
 * starters shown read only the Arguments value of the startup arguments.
 */
using Detection.Exceptions;
using TelvirixGameDetection = Detection.Database.TelvirixGameDetection;


namespace Detection
{
	class Title
	{
		public int TitleId { get; set; }
		public string Name { get; set; }
		public int TELVIRIXStatus { get; set; }
		public string StartupArguments { get; set; }
		public DetectionAction[] GameDetectionActions { get; set; }
	}
	class TitleStartupArguments
	{
		public int StarterID { get; set; }
		public string Arguments { get; set; }
		public int[] DetectionRestriction { get; set; }
		public string Other { get; set; }
		public int Priority { get; set; }
	}
}
