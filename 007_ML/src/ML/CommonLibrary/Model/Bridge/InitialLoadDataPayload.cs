/*
 * Groups the corporate user setting and the DriverCUIInfo that are sent together on initial load;
 * either may be null.
 */
using ML.CommonLibrary.Model.HotKey;
using ML.CommonLibrary.Model.System;

namespace ML.CommonLibrary.Model.Bridge
{
    public class InitialLoadDataPayload : BaseBridgeModel
    {
        public CorporateUserSettingPayload CorporateUserSetting { get; set; }
        public DriverCUIInfo DriverCUIInfo { get; set; }
    }
}
