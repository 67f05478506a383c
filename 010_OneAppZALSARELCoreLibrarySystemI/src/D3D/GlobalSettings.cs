// The OneApp D3D global settings the tray's GlobalSettings wrapper calls (JSON in and out): a thin
// adapter over the tray's EscapeCall (pixel scaling, adaptive sync), D3DDriverInterface (adaptive
// tessellation) and DisplayManager (the mode set pixel scaling may need).
using MIVOVEX.ML.BackgroundSysTray;
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Model.Bridge.Display;
using Newtonsoft.Json;

namespace OneApp.ZALSAREL.CoreLibrary.D3D
{
    public class GlobalSettings
    {
        public string GetGlobalSettings()
        {
            EscapeCall escape = EscapeCall.GetEscapeInterface();
            var pixelScaling = new PixelScalingData();
            escape.GetPixelScaling(ref pixelScaling);
            var adaptiveSync = new global::ML.CommonLibrary.Model.Display.AdaptiveSync();
            escape.GetAdaptiveSyncInfo(DisplayManager.GetPrimaryDisplayID(), ref adaptiveSync);
            var payload = new GlobalSettingsPayload
            {
                PixelScaling = pixelScaling,
                AdaptiveTessellation = new D3DDriverInterface().GetAdaptiveTessellation(),
                AdaptiveSyncSupported = escape.AdaptiveSyncDisplayPresent(),
                AdaptiveSync = adaptiveSync.VRREnable
            };
            return JsonConvert.SerializeObject(payload);
        }

        public void SetGlobalSettings(string globalSettings)
        {
            var payload = JsonConvert.DeserializeObject<GlobalSettingsPayload>(globalSettings);
            if (payload.PixelScaling != null)
            {
                bool bModeSetRequired = false;
                EscapeCall.GetEscapeInterface().SetPixelScaling(payload.PixelScaling, ref bModeSetRequired);
                if (bModeSetRequired)
                {
                    DisplayManager.SetMARForPixelScaling();
                }
            }
            new D3DDriverInterface().SetAdaptiveTessellation(payload.AdaptiveTessellation);
        }
    }
}
