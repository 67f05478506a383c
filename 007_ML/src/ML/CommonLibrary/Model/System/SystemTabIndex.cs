/*
 * Tab indexes 0 to 3; HotKey aliases HotKeys at 0.
 */
namespace ML.CommonLibrary.Model.System
{
    public enum SystemTabIndex
    {
        HotKeys,
        Driver,
        Hardware,
        Power,
        HotKey = HotKeys
    }
}
