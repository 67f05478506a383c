/*
 * uint rotations 1 to 4 plus ForceUint32; Rotate0 aliases Identity, and zero is unnamed.
 */
using System;

namespace ML.CommonLibrary.Model.Settings.Display
{
    [Flags]
    public enum DCRotation : uint
    {
        Identity = 1,
        Rotate90 = 2,
        Rotate180 = 3,
        Rotate270 = 4,
        ForceUint32 = 0xFFFFFFFF,
        Rotate0 = Identity
    }
}
