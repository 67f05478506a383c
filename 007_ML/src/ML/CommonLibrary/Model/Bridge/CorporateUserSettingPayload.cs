/*
 * Carries a UserModesEnum value in IsGamingEnabled, so callers compare it with enum members rather
 * than true or false.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public class CorporateUserSettingPayload : BaseBridgeModel
    {
        public UserModesEnum IsGamingEnabled { get; set; }
    }
}
