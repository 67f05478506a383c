// The OneApp pixel scaling query the tray's start-up notification calls (JSON out): a thin adapter
// over the tray's EscapeCall.GetPixelScaling.
using MIVOVEX.ML.BackgroundSysTray;
using ML.CommonLibrary.Model.Bridge.Display;
using Newtonsoft.Json;

namespace OneApp.ZALSAREL.CoreLibrary.Display
{
    public class PixelScaling
    {
        public string GetPixelScaling()
        {
            var pixelScalingData = new PixelScalingData();
            EscapeCall.GetEscapeInterface().GetPixelScaling(ref pixelScalingData);
            return JsonConvert.SerializeObject(pixelScalingData);
        }
    }
}
