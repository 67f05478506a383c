/*
 * uint-backed refresh rate kinds: none, fractional or integer.
 */
namespace ML.CommonLibrary.Model.Display
{
    public enum RefreshRateType : uint
    {
        RRNone = 0,
        RRFractional = 1,
        RRInteger = 2
    }
}
