using System;

namespace ML.CommonLibrary.Model.Settings
{
    [Serializable]
    [Flags]
    public enum AnisotropicFilterLevel : int
    {
        /// <summary>
        /// The values equal the filter level: 2, 4, 8 or 16. Default is Two.
        /// </summary>
        Two = 2,
        Four = 4,
        Eight = 8,
        Sixteen = 16,
        Default = Two,
        x2 = Two
    }
}
