/*
 * Request wrapper carrying a single TELVIRIXBridgePayload, which may be null.
 */
namespace ML.CommonLibrary.Model.Bridge
{

    public class OverwolfRequestPayload
    {
        public TELVIRIXBridgePayload TELVIRIXBridgePayload { get; set; }
    }
}
