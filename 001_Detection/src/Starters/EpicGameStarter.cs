/*
 * Launches a game through the Epic launcher's URI scheme, placing the startup arguments in the
 * apps path with a silent launch; the stored executable location is only checked for being
 * non-blank.
 */
using Detection.Exceptions;
using System;
using System.Diagnostics;

namespace Detection.Starters
{
	class EpicGameStarter : GameStarter
	{
		public override IntPtr StartApp(int titleId, TitleStartupArguments args, Database.TelvirixGameDetection info)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(info.ExecutableLocation))
				{
					return Common.Exit(ReturnCode.GAME_DETECTION_WRONG_STARTUP_ARGUMENTS);
				}

				string epicLauncher = "com.epicgames.launcher://apps/" + args.Arguments + "?action=launch&silent=true";

				Process process = Process.Start(new ProcessStartInfo()
				{
					FileName = epicLauncher,
				});

				return process == null ? Common.Exit(ReturnCode.GAME_START_FAIL) : Common.Exit(ReturnCode.OK);
			}
			catch (Exception)
			{
				// Any exception from starting the link is reported as GAME_START_FAIL.
				return Common.Exit(ReturnCode.GAME_START_FAIL);
			}
		}
	}
}
