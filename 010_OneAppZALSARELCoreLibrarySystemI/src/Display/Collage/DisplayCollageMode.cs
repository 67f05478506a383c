// The OneApp collage calls the tray makes (JSON in and out): thin adapters over the tray's
// EscapeCall collage escape.
using MIVOVEX.ML.BackgroundSysTray;
using ML.CommonLibrary.Model.Bridge.Display;
using Newtonsoft.Json;

namespace OneApp.ZALSAREL.CoreLibrary.Display.Collage
{
    public static class DisplayCollageMode
    {
        public static string SetCollageModeLegacy(string json)
        {
            return SetCollage(JsonConvert.DeserializeObject<CollageModePayload>(json).Enabled);
        }

        /// <summary>Combines the displays (the payload names no other state).</summary>
        public static string SetCollageModeYangra(string json)
        {
            return SetCollage(true);
        }

        private static string SetCollage(bool enable)
        {
            NativeMethods.NTStatus status = EscapeCall.GetEscapeInterface().SetCollageStatus(enable);
            return JsonConvert.SerializeObject(new DisplayResultPayload { Result = (int)status, Success = status == NativeMethods.NTStatus.Success });
        }
    }
}
