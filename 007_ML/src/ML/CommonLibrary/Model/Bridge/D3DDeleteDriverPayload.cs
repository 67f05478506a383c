/*
 * Returns a single Status flag for a D3D driver delete request, plus the inherited Log flag.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    public class D3DDeleteDriverPayload : BaseBridgeModel
    {
        public bool Status { get; set; }
    }
}
