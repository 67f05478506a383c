/*
 * One bool feature flag, false by default.
 */
namespace ML.CommonLibrary.Model.System
{
    public struct DisplayGraphicsFeatures
    {
        public bool AdaptiveSync;
    }
}
