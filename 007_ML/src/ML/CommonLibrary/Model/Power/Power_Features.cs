/*
 * Serializable snapshot of the driver's power features: one flag per feature, the DPST level and
 * its level count, and the DPS refresh-rate parameters held in a nested class.
 */
using System;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Power
{
    /// <summary>
    /// The power conservation features of one power source and plan, supported or enabled.
    /// </summary>
    [Serializable]
    public class Power_Features
    {
        /// <summary>
        /// The first fifteen flags match the members of PowerFeatureTypes by name and order, DPST
        /// through SLPM. Reserved and EPSM have no counterpart there.
        /// </summary>
        public bool DPST { get; set; }
        public bool LACE { get; set; }
        public bool CXSR { get; set; }
        public bool FBC { get; set; }
        public bool GSV { get; set; }
        public bool DPS { get; set; }
        public bool RS { get; set; }
        public bool PSR { get; set; }
        public bool IPS { get; set; }
        public bool SS { get; set; }
        public bool DFPS { get; set; }
        public bool ADT { get; set; }
        public bool PVQC { get; set; }
        public bool DCC { get; set; }
        public bool SLPM { get; set; }
        public bool Reserved { get; set; }
        public bool EPSM { get; set; }
        public int DPSTLevel { get; set; }
        public int NumDPSTLevels { get; set; }
        public PWRDPSPARAMS DPSPARAMS { get; set; }
    }

    /// <summary>
    /// The driver's refresh-rate switching (DPS) parameters.
    /// </summary>
    [Serializable]
    public class PWRDPSPARAMS
    {
        public uint DpsParamsReturnCode { get; set; }
        public uint BaseLowRefreshRate { get; set; }
        /// <summary>
        /// NumOfRefreshRates and DpsRefreshRates are set independently of each other, and the list
        /// starts as null.
        /// </summary>
        public uint NumOfRefreshRates { get; set; }
        public List<uint> DpsRefreshRates { get; set; }
        public bool IsMFD { get; set; }
        public bool IsSupportForStaticDRRS { get; set; }
        public uint LastUserSelectedModeSetRR { get; set; }
    }
}
