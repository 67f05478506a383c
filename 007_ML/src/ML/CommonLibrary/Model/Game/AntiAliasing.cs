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
            /// <summary>
            /// Default is the same value as ApplicationControlled, which is 2.
            /// </summary>
            Default = ApplicationControlled,
            ForceOn = AlwaysOn
        }
    }
}
