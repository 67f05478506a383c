/*
 * Starts a Uplay title by running the Uplay client, found through the registry's InstallDir, with
 * a launch URI, and reports each outcome as a return code through Common.Exit.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Detection.Starters
{
	/// <summary>
	/// Launches through Uplay.exe with the launch URI; args.Arguments is the Uplay game id.
	/// </summary>
	class UplayGameStarter : GameStarter
	{
		public override IntPtr StartApp(int titleID, TitleStartupArguments args, Database.TelvirixGameDetection info)
		{
			try
			{
				// An empty game id ends here, before the registry is read.
				if (string.IsNullOrWhiteSpace(args.Arguments))
				{
					return Common.Exit(ReturnCode.GAME_DETECTION_WRONG_EXE_LOCATION);
				}

				string path = Common.GetUplayParameterFromRegistry("InstallDir");
				if (string.IsNullOrWhiteSpace(path) || !File.Exists(Path.Combine(path, "Uplay.exe")))
				{
					return Common.Exit(ReturnCode.GAME_PROVIDER_WRONG_PATH);
				}

				Process process = Process.Start(new ProcessStartInfo()
				{
					CreateNoWindow = true,
					FileName = Path.Combine(path, "Uplay.exe"),
					Arguments = $@"uplay://launch/{args.Arguments}/0"
				});

				// A null process means Process.Start started none; OK only says that Uplay.exe was
				// launched.
				return process == null ? Common.Exit(ReturnCode.GAME_START_FAIL) : Common.Exit(ReturnCode.OK);
			}
			catch (Exception)
			{
				return Common.Exit(ReturnCode.GAME_START_FAIL);
			}
		}
	}
}
