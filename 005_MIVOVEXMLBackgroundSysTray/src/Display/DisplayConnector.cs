/*
 * Reads and sets a display's connector features through the EscapeCall escape interface.
 * InitConnectorFeatures gathers adaptive sync for any display and asks for the AVI info frame
 * settings only on HDMI and external DisplayPort. Each setter builds a fresh ConnectorFeatures
 * with one field filled and passes the info frame flag that names that field.
 */
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    /// <summary>
    /// The connector features of a display: adaptive sync, and on HDMI and DisplayPort the AVI info
    /// frame settings (display processing, quantization range, aspect ratio).
    /// </summary>
    public static class DisplayConnector
    {
        public static ConnectorFeatures InitConnectorFeatures(int displayUID, DCVideoOutputTechnology monitorType)
        {
            ConnectorFeatures connectorFeatures = new ConnectorFeatures();
            // Adaptive sync is read for every output type, straight into the struct's own field by
            // reference.
            GetAdaptiveSyncInfo(displayUID, ref connectorFeatures.adaptiveSync);

            // Other outputs, such as an internal panel, keep the info frame settings at their
            // default values.
            if (monitorType == DCVideoOutputTechnology.HDMI || monitorType == DCVideoOutputTechnology.DISPLAYPORT_EXTERNAL)
            {
                EscapeCall.GetEscapeInterface().GetHDMIConectorInfo(displayUID, ref connectorFeatures);
            }
            return connectorFeatures;
        }

        public static NativeMethods.NTStatus GetAdaptiveSyncInfo(int displayID, ref AdaptiveSync adaptiveSync)
        {
            return EscapeCall.GetEscapeInterface().GetAdaptiveSyncInfo(displayID, ref adaptiveSync);
        }

        public static NativeMethods.NTStatus SetDisplayProcessing(int displayID, ITContent itContent)
        {
            // Only CurrentITContent is set; the other fields stay at their defaults, and the
            // ITCONTENT flag names the one being applied.
            ConnectorFeatures connectorFeatures = new ConnectorFeatures();
            connectorFeatures.displayProcessing.CurrentITContent = itContent;
            return EscapeCall.GetEscapeInterface().SetHDMIConectorInfo(displayID, connectorFeatures, CUI_ESC_INFOFRAME_FLAG.CUI_ESC_AVI_FLAG_ITCONTENT);
        }

        public static NativeMethods.NTStatus SetQuantizationRange(int displayID, QRange qRange)
        {
            ConnectorFeatures connectorFeatures = new ConnectorFeatures();
            connectorFeatures.quantizationRange.CurrentQRange = qRange;
            return EscapeCall.GetEscapeInterface().SetHDMIConectorInfo(displayID, connectorFeatures, CUI_ESC_INFOFRAME_FLAG.CUI_ESC_AVI_FLAG_RGB_QUANT_RANGE);
        }

        public static NativeMethods.NTStatus SetAspectRatio(int displayID, AspectRatioFlags ratio)
        {
            ConnectorFeatures connectorFeatures = new ConnectorFeatures();
            connectorFeatures.aspectRatio.CurrentRatio = ratio;
            return EscapeCall.GetEscapeInterface().SetHDMIConectorInfo(displayID, connectorFeatures, CUI_ESC_INFOFRAME_FLAG.CUI_ESC_AVI_FLAG_PAR_INFO);
        }
    }
}
