namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// Defines the indexes of the tab items of the display page, 0 to 2 in this order.
    /// </summary>
    public enum DisplayTabIndex
    {
        General,
        Color,
        Information
    }
}
