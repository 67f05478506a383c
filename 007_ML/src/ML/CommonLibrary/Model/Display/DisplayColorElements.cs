/*
 * Serializable holder of one integer for each of the red, green and blue channels, plus the two
 * custom mode types.
 */
using System;

namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// One value per colour channel.
    /// </summary>
    [Serializable]
    public class DisplayColorElements
    {
        public int lRed { get; set; }

        public int lGreen { get; set; }

        public int lBlue { get; set; }
    }

    public enum CustomModeType
    {
        Gen9_BasicCustomMode,
        Gen9_AdvanceCustomMode
    }
}
