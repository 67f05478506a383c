/*
 * Runs the stored executable location directly with the startup arguments unchanged; a blank
 * location, a null process or any exception each give a failure code.
 */
using Detection.Starters;
using System;
using System.Diagnostics;
using TelvirixGameDetection = Detection.Database.TelvirixGameDetection;

namespace Detection.Starters
{
	class DefaultGameStarter : GameStarter
	{
		public override IntPtr StartApp(int titleId, TitleStartupArguments args, TelvirixGameDetection info)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(info.ExecutableLocation))
				{
					return Common.Exit(ReturnCode.GAME_DETECTION_WRONG_STARTUP_ARGUMENTS);
				}

				Process process = Process.Start(new ProcessStartInfo()
				{
					FileName = info.ExecutableLocation,
					Arguments = args.Arguments
				});

				// Process.Start can return null when it starts no new process, and that case is
				// treated as a failure.
				return process == null ? Common.Exit(ReturnCode.GAME_START_FAIL) : Common.Exit(ReturnCode.OK);
			}
			catch (Exception)
			{
				return Common.Exit(ReturnCode.GAME_START_FAIL);
			}
		}
	}
}
