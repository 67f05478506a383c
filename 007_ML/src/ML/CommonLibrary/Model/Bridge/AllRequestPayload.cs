/*
 * Request wrapper carrying a single PlatformPayload, which may be left null.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public class AllRequestPayload
    {
        public PlatformPayload _platformPayload { get; set; }
    }
}
