using Detection.Exceptions;
using System;
using System.Diagnostics;
using static Detection.Common;

namespace Detection.Starters
{
	class DiscordGameStarter : GameStarter
	{
		public override IntPtr StartApp(int titleID, TitleStartupArguments args, Database.TelvirixGameDetection info)
		{
			try
			{
				// Start game
				Process process = Process.Start(new ProcessStartInfo()
				{
					CreateNoWindow = true,
					FileName = "discord:///library/" + args.Arguments + "/launch",
					UseShellExecute = true
				});

				// Reading ExitCode on a process that is still running throws, so it is read only
				// once the process has exited.
				return (process == null || (process.HasExited && process.ExitCode > 0) ? Common.Exit(ReturnCode.GAME_START_FAIL) : Common.Exit(ReturnCode.OK));
			}
			catch (Exception)
			{
				return Common.Exit(ReturnCode.GAME_START_FAIL);
			}
		}
	}
}
