using System;
using System.Runtime.InteropServices;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// The part of EscapeCallGen9 its other files use and do not hold: the power conservation
    /// escape and feature set, the power plan GUIDs, and the AVI info frame write.
    /// </summary>
    public partial class EscapeCallGen9 : EscapeCall
    {
        /// <summary>
        /// Power setting subgroup of the graphics driver's settings, and in it the graphics power
        /// plan setting (index 0 most battery life, 1 balanced, 2 most performance).
        /// </summary>
        private static Guid GUID_SUBGROUP_GFX_SETTINGS = new Guid("44f3beca-a7c0-460e-9df2-bb8b99e0cba6");
        private static Guid GUID_POWERPLAN = new Guid("3619c3f2-afb2-4afc-b0e9-e7fef372de36");

        /// <summary>
        /// Power features as flags; ParsePowerFeatures converts them from and to the driver's bit mask.
        /// </summary>
        public struct PowerFeatures
        {
            public bool DPST;
            public bool LACE;
            public bool CXSR;
            public bool FBC;
            public bool GSV;
            public bool DPS;
            public bool RS;
            public bool PSR;
            public bool IPS;
            public bool SS;
            public bool DFPS;
            public bool ADT;
            public bool PVQC;
            public bool DCC;
            public bool SLPM;
            public bool Reserved;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct COM_ESC_POWER_CONSERVATION_ARGS
        {
            public byte OldVersion;
            public PWRCONS_OPERATION Operation;
            public PWRCONS_OPERATION_TYPE OpType;
            public PWR_SRC_FLAG PwrSrcType;
            public PWRCONS_OP_PARAMETERS OpParameters;
        }

        /// <summary>
        /// The active power scheme; Guid.Empty when it cannot be read.
        /// </summary>
        private Guid GetActiveGuid()
        {
            Guid activeScheme = Guid.Empty;
            IntPtr pActiveScheme = IntPtr.Zero;
            if (NativeMethods.PowerGetActiveScheme(IntPtr.Zero, out pActiveScheme) == 0 && pActiveScheme != IntPtr.Zero)
            {
                activeScheme = Marshal.PtrToStructure<Guid>(pActiveScheme);
                Marshal.FreeHGlobal(pActiveScheme);
            }
            return activeScheme;
        }

        /// <summary>
        /// Reads the display's AVI info frame, changes the setting feature names to the value in
        /// connector, and writes the frame back.
        /// </summary>
        public override NativeMethods.NTStatus SetHDMIConectorInfo(int displayID, ConnectorFeatures connector, CUI_ESC_INFOFRAME_FLAG feature)
        {
            CUI_ESC_AVI_INFOFRAME_CUSTOM aviInfoFrame = new CUI_ESC_AVI_INFOFRAME_CUSTOM();
            NativeMethods.NTStatus status = SendAVIFrameInfo(displayID, ref aviInfoFrame);
            if (status != NativeMethods.NTStatus.Success)
            {
                return status;
            }

            switch (feature)
            {
                case CUI_ESC_INFOFRAME_FLAG.CUI_ESC_AVI_FLAG_ITCONTENT:
                    ITContent itContent = connector.displayProcessing.CurrentITContent;
                    // The request handler asks for a content type (16, cinema) to enable and 0 to disable.
                    aviInfoFrame.bITContent = itContent != 0 && !itContent.HasFlag(ITContent.Disable) ? 1U : 0U;
                    aviInfoFrame.dwITContentType = CUI_ESC_AVI_IT_CONTENT.CUI_ESC_AVI_ITC_NODATA;
                    if (itContent.HasFlag(ITContent.Photo))
                    {
                        aviInfoFrame.dwITContentType = CUI_ESC_AVI_IT_CONTENT.CUI_ESC_AVI_ITC_PHOTO;
                    }
                    else if (itContent.HasFlag(ITContent.Cinema))
                    {
                        aviInfoFrame.dwITContentType = CUI_ESC_AVI_IT_CONTENT.CUI_ESC_AVI_ITC_CINEMA;
                    }
                    else if (itContent.HasFlag(ITContent.Game))
                    {
                        aviInfoFrame.dwITContentType = CUI_ESC_AVI_IT_CONTENT.CUI_ESC_AVI_ITC_GAME;
                    }
                    break;
                case CUI_ESC_INFOFRAME_FLAG.CUI_ESC_AVI_FLAG_RGB_QUANT_RANGE:
                    aviInfoFrame.dwQuantRange = (uint)connector.quantizationRange.CurrentQRange;
                    break;
                case CUI_ESC_INFOFRAME_FLAG.CUI_ESC_AVI_FLAG_PAR_INFO:
                    aviInfoFrame.dwAspectRatio = (aviInfoFrame.dwAspectRatio & ~CUI_ESC_AVIFRAMEINFO_CURRENT_VALUE_MASK) |
                                                 ((uint)connector.aspectRatio.CurrentRatio & CUI_ESC_AVIFRAMEINFO_CURRENT_VALUE_MASK);
                    break;
                default:
                    return NativeMethods.NTStatus.InvalidParameters;
            }

            aviInfoFrame.dwFlags = feature;
            return SendAVIFrameInfo(displayID, ref aviInfoFrame, true);
        }
    }
}
