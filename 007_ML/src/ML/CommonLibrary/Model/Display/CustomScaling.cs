/*
 * Serializable per-display custom scaling record: enabled and supported flags, display ID, and X
 * and Y scaling values.
 */
using System;

namespace ML.CommonLibrary.Model.Display
{
    [Serializable]
    public class CustomScaling
    {
        public Boolean bEnabled;
        public Boolean bSupported;
        public Int32 displayID;
        public UInt32 customScalingX;
        public UInt32 customScalingY;
    }
}
