namespace ML.CommonLibrary.Model.Power
{
    /// <summary>
    /// Gets the current platform's charge status on/off of AC Power.
    /// </summary>
    public enum PowerCharge
    {
        /// <summary>
        /// DC is zero, so an unset value means battery power.
        /// </summary>
        DC = 0,
        AC,
    }
}
