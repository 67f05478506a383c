/*
 * Carries a platform Id as a string, plus the inherited Log flag.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public class PlatformId : BaseBridgeModel
    {
        public string Id { get; set; }
    }
}
