// Stand-in for OverwolfHandler, which starts the overlay program for a game: the program is
// Overwolf/OverwolfLauncher.exe under the user's local data folder, started with the game's
// executable path. These machines have no overlay program, so the launch reports failure.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using ML.CommonLibrary.Model.Bridge;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    public static class OverwolfHandler
    {
        public static Task<TELVIRIXBridgeReturnPayload> LaunchOverwolf(OverwolfRequestPayload payload)
        {
            var result = new TELVIRIXBridgeReturnPayload();
            var launcher = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Overwolf", "OverwolfLauncher.exe");
            try
            {
                var start = new ProcessStartInfo(launcher, "\"" + payload?.TELVIRIXBridgePayload?.GameEXEPath + "\"") { UseShellExecute = false };
                result.Success = Process.Start(start) != null;
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
            }
            return Task.FromResult(result);
        }
    }
}
