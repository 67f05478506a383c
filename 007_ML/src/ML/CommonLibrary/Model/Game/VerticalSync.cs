using System;

namespace ML.CommonLibrary.Model.Game
{
    namespace D3DModel
    {
        [Flags]
        public enum VerticalSync : int
        {
            AlwaysOff = 0,
            AlwaysOn = 1,
            ApplicationControlled = 2,
            /// <summary>
            /// Default equals ApplicationControlled (2), so it adds no separate value.
            /// </summary>
            Default = ApplicationControlled,
            Use3DApplicationSetting = ApplicationControlled
        }
    }
}
