using Detection.Exceptions;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Policy;

namespace Detection.Starters
{
	class BattleNetStarter : GameStarter
	{
		public override IntPtr StartApp(int titleID, TitleStartupArguments args, Database.TelvirixGameDetection info)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(args.Arguments))
				{
					return Common.Exit(ReturnCode.GAME_DETECTION_WRONG_EXE_LOCATION);
				}


				string path = GetBattlenetPathFromRegistry();
				if (string.IsNullOrWhiteSpace(path))
				{
					return Common.Exit(ReturnCode.GAME_PROVIDER_WRONG_PATH);
				}

				path = Path.Combine(path, "Battle.net.exe");

				Process process = Process.Start(new ProcessStartInfo()
				{
					CreateNoWindow = true,
					FileName = path,
					Arguments = $@"battlenet://{args.Arguments}"
				});

				return process == null ? Common.Exit(ReturnCode.GAME_START_FAIL) : Common.Exit(ReturnCode.OK);
			}
			catch (Exception)
			{
				return Common.Exit(ReturnCode.GAME_START_FAIL);
			}
		}
		private static string GetBattlenetPathFromRegistry()
		{
			string path = Common.GetUBattleNetParameterFromRegistry("InstallLocation");

			// A path is accepted only if it is non-blank, the folder exists and Battle.net.exe is
			// inside it; otherwise null, which StartApp reports as GAME_PROVIDER_WRONG_PATH.
			if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path) && File.Exists(Path.Combine(path, "Battle.net.exe")))
			{
				return path;
			}
			return null;
		}
	}
}
