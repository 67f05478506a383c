/*
 * Offline flag paired with an offline package path.
 */
namespace ML.CommonLibrary.Model.Game
{
    public class TELVIRIX_OfflineReturnType
    {
        public bool IsOffline { get; set; }
        public string OfflinePackagePath { get; set; }
    }
}
