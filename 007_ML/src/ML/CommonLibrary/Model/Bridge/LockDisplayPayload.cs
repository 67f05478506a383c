/*
 * Reports lock-display support and enabled state as two independent flags, plus the Log flag.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public class LockDisplayPayload : BaseBridgeModel
    {
        public bool LockDisplaySupported { get; set; }
        public bool LockDisplayEnabled { get; set; }
    }
}
