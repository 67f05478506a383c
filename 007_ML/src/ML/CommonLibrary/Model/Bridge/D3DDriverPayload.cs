/*
 * Same shape as D3DDeleteDriverPayload: one Status flag plus the inherited Log flag.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    public class D3DDriverPayload : BaseBridgeModel
    {
        public bool Status { get; set; }
    }
}
