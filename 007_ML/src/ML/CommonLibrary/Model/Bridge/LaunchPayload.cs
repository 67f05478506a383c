/*
 * Returns the outcome of a launch request as one Status flag plus the Log flag.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    public class LaunchPayload : BaseBridgeModel
    {
        public bool Status { get; set; }
    }
}
