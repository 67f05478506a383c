/*
 * Carries localized app and menu strings plus a right-to-left flag. LocalizationResult returns
 * only whether applying them succeeded.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public class LocalizationPayload
    {
        public string LocalizedAppName { get; set; }
        public string MenuItemOpenApp { get; set; }
        public string MenuItemExit { get; set; }
        public bool RightToLeft { get; set; }
    }
    [global::System.Serializable]
    public class LocalizationResult
    {
        public bool Success { get; set; }
    }
}
