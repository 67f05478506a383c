/*
 * Describes the three database tables that detection needs: their names, the columns each must
 * have with SQL type and nullability, and, per table, whether it counts as fixable and which
 * ReturnCode reports a mismatch. Detector.SetConfigurationParameters passes these names on, and
 * CheckDbTablesCompatibility reads each table's return code from DetectionRequiredTables.
 */
using Detection.Exceptions;
using System.Collections.Generic;
using TelvirixGameDetection = Detection.Database.TelvirixGameDetection;

namespace Detection
{
	static class DetectionTablesDefinition
	{
		/// <summary>
		/// These strings are both the keys of DetectionRequiredTables and the names passed to
		/// CheckTableCorrectness, so changing one changes which table is checked.
		/// </summary>
		internal static string GAME_INFO_TABLE_NAME = "TelvirixGameInfo";
		internal static string GAME_AVAILABLE_PROFILE_TABLE_NAME = "TelvirixGameAvailableProfile";
		internal static string GAME_DETECTION_TABLE_NAME = "TelvirixGameDetection";

		internal static List<TableColumnDefinition> TelvirixGameAvailableProfile = new List<TableColumnDefinition>()
		{
			new TableColumnDefinition() { name = "TitleID", type = "INTEGER", nullable = false },
			new TableColumnDefinition() { name = "ProfileID", type = "INTEGER", nullable = false },
			new TableColumnDefinition() { name = "LocationPath", type = "TEXT", nullable = false },
		};
		/// <summary>
		/// ActionID and ActionArguments match the record fields that ConfirmGameDetection uses to
		/// rebuild a detector; StartupParameters matches the field that StartGame parses as JSON.
		/// </summary>
		internal static List<TableColumnDefinition> TelvirixGameDetecion = new List<TableColumnDefinition>()
		{
			new TableColumnDefinition() { name = "TitleID", type = "INTEGER", nullable = false },
			new TableColumnDefinition() { name = "DetectionStatus", type = "INTEGER", nullable = false },
			new TableColumnDefinition() { name = "ActionID", type = "INTEGER", nullable = false },
			new TableColumnDefinition() { name = "ActionArguments", type = "TEXT", nullable = false },
			new TableColumnDefinition() { name = "ExecutableLocation", type = "TEXT", nullable = true },
			new TableColumnDefinition() { name = "StartupParameters", type = "TEXT", nullable = true },
			new TableColumnDefinition() { name = "GamesVersion", type = "TEXT", nullable = true },
		};
		internal static List<TableColumnDefinition> TelvirixGameInfo = new List<TableColumnDefinition>()
		{
			new TableColumnDefinition() { name = "TitleID", type = "INTEGER", nullable = false },
			new TableColumnDefinition() { name = "TELVIRIXStatus", type = "INTEGER", nullable = false },
			new TableColumnDefinition() { name = "Name", type = "TEXT", nullable = false },
			new TableColumnDefinition() { name = "GameJSON", type = "TEXT", nullable = false }
		};

		/// <summary>
		/// Static fields initialize in textual order, so the name constants and column lists above
		/// must stay declared before this dictionary, or it would capture nulls. Only the game info
		/// table is marked as not fixable.
		/// </summary>
		internal static Dictionary<string, TableDescription> DetectionRequiredTables = new Dictionary<string, TableDescription>()
		{
			{ GAME_INFO_TABLE_NAME, new TableDescription()
				{
					name = GAME_INFO_TABLE_NAME,
					fixable = false,
					mandatoryColumns = TelvirixGameInfo,
					returnCode = ReturnCode.GAME_INFO_TABLE_WRONG_STRUCTURE,
				}
			},
			{ GAME_AVAILABLE_PROFILE_TABLE_NAME, new TableDescription()
				{
					name = GAME_AVAILABLE_PROFILE_TABLE_NAME,
					fixable = true,
					mandatoryColumns = TelvirixGameAvailableProfile,
					returnCode = ReturnCode.GAME_AVAILABLE_PROFILES_WRONG_STRUCTURE,
				}
			},
			{ GAME_DETECTION_TABLE_NAME, new TableDescription()
				{
					name = GAME_DETECTION_TABLE_NAME,
					fixable = true,
					mandatoryColumns = TelvirixGameDetecion,
					returnCode = ReturnCode.GAME_DETECTION_TABLE_WRONG_STRUCTURE,
				}
			},
		};
	}
}
