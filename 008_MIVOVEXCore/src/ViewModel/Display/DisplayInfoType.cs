/*
 * Enumerates display properties used as keys, from name and type through raw EDID, adaptive sync,
 * HDCP and HDMI.
 */
namespace MIVOVEX.Core.ViewModel.Display
{
    public enum DisplayInfoType
    {
        DisplayName,
        DisplayType,
        DDC2Protocol,
        Gamma,
        ConnectorType,
        DeviceType,
        MaximumImageSize,
        PowerManagement,
        SerialNo,
        SupportedModes,
        RawEDID,
        AdaptiveSync,
        HDCP,
        HDMI
    }
}
