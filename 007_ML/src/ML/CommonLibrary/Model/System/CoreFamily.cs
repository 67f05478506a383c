namespace ML.CommonLibrary.Model.System
{
    public enum CoreFamily
    {
        /// <summary>
        /// GenUnknown is zero, so an unset family reads as unknown.
        /// </summary>
        GenUnknown,
        Gen9,
        Gen10,
        Gen11,
        Gen12,
        // Names the tray uses. Callers compare with >=, so the generations before Gen9 sit below
        // GenUnknown and Gen9, and Yangra (the newer display) is Gen11 and up.
        Unknown = GenUnknown,
        GenerationSeven = -3,
        GenerationEightZeroAndFive = -2,
        FamilyGen9 = Gen9,
        GenerationNineAndAbove = Gen9,
        GenerationNextAndAbove = Gen11,
        Yangra = Gen11,
        // Platform kinds the front end tells apart; they are below every generation.
        Celeron = -6,
        Desktop = -5,
        Mobile = -4
    }
}
