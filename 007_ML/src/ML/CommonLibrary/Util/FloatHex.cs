using System;

namespace ML.CommonLibrary.Util
{
    /// <summary>
    /// Carries a float in a registry DWORD as its bit pattern, and back.
    /// </summary>
    public static class FloatHex
    {
        public static int Float2Hex(this float value)
        {
            return BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        }

        public static float Hex2Float(this int value)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(value), 0);
        }
    }
}
