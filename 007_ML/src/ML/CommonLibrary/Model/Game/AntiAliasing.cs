/*
 * Defines forced anti-aliasing states plus alias names; aliases share values, so Enum.ToString may
 * print either name.
 */
using System;

namespace ML.CommonLibrary.Model.Game
{
    namespace D3DModel
    {
        [Flags]
        public enum AntiAliasing : int
        {
            AlwaysOff = 0,
            AlwaysOn = 1,
            ApplicationControlled = 2,
            Default = ApplicationControlled,
            // Names the tray, the store and the front end use.
            AntiAliasingDisable = AlwaysOff,
            AntiAliasingEnable = AlwaysOn,
            ForceOn = AlwaysOn,
            AntiAliasingApplicationSetting = ApplicationControlled,
            /// <summary>
            /// Supersample and Unspecified take 3 and 4, past the three base states.
            /// </summary>
            Supersample = 3,
            Unspecified = 4
        }
    }
}
