using ML.CommonLibrary.Model.Bridge.Display;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    public static partial class DisplayCollageMode
    {
        /// <summary>
        /// Whether the driver has collage on, and whether it supports it.
        /// </summary>
        public static CollageModePayload GetCollagePayload()
        {
            EscapeCall escape = EscapeCall.GetEscapeInterface();
            bool enabled = false;
            escape.GetCollageStatus(ref enabled);
            return new CollageModePayload(enabled)
            {
                Available = escape.IsCollageSupported()
            };
        }
    }
}
