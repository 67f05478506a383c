using System;

namespace ML.CommonLibrary.Model.Game
{
    namespace D3DModel
    {
        [Flags]
        public enum AnisotropicFiltering: int
        {
            /// <summary>
            /// Declared as Flags, but the values are a choice of one, not bits to combine.
            /// </summary>
            AlwaysOff = 0,
            AlwaysOn = 1,
            ApplicationControlled = 2,
            /// <summary>
            /// Default aliases ApplicationControlled (2), so both names parse and print the same
            /// value.
            /// </summary>
            Default = ApplicationControlled, // Used for disabling AF
            ForceOn = AlwaysOn
        }
    }
}
