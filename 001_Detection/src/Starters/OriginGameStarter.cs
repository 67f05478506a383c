using Detection.Exceptions;
using System;
using System.Diagnostics;
using System.IO;

namespace Detection.Starters
{
	class OriginGameStarter : GameStarter
	{
		public override IntPtr StartApp(int titleID, TitleStartupArguments args, Database.TelvirixGameDetection info)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(args.Arguments))
				{
					return Common.Exit(ReturnCode.GAME_DETECTION_WRONG_EXE_LOCATION);
				}

				string path = GetOriginPathFromRegistry();
				if (string.IsNullOrWhiteSpace(path))
				{
					return Common.Exit(ReturnCode.GAME_PROVIDER_WRONG_PATH);
				}

				path = Path.Combine(path, "Origin.exe");
				Process.Start(path, "/StartClientMinimized");

				Process process = Process.Start(new ProcessStartInfo()
				{
					CreateNoWindow = true,
					FileName = path,
					Arguments = $@"/StartClientMinimized origin://launchgame/" + args.Arguments
				});

				return process == null ? Common.Exit(ReturnCode.GAME_START_FAIL) : Common.Exit(ReturnCode.OK);
			}
			catch (Exception)
			{
				return Common.Exit(ReturnCode.GAME_START_FAIL);
			}
		}
		private static string GetOriginPathFromRegistry()
		{
			string path = Common.GetOriginParameterFromRegistry("ClientPath");

			// The registry value is a full path to the executable, so it is accepted only if both
			// its folder and the file exist; the folder is returned and StartApp joins Origin.exe
			// back onto it.
			if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(new FileInfo(path).DirectoryName) && File.Exists(path))
			{
				return new FileInfo(path).DirectoryName;
			}
			return null;
		}
	}
}
