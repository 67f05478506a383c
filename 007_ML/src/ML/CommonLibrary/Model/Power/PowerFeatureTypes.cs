namespace ML.CommonLibrary.Model.Power
{
    /// <summary>
    /// Names one of the driver's power features (the fields of Power_Features) to switch.
    /// </summary>
    public enum PowerFeatureTypes
    {
        DPST,
        LACE,
        CXSR,
        FBC,
        GSV,
        DPS,
        RS,
        PSR,
        IPS,
        SS,
        DFPS,
        ADT,
        PVQC,
        DCC,
        SLPM
    }
}
