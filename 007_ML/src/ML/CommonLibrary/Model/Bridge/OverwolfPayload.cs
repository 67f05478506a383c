/*
 * Returns a Status flag and a FilePath string, plus the inherited Log flag.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    public class OverwolfPayload : BaseBridgeModel
    {
        public bool Status { get; set; }
        public string FilePath { get; set; }
    }
}
