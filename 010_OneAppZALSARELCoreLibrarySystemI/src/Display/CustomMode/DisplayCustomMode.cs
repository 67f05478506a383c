// The OneApp custom-mode calls the tray makes (JSON in and out): thin adapters over the tray's
// EscapeCall custom-mode escapes, for the display the UID names.
using System.Threading.Tasks;
using MIVOVEX.ML.BackgroundSysTray;
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using Newtonsoft.Json;

namespace OneApp.ZALSAREL.CoreLibrary.Display.CustomMode
{
    public static class DisplayCustomMode
    {
        public static Task<string> AddBasicCustomResolutionAsync(string json)
        {
            var payload = JsonConvert.DeserializeObject<DisplayBasicCustomPayload>(json);
            return Add(payload.DisplayUID, new EscapeCustomMode { modeType = CustomModeType.Gen9_BasicCustomMode, gen9BasicMode = payload.BasicModeParams });
        }

        public static Task<string> AddDetailCustomResolutionAsync(string json)
        {
            var payload = JsonConvert.DeserializeObject<DisplayAdvancedCustomPayload>(json);
            return Add(payload.DisplayUID, new EscapeCustomMode { modeType = CustomModeType.Gen9_AdvanceCustomMode, gen9AdvancedMode = payload.AdvancedModeParams });
        }

        /// <summary>The tray's escape takes Gen9 modes only: a Gen11 standard mode is a bad parameter there.</summary>
        public static Task<string> AddStandardCustomResolutionAsync(string json)
        {
            return Task.FromResult(Result(DispModeError.ESC_BAD_PARAMETER));
        }

        public static Task<string> RemoveCustomResolutionAsync(string displayUID, ushort width, ushort height)
        {
            int displayID = DisplayManager.IsDisplayIDValid(displayUID);
            if (displayID == DisplayManager.InvalidDisplayID)
            {
                return Task.FromResult(Result(DispModeError.INVALID_PARAMETERS));
            }
            return Task.FromResult(Result(EscapeCall.GetEscapeInterface().RemoveDriverCustomResolution(displayID, width, height)));
        }

        private static Task<string> Add(string displayUID, EscapeCustomMode mode)
        {
            mode.displayID = DisplayManager.IsDisplayIDValid(displayUID);
            if (mode.displayID == DisplayManager.InvalidDisplayID)
            {
                return Task.FromResult(Result(DispModeError.INVALID_PARAMETERS));
            }
            return Task.FromResult(Result(EscapeCall.GetEscapeInterface().AddCustomResolution(mode)));
        }

        private static string Result(DispModeError error)
        {
            return JsonConvert.SerializeObject(new DisplayResultPayload { Result = (int)error, Success = error == DispModeError.SUCCESS });
        }
    }
}
