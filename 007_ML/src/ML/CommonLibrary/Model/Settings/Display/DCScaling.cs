using System;

namespace ML.CommonLibrary.Model.Settings.Display
{
    [Flags]
    public enum DCScaling : uint
    {
        /// <summary>
        /// Values 1 to 5 pick a mode. Preferred is 128, and ForceUint32 fills 32 bits.
        /// </summary>
        Identity = 1,
        Centered = 2,
        Stretched = 3,
        Aspectratiocenteredmax = 4,
        Custom = 5,

        Preferred = 128,
        ForceUint32 = 0xFFFFFFFF,
        // Names the tray uses, with the DISPLAYCONFIG_SCALING values; UNKNOWN is none of them.
        UNKNOWN = 0,
        NATIVE = Identity,
        CENTER = Centered,
        STRETCH = Stretched,
        ASPECTSCALE = Aspectratiocenteredmax,
        CUSTOM = Custom,
        PREFERRED = Preferred
    };
}
