/*
 * Carries the app folder plus localized label strings for GB, MB, MHz and the display name; any of
 * them may be null.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public class PlatformPayload
    {
        public string AppFolder { get; set; }
        public string LocalizedGB { get; set; }
        public string LocalizedMB { get; set; }
        public string LocalizedDisplayName { get; set; }
        public string LocalizedMHz { get; set; }
    }
}
