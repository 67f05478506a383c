/*
 * Two help keys whose values end in an underscore, kept verbatim.
 */
namespace ML.CommonLibrary.Model.Telemetry
{
    public static class GlobalDataType
    {
        public const string Help_Short_ = "Help_Short_";
        public const string Help_Detailed_ = "Help_Detailed_";
    }
}
