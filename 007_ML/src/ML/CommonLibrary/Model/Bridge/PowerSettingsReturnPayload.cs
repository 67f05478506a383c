/*
 * Returns whether applying power settings succeeded, as one Status flag.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    public class PowerSettingsReturnPayload : BaseBridgeModel
    {
        public bool Status { get; set; }
    }
}
