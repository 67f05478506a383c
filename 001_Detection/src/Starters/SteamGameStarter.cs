/*
 * Starts a Steam title by running the Steam client, found through the registry's InstallPath, with
 * a rungameid URI, and reports each outcome as a return code through Common.Exit.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Detection.Starters
{
	/// <summary>
	/// Launches through Steam.exe with the rungameid URI; args.Arguments is the Steam app id.
	/// </summary>
	class SteamGameStarter : GameStarter
	{
		public override IntPtr StartApp(int titleID, TitleStartupArguments args, Database.TelvirixGameDetection info)
		{
			try
			{
				// An empty app id ends here, before the registry is read.
				if (string.IsNullOrWhiteSpace(args.Arguments))
				{
					return Common.Exit(ReturnCode.GAME_DETECTION_WRONG_EXE_LOCATION);
				}

				string path = Common.GetSteamParameterFromRegistry("InstallPath");
				if (string.IsNullOrWhiteSpace(path) || !File.Exists(Path.Combine(path, "Steam.exe")))
				{
					return Common.Exit(ReturnCode.GAME_PROVIDER_WRONG_PATH);
				}

				Process process = Process.Start(new ProcessStartInfo()
				{
					CreateNoWindow = true,
					FileName = Path.Combine(path, "Steam.exe"),
					Arguments = $@"steam://rungameid/{args.Arguments}"
				});

				// A null process means Process.Start started none; OK only says that Steam.exe was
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
