namespace ML.CommonLibrary.Model.Support
{
    /// <summary>
    /// Defines the indexes of tabitem contained in support tabcontrol
    /// </summary>
    public enum SupportTabIndex
    {
        /// <summary>
        /// The order sets the tab indexes 0 to 2.
        /// </summary>
        Resources,
        SysDiagnostic,
        License,
        Tab0 = Resources,
        Tab1 = SysDiagnostic,
        Tab2 = License
    }
}
