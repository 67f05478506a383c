/*
 * Reads and changes display scaling, source modes, refresh rate, rotation, desktop position, clone
 * or extend topology and activation through the Windows display configuration (CCD) API, and keeps
 * the static adapter cache the rest of the program reads. Most setters run one cycle:
 * GetDisplayConfig sizes and fills fresh path and mode arrays, GetPathIndex finds the display's
 * path, fields are edited in place, and NativeMethods.SetDisplayConfig applies the whole array
 * with a chosen SdcFlags set. EnumDisplayDevicesAsync rebuilds the shared state:
 * DCQueryAvailableTargets refills _availablePaths, and each path on a supported adapter becomes a
 * DisplayAdapter whose mode table merges OS, driver and EDID lists. Operation mode, placeholder
 * coordinates and custom scaling are then settled before _displayAdapters is replaced. The
 * string-keyed public calls resolve IDs through IsDisplayIDValid against that cache, so
 * enumeration must run before they can act; driver-only features go through EscapeCall.
 */
using MIVOVEX.ML.BackgroundSysTray.Customization;
using MIVOVEX.ML.BackgroundSysTray.Display.EDID;
using ML.CommonLibrary.Constants;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;
using ML.CommonLibrary.Logging;
using MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    public static partial class DisplayManager
    {
        #region Constants

        /// <summary>
        /// Sentinel for a path's 32-bit mode index meaning no mode entry is referenced.
        /// ActivateDisplay compares each path's sourceInfo.modeInfoIdx against it before indexing
        /// modeInfo, so inactive paths from an AllPaths query are skipped instead of being read at
        /// an index outside the mode array.
        /// </summary>
        public const uint DCInvalidPathModeIndex = 0xffffffff;
        /// <summary>
        /// These 16-bit sentinels mark unused entries in the virtual-mode-aware index fields
        /// (targetModeIdx, desktopModeIdx, sourceModeIdx) and the clone group field.
        /// DCCloneDisplays and SetIntermediateModeSet write the index sentinels to strip a path of
        /// its modes before handing it to SetDisplayConfig; PrepareDesktopImageInfo and
        /// DCIdentifyQDCScaling test desktopModeIdx against DCInvalidDesktopImageIndex to detect a
        /// path with no desktop image entry.
        /// </summary>
        public const ushort DCInvalidTargetModeIndex = 0xffff;
        public const ushort DCInvalidDesktopImageIndex = 0xffff;
        public const ushort DCInvalidSourceModeIndex = 0xffff;
        public const ushort DCInvalidCloneGroupId = 0xffff;
        /// <summary>
        /// Written into sourceInfo.id by DCCloneDisplays for each path being moved into the clone
        /// group, so none of those paths keeps its old source id when the configuration is supplied
        /// with AllowChanges.
        /// </summary>
        public const uint DCInvalidSrcTargetID = 0xffffffff;
        /// <summary>
        /// Returned by GetPathIndex and GetPrimayDisplayPathIndex when no path matches; callers
        /// test for it before using the index into pathInfo.
        /// </summary>
        public const int InvalidPathIndex = -1;
        /// <summary>
        /// Returned by IsDisplayIDValid, GetDisplayUID and GetPrimaryDisplayID when no display
        /// applies, and used as the starting value of GetPriorityOrder. Because it equals what
        /// String.IndexOf returns on a miss, GetVendorID, GetDeviceID and GetRevisionID compare
        /// their IndexOf results against it.
        /// </summary>
        public const int InvalidDisplayID = -1;
        /// <summary>
        /// Stored in a path's targetInfo.modeInfoIdx by DCSetMDSScaling and DCSetRefreshRate when
        /// no driver timing could be found, so the supplied path names no target mode entry at all.
        /// </summary>
        public const uint InvalidModeIndex = 0xffffffff;
        /// <summary>
        /// Smallest width and height that ValidateMinMax keeps and CheckCustomModeParameters
        /// accepts; for example 1024x768 passes while 800x480 fails on height.
        /// </summary>
        public const int MIN_WIDTH_SUPPORTED = 800;
        public const int MIN_HEIGHT_SUPPORTED = 600;
        /// <summary>
        /// Inclusive refresh-rate range CheckCustomModeParameters enforces when a nonzero rate is
        /// given: 23 or 241 is rejected, 24 or 240 accepted. MIN_RR also heads the nominal-rate
        /// table in CalculateRefreshRate.
        /// </summary>
        public const int MIN_RR = 24;
        public const int MAX_RR = 240;
        #endregion Constants
        #region Virtual Modes Related Functions

        /// <summary>
        /// Routes a scaling request for one display to one of three setters. If driver custom
        /// scaling is on, it is switched off first and bNoOptimization forced true, so the MDS and
        /// virtual-mode setters add SdcFlags.NoOptimization to their SetDisplayConfig call. Returns
        /// the chosen setter's status, or FAILURE when anything throws; the exception is logged,
        /// not rethrown.
        /// </summary>
        public static DispModeError DCSetScaling(int displayID, DCScaling scaling, bool bNoOptimization = false)
        {
            DispModeError status = DispModeError.FAILURE;
            try
            {
                // GetCustomScaling takes the ID as a string and checks it against
                // _displayAdapters; for an ID that was never enumerated it returns a freshly
                // constructed CustomScaling without asking the driver.
                CustomScaling customScaling = GetCustomScaling(displayID.ToString(CultureInfo.InvariantCulture));

                if (customScaling.bEnabled)
                {
                    // The disable result is not checked here; only the forced bNoOptimization
                    // carries on to the setter chosen below.
                    DCDisableCustomScaling(displayID);
                    bNoOptimization = true;
                }

                // CUSTOM is driver-side scaling and NATIVE maps to DCSetMDSScaling; ASPECTSCALE,
                // CENTER, STRETCH and any other value go through the OS virtual-mode path in
                // DCSetVirtualModeScaling.
                if (scaling == DCScaling.CUSTOM)
                {
                    status = DCSetCustomScaling(displayID);
                }
                else if (scaling == DCScaling.NATIVE)
                {
                    status = DCSetMDSScaling(displayID, bNoOptimization);
                }
                else
                {
                    status = DCSetVirtualModeScaling(displayID, scaling, bNoOptimization);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCSetScaling: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Applies aspect ratio scaling to all active displays of the integrated adapter.
        /// </summary>
        public static void SetMARForPixelScaling()
        {
            // Forces aspect-ratio scaling onto every active path that belongs to an adapter
            // flagged intelAdapter, then applies all paths in one SetDisplayConfig call. Adapters
            // whose display has no active path are skipped silently. Where the stored scaling is
            // NATIVE, the target timing is also replaced with driver timing for the preferred
            // mode, so the signal runs at the panel's preferred resolution and the source is
            // fitted into it. Failures are logged only; the method returns nothing.
            try
            {
                // Single-element arrays are placeholders: GetDisplayConfig replaces both with
                // arrays sized by GetDisplayConfigBufferSizes, so the initial length never
                // matters. The same pattern recurs throughout the file.
                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];
                // VirtualModeAware makes the OS fill the 16-bit sourceModeIdx, targetModeIdx and
                // desktopModeIdx fields, which is what PrepareDesktopImageInfo and the index reads
                // below rely on.
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths | QueryDisplayFlags.VirtualModeAware;

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    // Iterates the cached adapter list, not the queried paths, so a display
                    // appears here only if the last enumeration recorded it.
                    foreach (DisplayAdapter displayAdapter in DisplayAdaptersList)
                    {
                        if (displayAdapter.intelAdapter)
                        {
                            // The scaling written is fixed to ASPECTSCALE; the stored scaling read
                            // below only decides whether the target timing is replaced as well.
                            DCScaling scaling = DCScaling.ASPECTSCALE;
                            int displayID = displayAdapter.displayUID;
                            int index = GetPathIndex(displayID, pathInfo);

                            if (index != InvalidPathIndex)
                            {
                                // DCGetScaling reads the scaling saved in the display database,
                                // not the value on the active path just queried.
                                DCScaling currentScaling = DCGetScaling(displayID);
                                int sourceIdx = (int)pathInfo[index].sourceInfo.sourceModeIdx;
                                int targetIdx = (int)pathInfo[index].targetInfo.targetModeIdx;
                                int curSrcHeight = modeInfo[sourceIdx].sourceMode.height;
                                int curSrcWidth = modeInfo[sourceIdx].sourceMode.width;
                                DisplayMode prefMode = GetTargetPreferredMode(pathInfo[index].targetInfo);
                                // The current target vertical sync rate, truncated to an integer,
                                // is the refresh key for the driver timing lookup at the preferred
                                // size.
                                int refreshRate = (int)modeInfo[targetIdx].targetMode.targetVideoSignalInfo.vSyncFreq.GetHz();
                                // GetTimingData returns null unless the adapter has a valid driver
                                // mode table whose first entry matching width, height, rate and
                                // interlace carries timing data.
                                DCVideoSignalInfo? videoInfo = GetTimingData(displayID, prefMode.Width, prefMode.Height, refreshRate, prefMode.Interlaced);

                                if (videoInfo != null)
                                {
                                    if (currentScaling == DCScaling.NATIVE)
                                    {
                                        // The scan line order is saved before the whole
                                        // signal-info struct is overwritten and restored after, so
                                        // the path keeps its existing progressive or interlaced
                                        // ordering.
                                        DCScanLineOrdering scanLineOrder = modeInfo[targetIdx].targetMode.targetVideoSignalInfo.ScanLineOrdering;

                                        modeInfo[targetIdx].targetMode.targetVideoSignalInfo = videoInfo.Value;
                                        modeInfo[targetIdx].targetMode.targetVideoSignalInfo.ScanLineOrdering = scanLineOrder;
                                    }

                                    // With timing found, the preferred size becomes the desktop
                                    // image's path-source size; without it the current source size
                                    // is kept and the image maps source to itself.
                                    curSrcWidth = prefMode.Width;
                                    curSrcHeight = prefMode.Height;
                                }

                                // The current source width and height become the clip and default
                                // region, while curSrcWidth and curSrcHeight become the
                                // path-source size the region is fitted into.
                                PrepareDesktopImageInfo(pathInfo[index], ref modeInfo, modeInfo[sourceIdx].sourceMode.width, modeInfo[sourceIdx].sourceMode.height, curSrcWidth, curSrcHeight, scaling);
                                pathInfo[index].targetInfo.scaling = scaling;
                            }
                        }
                    }

                    // NoOptimization asks the OS to apply the supplied modes as given, and
                    // SaveToDatabase persists them for these displays.
                    SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.NoOptimization | SdcFlags.SaveToDatabase | SdcFlags.VirtualModeAware;

                    result = NativeMethods.SetDisplayConfig((uint)pathInfo.Count(), pathInfo, (uint)modeInfo.Count(), modeInfo, flags);

                    if ((uint)result != (uint)NativeMethods.WinError.Success)
                    {
                        // A failed apply is only logged; the in-memory arrays are discarded and
                        // the adapter cache is not refreshed.
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("SetMARForPixelScaling(). couln't apply SDC", LogLevel.ERROR);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetMARForPixelScaling(). Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Tries to disable driver custom scaling on each cached adapter, continuing past failures.
        /// Returns FAILURE if at least one call failed, and SUCCESS for an empty adapter list since
        /// no call is made.
        /// </summary>
        public static DispModeError DisableCustomForAllDisplays()
        {
            DispModeError retStatus = DispModeError.SUCCESS;

            foreach (DisplayAdapter displayAdapter in DisplayAdaptersList)
            {
                if (DCDisableCustomScaling(displayAdapter.displayUID) != DispModeError.SUCCESS)
                {
                    retStatus = DispModeError.FAILURE;
                }
            }
            return retStatus;
        }

        //CCD - Virtual Modes
        /// <summary>
        /// Set scaling through CCD APIs
        /// </summary>
        /// <param name="displayID"></param>
        /// <param name="scaling"></param>
        /// <param name="bNoOptimization"></param>
        /// <returns></returns>
        static private DispModeError DCSetVirtualModeScaling(int displayID, DCScaling scaling, bool bNoOptimization = false)
        {
            // Applies an OS-level scaling (aspect, center, stretch) to one display by rewriting
            // its desktop image mapping. Other active paths are reset to their database scaling,
            // the target is aimed at the display's preferred size, and driver timing for that size
            // is written in when the size changes on both axes or the caller asked for no
            // optimization. Returns SUCCESS only when SetDisplayConfig succeeds; a display without
            // an active path returns FAILURE. There is no catch here, so exceptions surface in
            // DCSetScaling's handler.
            DispModeError status = DispModeError.FAILURE;
            QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths | QueryDisplayFlags.VirtualModeAware;

            DCPathInfo[] pathInfo = new DCPathInfo[1];
            DCModeInfo[] modeInfo = new DCModeInfo[1];

            NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

            if ((uint)result == (uint)NativeMethods.WinError.Success)
            {
                int index = GetPathIndex(displayID, pathInfo);

                if (index != InvalidPathIndex)
                {
                    // Every other path is given the scaling stored in the database for its target,
                    // so the supplied configuration carries those stored values rather than what
                    // the active query returned.
                    uint numDisplays = (uint)pathInfo.Length;

                    for (int loop = 0; loop < numDisplays; loop++)
                    {
                        if (loop != index)
                        {
                            pathInfo[loop].targetInfo.scaling = DCGetDatabaseScaling((int)pathInfo[loop].targetInfo.id);
                        }
                    }

                    // Starts without NoOptimization; it is added below only when the timing is
                    // overwritten or the caller requested it.
                    SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase | SdcFlags.VirtualModeAware;

                    int currentModeIndex = (int)pathInfo[index].sourceInfo.sourceModeIdx;
                    int targetIdx = (int)pathInfo[index].targetInfo.targetModeIdx;
                    int curSrcHeight = modeInfo[currentModeIndex].sourceMode.height;
                    int curSrcWidth = modeInfo[currentModeIndex].sourceMode.width;
                    // Portrait is 90 or 270 degrees; the swap below depends on it.
                    bool bRotated = IsPortrait(pathInfo[index].targetInfo.rotation);
                    DisplayMode prefMode = GetTargetPreferredMode(pathInfo[index].targetInfo);

                    // Undoes the swap GetTargetPreferredMode applies for 90/270 rotation, so
                    // prefMode ends with the unrotated preferred size: a 1920x1080 panel at 90
                    // degrees comes back as 1080x1920 and is turned back into 1920x1080 here.
                    if (bRotated)
                    {
                        int temp = prefMode.Width;
                        prefMode.Width = prefMode.Height;
                        prefMode.Height = temp;
                    }

                    // Interlace is read from the path's scan line ordering and must match the
                    // driver table entry exactly for GetTimingData to return timing.
                    bool bInterlaced = pathInfo[index].targetInfo.scanLineOrdering == DCScanLineOrdering.Interlaced;
                    // Uses the two-argument CalculateRefreshRate, which rounds the pixel-clock
                    // rate and reports a 59.94-style timing as 59 instead of 60.
                    int refreshRate = CalculateRefreshRate(modeInfo[targetIdx].targetMode.targetVideoSignalInfo, pathInfo[index].targetInfo.outputTechnology);
                    DCVideoSignalInfo? videoInfo = GetTimingData(displayID, prefMode.Width, prefMode.Height, refreshRate, bInterlaced);

                    if (videoInfo != null)
                    {
                        // Both axes must differ for the override: a 1920x1080 target moving to a
                        // 1920x1200 preferred size keeps the same width, so this check alone does
                        // not force NoOptimization.
                        if (modeInfo[targetIdx].targetMode.targetVideoSignalInfo.activeSize.cx != prefMode.Width &&
                            modeInfo[targetIdx].targetMode.targetVideoSignalInfo.activeSize.cy != prefMode.Height)
                        {
                            bNoOptimization = true;
                        }

                        // When set, the target timing becomes the driver timing at the preferred
                        // size and SetDisplayConfig is told not to optimize, so the OS keeps that
                        // timing.
                        if (bNoOptimization)
                        {
                            DCScanLineOrdering scanLineOrder = modeInfo[targetIdx].targetMode.targetVideoSignalInfo.ScanLineOrdering;

                            modeInfo[targetIdx].targetMode.targetVideoSignalInfo = videoInfo.Value;
                            modeInfo[targetIdx].targetMode.targetVideoSignalInfo.ScanLineOrdering = scanLineOrder;
                            flags |= SdcFlags.NoOptimization;
                        }

                        // Once timing exists for the preferred size, the desktop image is fitted
                        // into that size whether or not the timing was written into modeInfo.
                        curSrcWidth = prefMode.Width;
                        curSrcHeight = prefMode.Height;
                    }
                    else
                    {
                        // Without preferred-size timing, a second lookup at the current source
                        // size decides the fit: if that timing exists the source maps onto itself
                        // at its current size; if not, the preferred size is used anyway. The
                        // timing found here is not written into modeInfo.
                        videoInfo = GetTimingData(displayID, curSrcWidth, curSrcHeight, refreshRate, bInterlaced);

                        if (videoInfo == null)
                        {
                            curSrcWidth = prefMode.Width;
                            curSrcHeight = prefMode.Height;
                        }
                    }

                    // The current source size becomes the clip and the curSrc size the path-source
                    // size, so the region computed for the chosen scaling places the source inside
                    // it.
                    PrepareDesktopImageInfo(pathInfo[index], ref modeInfo, modeInfo[currentModeIndex].sourceMode.width, modeInfo[currentModeIndex].sourceMode.height, curSrcWidth, curSrcHeight, scaling);

                    // Covers the branch where no preferred-size timing was found, so a caller's or
                    // DCSetScaling's bNoOptimization still reaches SetDisplayConfig.
                    if (bNoOptimization)
                    {
                        flags |= SdcFlags.NoOptimization;
                    }

                    // The requested scaling is written on the path last, after the geometry it
                    // describes has been placed in modeInfo.
                    pathInfo[index].targetInfo.scaling = scaling;
                    result = NativeMethods.SetDisplayConfig((uint)pathInfo.Count(), pathInfo, (uint)modeInfo.Count(), modeInfo, flags);

                    if ((uint)result == (uint)NativeMethods.WinError.Success)
                    {
                        status = DispModeError.SUCCESS;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Reads the driver's current CustomScaling record for the display and sends it back with
        /// the requested operation, so the driver gets its own values together with the new op. A
        /// null escape interface leaves the status at CommandFailed, reported as FAILURE.
        /// </summary>
        static private DispModeError SetCustomScalingOps(int displayID, ScalingOps scalingOps)
        {
            DispModeError retStatus = DispModeError.FAILURE;

            NativeMethods.NTStatus status = NativeMethods.NTStatus.CommandFailed;

            EscapeCall escape = EscapeCall.GetEscapeInterface();
            if (escape != null)
            {
                CustomScaling customScaling = escape.GetCustomScaling(displayID);

                status = escape.SetCustomScaling(customScaling, scalingOps);
            }

            if ((uint)status == (uint)NativeMethods.NTStatus.Success)
            {
                retStatus = DispModeError.SUCCESS;
            }

            return retStatus;
        }

        /// <summary>
        /// Disable driver custom scaling
        /// </summary>
        /// <param name="displayID"></param>
        /// <returns></returns>
        static private DispModeError DCDisableCustomScaling(int displayID)
        {
            // Turns off driver custom scaling in two ordered steps: the UI scaling percentages are
            // first set to 100 in both axes (result ignored), then OPS_DISABLE_CUSTOM_SCALING is
            // sent through SetCustomScalingOps, whose status is the one returned. Without an
            // escape interface the first step is skipped and the second reports FAILURE.
            EscapeCall escape = EscapeCall.GetEscapeInterface();
            //Disbale UI Scaling and reset to 100% local region
            if (escape != null)
            {
                CustomScaling customScaling = new CustomScaling();

                customScaling = escape.GetCustomScaling(displayID);

                // 100 is the upper bound the public SetCustomScaling accepts for each axis.
                customScaling.customScalingX = 100;
                customScaling.customScalingY = 100;

                escape.SetCustomScaling(customScaling, ScalingOps.OPS_SET_UI_SCALING);
            }

            DispModeError retStatus = SetCustomScalingOps(displayID, ScalingOps.OPS_DISABLE_CUSTOM_SCALING);

            return retStatus;
        }

        /// <summary>
        /// Enables driver custom scaling for one display: the driver is asked for auto scaling (its
        /// result is ignored), then the display's active path is marked CUSTOM and reapplied with
        /// NoOptimization and SaveToDatabase. Returns SUCCESS only when SetDisplayConfig succeeds;
        /// a missing path or any exception gives FAILURE.
        /// </summary>
        static private DispModeError DCSetCustomScaling(int displayID)
        {
            DispModeError status = DispModeError.FAILURE;

            try
            {
                SetCustomScalingOps(displayID, ScalingOps.OPS_SET_AUTO_SCALING);

                // This query omits VirtualModeAware, so paths use the plain modeInfoIdx fields;
                // nothing here reads mode indices, only the scaling field changes.
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);
                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    int index = GetPathIndex(displayID, pathInfo);
                    if (index != InvalidPathIndex)
                    {
                        pathInfo[index].targetInfo.scaling = DCScaling.CUSTOM;

                        SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.NoOptimization | SdcFlags.SaveToDatabase;

                        result = NativeMethods.SetDisplayConfig((uint)pathInfo.Count(), pathInfo, (uint)modeInfo.Count(), modeInfo, flags);

                        if ((uint)result == (uint)NativeMethods.WinError.Success)
                        {
                            status = DispModeError.SUCCESS;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCSetCustomScaling. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Enable core native driver custom scaling
        /// </summary>
        /// <param name="displayID"></param>
        /// <param name="bNoOptimization"></param>
        static private DispModeError DCSetMDSScaling(int displayID, bool bNoOptimization)
        {
            // Switches one display to NATIVE scaling by making the target run at the source
            // resolution. Other active paths get their database scaling, then driver timing for
            // the source size is written into the target mode when the target's active size
            // differs. Without that timing it falls back to timing for the preferred mode, and
            // failing that it clears the target mode index and lets the OS choose with
            // AllowChanges. Returns SUCCESS only when SetDisplayConfig succeeds.
            DispModeError status = DispModeError.FAILURE;

            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);
                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    int index = GetPathIndex(displayID, pathInfo);
                    if (index != InvalidPathIndex)
                    {
                        // As in DCSetVirtualModeScaling, every other path receives the scaling
                        // saved in the database for its target before the whole array is supplied.
                        uint numDisplays = (uint)pathInfo.Length;

                        for (int loop = 0; loop < numDisplays; loop++)
                        {
                            if (loop != index)
                            {
                                pathInfo[loop].targetInfo.scaling = DCGetDatabaseScaling((int)pathInfo[loop].targetInfo.id);
                            }
                        }

                        SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase;

                        if (bNoOptimization)
                        {
                            flags |= SdcFlags.NoOptimization;
                        }

                        // The query is not virtual-mode aware, so the plain modeInfoIdx fields
                        // index the source and target entries.
                        int currentModeIndex = (int)pathInfo[index].sourceInfo.modeInfoIdx;
                        int targetIdx = (int)pathInfo[index].targetInfo.modeInfoIdx;
                        // These names hold the opposite axes: width receives the source height and
                        // height the source width, and GetTimingData is given height first, so the
                        // lookup key is source width then source height.
                        int width = modeInfo[currentModeIndex].sourceMode.height;
                        int height = modeInfo[currentModeIndex].sourceMode.width;
                        int refreshRate = CalculateRefreshRate(modeInfo[targetIdx].targetMode.targetVideoSignalInfo, pathInfo[index].targetInfo.outputTechnology);
                        DCScanLineOrdering scanLineOrder = modeInfo[targetIdx].targetMode.targetVideoSignalInfo.ScanLineOrdering;
                        bool bInterlaced = scanLineOrder == DCScanLineOrdering.Interlaced;
                        // For a 1280x720 source, the lookup asks the driver table for a 1280x720
                        // entry at the current refresh rate and interlace.
                        DCVideoSignalInfo? videoInfo = GetTimingData(displayID, height, width, refreshRate, bInterlaced);
                        if (videoInfo != null)
                        {
                            // Compares the source width and height with the target's active size;
                            // if either differs (for example a 1280x720 source on a 1920x1080
                            // target) the 1280x720 driver timing replaces the target timing,
                            // preserving scan line order, and NoOptimization is added.
                            if (height != modeInfo[targetIdx].targetMode.targetVideoSignalInfo.activeSize.cx ||
                                width != modeInfo[targetIdx].targetMode.targetVideoSignalInfo.activeSize.cy)
                            {
                                modeInfo[targetIdx].targetMode.targetVideoSignalInfo = videoInfo.Value;
                                modeInfo[targetIdx].targetMode.targetVideoSignalInfo.ScanLineOrdering = scanLineOrder;
                                flags |= SdcFlags.NoOptimization;
                            }
                        }
                        else
                        {
                            // No timing at source size: the target is driven with the preferred
                            // mode's timing instead, still with NoOptimization so the OS keeps it.
                            DisplayMode pfdMode = GetTargetPreferredMode(pathInfo[index].targetInfo);
                            videoInfo = GetTimingData(displayID, pfdMode.Width, pfdMode.Height, refreshRate, bInterlaced);
                            if (videoInfo != null)
                            {
                                modeInfo[targetIdx].targetMode.targetVideoSignalInfo = videoInfo.Value;
                                modeInfo[targetIdx].targetMode.targetVideoSignalInfo.ScanLineOrdering = scanLineOrder;
                                flags |= SdcFlags.NoOptimization;
                            }
                            else
                            {
                                // No usable timing at all: the target mode reference is dropped
                                // and AllowChanges permits the OS to pick a target mode for the
                                // NATIVE path.
                                pathInfo[index].targetInfo.modeInfoIdx = InvalidModeIndex;
                                flags |= SdcFlags.AllowChanges;
                            }
                        }

                        pathInfo[index].targetInfo.scaling = DCScaling.NATIVE;
                        result = NativeMethods.SetDisplayConfig((uint)pathInfo.Count(), pathInfo, (uint)modeInfo.Count(), modeInfo, flags);

                        if ((uint)result == (uint)NativeMethods.WinError.Success)
                        {
                            status = DispModeError.SUCCESS;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCSetMDSScaling. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Writes the desktop image entry referenced by the path's desktopModeIdx so a source of
        /// width x height is placed inside a path-source area of preferedWidth x preferedHeight.
        /// The clip always covers the whole source; the region, where that source lands, depends on
        /// the scaling. NATIVE edits the target timing instead of the region. Nothing happens when
        /// the path has no desktop image entry or the entry has another type; UNKNOWN scaling is
        /// first resolved from the database. Exceptions are logged and swallowed.
        /// </summary>
        static private void PrepareDesktopImageInfo(DCPathInfo pathInfo, ref DCModeInfo[] modeInfo, int width, int height, int preferedWidth, int preferedHeight, DCScaling scaling = DCScaling.UNKNOWN)
        {
            try
            {
                // These are the virtual-mode-aware index fields, so the caller's query must
                // include VirtualModeAware; both callers do.
                uint srcIndex = pathInfo.sourceInfo.sourceModeIdx;
                uint tgtIndex = pathInfo.targetInfo.targetModeIdx;
                uint dsmIndex = pathInfo.targetInfo.desktopModeIdx;

                // The sentinel test comes first so modeInfo is never indexed with 0xffff; the type
                // test guards against an index that points at a source or target entry.
                if (dsmIndex != DCInvalidDesktopImageIndex && modeInfo[dsmIndex].infoType == DCModeInfoType.DesktopImage)
                {
                    int preferedDisplayWidth = preferedWidth;
                    int preferedDisplayHeight = preferedHeight;

                    // UNKNOWN is the parameter's default; the saved database scaling then decides
                    // the layout.
                    if (scaling == DCScaling.UNKNOWN)
                    {
                        scaling = DCGetScaling((int)pathInfo.targetInfo.id);
                    }

                    //first present everything
                    modeInfo[dsmIndex].desktopImageInfo.PathSourceSize.x = preferedDisplayWidth;
                    modeInfo[dsmIndex].desktopImageInfo.PathSourceSize.y = preferedDisplayHeight;
                    modeInfo[dsmIndex].desktopImageInfo.DesktopImageClip.top = 0;
                    modeInfo[dsmIndex].desktopImageInfo.DesktopImageClip.left = 0;
                    modeInfo[dsmIndex].desktopImageInfo.DesktopImageClip.bottom = height;
                    modeInfo[dsmIndex].desktopImageInfo.DesktopImageClip.right = width;
                    modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top = 0;
                    modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left = 0;
                    modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.bottom = height;
                    modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.right = width;

                    // Stretch fills the whole path-source area: a 1280x720 source in 1920x1080
                    // gets region 0,0 to 1920,1080 regardless of aspect.
                    if (scaling == DCScaling.STRETCH)
                    {
                        modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top = 0;
                        modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left = 0;
                        modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.right = preferedDisplayWidth;
                        modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.bottom = preferedDisplayHeight;
                    }
                    else if (scaling == DCScaling.CENTER)
                    {
                        // Center keeps the source at 1:1 size. When the area is smaller on both
                        // axes the region is the whole area, with top-left at the origin.
                        if (preferedDisplayWidth < width && preferedDisplayHeight < height)
                        {
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top = 0;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left = 0;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.right = preferedDisplayWidth;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.bottom = preferedDisplayHeight;
                        }
                        else if (preferedDisplayHeight < height)
                        {
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left = (preferedDisplayWidth - width) / 2;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.right = modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left + width;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top = 0;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.bottom = preferedDisplayHeight;
                        }
                        else if (preferedDisplayWidth < width)
                        {
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left = 0;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.right = preferedDisplayWidth;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top = (preferedDisplayHeight - height) / 2;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.bottom = modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top + height;
                        }
                        else
                        {
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left = (preferedDisplayWidth - width) / 2;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.right = modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left + width;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top = (preferedDisplayHeight - height) / 2;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.bottom = modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top + height;
                        }
                    }
                    else if (scaling == DCScaling.ASPECTSCALE)
                    {
                        // Aspect scale compares the two ways of fitting. xAxis and yAxis are the
                        // scale factors to fill width or height; scaledWidth is the width when
                        // height fills, scaledHeight the height when width fills. Each extraArea
                        // is the unused area of that fit, negative when that fit overflows the
                        // other axis.
                        double xAxis = (double)preferedDisplayWidth / width;
                        double yAxis = (double)preferedDisplayHeight / height;
                        double scaledWidth = width * yAxis;
                        double scaledHeight = height * xAxis;

                        double extraArea1 = (preferedDisplayWidth - scaledWidth) * preferedDisplayHeight;
                        double extraArea2 = (preferedDisplayHeight - scaledHeight) * preferedDisplayWidth;

                        // Larger unused area when filling height means pillarbox: a 1280x1024
                        // source in 1920x1080 has yAxis 1.0546875, scaledWidth 1350, extraArea1
                        // (1920-1350)*1080 = 615600 against extraArea2 (1080-1536)*1920 = -875520,
                        // giving region left 285, right 1635, top 0, bottom 1080.
                        if (extraArea1 > extraArea2)
                        {
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left = (int)((preferedDisplayWidth - scaledWidth) / 2);
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top = 0;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.right = (int)(modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left + scaledWidth);
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.bottom = preferedDisplayHeight;
                        }
                        else
                        {
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.left = 0;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top = (int)((preferedDisplayHeight - scaledHeight) / 2);
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.right = preferedDisplayWidth;
                            modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.bottom = (int)(modeInfo[dsmIndex].desktopImageInfo.DesktopImageRegion.top + scaledHeight);
                        }
                    }
                    else if (scaling == DCScaling.NATIVE)
                    {
                        // Native drives the target at the source resolution: driver timing for
                        // width x height at the current rate is written in with the old scan line
                        // order; without it only the target's active size is set to the source
                        // size.
                        int refreshRate = CalculateRefreshRate(modeInfo[tgtIndex].targetMode.targetVideoSignalInfo, pathInfo.targetInfo.outputTechnology);
                        DCVideoSignalInfo? videoInfo = GetTimingData((int)pathInfo.targetInfo.id, width, height, refreshRate, pathInfo.targetInfo.scanLineOrdering == DCScanLineOrdering.Interlaced);
                        if (videoInfo != null)
                        {
                            DCScanLineOrdering scanLineOrder = modeInfo[tgtIndex].targetMode.targetVideoSignalInfo.ScanLineOrdering;
                            modeInfo[tgtIndex].targetMode.targetVideoSignalInfo = videoInfo.Value;
                            modeInfo[tgtIndex].targetMode.targetVideoSignalInfo.ScanLineOrdering = scanLineOrder;
                        }
                        else
                        {
                            modeInfo[tgtIndex].targetMode.targetVideoSignalInfo.activeSize.cx = (uint)width;
                            modeInfo[tgtIndex].targetMode.targetVideoSignalInfo.activeSize.cy = (uint)height;
                        }
                    }
                    else
                    {
                        // CUSTOM, PREFERRED and any other value reach this log; the defaults
                        // written above remain in modeInfo.
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("PrepareDesktopImageInfo: Invalid Scaling Option", LogLevel.ERROR);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("PrepareDesktopImageInfo: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return;
        }

        /// <summary>
        /// Returns the scaling saved in the display database for the target, falling back to
        /// NATIVE; DCGetDatabaseScaling already returns NATIVE for a missing target or failed
        /// query.
        /// </summary>
        static private DCScaling DCGetScaling(int displayID)
        {
            DCScaling scaling = DCScaling.NATIVE;

            try
            {
                scaling = DCGetDatabaseScaling(displayID);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCGetScaling: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return scaling;
        }

        /// <summary>
        /// Derives scaling from the GDI fixed-output setting of the display's source. The source's
        /// GDI name and the target ID are read through EnumDisplaySettings, and Center or Stretch
        /// map to CENTER or STRETCH with anything else NATIVE. If that read failed (default mode)
        /// or the mode's DisplayUID is not positive, the result is UNKNOWN.
        /// </summary>
        static private DCScaling GetLegacyScaling(DCPathInfo pathInfo, int targetID)
        {

            DCScaling scaling = DCScaling.NATIVE;
            string sourceName = GetSourceName(pathInfo.sourceInfo);
            DisplayMode currentMode = GetCurrentMode(sourceName, targetID);

            if (!currentMode.Equals(default(DisplayMode)) && currentMode.DisplayUID > 0)
            {
                if (currentMode.FixedOutput == DisplayFixedOutput.Center)
                {
                    scaling = DCScaling.CENTER;
                }
                else if (currentMode.FixedOutput == DisplayFixedOutput.Stretch)
                {
                    scaling = DCScaling.STRETCH;
                }
            }
            else
            {
                scaling = DCScaling.UNKNOWN;
            }
            return scaling;
        }

        /// <summary>
        /// Works out the active scaling for a display from the virtual-mode-aware query. A
        /// non-NATIVE value on the matching path is returned as is; for NATIVE, the geometry of the
        /// desktop image entry is examined to decide between STRETCH, ASPECTSCALE, CENTER and
        /// NATIVE, with the database value as tiebreaker. Returns NATIVE on query failure, a
        /// zero-height rectangle or an exception.
        /// </summary>
        static private DCScaling DCIdentifyQDCScaling(int displayID)
        {
            DCScaling scaling = DCScaling.NATIVE;
            NativeMethods.WinError status = NativeMethods.WinError.NotSupported;

            try
            {
                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];
                int index = 0;

                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths | QueryDisplayFlags.VirtualModeAware;

                status = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);
                if ((uint)status == (uint)NativeMethods.WinError.Success && (uint)status == (uint)NativeMethods.WinError.Success)
                {
                    foreach (DCPathInfo path in pathInfo)
                    {
                        if (path.targetInfo.id == displayID)
                        {
                            scaling = path.targetInfo.scaling;
                            break;
                        }
                        index++;
                    }
                }

                // index was advanced once per non-matching path, so it points at the matched path
                // here.
                if (scaling == DCScaling.NATIVE)
                {
                    uint desktopIdx = pathInfo[index].targetInfo.desktopModeIdx;

                    if (desktopIdx != DCInvalidDesktopImageIndex)
                    {
                        DCDesktopImageInfo imageInfo = modeInfo[desktopIdx].desktopImageInfo;
                        uint programOption = 0;

                        double dispWidth = imageInfo.DesktopImageRegion.right - imageInfo.DesktopImageRegion.left;
                        double dispHeight = imageInfo.DesktopImageRegion.bottom - imageInfo.DesktopImageRegion.top;

                        double clipWidth = imageInfo.DesktopImageClip.right - imageInfo.DesktopImageClip.left;
                        double clipHeight = imageInfo.DesktopImageClip.bottom - imageInfo.DesktopImageClip.top;

                        // Guards the divisions below; a zero-height region or clip ends the test
                        // with the NATIVE value found on the path.
                        if ((dispHeight < Double.Epsilon) || (clipHeight < Double.Epsilon))
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("DCGetScaling: Values became 0 which shouldn't have", LogLevel.ERROR);
                            return scaling;
                        }

                        // Region anchored at the origin counts as a stretch indication;
                        // programOption tallies how many shape tests match.
                        if (imageInfo.DesktopImageRegion.left == 0 && imageInfo.DesktopImageRegion.top == 0)
                        {
                            scaling = DCScaling.STRETCH;
                            programOption++;
                        }

                        // Check if the fixed output option is Maintain aspect ratio.

                        if ((uint)((dispWidth / dispHeight) * 10) == (uint)((clipWidth / clipHeight) * 10))
                        {
                            if ((imageInfo.DesktopImageRegion.left == 0) || (imageInfo.DesktopImageRegion.top == 0))
                            {
                                scaling = DCScaling.ASPECTSCALE;
                                programOption++;
                            }
                        }

                        // CheckDiff with a limit of 1 compares the integer-valued sizes as
                        // doubles, so clip and region of the same size count as centered 1:1.
                        if (CheckDiff(clipWidth, dispWidth, 1) && CheckDiff(clipHeight, dispHeight, 1))
                        {
                            scaling = DCScaling.CENTER;
                            programOption++;
                        }

                        // Exactly one match is accepted. Zero or several matches are ambiguous: a
                        // 1920x1080 image whose region equals its clip passes all three tests, so
                        // it counts as NATIVE when the path-source size equals the clip's right
                        // and bottom, and falls back to the database value otherwise.
                        if (programOption != 1)
                        {
                            if (imageInfo.PathSourceSize.x == imageInfo.DesktopImageClip.right &&
                                imageInfo.PathSourceSize.y == imageInfo.DesktopImageClip.bottom)
                            {
                                scaling = DCScaling.NATIVE;
                            }
                            else
                            {
                                scaling = DCGetDatabaseScaling(displayID);
                            }
                        }
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("DCGetScaling: Values became 0 which shouldn't have", LogLevel.ERROR);
                        return scaling;
                    }
                    return scaling;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCGetScaling: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return scaling;
        }

        /// <summary>
        /// Compares two doubles by the distance between their IEEE-754 bit patterns, that is how
        /// many representable doubles lie between them. With different signs only values closer
        /// than Double.Epsilon count as equal, such as +0 and -0. With the same sign, bit patterns
        /// at most max_diff apart are equal; for integer-valued sizes and a limit of 1 that means
        /// equal values only, since 1920.0 and 1921.0 are far apart in bits.
        /// </summary>
        static private bool CheckDiff(double val1, double val2, int max_diff)
        {
            long lval1 = BitConverter.DoubleToInt64Bits(val1);
            long lval2 = BitConverter.DoubleToInt64Bits(val2);

            if ((lval1 >> 63) != (lval2 >> 63))
            {
                if (Math.Abs(val1 - val2) < Double.Epsilon)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                long diff = Math.Abs(lval1 - lval2);

                if (diff <= max_diff)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Looks up the scaling the OS stores in its display database for a target. The
        /// DatabaseCurrent query goes through the topology overload because the public
        /// GetDisplayConfig passes no topology pointer. The first path whose target id equals
        /// displayID supplies the value; no match, a failed query or an exception leaves NATIVE.
        /// </summary>
        static private DCScaling DCGetDatabaseScaling(int displayID)
        {
            DCScaling scaling = DCScaling.NATIVE;

            try
            {
                DCTopologyId topologyId = DCTopologyId.None;
                QueryDisplayFlags queryFlags = QueryDisplayFlags.DatabaseCurrent;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo, ref topologyId);
                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    foreach (DCPathInfo path in pathInfo)
                    {
                        if (path.targetInfo.id == displayID)
                        {
                            scaling = path.targetInfo.scaling;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCGetDatabaseScaling: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return scaling;
        }

        /// <summary>
        /// Writes the given scaling onto the first active path whose target id matches and
        /// reapplies the active configuration with SaveToDatabase, so the stored value follows.
        /// With no matching path the unchanged configuration is still reapplied. A failure is only
        /// logged.
        /// </summary>
        static private void ValidateScaling(int displayID, DCScaling scaling)
        {
            DCPathInfo[] pathInfo = new DCPathInfo[1];
            DCModeInfo[] modeInfo = new DCModeInfo[1];

            QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

            NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);
            if ((uint)result == (uint)NativeMethods.WinError.Success)
            {
                for (int loop = 0; loop < pathInfo.Count(); loop++)
                {
                    if (pathInfo[loop].targetInfo.id == displayID)
                    {
                        pathInfo[loop].targetInfo.scaling = scaling;
                        break;
                    }
                }

                SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase;

                result = NativeMethods.SetDisplayConfig((uint)pathInfo.Count(), pathInfo, (uint)modeInfo.Count(), modeInfo, flags);

                if ((uint)result != (uint)NativeMethods.WinError.Success)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("ValidateScaling(). couln't apply SDC", LogLevel.ERROR);
                }
            }

            return;
        }
        #endregion Virtual Modes Related Functions

        #region CCD Helper Functions
        /// <summary>
        /// Wrapper Functionm for SDC and QDC CCD APIs
        /// </summary>
        /// <param name="queryFlags"> Query flags to pass to the QUery and SET CCD APIs</param>
        /// <param name="pathInfo">Wrapper class reference to repository for displays</param>
        /// <param name="modeInfo">Wrapper class reference to modes for validation</param>
        /// <returns></returns>
        public static NativeMethods.WinError GetDisplayConfig(QueryDisplayFlags queryFlags, ref DCPathInfo[] pathInfo, ref DCModeInfo[] modeInfo)
        {
            // Two-call CCD query: GetDisplayConfigBufferSizes reports how many path and mode
            // entries the flags produce, the arrays are replaced with exactly those sizes, and
            // QueryDisplayConfig fills them. The arrays keep those lengths, and callers pass
            // Length or Count() back to SetDisplayConfig. If sizing fails the caller's placeholder
            // arrays are left as they were and the error status is returned; an exception yields
            // GenericFailure.
            NativeMethods.WinError status = NativeMethods.WinError.GenericFailure;
            try
            {
                uint numPaths = 0;
                uint numModes = 0;

                status = NativeMethods.GetDisplayConfigBufferSizes(queryFlags, out numPaths, out numModes);

                if ((uint)status == (uint)NativeMethods.WinError.Success)
                {
                    pathInfo = new DCPathInfo[numPaths];
                    modeInfo = new DCModeInfo[numModes];

                    // IntPtr.Zero means no topology output; the DatabaseCurrent flag needs the
                    // private overload that takes a topology reference.
                    status = NativeMethods.QueryDisplayConfig(queryFlags, ref numPaths, pathInfo, ref numModes, modeInfo, IntPtr.Zero);

                    if ((uint)status != (uint)NativeMethods.WinError.Success)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDisplayConfig: Bad Display config.", LogLevel.ERROR);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDisplayConfig. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Sets the current mode parameters.
        /// </summary>
        /// <param name="displayID">The display unique identifier.</param>
        /// <param name="mode">The mode.</param>
        public static void SetCurrentModeParameters(int displayID, ref DisplayMode mode)
        {
            // Fills a mode's Scaling and Orientation for a display from _availablePaths, the cache
            // DCQueryAvailableTargets builds, rather than from a fresh query. Scaling comes from
            // the database and orientation from the cached path's rotation; with no cached path
            // the mode is left untouched.
            try
            {
                foreach (DCPathInfo pathInfo in _availablePaths)
                {
                    if (displayID == pathInfo.targetInfo.id)
                    {
                        mode.Scaling = DCGetScaling(displayID);
                        mode.Orientation = pathInfo.targetInfo.rotation;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetCurrentModeParameters: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return;
        }

        public static bool GetTargetInfo(int displayID, ref DCPathTargetInfo targetInfo)
        {
            // Copies the target info of the first cached path whose target id matches and returns
            // true; otherwise the ref argument is not written and false comes back. Results
            // reflect the last DCQueryAvailableTargets run.
            try
            {
                foreach (DCPathInfo pathInfo in _availablePaths)
                {
                    if (pathInfo.targetInfo.id == displayID)
                    {
                        targetInfo = pathInfo.targetInfo;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetTargetInfo: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return false;
        }

        /// <summary>
        /// Gets the index of the path in the DCPath matrix based on the Display ID.
        /// </summary>
        /// <param name="displayID">The display identifier.</param>
        /// <param name="pathInfo">The path information.</param>
        /// <returns>Index of the Display Path</returns>
        public static int GetPathIndex(int displayID, DCPathInfo[] pathInfo)
        {
            // Finds a display's path in two passes. First it looks for an available target whose
            // id equals displayID. Failing that it asks the OS for each path's monitor device path
            // and compares the UID parsed from it, so a display known by its UID rather than its
            // target id, say UID 12 on a target with another id, still matches. Null input throws
            // inside the try and is logged, returning InvalidPathIndex like a miss.
            int index = 0;

            try
            {
                if (pathInfo == null)
                {
                    LoggingServices.Instance.WriteLine<int>("GetPathIndex. Null", LogLevel.ERROR);
                    throw new ArgumentNullException("pathInfo");
                }

                foreach (DCPathInfo path in pathInfo)
                {
                    if (path.targetInfo.targetAvailable && displayID == path.targetInfo.id)
                    {
                        return index;
                    }
                    index++;
                }

                // The second pass restarts at 0 and costs one DisplayConfigGetDeviceInfo call per
                // path, and it does not require targetAvailable.
                index = 0;

                foreach (DCPathInfo path in pathInfo)
                {
                    DCTargetDeviceName devInfo = DCGetTargetDeviceInfo(path.targetInfo);

                    int displayUID = GetDisplayUID(devInfo.monitorDevicePath);
                    if (displayID == displayUID)
                    {
                        return index;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPathIndex: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return InvalidPathIndex;
        }

        /// <summary>
        /// Gets the display connection mode.
        /// </summary>
        /// <returns>Display Topology Type.</returns>
        public static DCTopologyId GetDisplayConnectionMode()
        {
            // Reports the topology stored in the current display database. If the query fails
            // before QueryDisplayConfig runs, topologyId stays None.
            DCTopologyId topologyId = DCTopologyId.None;

            try
            {
                DCQueryCurrentDatabase(ref topologyId);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDisplayConnectionMode: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return topologyId;
        }

        public static DispModeError SetDummyDriverMode()
        {
            // Reapplies the active configuration unchanged with NoOptimization and SaveToDatabase,
            // which makes the OS run a mode set with the supplied modes taken as given. Returns
            // SUCCESS only when both the query and SetDisplayConfig succeed.
            DispModeError status = DispModeError.FAILURE;
            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);
                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.NoOptimization | SdcFlags.SaveToDatabase;

                    result = NativeMethods.SetDisplayConfig((uint)pathInfo.Count(), pathInfo, (uint)modeInfo.Count(), modeInfo, flags);

                    if ((uint)result == (uint)NativeMethods.WinError.Success)
                    {
                        status = DispModeError.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCSetCustomScaling. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Applies the new position to desktop area map.
        /// </summary>
        /// <param name="newPositions">The new positions.</param>
        /// <returns></returns>
        public static DispModeError DCApplyNewPositions(List<DisplaySetNewPosition> newPositions)
        {
            // Moves displays on the desktop by writing each requested x/y into the source mode of
            // its active path, then applies all moves in one SetDisplayConfig call without
            // AllowChanges. Entries whose DisplayName is not an enumerated ID or has no active
            // path are skipped; an empty list reapplies the unchanged configuration. Positions are
            // absolute desktop coordinates and are not normalized here. Null input is logged and
            // reported as FAILURE.
            DispModeError status = DispModeError.FAILURE;

            try
            {
                if (newPositions == null)
                {
                    LoggingServices.Instance.WriteLine<DispModeError>("DCApplyNewPositions. Null", LogLevel.ERROR);
                    throw new ArgumentNullException("newPositions");
                }

                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    uint numDisplays = (uint)pathInfo.Count();

                    foreach (DisplaySetNewPosition newPos in newPositions)
                    {
                        // DisplayName carries the numeric display UID as text; IsDisplayIDValid
                        // turns it into an int or InvalidDisplayID.
                        int displayID = IsDisplayIDValid(newPos.DisplayName);

                        int displayIndex = GetPathIndex(displayID, pathInfo);

                        if (displayIndex != InvalidPathIndex)
                        {
                            // The query is not virtual-mode aware, so modeInfoIdx is the source
                            // mode entry. Displays that share one source share this entry, and the
                            // last requested position for that source wins.
                            uint currentModeIndex = pathInfo[displayIndex].sourceInfo.modeInfoIdx;

                            modeInfo[currentModeIndex].sourceMode.position.x = newPos.XPos;
                            modeInfo[currentModeIndex].sourceMode.position.y = newPos.YPos;
                        }
                    }


                    SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase;

                    result = NativeMethods.SetDisplayConfig(numDisplays, pathInfo, (uint)modeInfo.Count(), modeInfo, flags);

                    if ((uint)result == (uint)NativeMethods.WinError.Success)
                    {
                        status = DispModeError.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCApplyNewPositions: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        public static DispModeError ForceModeEnumeration()
        {
            // Queries all paths, active or not, and reapplies them with
            // SdcFlags.ForceModeEnumeration and NoOptimization, asking the OS to enumerate modes
            // again. SaveToDatabase is absent, so nothing is persisted. Returns SUCCESS only when
            // SetDisplayConfig succeeds.
            DispModeError status = DispModeError.FAILURE;
            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.AllPaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);
                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.NoOptimization | SdcFlags.ForceModeEnumeration;

                    result = NativeMethods.SetDisplayConfig((uint)pathInfo.Count(), pathInfo, (uint)modeInfo.Count(), modeInfo, flags);

                    if ((uint)result == (uint)NativeMethods.WinError.Success)
                    {
                        status = DispModeError.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("ForceModeEnumeration: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Sets the source mode of the specified display.
        /// </summary>
        /// <param name="deviceID">The monitor identifier.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public static DispModeError DCSetMode(int deviceID, int width, int height)
        {
            // Sets the source (desktop) resolution of one display to width x height. An interlaced
            // target is switched to progressive on both the path and its target mode entry, and
            // AllowChanges lets the OS choose a target mode that fits the new source. No
            // validation of the size happens here; SetMode is the public entry. Returns FAILURE
            // when the display has no active path.
            DispModeError status = DispModeError.FAILURE;
            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    int displayIndex = GetPathIndex(deviceID, pathInfo);

                    if (displayIndex != InvalidPathIndex)
                    {
                        int currentModeIndex = (int)pathInfo[displayIndex].sourceInfo.modeInfoIdx;

                        modeInfo[currentModeIndex].sourceMode.height = height;
                        modeInfo[currentModeIndex].sourceMode.width = width;

                        // Interlaced ordering is cleared in both places so the path and the mode
                        // entry agree when the OS applies the change.
                        if (pathInfo[displayIndex].targetInfo.scanLineOrdering == DCScanLineOrdering.Interlaced)
                        {
                            uint targetIdx = pathInfo[displayIndex].targetInfo.modeInfoIdx;

                            modeInfo[targetIdx].targetMode.targetVideoSignalInfo.ScanLineOrdering = DCScanLineOrdering.Progressive;
                            pathInfo[displayIndex].targetInfo.scanLineOrdering = DCScanLineOrdering.Progressive;
                        }

                        SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase | SdcFlags.AllowChanges;

                        result = NativeMethods.SetDisplayConfig((uint)pathInfo.Length, pathInfo, (uint)modeInfo.Length, modeInfo, flags);

                        if ((uint)result == (uint)NativeMethods.WinError.Success)
                        {
                            status = DispModeError.SUCCESS;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCSetMode: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Sets the refresh rate.
        /// </summary>
        /// <param name="displayID">The display identifier.</param>
        /// <param name="refreshRate">The refresh rate.</param>
        public static DispModeError DCSetRefreshRate(int displayID, int refreshRate, bool bInterlaced)
        {
            // Changes the refresh rate while keeping the target's active size. Driver timing is
            // looked up for the target size first, then for the source size. If found, the whole
            // target timing is replaced with it, the requested scan line order is written on top,
            // and NoOptimization is set. If neither lookup succeeds, the target mode index is
            // cleared and only the path's refresh rate is set, leaving the OS to find a matching
            // mode. Returns SUCCESS only when SetDisplayConfig succeeds.
            DispModeError status = DispModeError.FAILURE;

            try
            {
                DisplayMode currentMode = GetTargetCurrentMode(displayID);
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    int displayIndex = GetPathIndex(displayID, pathInfo);
                    if (displayIndex != InvalidPathIndex)
                    {
                        SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase;

                        int currentModeIndex = (int)pathInfo[displayIndex].targetInfo.modeInfoIdx;
                        int width = (int)modeInfo[currentModeIndex].targetMode.targetVideoSignalInfo.activeSize.cx;
                        int height = (int)modeInfo[currentModeIndex].targetMode.targetVideoSignalInfo.activeSize.cy;
                        DCScanLineOrdering scanLineOrder = DCScanLineOrdering.Progressive;

                        if (bInterlaced == true)
                        {
                            scanLineOrder = DCScanLineOrdering.Interlaced;
                        }

                        // The lookup always asks for a progressive table entry; the requested
                        // order is applied to the result afterwards. A request for 75 Hz on a
                        // 1920x1080 target returns the first 1920x1080@75 progressive entry's
                        // timing, if it has any.
                        DCVideoSignalInfo? videoInfoETM = GetTimingData(displayID, width, height, refreshRate, false);

                        if (videoInfoETM != null)
                        {
                            DCVideoSignalInfo videoInfo = videoInfoETM.Value;

                            // The path's refresh rate is copied from the timing's vSyncFreq
                            // numerator and denominator, so path and target mode describe the same
                            // rate.
                            pathInfo[displayIndex].targetInfo.scanLineOrdering = scanLineOrder;
                            pathInfo[displayIndex].targetInfo.refreshRate.numerator = videoInfo.vSyncFreq.numerator;
                            pathInfo[displayIndex].targetInfo.refreshRate.denominator = videoInfo.vSyncFreq.denominator;
                            modeInfo[currentModeIndex].targetMode.targetVideoSignalInfo = videoInfo;
                            modeInfo[currentModeIndex].targetMode.targetVideoSignalInfo.ScanLineOrdering = scanLineOrder;
                            flags |= SdcFlags.NoOptimization;
                        }
                        else
                        {
                            // Second attempt at the source resolution, for targets whose active
                            // size has no entry in the driver table.
                            int modeInfoIndex = (int)pathInfo[displayIndex].sourceInfo.modeInfoIdx;

                            width = (int)modeInfo[modeInfoIndex].sourceMode.width;
                            height = (int)modeInfo[modeInfoIndex].sourceMode.height;

                            videoInfoETM = GetTimingData(displayID, width, height, refreshRate, false);

                            if (videoInfoETM != null)
                            {
                                DCVideoSignalInfo videoInfo = videoInfoETM.Value;

                                modeInfo[currentModeIndex].targetMode.targetVideoSignalInfo = videoInfo;
                                modeInfo[currentModeIndex].targetMode.targetVideoSignalInfo.ScanLineOrdering = scanLineOrder;

                                flags |= SdcFlags.NoOptimization;
                            }
                            else
                            {
                                // Without a target mode the OS must derive one from the path's
                                // refresh rate, set here as a whole number of Hz.
                                pathInfo[displayIndex].targetInfo.modeInfoIdx = InvalidModeIndex;
                                pathInfo[displayIndex].targetInfo.refreshRate.SetHz((uint)refreshRate);
                            }
                        }

                        result = NativeMethods.SetDisplayConfig((uint)pathInfo.Count(), pathInfo, (uint)modeInfo.Count(), modeInfo, flags);
                        if ((uint)result == (uint)NativeMethods.WinError.Success)
                        {
                            status = DispModeError.SUCCESS;
                        }
                        else
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("DCSetRefreshRate: Unable to find Refrsh Rate Timings.", LogLevel.ERROR);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCSetRefreshRate: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Sets the orientation of the specified display.
        /// </summary>
        /// <param name="deviceID">The device identifier.</param>
        /// <param name="orientation">The orientation.</param>
        public static DispModeError DCSetOrientation(int deviceID, DCRotation orientation)
        {
            // Rotates one display and any displays cloned from the same source. Every active path
            // is first given its database scaling so the supplied array carries stored values, and
            // a path sharing the rotated path's source id and source mode index receives the same
            // rotation. All paths are applied in one SetDisplayConfig call; a missing path returns
            // FAILURE.
            DispModeError status = DispModeError.FAILURE;

            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DisplayAdapter displayAdapter = GetDisplayAdapter(deviceID);

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);
                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    int displayIndex = GetPathIndex(deviceID, pathInfo);

                    if (displayIndex != InvalidPathIndex)
                    {
                        uint numDisplays = (uint)pathInfo.Count();
                        pathInfo[displayIndex].targetInfo.rotation = orientation;

                        for (int loop = 0; loop < numDisplays; loop++)
                        {
                            pathInfo[loop].targetInfo.scaling = DCGetDatabaseScaling((int)pathInfo[loop].targetInfo.id);

                            // Clones share one source entry, so rotating only one target of the
                            // source would leave the clone targets with differing rotation for the
                            // same desktop image.
                            if (loop != displayIndex && pathInfo[loop].sourceInfo.id == pathInfo[displayIndex].sourceInfo.id &&
                                pathInfo[loop].sourceInfo.modeInfoIdx == pathInfo[displayIndex].sourceInfo.modeInfoIdx)
                            {
                                pathInfo[loop].targetInfo.rotation = orientation;
                            }
                        }

                        SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase;

                        result = NativeMethods.SetDisplayConfig(numDisplays, pathInfo, (uint)modeInfo.Length, modeInfo, flags);
                        if ((uint)result == (uint)NativeMethods.WinError.Success)
                        {
                            status = DispModeError.SUCCESS;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCSetOrientation: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Gets the target preferred mode.
        /// </summary>
        /// <param name="targetInfo">The target information.</param>
        /// <returns></returns>
        public static DisplayMode GetTargetPreferredMode(DCPathTargetInfo targetInfo)
        {
            // Asks the OS for a target's preferred mode and returns it oriented like the current
            // rotation: for 90 or 270 degrees width and height are swapped, so a 1920x1080 panel
            // reads 1080x1920. A zero size or a failed query falls back to 1920x1080 and is
            // logged. The refresh rate comes from the preferred timing when its denominator is
            // nonzero, else 60; after a failed query it is left unset. An exception returns an
            // all-default mode.
            DisplayMode prefMode = new DisplayMode();
            try
            {
                DCTargetPreferredMode targetPrefMode = new DCTargetPreferredMode();
                // The header size must equal the size of the structure being requested so
                // DisplayConfigGetDeviceInfo accepts the call.
                targetPrefMode.header.size = (uint)Marshal.SizeOf(typeof(DCTargetPreferredMode));
                targetPrefMode.header.adapterId = targetInfo.adapterId;
                targetPrefMode.header.id = targetInfo.id;
                targetPrefMode.header.type = DCDeviceInfoType.GetTargetPreferredMode;

                NativeMethods.WinError result = NativeMethods.DisplayConfigGetDeviceInfo(ref targetPrefMode);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    prefMode.Orientation = targetInfo.rotation;
                    if (IsPortrait(prefMode.Orientation))
                    {
                        prefMode.Width = targetPrefMode.Height;
                        prefMode.Height = targetPrefMode.Width;
                    }
                    else
                    {
                        prefMode.Width = targetPrefMode.Width;
                        prefMode.Height = targetPrefMode.Height;
                    }

                    if (prefMode.Width == 0 || prefMode.Height == 0)
                    {
                        prefMode.Width = 1920;
                        prefMode.Height = 1080;
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("GetTargetPreferredMode: Invalid Perfered mode for " + targetInfo.id.ToString(), LogLevel.ERROR);
                    }

                    if (targetPrefMode.TargetMode.targetVideoSignalInfo.vSyncFreq.denominator != 0)
                    {
                        prefMode.RefreshRate = (int)targetPrefMode.TargetMode.targetVideoSignalInfo.vSyncFreq.GetHz();
                    }
                    else
                    {
                        prefMode.RefreshRate = 60;
                    }
                }
                else
                {
                    prefMode.Width = 1920;
                    prefMode.Height = 1080;
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetTargetPreferredMode: Invalid Perfered mode for " + targetInfo.id.ToString(), LogLevel.ERROR);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetTargetPreferredMode: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return prefMode;
        }

        /// <summary>
        /// De Activate Display
        /// </summary>
        /// <param name="displayUID"></param>
        /// <returns></returns>
        public static DispModeError DeActivateDisplay(int displayUID)
        {
            // Turns off one display: its active path loses the active flag and both mode indices
            // are set to 0xffffffff, then the configuration is reapplied with AllowChanges and
            // SaveToDatabase so the OS rebuilds the remaining layout and stores it. A display with
            // no active path returns INVALID_PARAMETERS; a failed query or apply returns FAILURE.
            DispModeError status = DispModeError.FAILURE;
            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    uint totalPaths = (uint)pathInfo.Count();
                    int displayIndex = GetPathIndex(displayUID, pathInfo);

                    if (displayIndex != InvalidPathIndex)
                    {
                        pathInfo[displayIndex].flags &= ~DCPathInfoFlags.DCPathActive;
                        pathInfo[displayIndex].sourceInfo.modeInfoIdx = 0xffffffff;
                        pathInfo[displayIndex].targetInfo.modeInfoIdx = 0xffffffff;

                        SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase | SdcFlags.AllowChanges;

                        result = NativeMethods.SetDisplayConfig(totalPaths, pathInfo, (uint)modeInfo.Count(), modeInfo, flags);

                        if ((uint)result == (uint)NativeMethods.WinError.Success)
                        {
                            status = DispModeError.SUCCESS;
                        }
                    }
                    else
                    {
                        status = DispModeError.INVALID_PARAMETERS;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DeActivateDisplay: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }
        #endregion CCD Helper Functions

        #region Intermediate Functions
        /// <summary>
        /// Gets the primay display path index.
        /// </summary>
        /// <param name="pathInfo">The path information.</param>
        /// <param name="modeInfo">The mode information.</param>
        /// <returns></returns>
        static private int GetPrimayDisplayPathIndex(DCPathInfo[] pathInfo, DCModeInfo[] modeInfo)
        {
            // Picks the first path whose source sits at desktop position 0,0, the primary
            // display's position. Paths flagged for virtual mode are indexed through sourceModeIdx
            // and others through modeInfoIdx, matching how the caller's query filled them. No
            // match or an exception returns InvalidPathIndex.
            try
            {
                for (int index = 0; index < pathInfo.Count(); index++)
                {
                    uint modeInfoIndex = 0;

                    if (pathInfo[index].flags.HasFlag(DCPathInfoFlags.DCPathSupportVirtualMode))
                    {
                        modeInfoIndex = pathInfo[index].sourceInfo.sourceModeIdx;
                    }
                    else
                    {
                        modeInfoIndex = pathInfo[index].sourceInfo.modeInfoIdx;
                    }

                    int xAxis = modeInfo[modeInfoIndex].sourceMode.position.x;
                    int yAxis = modeInfo[modeInfoIndex].sourceMode.position.y;

                    if (xAxis == 0 && yAxis == 0)
                    {
                        return index;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPrimayDisplayPathIndex: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return InvalidPathIndex;
        }

        /// <summary>
        /// Extends the display.
        /// This function finds the intelDisplay owning source ID that is not active
        /// and expands it to that Source id
        /// </summary>
        /// <param name="displayID">The display identifier.</param>
        static private DispModeError DCExtendDisplay(int displayID)
        {
            // Puts an already active display on its own source to the right of the desktop. A
            // display with no active path is passed to ActivateDisplay with Extend instead.
            // Otherwise the display gets a new source id one above the highest in use, and the
            // last mode slot is reused for a copy of its current source mode. That copy is placed
            // at y 0 just past the rightmost source, and everything is applied with AllowChanges
            // and SaveToDatabase.
            DispModeError status = DispModeError.FAILURE;

            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;
                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    int index = GetPathIndex(displayID, pathInfo);
                    if (index == InvalidPathIndex)
                    {
                        status = ActivateDisplay(displayID, DCTopologyId.Extend);
                        if (status != DispModeError.SUCCESS)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("DCExtendDisplay: Bad Display for extending.", LogLevel.ERROR);
                        }
                        return status;
                    }

                    uint totalPaths = (uint)pathInfo.Count();
                    uint totalModes = (uint)modeInfo.Count();
                    int lastSourceID = -1;

                    // Highest source id among active paths; the new source takes the next number.
                    foreach (DCPathInfo path in pathInfo)
                    {
                        if (lastSourceID < (int)path.sourceInfo.id)
                        {
                            lastSourceID = (int)path.sourceInfo.id;
                        }
                    }

                    // The new source mode is written into the final slot of the queried mode
                    // array, which the modified path then references.
                    uint modeInfoIndex = totalModes - 1;
                    uint sourceIndex = pathInfo[index].sourceInfo.modeInfoIdx;

                    modeInfo[modeInfoIndex].sourceMode = modeInfo[sourceIndex].sourceMode;
                    modeInfo[modeInfoIndex].infoType = DCModeInfoType.Source;
                    modeInfo[modeInfoIndex].id = (uint)lastSourceID + 1;
                    modeInfo[modeInfoIndex].adapterId = pathInfo[index].sourceInfo.adapterId;
                    int xAxis = 0, width = 0;

                    // Right edge of the desktop: the source with the largest x wins, ties going to
                    // the later path, and its width is added. Sources at x 0 width 1920 and x 1920
                    // width 1280 place the new source at x 3200.
                    foreach (DCPathInfo path in pathInfo)
                    {
                        uint id = path.sourceInfo.modeInfoIdx;

                        if (xAxis <= modeInfo[id].sourceMode.position.x)
                        {
                            xAxis = modeInfo[id].sourceMode.position.x;
                            width = modeInfo[id].sourceMode.width;
                        }
                    }

                    modeInfo[modeInfoIndex].sourceMode.position.x = xAxis + width;
                    modeInfo[modeInfoIndex].sourceMode.position.y = 0;
                    pathInfo[index].sourceInfo.id = modeInfo[modeInfoIndex].id;
                    pathInfo[index].sourceInfo.modeInfoIdx = modeInfoIndex;

                    SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase | SdcFlags.AllowChanges;

                    result = NativeMethods.SetDisplayConfig(totalPaths, pathInfo, totalModes, modeInfo, flags);

                    if ((uint)result == (uint)NativeMethods.WinError.Success)
                    {
                        status = DispModeError.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCExtendDisplay: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Queries the clone group.
        /// </summary>
        static private Dictionary<uint, ushort> QueryCloneGroup()
        {
            // Maps each active target to a clone group number. Paths are grouped by the pair of
            // source id and source mode index, and each new pair gets the next number starting at
            // 1. Targets A and B sharing source 0 with mode 0 and C on source 1 yield A=1, B=1,
            // C=2. Keys keep only the low 24 bits of the target id. If two paths produce the same
            // key, Add throws and the catch returns what was gathered so far.
            Dictionary<uint, ushort> retCloneGrpList = new Dictionary<uint, ushort>();

            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    Dictionary<Tuple<uint, uint>, ushort> cloneIDTable = new Dictionary<Tuple<uint, uint>, ushort>();

                    ushort cloneGrpID = 0;

                    foreach (DCPathInfo path in pathInfo)
                    {
                        uint targetID = path.targetInfo.id & 0x00FFFFFF;
                        Tuple<uint, uint> srcData = new Tuple<uint, uint>(path.sourceInfo.id, path.sourceInfo.modeInfoIdx);

                        if (cloneIDTable.ContainsKey(srcData))
                        {
                            ushort outCloneID = 0;
                            cloneIDTable.TryGetValue(srcData, out outCloneID);
                            retCloneGrpList.Add(targetID, outCloneID);
                        }
                        else
                        {
                            cloneGrpID += 1;
                            cloneIDTable.Add(srcData, cloneGrpID);
                            retCloneGrpList.Add(targetID, cloneGrpID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("QueryCloneGroup: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retCloneGrpList;
        }

        /// <summary>
        /// Clone intelDisplay display.
        /// </summary>
        /// <param name="displayID">
        /// The display identifier.
        /// </param>
        /// <param name="srcDisplayID">
        /// The source display identifier.
        /// </param>
        static private DispModeError DCCloneDisplays(int displayID, int srcDisplayID)
        {
            // Clones one display with another. A display with no active path is activated in Clone
            // mode instead. Otherwise both paths, plus any path whose clone group matches either
            // display's group, lose their source, target and desktop mode indices and source id,
            // and all receive the source display's group number. With AllowChanges the OS then
            // builds a shared source for that group. Returns INVALID_PARAMETERS when the source
            // display has no active path.
            DispModeError status = DispModeError.FAILURE;
            try
            {
                NativeMethods.WinError result = NativeMethods.WinError.InvalidParameter;

                // Group numbers are taken before the configuration is queried, so they describe
                // the state just before this change.
                Dictionary<uint, ushort> outCloneIDs = QueryCloneGroup();

                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths | QueryDisplayFlags.VirtualModeAware;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    uint totalPaths = (uint)pathInfo.Count();
                    uint totalModes = (uint)modeInfo.Count();

                    int displayIndex = GetPathIndex(displayID, pathInfo);

                    if (displayIndex == InvalidPathIndex)
                    {
                        status = ActivateDisplay(displayID, DCTopologyId.Clone);
                        if (status != DispModeError.SUCCESS)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("CloneDisplays: Bad Display for cloning.", LogLevel.ERROR);
                        }
                        return status;
                    }

                    int primaryDispIndex = GetPrimayDisplayPathIndex(pathInfo, modeInfo);
                    int srcDisplayIndex = GetPathIndex(srcDisplayID, pathInfo);

                    if (srcDisplayIndex != InvalidPathIndex)
                    {
                        ushort primaryCloneID = 0;

                        // When the display to clone is the primary, the two indices trade roles,
                        // so primaryCloneID below comes from the display at the origin.
                        if (displayIndex == primaryDispIndex)
                        {
                            int temp = srcDisplayIndex;
                            srcDisplayIndex = displayIndex;
                            displayIndex = temp;
                        }

                        // Find the primary clone group..
                        outCloneIDs.TryGetValue((pathInfo[srcDisplayIndex].targetInfo.id), out primaryCloneID);

                        uint clonedSourceID = pathInfo[srcDisplayIndex].sourceInfo.id;
                        uint clonedSourceModeInfoIdx = pathInfo[srcDisplayIndex].sourceInfo.sourceModeIdx;

                        ushort prmSourceCloneGrpID = 0;

                        outCloneIDs.TryGetValue((pathInfo[displayIndex].targetInfo.id), out prmSourceCloneGrpID);

                        uint prmSourceID = pathInfo[displayIndex].sourceInfo.id;
                        uint prmSourceModeInfoIdx = pathInfo[displayIndex].sourceInfo.sourceModeIdx;

                        // Primary Display : Assign NONE to SM and TM as we are going to use SDC to set 
                        // cloned display
                        pathInfo[displayIndex].sourceInfo.sourceModeIdx = DCInvalidSourceModeIndex;
                        pathInfo[displayIndex].targetInfo.targetModeIdx = DCInvalidTargetModeIndex;
                        pathInfo[displayIndex].targetInfo.desktopModeIdx = DCInvalidDesktopImageIndex;
                        pathInfo[displayIndex].sourceInfo.cloneGroupId = primaryCloneID;
                        pathInfo[displayIndex].sourceInfo.id = DCInvalidSrcTargetID;

                        // clone Display
                        pathInfo[srcDisplayIndex].sourceInfo.sourceModeIdx = DCInvalidSourceModeIndex;
                        pathInfo[srcDisplayIndex].targetInfo.targetModeIdx = DCInvalidTargetModeIndex;
                        pathInfo[srcDisplayIndex].targetInfo.desktopModeIdx = DCInvalidDesktopImageIndex;
                        pathInfo[srcDisplayIndex].sourceInfo.cloneGroupId = primaryCloneID;
                        pathInfo[srcDisplayIndex].sourceInfo.id = DCInvalidSrcTargetID;

                        // Steal all paths with this clone group ID
                        for (int index = 0; index < totalPaths; index++)
                        {
                            ushort cloneID = 0;

                            uint targetID = pathInfo[index].targetInfo.id & 0x00FFFFFF;
                            outCloneIDs.TryGetValue(targetID, out cloneID);

                            // A target absent from the map gets 0, which matches only if one of
                            // the two looked-up groups also came back as 0.
                            if (cloneID == primaryCloneID || cloneID == prmSourceCloneGrpID)
                            {
                                // Invalidate path containing clone group ID
                                pathInfo[index].sourceInfo.sourceModeIdx = DCInvalidSourceModeIndex;
                                pathInfo[index].targetInfo.targetModeIdx = DCInvalidTargetModeIndex;
                                pathInfo[index].targetInfo.desktopModeIdx = DCInvalidDesktopImageIndex;
                                pathInfo[index].sourceInfo.cloneGroupId = primaryCloneID;
                                pathInfo[index].sourceInfo.id = DCInvalidSrcTargetID;
                            }
                        }

                        SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase | SdcFlags.AllowChanges | SdcFlags.VirtualModeAware;

                        result = NativeMethods.SetDisplayConfig(totalPaths, pathInfo, totalModes, modeInfo, flags);

                        if ((uint)result == (uint)NativeMethods.WinError.Success)
                        {
                            status = DispModeError.SUCCESS;
                        }
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("CloneDisplays: Something bad is going on No Primary Display Found.", LogLevel.ERROR);
                        status = DispModeError.INVALID_PARAMETERS;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CloneDisplays: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Sets the display as primary display
        /// </summary>
        /// <param name="displayID">The display identifier.</param>
        private static DispModeError DCSetPrimaryDisplay(int displayID)
        {
            // Makes one display primary by moving its source to 0,0 and shifting every other
            // source by the same offset, which keeps the relative layout. A display at 1920,0
            // beside one at 0,0 ends at 0,0 with the other at -1920,0. Paths sharing the chosen
            // source id and mode index are skipped because their entry has already been moved.
            // Returns INVALID_PARAMETERS for a display without an active path.
            DispModeError status = DispModeError.FAILURE;
            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);
                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    uint totalPaths = (uint)pathInfo.Count();
                    int displayIndex = GetPathIndex(displayID, pathInfo);
                    if (displayIndex != InvalidPathIndex)
                    {
                        uint modeInfoIndex = pathInfo[displayIndex].sourceInfo.modeInfoIdx;
                        int xAxis = modeInfo[modeInfoIndex].sourceMode.position.x;
                        int yAxis = modeInfo[modeInfoIndex].sourceMode.position.y;

                        modeInfo[modeInfoIndex].sourceMode.position.x = 0;
                        modeInfo[modeInfoIndex].sourceMode.position.y = 0;

                        for (int index = 0; index < totalPaths; index++)
                        {
                            if (pathInfo[displayIndex].sourceInfo.id != pathInfo[index].sourceInfo.id ||
                                pathInfo[displayIndex].sourceInfo.modeInfoIdx != pathInfo[index].sourceInfo.modeInfoIdx)
                            {
                                uint modeInfoIdx = pathInfo[index].sourceInfo.modeInfoIdx;

                                modeInfo[modeInfoIdx].sourceMode.position.x -= xAxis;
                                modeInfo[modeInfoIdx].sourceMode.position.y -= yAxis;
                            }
                        }

                        SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase | SdcFlags.AllowChanges;

                        result = NativeMethods.SetDisplayConfig(totalPaths, pathInfo, (uint)modeInfo.Count(), modeInfo, flags);

                        if ((uint)result == (uint)NativeMethods.WinError.Success)
                        {
                            status = DispModeError.SUCCESS;
                        }
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("DCSetPrimaryDisplay: Bad Display for setting primary.", LogLevel.ERROR);
                        status = DispModeError.INVALID_PARAMETERS;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCSetPrimaryDisplay: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Activates the display.
        /// </summary>
        /// <param name="displayUID">The display identifier.</param>
        private static DispModeError ActivateDisplay(int displayUID, DCTopologyId topologyId = DCTopologyId.None)
        {
            // Activates a display from the full path list. The status starts at
            // INVALID_PARAMETERS, so a display with no path at all, or a failed query, reports
            // that value. The chosen path is marked active. Clone attaches it to the primary's
            // source id and mode. Extend gives it a new source sized to its preferred mode, right
            // of the rightmost active source. Any other topology leaves the OS to fill in modes
            // under AllowChanges. SUCCESS only when SetDisplayConfig succeeds.
            DispModeError status = DispModeError.INVALID_PARAMETERS;
            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.AllPaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    // GetPathIndex's first pass takes the first available path for the target; an
                    // AllPaths query can list several per target, one per possible source.
                    int displayIndex = GetPathIndex(displayUID, pathInfo);
                    if (displayIndex != InvalidPathIndex)
                    {
                        pathInfo[displayIndex].flags |= DCPathInfoFlags.DCPathActive;

                        if (topologyId == DCTopologyId.Clone)
                        {
                            int primaryDispIndex = GetPrimayDisplayPathIndex(pathInfo, modeInfo);
                            pathInfo[displayIndex].sourceInfo.id = pathInfo[primaryDispIndex].sourceInfo.id;
                            pathInfo[displayIndex].sourceInfo.modeInfoIdx = pathInfo[primaryDispIndex].sourceInfo.modeInfoIdx;
                        }
                        else if (topologyId == DCTopologyId.Extend)
                        {
                            uint totalPaths = (uint)pathInfo.Count();
                            uint totalModes = (uint)modeInfo.Count();
                            int lastSourceID = -1;

                            foreach (DCPathInfo path in pathInfo)
                            {
                                // Only active paths count here, so unused source ids of inactive
                                // paths do not push the new id up.
                                if (path.flags.HasFlag(DCPathInfoFlags.DCPathActive) && lastSourceID < (int)path.sourceInfo.id)
                                {
                                    lastSourceID = (int)path.sourceInfo.id;
                                }
                            }

                            uint modeInfoIndex = totalModes - 1;

                            // Only width and height come from the preferred mode; the position is
                            // set below and other source mode fields keep their defaults.
                            DCSourceMode sourceMode = new DCSourceMode();

                            DisplayMode prefMode = GetTargetPreferredMode(pathInfo[displayIndex].targetInfo);

                            sourceMode.height = prefMode.Height;
                            sourceMode.width = prefMode.Width;

                            modeInfo[modeInfoIndex].sourceMode = sourceMode;
                            modeInfo[modeInfoIndex].infoType = DCModeInfoType.Source;
                            modeInfo[modeInfoIndex].id = (uint)lastSourceID + 1;
                            modeInfo[modeInfoIndex].adapterId = pathInfo[displayIndex].sourceInfo.adapterId;

                            int xAxis = 0;
                            int width = 0;
                            foreach (DCPathInfo path in pathInfo)
                            {
                                uint id = path.sourceInfo.modeInfoIdx;
                                // Inactive paths carry the invalid mode index and are skipped
                                // before modeInfo is read.
                                if (id != DCInvalidPathModeIndex && xAxis <= modeInfo[id].sourceMode.position.x)
                                {
                                    xAxis = modeInfo[id].sourceMode.position.x;
                                    width = modeInfo[id].sourceMode.width;
                                }
                            }

                            modeInfo[modeInfoIndex].sourceMode.position.x = xAxis + width;
                            modeInfo[modeInfoIndex].sourceMode.position.y = 0;
                            pathInfo[displayIndex].sourceInfo.id = modeInfo[modeInfoIndex].id;
                            pathInfo[displayIndex].sourceInfo.modeInfoIdx = modeInfoIndex;
                        }

                        SdcFlags flags = SdcFlags.UseSuppliedDisplayConfig | SdcFlags.Apply | SdcFlags.SaveToDatabase | SdcFlags.AllowChanges;

                        result = NativeMethods.SetDisplayConfig((uint)pathInfo.Count(), pathInfo, (uint)modeInfo.Count(), modeInfo, flags);
                        if ((uint)result == (uint)NativeMethods.WinError.Success)
                        {
                            status = DispModeError.SUCCESS;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("ActivateDisplay: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Gets the name of the monitor.
        /// </summary>
        /// <param name="targetInfo">The target information.</param>
        /// <returns>Name of the target</returns>
        private static string GetMonitorName(DCPathTargetInfo targetInfo)
        {
            // Returns the monitor's friendly name as reported by the OS. An empty name on an
            // internal or embedded connection becomes the literal "Built-In Display", which
            // GetMonitorNameString swaps for a localized string. A failed query returns an empty
            // string.
            string monitorName = string.Empty;
            try
            {
                DCTargetDeviceName targetName = new DCTargetDeviceName();

                targetName.header.size = (uint)Marshal.SizeOf(typeof(DCTargetDeviceName));
                targetName.header.adapterId = targetInfo.adapterId;
                targetName.header.id = targetInfo.id;
                targetName.header.type = DCDeviceInfoType.GetTargetName;

                NativeMethods.WinError result = NativeMethods.DisplayConfigGetDeviceInfo(ref targetName);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    monitorName = targetName.monitorFriendlyDeviceName;

                    if (string.IsNullOrEmpty(monitorName) && (targetInfo.outputTechnology == DCVideoOutputTechnology.INTERNAL ||
                                                              targetInfo.outputTechnology == DCVideoOutputTechnology.DISPLAYPORT_EMBEDDED ||
                                                              targetInfo.outputTechnology == DCVideoOutputTechnology.UDI_EMBEDDED))
                    {
                        monitorName = "Built-In Display";
                    }
                }
                else
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetMonitorName: DisplayConfigGetDeviceInfo call failed!", LogLevel.ERROR);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetMonitorName: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return monitorName;
        }

        /// <summary>
        /// Gets the target device information.
        /// </summary>
        /// <param name="targetInfo">The target information.</param>
        /// <returns></returns>
        private static DCTargetDeviceName DCGetTargetDeviceInfo(DCPathTargetInfo targetInfo)
        {
            // Fetches the target's device name record, including connectorInstance and
            // monitorDevicePath. The record is returned even when the query fails, then with only
            // the header filled; GetDisplayUID turns a null or empty device path into
            // InvalidDisplayID.
            DCTargetDeviceName devInfo = new DCTargetDeviceName();
            try
            {
                devInfo.header.size = (uint)Marshal.SizeOf(typeof(DCTargetDeviceName));
                devInfo.header.adapterId = targetInfo.adapterId;
                devInfo.header.id = targetInfo.id;
                devInfo.header.type = DCDeviceInfoType.GetTargetName;

                NativeMethods.WinError result = NativeMethods.DisplayConfigGetDeviceInfo(ref devInfo);

                if ((uint)result != (uint)NativeMethods.WinError.Success)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("DCGetTargetDeviceInfo: DisplayConfigGetDeviceInfo failed", LogLevel.ERROR);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCGetTargetDeviceInfo: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return devInfo;
        }

        /// <summary>
        /// Gets the type of the target output.
        /// </summary>
        /// <param name="targetInfo">The target information.</param>
        /// <returns></returns>
        private static DCVideoOutputTechnology DCGetTargetOutputType(DCPathTargetInfo targetInfo)
        {
            // Returns the target's output technology, folding the internal and embedded connection
            // kinds into INTERNAL. The base-type query's result is not checked, and the fold is
            // decided from the path's technology, matching the mapping EnumDisplayDevicesAsync
            // applies.
            DCVideoOutputTechnology monitorType = DCVideoOutputTechnology.OTHER;
            try
            {
                DCTargetBaseType devInfo = new DCTargetBaseType();
                devInfo.header.size = (uint)Marshal.SizeOf(typeof(DCTargetBaseType));
                devInfo.header.adapterId = targetInfo.adapterId;
                devInfo.header.id = targetInfo.id;
                devInfo.header.type = DCDeviceInfoType.GetTargetBaseType;
                NativeMethods.DisplayConfigGetDeviceInfo(ref devInfo);

                if (targetInfo.outputTechnology == DCVideoOutputTechnology.INTERNAL ||
                    targetInfo.outputTechnology == DCVideoOutputTechnology.DISPLAYPORT_EMBEDDED ||
                    targetInfo.outputTechnology == DCVideoOutputTechnology.UDI_EMBEDDED)
                {
                    devInfo.OutputTechnology = DCVideoOutputTechnology.INTERNAL;
                }

                monitorType = devInfo.OutputTechnology;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCGetTargetOutputType: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return monitorType;
        }

        /// <summary>
        /// Gets the name of the adapter.
        /// </summary>
        /// <param name="targetInfo">The target information.</param>
        /// <returns>Name od the adapter</returns>
        private static DCAdapterName DCGetAdapterName(DCPathTargetInfo targetInfo)
        {
            // Fetches the adapter name record whose AdapterDevicePath feeds the vendor, device and
            // revision parsing. The call's status is not checked, so a failure returns the record
            // with only its header set.
            DCAdapterName adapterName = new DCAdapterName();
            try
            {
                adapterName.header.size = (uint)Marshal.SizeOf(typeof(DCAdapterName));
                adapterName.header.adapterId = targetInfo.adapterId;
                adapterName.header.id = targetInfo.id;
                adapterName.header.type = DCDeviceInfoType.GetAdapterName;
                NativeMethods.DisplayConfigGetDeviceInfo(ref adapterName);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCGetAdapterName: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return adapterName;
        }

        /// <summary>
        /// Gets the target current mode.
        /// </summary>
        /// <param name="targetID">The target identifier.</param>
        /// <returns></returns>
        private static DisplayMode GetTargetCurrentMode(int targetID)
        {
            // Builds the current mode of one target from a fresh active-path query: size and
            // position from its source mode, refresh rate from its target timing, plus rotation,
            // interlace and database scaling. For portrait rotations the source width and height
            // are swapped, so a 1080x1920 source on a 90-degree target yields Width 1920, Height
            // 1080, PortraitMode true. An unknown target or a failure returns a default mode.
            DisplayMode currentMode = new DisplayMode();

            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.OnlyActivePaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    foreach (DCPathInfo path in pathInfo)
                    {
                        if (path.targetInfo.id == targetID)
                        {
                            DCTargetMode dcTargetMode = modeInfo[path.targetInfo.modeInfoIdx].targetMode;
                            DCSourceMode dcSourceMode = modeInfo[path.sourceInfo.modeInfoIdx].sourceMode;

                            // A zero source size falls back to 1920x1080 and is logged, so later
                            // code never works with a zero dimension.
                            if (dcSourceMode.height == 0 || dcSourceMode.width == 0)
                            {
                                dcSourceMode.height = 1080;
                                dcSourceMode.width = 1920;
                                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetTargetCurrentMode: Invalid Current Mode.", LogLevel.ERROR);
                            }

                            currentMode.DeviceName = GetSourceName(path.sourceInfo);
                            currentMode.DisplayUID = targetID;
                            currentMode.Orientation = path.targetInfo.rotation;
                            currentMode.PortraitMode = IsPortrait(currentMode.Orientation);

                            if (currentMode.PortraitMode)
                            {
                                currentMode.Width = dcSourceMode.height;
                                currentMode.Height = dcSourceMode.width;
                            }
                            else
                            {
                                currentMode.Width = dcSourceMode.width;
                                currentMode.Height = dcSourceMode.height;
                            }

                            currentMode.xPosition = dcSourceMode.position.x;
                            currentMode.yPosition = dcSourceMode.position.y;
                            currentMode.RefreshRate = CalculateRefreshRate(dcTargetMode.targetVideoSignalInfo, path.targetInfo.outputTechnology);

                            if (dcTargetMode.targetVideoSignalInfo.ScanLineOrdering == DCScanLineOrdering.Interlaced)
                            {
                                currentMode.Interlaced = true;
                            }

                            currentMode.Scaling = DCGetScaling(targetID);

                            currentMode.DisplayUID = targetID;

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetTargetCurrentMode: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return currentMode;
        }

        /// <summary>
        /// Gets the name of the source.
        /// </summary>
        /// <param name="sourceInfo">The source information.</param>
        /// <returns></returns>
        private static string GetSourceName(DCPathSourceInfo sourceInfo)
        {
            // Returns the GDI device name of a source, such as \\.\DISPLAY1, used with
            // EnumDisplaySettings and in DisplayAdapter.OSDeviceName. The query status is not
            // checked.
            String sourceName = string.Empty;

            try
            {
                DCSourceDeviceName viewName = new DCSourceDeviceName();

                viewName.header.size = (uint)Marshal.SizeOf(typeof(DCSourceDeviceName));
                viewName.header.adapterId = sourceInfo.adapterId;
                viewName.header.id = sourceInfo.id;
                viewName.header.type = DCDeviceInfoType.GetSourceName;

                NativeMethods.DisplayConfigGetDeviceInfo(ref viewName);

                sourceName = viewName.viewGdiDeviceName;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetSourceName: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return sourceName;
        }

        /// <summary>
        /// Gets the display configuration.
        /// </summary>
        /// <param name="queryFlags">The query flags.</param>
        /// <param name="pathInfo">The path information.</param>
        /// <param name="modeInfo">The mode information.</param>
        /// <param name="topologyId">The topology identifier.</param>
        /// <returns>Result of the CCD SDC and QDC APIs</returns>
        private static NativeMethods.WinError GetDisplayConfig(QueryDisplayFlags queryFlags, ref DCPathInfo[] pathInfo, ref DCModeInfo[] modeInfo, ref DCTopologyId topologyId)
        {
            // Topology-returning variant of GetDisplayConfig. It runs only when the flags include
            // DatabaseCurrent; for other flags it returns GenericFailure without querying, and
            // topologyId is left unchanged.
            NativeMethods.WinError status = NativeMethods.WinError.GenericFailure;
            try
            {
                if ((queryFlags & QueryDisplayFlags.DatabaseCurrent) == QueryDisplayFlags.DatabaseCurrent)
                {
                    uint numPaths = 0;
                    uint numModes = 0;

                    status = NativeMethods.GetDisplayConfigBufferSizes(queryFlags, out numPaths, out numModes);

                    if ((uint)status == (uint)NativeMethods.WinError.Success)
                    {
                        pathInfo = new DCPathInfo[numPaths];
                        modeInfo = new DCModeInfo[numModes];

                        status = NativeMethods.QueryDisplayConfig(queryFlags, ref numPaths, pathInfo, ref numModes, modeInfo, out topologyId);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDisplayConfig (topology): Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return status;
        }

        /// <summary>
        /// Queries the cs target.
        /// </summary>
        /// <returns>Result of the execution</returns>
        private static NativeMethods.WinError DCQueryAvailableTargets()
        {
            // Rebuilds _availablePaths from an all-paths query. Every active path is added first,
            // keyed by adapter and target id. Then, for each target id, the first path in query
            // order is added if its target is available and that adapter/target key is not yet
            // present. The cache ends with one entry per active path plus one inactive path per
            // connected but inactive target.
            NativeMethods.WinError retStatus = NativeMethods.WinError.GenericFailure;

            try
            {
                _availablePaths.Clear();

                QueryDisplayFlags queryFlags = QueryDisplayFlags.AllPaths;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                retStatus = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo);

                if ((uint)retStatus == (uint)NativeMethods.WinError.Success)
                {
                    Dictionary<Tuple<LUID, uint>, DCPathInfo> targetPath = new Dictionary<Tuple<LUID, uint>, DCPathInfo>();

                    // Active paths go in before any inactive one, so for an active display the
                    // cached path is always its active path.
                    DCPathInfo[] activePaths = pathInfo.Where(paths => paths.flags.HasFlag(DCPathInfoFlags.DCPathActive)).ToArray();

                    foreach (DCPathInfo path in activePaths)
                    {
                        Tuple<LUID, uint> key = new Tuple<LUID, uint>(path.targetInfo.adapterId, path.targetInfo.id);
                        targetPath.Add(key, path);

                        string name = GetMonitorName(path.targetInfo);
                        var sourceName = GetSourceName(path.sourceInfo);

                        _availablePaths.Add(path);
                    }

                    DCPathInfo[] uniqueSourcePath = pathInfo.GroupBy(x => new { x.sourceInfo.id }).Select(g => g.First()).ToArray();

                    // Grouping uses the target id alone, so targets on different adapters that
                    // share an id fall into one group represented by its first path.
                    DCPathInfo[] uniqueTargertPath = pathInfo.GroupBy(x => new { x.targetInfo.id }).Select(g => g.First()).ToArray();

                    DCPathInfo[] targetAvailable = uniqueTargertPath.Where(paths => paths.targetInfo.targetAvailable).ToArray();

                    foreach (DCPathInfo path in targetAvailable)
                    {
                        Tuple<LUID, uint> key = new Tuple<LUID, uint>(path.targetInfo.adapterId, path.targetInfo.id);

                        // The key includes the adapter, so an inactive target is added only when
                        // that exact adapter and target pair has no active path.
                        if (!targetPath.ContainsKey(key))
                        {
                            DCPathInfo[] matchingPath = _availablePaths.Where(src => src.sourceInfo.id == path.sourceInfo.id).ToArray();

                            targetPath.Add(key, path);

                            string name = GetMonitorName(path.targetInfo);
                            var sourceName = GetSourceName(path.sourceInfo);

                            _availablePaths.Add(path);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCQueryAvailableTargets: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        /// <summary>
        /// Queries the current database mode.
        /// </summary>
        /// <param name="topologyId">The topology identifier.</param>
        /// <returns></returns>
        private static bool DCQueryCurrentDatabase(ref DCTopologyId topologyId)
        {
            // Returns true when the current-database query succeeds; topologyId is written only by
            // that query.
            try
            {
                QueryDisplayFlags queryFlags = QueryDisplayFlags.DatabaseCurrent | QueryDisplayFlags.VirtualModeAware;

                DCPathInfo[] pathInfo = new DCPathInfo[1];
                DCModeInfo[] modeInfo = new DCModeInfo[1];

                NativeMethods.WinError result = GetDisplayConfig(queryFlags, ref pathInfo, ref modeInfo, ref topologyId);

                if ((uint)result == (uint)NativeMethods.WinError.Success)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DCQueryCurrentDatabase: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return false;
        }

        /// <summary>
        /// Gets the display configuration.
        /// </summary>
        /// <param name="displayID">The display identifier.</param>
        /// <param name="dcPathInfo">The dc path information.</param>
        /// <returns></returns>
        private static bool GetPathInfo(int displayID, ref DCPathInfo dcPathInfo)
        {
            // Copies the first cached path whose target id matches and returns true; with no match
            // the ref argument keeps its value and the result is false.
            bool retPath = false;
            try
            {
                var pathMatching = _availablePaths.
                    Where(p => p.targetInfo.id == displayID);

                if (pathMatching.Any())
                {
                    retPath = true;
                    dcPathInfo = pathMatching.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPathInfo: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return retPath;
        }

        private static void DumpDisplayConfigInfo()
        {
        }

        /// <summary>
        /// Asks the OS to drive one target alone, with no source or target modes supplied,
        /// PREFERRED scaling and an HD15 output, so the OS picks the modes. The first attempt
        /// passes TopologySupplied; if that fails it retries with UseSuppliedDisplayConfig and
        /// SaveToDatabase. No mode array is passed, and the retry's outcome is not reported since
        /// the method returns nothing.
        /// </summary>
        private static void SetIntermediateModeSet(LUID adapterId, int targetID)
        {
            SdcFlags flags = SdcFlags.TopologySupplied | SdcFlags.Apply | SdcFlags.VirtualModeAware;

            DCPathInfo[] pathInfo = new DCPathInfo[1];
            pathInfo[0].sourceInfo.id = 0;
            pathInfo[0].sourceInfo.cloneGroupId = 0;
            pathInfo[0].sourceInfo.adapterId = adapterId;
            pathInfo[0].sourceInfo.sourceModeIdx = DCInvalidSourceModeIndex;
            pathInfo[0].targetInfo.adapterId = adapterId;
            pathInfo[0].targetInfo.desktopModeIdx = DCInvalidDesktopImageIndex;
            pathInfo[0].targetInfo.targetModeIdx = DCInvalidTargetModeIndex;
            pathInfo[0].targetInfo.id = (uint)targetID;
            pathInfo[0].targetInfo.outputTechnology = DCVideoOutputTechnology.HD15;
            pathInfo[0].targetInfo.refreshRate.numerator = 0;
            pathInfo[0].targetInfo.refreshRate.denominator = 0;
            pathInfo[0].targetInfo.scanLineOrdering = DCScanLineOrdering.Unspecified;
            pathInfo[0].targetInfo.rotation = DCRotation.Rotate0;
            pathInfo[0].targetInfo.scaling = DCScaling.PREFERRED;
            pathInfo[0].flags = DCPathInfoFlags.DCPathActive;

            NativeMethods.WinError result = NativeMethods.SetDisplayConfig(1, pathInfo, 0, null, flags);

            if ((uint)result != (uint)NativeMethods.WinError.Success)
            {
                // TopologySupplied is removed before UseSuppliedDisplayConfig is added; the two
                // are not combined in one call here.
                flags &= ~SdcFlags.TopologySupplied;
                flags |= SdcFlags.UseSuppliedDisplayConfig;
                flags |= SdcFlags.SaveToDatabase;

                result = NativeMethods.SetDisplayConfig(1, pathInfo, 0, null, flags);
            }
            return;
        }

        /// <summary>
        /// Gets the driver timing data for the specified mode.
        /// </summary>
        /// <param name="displayID"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="refreshRate"></param>
        /// <param name="bInterlaced"></param>
        /// <returns></returns>
        private static DCVideoSignalInfo? GetTimingData(int displayID, int width, int height, int refreshRate, bool bInterlaced)
        {
            // Looks up driver timing for an exact mode. Only adapters flagged intelAdapter with a
            // valid driver table are searched. The first entry matching width, height, refresh
            // rate and interlace ends the search: its timing is returned when bHasTimingInfo is
            // set, else null. For example 1920, 1080, 60, false returns that first entry's timing
            // or nothing. An unknown display ID yields a freshly constructed adapter from
            // GetDisplayAdapter.
            DisplayAdapter adapter = GetDisplayAdapter(displayID);

            if (adapter.driverModes.validModes == true && adapter.intelAdapter == true)
            {
                foreach (DriverModeInfo driverMode in adapter.driverModes.ModeTable)
                {
                    if (driverMode.usSourceX == width && driverMode.usSourceY == height && driverMode.usRefreshRate == refreshRate && driverMode.bInterlaced == bInterlaced)
                    {
                        if (driverMode.bHasTimingInfo == true)
                        {
                            return driverMode.timingInfo;
                        }

                        break;
                    }

                }
            }

            return null;
        }

        /// <summary>
        /// Rounds pixel clock divided by total pixels per frame to the nearest whole Hz. With a
        /// 148,500,000 Hz clock and a 2200x1125 total of 2,475,000, (148,500,000 + 1,237,500) /
        /// 2,475,000 gives 60; a 59.94 Hz timing also rounds to 60. A zero total falls back to 60.
        /// Interlaced timing doubles the result, including the fallback, giving 120.
        /// </summary>
        private static uint CalculateRefreshRate(DCVideoSignalInfo videoSignalInfo)
        {
            ulong pixelRate = (ulong)videoSignalInfo.pixelRate;
            ulong horTotal = videoSignalInfo.totalSize.cx;
            ulong verTotal = videoSignalInfo.totalSize.cy;
            ulong area = (horTotal * verTotal);
            ulong refreshRate = 60;

            if (area != 0)
            {
                refreshRate = (pixelRate + (area / 2)) / area;
            }

            if (videoSignalInfo.ScanLineOrdering == DCScanLineOrdering.Interlaced)
            {
                refreshRate *= 2;
            }
            return (uint)refreshRate;
        }

        /// <summary>
        /// Calculates the refresh rate.
        /// </summary>
        /// <param name="videoSignalInfo">The video signal information.</param>
        /// <param name="displayType">Type of the display.</param>
        /// <returns>Calculated Refresh Rate</returns>
        /// The function will recalculated if the video info matches the criterion and zone of error 
        /// to discard 59.94 as 60 HZ
        private static int CalculateRefreshRate(DCVideoSignalInfo videoSignalInfo, DCVideoOutputTechnology displayType)
        {
            // Refines the rounded rate for the nominal rates 24, 30, 60 and 100. If the exact rate
            // lies within plus or minus 0.05 percent of the nominal, the nominal is kept.
            // Otherwise, if raising the pixel total by 1.001 lands it in that window, one less is
            // returned. Other rates are returned as rounded. With clock 148,351,648 and total
            // 2,475,000: rounded 60, window 1,484,257,500,000 to 1,485,742,500,000, scaled total
            // 1,483,516,480,000 falls short, times 1.001 gives 1,484,999,996,480, result 59.
            uint refreshRate = CalculateRefreshRate(videoSignalInfo);

            ulong pixelRate = (ulong)videoSignalInfo.pixelRate;
            uint horTotal = videoSignalInfo.totalSize.cx;
            uint verTotal = videoSignalInfo.totalSize.cy;
            bool interlaced = videoSignalInfo.ScanLineOrdering == DCScanLineOrdering.Interlaced;

            // RR's mapping.
            byte[] arrRR = { MIN_RR, 30, 60, 100 };

            ulong totalPixel = pixelRate;

            // The rounded rate was already doubled for interlaced timing, so the pixel total is
            // doubled as well to compare like with like.
            if (interlaced == true)
            {
                totalPixel *= 2;
            }

            bool bDiscard = false;
            uint index = 0;

            for (index = 0; index < arrRR.Count(); index++)
            {
                if (arrRR[index] == refreshRate)
                {
                    bDiscard = true;
                    break;
                }
            }

            if (bDiscard == false)
            {
                return (int)refreshRate;
            }

            // Window bounds are the nominal rate times 9995 and 10005, a tolerance of 0.05 percent
            // on either side, in units matching the pixel total multiplied by 10000.
            uint minRR = (uint)arrRR[(int)index] * 9995;
            uint maxRR = (uint)arrRR[(int)index] * 10005;

            totalPixel *= 10000;

            ulong minPixelArea = (ulong)horTotal * verTotal * minRR;
            ulong maxPixelArea = (ulong)horTotal * verTotal * maxRR;

            if (totalPixel >= minPixelArea && totalPixel <= maxPixelArea)
            {
                return (int)refreshRate;
            }
            else
            {
                ulong calRR = (totalPixel * 1001) / 1000;

                if (calRR >= minPixelArea && calRR <= maxPixelArea)
                {
                    return (int)(refreshRate - 1);
                }
            }
            return (int)refreshRate;
        }
        #endregion Intermediate Functions

        #region DisplayManager Calls
        /// <summary>
        /// Provide the list of displays present in the system
        /// </summary>
        public static List<DisplayAdapter> DisplayAdaptersList
        {
            // Returns the cached list object itself. EnumDisplayDevicesAsync clears that object
            // and later assigns a new list to the field, so a reference held across an enumeration
            // ends up empty and is not refilled.
            get
            {
                return _displayAdapters;
            }
        }

        /// <summary>
        /// Activates each cached display with the given topology, one SetDisplayConfig round per
        /// display, continuing after failures. Returns Unsuccessful if any activation failed,
        /// Success otherwise, including for an empty list.
        /// </summary>
        public static NativeMethods.NTStatus EnableAllDevices(DCTopologyId topologyType = DCTopologyId.None)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.Success;

            foreach (DisplayAdapter displayAdapter in _displayAdapters)
            {
                DisplayAdapter displayAdapterFirst = displayAdapter;
                DispModeError retstatus = ActivateDisplay(displayAdapter.displayUID, topologyType);

                if (retstatus != DispModeError.SUCCESS)
                {
                    status = NativeMethods.NTStatus.Unsuccessful;
                }
            }
            return status;
        }

        /// <summary>
        /// Runs the synchronous enumeration on a thread-pool thread; the returned task completes
        /// when it finishes. Exceptions are already caught inside EnumDisplayDevicesAsync.
        /// </summary>
        public static async Task EnumAllDisplayDevices(bool overwrite)
        {
            await Task.Run(() =>
            {
                EnumDisplayDevicesAsync(overwrite);
            });
        }

        /// <summary>
        /// Rebuilds the adapter cache synchronously. It clears the list, refreshes _availablePaths,
        /// and turns each path on a supported adapter into a DisplayAdapter with identity,
        /// preferred mode and priority; active ones also get current mode, driver data and mode
        /// table. Operation mode and placeholder coordinates for inactive displays follow. Custom
        /// scaling state is then reconciled, and the list is replaced and sorted by priority then
        /// UID. overwrite is passed on to DisplayColor.
        /// </summary>
        public static void EnumDisplayDevicesAsync(bool overwrite)
        {
            try
            {
                DisplayAdapter displayAdapter;
                bool _bDummyExist = false;
                ModeValidationType mode_Validation = ModeValidationType.CheckMinMaxSize;
                bool intelAdapter = false;
                // Counter for the placeholder names given to inactive displays, \\.\DISABLED1,
                // \\.\DISABLED2 and so on.
                int renameDisplay = 1;

                _displayAdapters.Clear();

                DCQueryAvailableTargets();

                foreach (DCPathInfo pathInfo in _availablePaths)
                {
                    displayAdapter = new DisplayAdapter();
                    DCAdapterName adapterName = DCGetAdapterName(pathInfo.targetInfo);

                    // IsDisplaySupported resets intelAdapter through the ref argument on each
                    // call, so the flag never carries over from the previous path.
                    if (IsDisplaySupported(adapterName.AdapterDevicePath, ref intelAdapter) == true)
                    {
                        displayAdapter.intelAdapter = intelAdapter;

                        if (displayAdapter.intelAdapter)
                        {
                            displayAdapter.GenCore = PlatformCapability.GetCoreFamily();
                        }

                        // connectorInstance becomes deviceIndex and monitorDevicePath supplies the
                        // UID below.
                        DCTargetDeviceName devInfo = DCGetTargetDeviceInfo(pathInfo.targetInfo);

                        displayAdapter.deviceIndex = devInfo.connectorInstance;
                        displayAdapter.pathInfo = pathInfo;
                        displayAdapter.targetID = (int)pathInfo.targetInfo.id;

                        displayAdapter.monitorType = pathInfo.targetInfo.outputTechnology;

                        // Internal and embedded connections are reported as INTERNAL, which later
                        // drives priority, collage availability and the UISCALE removal.
                        if (pathInfo.targetInfo.outputTechnology == DCVideoOutputTechnology.INTERNAL ||
                            pathInfo.targetInfo.outputTechnology == DCVideoOutputTechnology.DISPLAYPORT_EMBEDDED ||
                            pathInfo.targetInfo.outputTechnology == DCVideoOutputTechnology.UDI_EMBEDDED)
                        {
                            displayAdapter.monitorType = DCVideoOutputTechnology.INTERNAL;
                        }

                        displayAdapter.moitorName = GetMonitorName(displayAdapter.pathInfo.targetInfo);
                        mode_Validation = ModeValidationType.CheckMinMaxSize;

                        // Wireless adapters skip hardware ID parsing and the extended validation
                        // flags.
                        displayAdapter.Miracast = IsWirelessDisplay(adapterName.AdapterDevicePath);

                        if (displayAdapter.Miracast == false)
                        {
                            displayAdapter.HWVendorID = GetVendorID(adapterName.AdapterDevicePath);
                            displayAdapter.HWDeviceID = GetDeviceID(adapterName.AdapterDevicePath);
                            displayAdapter.HWRevisionID = GetRevisionID(adapterName.AdapterDevicePath);

                            if (displayAdapter.intelAdapter == true)
                            {
                                mode_Validation = ModeValidationType.CheckMinMaxSize | ModeValidationType.CheckCustomMode | ModeValidationType.CheckRefreshRateSupport;
                            }
                        }

                        // The UID parsed from the monitor device path is preferred; without one
                        // the target id stands in, so displayUID and targetID can differ.
                        displayAdapter.displayUID = GetDisplayUID(devInfo.monitorDevicePath);

                        if (displayAdapter.displayUID == InvalidDisplayID)
                        {
                            displayAdapter.displayUID = (int)pathInfo.targetInfo.id;
                        }

                        // Filled for inactive displays too; CreateMasterModeList and
                        // CalcluateDisplayCordinates read it.
                        displayAdapter.OptimalMode = GetTargetPreferredMode(displayAdapter.pathInfo.targetInfo);
                        displayAdapter.OSDeviceName = GetSourceName(pathInfo.sourceInfo);
                        // Sort key used at the end: lower values come first in the adapter list.
                        displayAdapter.priorityOrder = GetPriorityOrder(displayAdapter.monitorType, displayAdapter.intelAdapter, displayAdapter.Miracast);
                        displayAdapter.Removable = false;

                        if (pathInfo.flags.HasFlag(DCPathInfoFlags.DCPathActive))
                        {
                            // GetTargetCurrentMode sets Scaling from the database; the support
                            // check below may replace it.
                            displayAdapter.CurrentMode = GetTargetCurrentMode(displayAdapter.targetID);
                            // Default supported scalings for the current mode, replaced below when
                            // the mode table has a matching entry.
                            displayAdapter.CurrentMode.SupportedScaling = ScalingType.ADJSCALE | ScalingType.NOSCALE | ScalingType.TDSCALE;

                            displayAdapter.driverModes = new DriverModeTable();

                            // Driver table, color, connector and collage data come only from the
                            // driver escape interface, so they are queried for flagged adapters
                            // alone; others get collage turned off.
                            if (displayAdapter.intelAdapter == true)
                            {
                                // Fills driverModes, which GetTimingData, CreateModeTable and the
                                // custom-mode checks read later.
                                QueryDriverModeTable(displayAdapter.displayUID, ref displayAdapter.driverModes);
                                displayAdapter.displayColor = DisplayColor.InitDisplayColorFeatures(displayAdapter.displayUID, displayAdapter.monitorType, overwrite);
                                displayAdapter.monitorFeatures = DisplayConnector.InitConnectorFeatures(displayAdapter.displayUID, displayAdapter.monitorType);

                                displayAdapter.collageMode = DisplayCollageMode.GetCollagePayload();
                                if (displayAdapter.monitorType == DCVideoOutputTechnology.INTERNAL)
                                {
                                    displayAdapter.collageMode.Available = false;
                                }
                            }
                            else
                            {
                                // Default Init Values for NVidia/ AMD
                                displayAdapter.collageMode = new CollageModePayload(false);
                                displayAdapter.collageMode.Available = false;
                            }

                            // CreateModeTable reads CurrentMode.PortraitMode, driverModes and
                            // collageMode, so it has to run after they are set above.
                            displayAdapter.ModeTable = CreateModeTable(displayAdapter);

                            // The current mode is matched on width, height and refresh rate only;
                            // interlace is ignored, and the first match supplies the supported
                            // scalings.
                            DisplayMode[] currentModeArray = displayAdapter.ModeTable.Where(x => x.Width == displayAdapter.CurrentMode.Width &&
                                                                                                x.Height == displayAdapter.CurrentMode.Height &&
                                                                                            x.RefreshRate == displayAdapter.CurrentMode.RefreshRate).ToArray();

                            if (currentModeArray.Length > 0)
                            {
                                displayAdapter.CurrentMode.SupportedScaling = currentModeArray[0].SupportedScaling;

                                if (displayAdapter.monitorType == DCVideoOutputTechnology.INTERNAL)
                                {
                                    // Internal panels never offer UISCALE on the current mode.
                                    displayAdapter.CurrentMode.SupportedScaling &= ~ScalingType.UISCALE;
                                }
                            }

                            // A stored scaling the current mode does not support is shown as
                            // ASPECTSCALE instead; the mapping lives in IsScalingSupported, where
                            // NATIVE requires OVRCLK.
                            if (IsScalingSupported(displayAdapter.CurrentMode.SupportedScaling, displayAdapter.CurrentMode.Scaling) == false)
                            {
                                displayAdapter.CurrentMode.Scaling = DCScaling.ASPECTSCALE;
                            }

                            displayAdapter.xPos = displayAdapter.CurrentMode.xPosition;
                            displayAdapter.yPos = displayAdapter.CurrentMode.yPosition;

                            // A display at the desktop origin is marked primary; several at 0,0,
                            // as in clone, are all marked.
                            if (displayAdapter.xPos == 0 && displayAdapter.yPos == 0)
                            {
                                displayAdapter.Primary = true;
                            }

                            // Read per adapter, so the rotation setting reflects customization at
                            // enumeration time.
                            displayAdapter.disableRotation = DisplayCustomization.DisableRotation();
                            displayAdapter.Active = true;
                        }
                        else
                        {
                            // Inactive displays have no GDI source, so they get a unique
                            // placeholder name and trigger coordinate assignment after the loop.
                            displayAdapter.OSDeviceName = "\\\\.\\DISABLED" + renameDisplay.ToString(CultureInfo.InvariantCulture);
                            renameDisplay++;
                            displayAdapter.Active = false;
                            _bDummyExist = true;
                        }

                        // Set from the target id when no UID was parsed, so an adapter is dropped
                        // only when that id also reads as -1 after the cast.
                        if (displayAdapter.displayUID != InvalidDisplayID)
                        {
                            _displayAdapters.Add(displayAdapter);
                        }
                    }
                    else
                    {
                        // Unsupported adapters are logged with the preferred size, monitor name
                        // and adapter path and left out of the cache.
                        DisplayMode mode = GetTargetPreferredMode(pathInfo.targetInfo);

                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display Device not supported:  Width: " + mode.Width.ToString() +
                                                                                                            " Height: " + mode.Height.ToString() +
                                                                                                            " Name: " + GetMonitorName(pathInfo.targetInfo) +
                                                                                                            " Device: " + adapterName.AdapterDevicePath, LogLevel.INFO);
                    }
                }

                // Operation Mode and cordinates evaluation
                SetDisplayOperationMode();

                // Only needed when an inactive display was added, since those need placeholder
                // positions and modes.
                if (_bDummyExist == true)
                {
                    CalcluateDisplayCordinates();
                }

                // Post evaluation checks.
                DisplayAdapter[] displayAdapters = _displayAdapters.ToArray();

                // Reconciles driver custom scaling per flagged adapter. When the driver reports it
                // enabled, the current mode shows CUSTOM if UISCALE is supported there; otherwise
                // custom scaling is disabled in the driver and the mode shows ASPECTSCALE. The
                // array is then turned back into the list and sorted by priority and UID.
                for (int index = 0; index < displayAdapters.Count(); index++)
                {
                    if (displayAdapters[index].intelAdapter == true)
                    {
                        CustomScaling customInfo = GetCustomScaling(displayAdapters[index].displayUID.ToString(CultureInfo.InvariantCulture));

                        if (customInfo.bEnabled == true)
                        {
                            if (displayAdapters[index].CurrentMode.SupportedScaling.HasFlag(ScalingType.UISCALE) == true)
                            {
                                displayAdapters[index].CurrentMode.Scaling = DCScaling.CUSTOM;
                            }
                            else
                            {
                                // Looks like the State is abnormal so Disable custom scaling and revert to FactoryDefaults.
                                DCDisableCustomScaling(displayAdapters[index].displayUID);
                                displayAdapters[index].CurrentMode.Scaling = DCScaling.ASPECTSCALE;
                            }
                        }                        
                    }
                }

                // Update the local repository.
                _displayAdapters = displayAdapters.ToList();

                // Sort the display order.
                _displayAdapters = _displayAdapters.OrderBy(o => o.priorityOrder).ThenBy(o => o.displayUID).ToList();
                DumpDisplayInfomation();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("EnumDisplayDevicesAsync:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Merges OS, driver and EDID mode lists into one table without duplicates. OS modes
        /// outside the size limits are dropped. Those with a driver mode at the same size
        /// contribute the driver's refresh and interlace variants, marked UISCALE and OVRCLK when
        /// the EDID lists the same mode. Those without one may take the refresh variants of modes
        /// at the preferred size. When any list is null the OS modes are used as they are.
        /// Custom-mode marks are set last for flagged adapters.
        /// </summary>
        public static List<DisplayMode> CreateMasterModeList(DisplayAdapter displayAdapter, List<DisplayMode> osModes, List<DisplayMode> driverModes, List<DisplayMode> edidModes)
        {
            List<DisplayMode> masterModes = new List<DisplayMode>();

            try
            {
                List<DisplayMode> filteredDriverModes = new List<DisplayMode>();
                int maxWidth = displayAdapter.OptimalMode.Width;
                int maxHeight = displayAdapter.OptimalMode.Height;

                // An empty or null driver list keeps the preferred size as the limit.
                if (driverModes != null && driverModes.Count > 0)
                {
                    // The largest driver-reported size becomes the limit for OS modes. An empty
                    // list keeps the preferred size as the limit.
                    maxWidth = driverModes.Max(t => t.Width);
                    maxHeight = driverModes.Max(t => t.Height);
                }

                // Step 1: Add Valid Driver Modes to the Mode List
                if (edidModes != null && osModes != null && driverModes != null)
                {
                    // Candidates at exactly the preferred size, from both EDID and driver lists,
                    // lend their refresh rates to OS resolutions the driver does not list.
                    IEnumerable<DisplayMode> overclockModes = edidModes.Where(x =>
                                                                                            x.Width == displayAdapter.OptimalMode.Width &&
                                                                                            x.Height == displayAdapter.OptimalMode.Height);

                    List<DisplayMode> overClockModeList = overclockModes.ToList();

                    overClockModeList.AddRange(driverModes.Where(x => x.Width == displayAdapter.OptimalMode.Width && x.Height == displayAdapter.OptimalMode.Height));

                    foreach (DisplayMode mode in osModes)
                    {
                        // ValidateMinMax swaps the mode and the limits back for portrait, so
                        // portrait lists compare like landscape ones.
                        bool bValidOSMode = ValidateMinMax(mode.Width, mode.Height, maxWidth, maxHeight, displayAdapter.CurrentMode.PortraitMode);

                        if (bValidOSMode == true)
                        {
                            // Find the mode in driver mode list
                            IEnumerable<DisplayMode> resolutionMatched = driverModes.Where(x => x.Width == mode.Width && x.Height == mode.Height);

                            if (resolutionMatched.Any())
                            {
                                foreach (DisplayMode xyMode in resolutionMatched)
                                {
                                    // A driver variant is added only once per size, refresh rate
                                    // and interlace, even if several OS modes share that size.
                                    IEnumerable<DisplayMode> modesMatched = filteredDriverModes.Where(x => x.Width == xyMode.Width && x.Height == xyMode.Height && x.RefreshRate == xyMode.RefreshRate && x.Interlaced == xyMode.Interlaced);
                                    if (modesMatched.Any() == false)
                                    {
                                        DisplayMode newMode = xyMode;
                                        newMode.RefreshRate = xyMode.RefreshRate;
                                        newMode.Interlaced = xyMode.Interlaced;
                                        IEnumerable<DisplayMode> customModesMatched = edidModes.Where(x => x.Width == xyMode.Width && x.Height == xyMode.Height && x.RefreshRate == xyMode.RefreshRate && x.Interlaced == xyMode.Interlaced);
                                        if (customModesMatched.Any())
                                        {
                                            // The driver variant is marked overclockable and
                                            // UI-scalable when the EDID lists the same size, rate
                                            // and interlace.
                                            newMode.SupportedScaling |= ScalingType.UISCALE | ScalingType.OVRCLK;
                                        }
                                        filteredDriverModes.Add(newMode);
                                    }
                                }
                            }
                            else if (overClockModeList.Any() == true)
                            {
                                // Maybe OS supports it and driver doesn't validate, better to add as an experimental new mode with 60HZ and no optimization
                                foreach (DisplayMode optimalMode in overClockModeList)
                                {
                                    // Skips a candidate when an entry at the candidate's own size,
                                    // rate and interlace is already present; otherwise the OS
                                    // resolution is added with that candidate's rate and
                                    // interlace.
                                    IEnumerable<DisplayMode> modesMatched = filteredDriverModes.Where(x => x.Width == optimalMode.Width && x.Height == optimalMode.Height && x.RefreshRate == optimalMode.RefreshRate && x.Interlaced == optimalMode.Interlaced);

                                    if (modesMatched.Any() == false)
                                    {
                                        // Starts from the OS mode so the size, device name and OS
                                        // flags carry over, with only the rate and interlace taken
                                        // from the candidate.
                                        DisplayMode newMode = mode;
                                        newMode.RefreshRate = optimalMode.RefreshRate;
                                        newMode.Interlaced = optimalMode.Interlaced;
                                        IEnumerable<DisplayMode> customModesMatched = edidModes.Where(x => x.Width == mode.Width && x.Height == mode.Height && x.RefreshRate == mode.RefreshRate && x.Interlaced == mode.Interlaced);
                                        if (customModesMatched.Any())
                                        {
                                            newMode.SupportedScaling |= ScalingType.UISCALE | ScalingType.OVRCLK;
                                        }

                                        filteredDriverModes.Add(newMode);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Used when the display is not flagged intelAdapter, since its driver and EDID
                    // lists stay null.
                    filteredDriverModes = new List<DisplayMode>(osModes);
                }

                // Step 2: Add Remaining Modes from OS Enumeration
                if (filteredDriverModes != null)
                {
                    bool bIsCustomMode = false;
                    foreach (DisplayMode mode in filteredDriverModes)
                    {
                        // Final deduplication on size, refresh and interlace; the first occurrence
                        // wins.
                        IEnumerable<DisplayMode> modesMatched = masterModes.Where(x => x.Width == mode.Width && x.Height == mode.Height && x.RefreshRate == mode.RefreshRate && x.Interlaced == mode.Interlaced);
                        if (modesMatched.Any() == false)
                        {
                            if (displayAdapter.intelAdapter == true)
                            {
                                // Asked only for flagged adapters; for others bIsCustomMode stays
                                // false.
                                bIsCustomMode = DisplayCustomMode.IsCustomMode(displayAdapter.driverModes, mode.Width, mode.Height, mode.RefreshRate);
                            }
                            DisplayMode newMode = mode;
                            newMode.IsCustom = bIsCustomMode;
                            masterModes.Add(newMode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CreateMasterModeList:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return masterModes;
        }

        /// <summary>
        /// Builds a display's mode table. Flagged adapters first get their driver and EDID lists.
        /// With collage enabled, the driver list alone is used. Otherwise the OS list is merged
        /// with them through CreateMasterModeList, and the driver's custom modes are appended. An
        /// exception returns whatever table was built so far, possibly empty.
        /// </summary>
        public static List<DisplayMode> CreateModeTable(DisplayAdapter displayAdapter)
        {
            List<DisplayMode> modeTable = new List<DisplayMode>();

            try
            {
                bool bIsCTEnabled = displayAdapter.collageMode.Enabled;
                List<DisplayMode> driverModeArray = null;
                List<DisplayMode> filteredEDIDModes = null;

                // Get Driver Modes.. Used to set new modes on the fly..
                if (displayAdapter.intelAdapter)
                {
                    driverModeArray = GetDriverModeList(displayAdapter.OSDeviceName, displayAdapter.displayUID, displayAdapter.driverModes, displayAdapter.CurrentMode.PortraitMode);
                    filteredEDIDModes = GetEDIDModeList(displayAdapter.OSDeviceName, displayAdapter.displayUID, displayAdapter.CurrentMode.PortraitMode);
                }

                // Get Collage Mode..
                if (bIsCTEnabled)
                {
                    // Collage uses only driver modes; for an adapter not flagged intelAdapter that
                    // list is null, the constructor throws, and the catch returns an empty table.
                    modeTable = new List<DisplayMode>(driverModeArray);
                }
                else
                {
                    List<DisplayMode> osModes = GetOSModeList(displayAdapter.OSDeviceName, displayAdapter.displayUID, displayAdapter.CurrentMode.PortraitMode);
                    modeTable = CreateMasterModeList(displayAdapter, osModes, driverModeArray, filteredEDIDModes);

                    // Add CVT custom modes to the master table:
                    DisplayCustomMode.AddCustomModeToModeTable(displayAdapter.OSDeviceName, displayAdapter.displayUID, displayAdapter.driverModes, ref modeTable);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CreateModeTable:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return modeTable;
        }

        /// <summary>
        /// Converts an interlaced field rate into the frame-pair rate shown to the user by doubling
        /// it: 30 becomes 60. A doubled value of 58 is reported as 59, so a 29 Hz field rate
        /// appears as 59.
        /// </summary>
        public static int CalculateInterlacedRR(int refreshRate)
        {
            int newrefreshRate = refreshRate * 2;
            if (newrefreshRate == 58)
            {
                //360400  - interlace mode 29.94
                newrefreshRate = 59;
            }

            return newrefreshRate;
        }

        /// <summary>
        /// Builds a numbered, line-per-display list of monitor names in priority order, such as "1:
        /// Built-In Display" with that literal replaced by localizedBuiltInName. An empty cache
        /// triggers a synchronous enumeration first. The cache is re-sorted by priority alone; the
        /// stable sort keeps the earlier UID order among equal priorities.
        /// </summary>
        public static string GetMonitorNameString(string localizedBuiltInName)
        {
            StringBuilder builder = new StringBuilder();
            string monitorName = string.Empty;
            int index = 0;

            try
            {
                if (_displayAdapters.Count == 0)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetMonitorNameString: Adapter Enumeration needed first.", LogLevel.INFO);
                    EnumDisplayDevicesAsync(true);
                }

                _displayAdapters = _displayAdapters.OrderBy(o => o.priorityOrder).ToList();

                foreach (DisplayAdapter displayAdapter in _displayAdapters)
                {
                    monitorName = displayAdapter.moitorName.Equals("Built-In Display", StringComparison.Ordinal) ? localizedBuiltInName : displayAdapter.moitorName;
                    index += 1;
                    builder.AppendLine(string.Format("{0}: {1}", index, monitorName));
                    monitorName = string.Empty;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetMonitorNameString:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns the text form of the first primary display's current mode, or an empty string
        /// when no cached display is primary.
        /// </summary>
        public static string GetCurrentMode()
        {
            string currentMode = string.Empty;

            try
            {
                foreach (DisplayAdapter displayAdapter in _displayAdapters)
                {
                    if (displayAdapter.Primary == true)
                    {
                        DisplayMode mode = displayAdapter.CurrentMode;
                        currentMode = mode.ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetCurrentMode:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return currentMode;
        }

        /// <summary>
        /// Returns the cached current mode of the adapter whose targetID field matches, which may
        /// differ from its displayUID; a default mode when none matches.
        /// </summary>
        public static DisplayMode GetCurrentMode(int targetID)
        {
            DisplayMode currentMode = new DisplayMode();

            try
            {
                foreach (DisplayAdapter displayAdapter in _displayAdapters)
                {
                    if (displayAdapter.targetID == targetID)
                    {
                        currentMode = displayAdapter.CurrentMode;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetCurrentMode (targetID):" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }
            return currentMode;
        }

        /// <summary>
        /// Finds a cached adapter by displayUID even though the parameter is named targetID. A
        /// freshly constructed adapter is returned when nothing matches, so callers get defaults
        /// instead of null.
        /// </summary>
        public static DisplayAdapter GetDisplayAdapter(int targetID)
        {
            DisplayAdapter displayAdapterFirst = new DisplayAdapter();
            try
            {
                foreach (DisplayAdapter displayAdapter in _displayAdapters)
                {
                    if (targetID == displayAdapter.displayUID)
                    {
                        displayAdapterFirst = displayAdapter;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDisplayAdapter:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }
            return displayAdapterFirst;
        }

        /// <summary>
        /// Parses a display UID from text with invariant culture and returns it if a cached adapter
        /// has that UID. "3" returns 3 when display 3 was enumerated. Unknown IDs return
        /// InvalidDisplayID, and so do null, non-numeric or overflowing text, after the parse
        /// exception is logged.
        /// </summary>
        public static int IsDisplayIDValid(string displayUID)
        {
            try
            {
                int displayID = int.Parse(displayUID, CultureInfo.InvariantCulture);

                foreach (DisplayAdapter displayAdapter in _displayAdapters)
                {
                    if (displayID == displayAdapter.displayUID)
                    {
                        return displayID;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("IsDisplayIDValid. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return InvalidDisplayID;
        }

        /// <summary>
        /// Get the OSDevice Name
        /// </summary>
        /// <param name="displayUID"></param>
        /// <returns></returns>
        public static string GetOSDeviceName(string displayUID)
        {
            // Returns the GDI device name or placeholder name of the cached display, or an empty
            // string for unknown or unparsable IDs.
            try
            {
                int displayID = int.Parse(displayUID, CultureInfo.InvariantCulture);

                foreach (DisplayAdapter displayAdapter in _displayAdapters)
                {
                    if (displayID == displayAdapter.displayUID)
                    {
                        return displayAdapter.OSDeviceName;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetOSDeviceName. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets a display's desktop resolution. A known display is first tried through DCSetMode,
        /// with width and height swapped for a rotated clone. If that fails, or the ID is unknown,
        /// the current GDI settings are read and rewritten with the new size through SetDisplayMode
        /// with CDS_UPDATEREGISTRY. The fallback uses width and height as given, so a 1920x1080
        /// request on a rotated clone becomes 1080x1920 in the CCD path but stays 1920x1080 in the
        /// fallback.
        /// </summary>
        public static DispModeError SetMode(string displayUID, int width, int height)
        {
            DispModeError retStatus = DispModeError.FAILURE;
            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);
                if (displayID != InvalidDisplayID)
                {
                    if (IsRotatedClone(displayID) == true)
                    {
                        retStatus = DCSetMode(displayID, height, width);
                    }
                    else
                    {
                        retStatus = DCSetMode(displayID, width, height);
                    }
                }

                if (retStatus != DispModeError.SUCCESS)
                {
                    string displayName = GetOSDeviceName(displayUID);

                    DEVMODE dMode = new DEVMODE();

                    if (NativeMethods.EnumDisplaySettings(displayName, (int)NativeMethods.DISPLAY_ENUMERATE_DEVICES.ENUM_CURRENT_SETTINGS, ref dMode) != 0)
                    {
                        dMode.dmPelsWidth = width;
                        dMode.dmPelsHeight = height;
                        // Only the width and height fields are flagged, so the OS keeps the other
                        // settings read from ENUM_CURRENT_SETTINGS.
                        dMode.dmFields = DMFields.DM_PELSWIDTH | DMFields.DM_PELSHEIGHT;

                        retStatus = SetDisplayMode(displayName, dMode, CDSFlags.CDS_UPDATEREGISTRY);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetMode. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        /// <summary>
        /// Sets the display orientation.
        /// </summary>
        /// <param name="displayUID">The display unique identifier.</param>
        /// <param name="dcOrientation">The orientation.</param>
        /// <returns>Result of the operation.</returns>
        public static DispModeError SetDisplayOrientation(string displayUID, DCRotation dcOrientation)
        {
            // Validates the ID against the cache, then rotates through DCSetOrientation; unknown
            // IDs return FAILURE.
            DispModeError status = DispModeError.FAILURE;

            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);

                if (displayID != InvalidDisplayID)
                {
                    status = DCSetOrientation(displayID, dcOrientation);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDisplayOrientation. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return status;
        }

        /// <summary>
        /// Sets the scaling.
        /// </summary>
        /// <param name="displayUID">The display unique identifier.</param>
        /// <param name="scaling">The scaling.</param>
        /// <returns></returns>
        public static DispModeError SetScaling(string displayUID, DCScaling scaling)
        {
            // Validates the ID against the cache, then routes to DCSetScaling with optimization
            // left on; unknown IDs return FAILURE.
            DispModeError status = DispModeError.FAILURE;

            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);

                if (displayID != InvalidDisplayID)
                {
                    status = DCSetScaling(displayID, scaling);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetScaling. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return status;
        }

        /// <summary>
        /// Sets the refresh rate.
        /// </summary>
        /// <param name="displayUID">The display unique identifier.</param>
        /// <param name="refreshRate">The refresh rate.</param>
        public static DispModeError SetRefreshRate(string displayUID, int refreshRate, bool bInterlaced)
        {
            // Validates the ID and applies the rate through DCSetRefreshRate. The device name
            // check that follows only logs; the status returned is DCSetRefreshRate's either way.
            DispModeError status = DispModeError.FAILURE;

            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);

                if (displayID != InvalidDisplayID)
                {
                    status = DCSetRefreshRate(displayID, refreshRate, bInterlaced);

                    string displayName = GetOSDeviceName(displayUID);
                    if (string.IsNullOrEmpty(displayName))
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("SetRefreshRate. Invalid Display Device.", LogLevel.ERROR);
                        return status;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetRefreshRate. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return status;
        }

        /// <summary>
        /// Gets the primary display identifier.
        /// NOTE - Key is assigned as displayUID of the display
        /// </summary>
        /// <returns></returns>
        public static int GetPrimaryDisplayID()
        {
            // Returns the UID of the first cached display marked Primary at enumeration, or
            // InvalidDisplayID when none is.
            try
            {
                foreach (DisplayAdapter displayAdapter in _displayAdapters)
                {
                    if (displayAdapter.Primary == true)
                    {
                        return displayAdapter.displayUID;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPrimaryDisplayID. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return InvalidDisplayID;
        }

        /// <summary>
        /// Gets the primary display.
        /// </summary>
        /// <returns>Display name of the primary</returns>
        public static string GetPrimaryDisplay()
        {
            // Returns the GDI device name of the first cached primary display, or an empty string.
            string osDeviceName = string.Empty;
            try
            {
                DisplayAdapter primaryAdapter = new DisplayAdapter();

                if (GetPrimaryAdpater(ref primaryAdapter) == true)
                {
                    return primaryAdapter.OSDeviceName;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPrimaryDisplay. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return osDeviceName;
        }

        /// <summary>
        /// Gets the Intel ID of Device.
        /// </summary>
        /// <returns></returns>
        public static string GetIntelDeviceID()
        {
            // Returns the device ID parsed from the adapter path of the first adapter flagged
            // intelAdapter, else that of the primary display, else empty. Wireless adapters never
            // had hardware IDs parsed, so theirs stay unset.
            try
            {
                DisplayAdapter intelAdapter = new DisplayAdapter();

                if (GetIntelAdpater(ref intelAdapter) == true)
                {
                    return intelAdapter.HWDeviceID;
                }

                DisplayAdapter primaryAdapter = new DisplayAdapter();

                if (GetPrimaryAdpater(ref primaryAdapter) == true)
                {
                    return primaryAdapter.HWDeviceID;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPrimaryDeviceID. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same search as GetIntelDeviceID, returning the vendor ID parsed from the adapter path.
        /// </summary>
        public static string GetIntelVendorID()
        {
            try
            {
                DisplayAdapter intelAdapter = new DisplayAdapter();

                if (GetIntelAdpater(ref intelAdapter) == true)
                {
                    return intelAdapter.HWVendorID;
                }

                DisplayAdapter primaryAdapter = new DisplayAdapter();

                if (GetPrimaryAdpater(ref primaryAdapter) == true)
                {
                    return primaryAdapter.HWVendorID;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPrimaryVendorID. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same search as GetIntelDeviceID, returning the two-character revision ID.
        /// </summary>
        public static string GetIntelRevisionID()
        {
            try
            {
                DisplayAdapter intelAdapter = new DisplayAdapter();

                if (GetIntelAdpater(ref intelAdapter) == true)
                {
                    return intelAdapter.HWRevisionID;
                }

                DisplayAdapter primaryAdapter = new DisplayAdapter();

                if (GetPrimaryAdpater(ref primaryAdapter) == true)
                {
                    return primaryAdapter.HWRevisionID;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPrimaryRevisionID. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the specified display as primary
        /// </summary>
        /// <param name="displayUID">The display unique identifier.</param>
        /// <returns>True on success.</returns>
        public static DisplayResultPayload SetPrimaryDisplay(string displayUID)
        {
            // Wraps DCSetPrimaryDisplay for request handlers, putting the DispModeError value into
            // Result as an int.
            DisplayResultPayload status = new DisplayResultPayload();
            DispModeError retStatus = DispModeError.FAILURE;

            try
            {
                int displayID = IsDisplayIDValid(displayUID);

                if (displayID != InvalidDisplayID)
                {
                    retStatus = DCSetPrimaryDisplay(displayID);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetPrimaryDisplay. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            status.Result = (int)retStatus;
            return status;
        }

        /// <summary>
        /// Clones displayUID from srcDisplayID, or from the primary display when srcDisplayID is
        /// null, and reports the DispModeError as an int. An unknown displayUID returns FAILURE
        /// without touching the configuration.
        /// </summary>
        public static DisplayResultPayload CloneDisplays(string displayUID, string srcDisplayID = null)
        {
            DisplayResultPayload status = new DisplayResultPayload();
            DispModeError retStatus = DispModeError.FAILURE;

            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);
                if (displayID != InvalidDisplayID)
                {
                    int sourceID = InvalidDisplayID;

                    if (srcDisplayID == null)
                    {
                        sourceID = GetPrimaryDisplayID();
                    }
                    else
                    {
                        sourceID = IsDisplayIDValid(srcDisplayID);
                    }

                    retStatus = DCCloneDisplays(displayID, sourceID);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CloneDisplays. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            status.Result = (int)retStatus;
            return status;
        }

        /// <summary>
        /// Extends the validated display through DCExtendDisplay and reports the DispModeError as
        /// an int in Result.
        /// </summary>
        public static DisplayResultPayload ExtendDisplay(string displayUID)
        {
            DisplayResultPayload status = new DisplayResultPayload();
            DispModeError retStatus = DispModeError.FAILURE;

            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);
                if (displayID != InvalidDisplayID)
                {
                    retStatus = DCExtendDisplay(displayID);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("ExtendDisplay. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            status.Result = (int)retStatus;
            return status;
        }

        /// <summary>
        /// Applies the new positions to display area map
        /// </summary>
        /// <param name="newPositions">The new positions.</param>
        public static DisplayResultPayload ApplyNewPositions(List<DisplaySetNewPosition> newPositions)
        {
            // Applies the moves through DCApplyNewPositions and reports the DispModeError as an
            // int in Result.
            DisplayResultPayload status = new DisplayResultPayload();
            DispModeError retStatus = DispModeError.FAILURE;
            try
            {
                retStatus = DCApplyNewPositions(newPositions);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("ApplyNewPositions. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            status.Result = (int)retStatus;
            return status;
        }

        #region Overloads for the request handlers
        // The request handlers pass JSON and plain integers; these forward to the typed calls above.

        public static string GetDisplayAdapterList()
        {
            // Serializes the whole cached adapter list with Newtonsoft.Json, so the output
            // reflects the last enumeration.
            return Newtonsoft.Json.JsonConvert.SerializeObject(new DisplayAdpaterList { DisplayAdapters = _displayAdapters });
        }

        /// <summary>
        /// There is no catch here: malformed JSON makes DeserializeObject throw, and a null payload
        /// fails on NewPositions, both reaching the caller. The result payload is returned as JSON.
        /// </summary>
        public static string ApplyNewPositions(string newPositionsJson)
        {
            var payload = Newtonsoft.Json.JsonConvert.DeserializeObject<DisplaySetNewPositionPayload>(newPositionsJson);
            return Newtonsoft.Json.JsonConvert.SerializeObject(ApplyNewPositions(payload.NewPositions));
        }

        /// <summary>
        /// The integer is cast straight to DCRotation; only SUCCESS maps to true.
        /// </summary>
        public static bool SetDisplayOrientation(string displayUID, int orientation)
        {
            return SetDisplayOrientation(displayUID, (DCRotation)orientation) == DispModeError.SUCCESS;
        }

        /// <summary>
        /// The integer is cast straight to DCScaling and forwarded.
        /// </summary>
        public static DispModeError SetScaling(string displayUID, int scaling)
        {
            return SetScaling(displayUID, (DCScaling)scaling);
        }

        /// <summary>
        /// Forwards only VRREnable from the payload.
        /// </summary>
        public static DispModeError SetAdaptiveSync(string displayUID, global::ML.CommonLibrary.Model.Display.AdaptiveSync values)
        {
            return SetAdaptiveSync(displayUID, values.VRREnable);
        }

        /// <summary>
        /// Forwards only VRREnable from the payload to the high-FPS setting.
        /// </summary>
        public static DispModeError SetAdaptiveSyncHighFPS(string displayUID, global::ML.CommonLibrary.Model.Display.AdaptiveSync values)
        {
            return SetAdaptiveSyncHighFPS(displayUID, values.VRREnable);
        }

        /// <summary>
        /// Forwards only VRREnable from the payload to the low-FPS setting.
        /// </summary>
        public static DispModeError SetAdaptiveSyncLowFPS(string displayUID, global::ML.CommonLibrary.Model.Display.AdaptiveSync values)
        {
            return SetAdaptiveSyncLowFPS(displayUID, values.VRREnable);
        }

        /// <summary>
        /// The integer is cast straight to ITContent and forwarded.
        /// </summary>
        public static NativeMethods.NTStatus SetDisplayProcessing(string displayUID, int itContent)
        {
            return SetDisplayProcessing(displayUID, (ITContent)itContent);
        }

        /// <summary>
        /// The integer is cast straight to QRange and forwarded.
        /// </summary>
        public static NativeMethods.NTStatus SetQuantizationRange(string displayUID, int qRange)
        {
            return SetQuantizationRange(displayUID, (QRange)qRange);
        }

        /// <summary>
        /// The integer is cast straight to AspectRatioFlags and forwarded.
        /// </summary>
        public static NativeMethods.NTStatus SetAspectRatio(string displayUID, int ratio)
        {
            return SetAspectRatio(displayUID, (AspectRatioFlags)ratio);
        }
        #endregion

        /// <summary>
        /// Detects the new displays..
        /// </summary>
        /// <returns>true on success</returns>
        public static DisplayResultPayload DetectDisplays()
        {
            // Asks the driver how many displays it sees and reports Success true when that differs
            // from the number of cached adapters flagged intelAdapter: two cached with three
            // reported means a change. A failed escape call, or an exception such as a missing
            // escape interface, reports false.
            DisplayResultPayload status = new DisplayResultPayload();
            bool bValue = false;
            uint numDisplays = 0;
            try
            {
                EscapeCall escape = EscapeCall.GetEscapeInterface();

                NativeMethods.NTStatus result = escape.DetectDisplays(ref numDisplays);

                if ((uint)result == (uint)NativeMethods.NTStatus.Success)
                {
                    IEnumerable<DisplayAdapter> intelDisplays = _displayAdapters.Where(x => x.intelAdapter == true);

                    if (intelDisplays.Count() != numDisplays)
                    {
                        bValue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DetectDisplays. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            status.Success = bValue;
            return status;
        }

        /// <summary>
        /// Toggles the display power.
        /// </summary>
        /// <param name="displayUID">The display unique identifier.</param>
        /// <returns></returns>
        public static DisplayResultPayload ToggleDisplayPower(string displayUID)
        {
            // Flips a display between on and off based on the cached Active flag from the last
            // enumeration: an active one is deactivated, an inactive one activated in Extend mode.
            // An unknown ID leaves FAILURE, which is logged.
            DisplayResultPayload status = new DisplayResultPayload();
            DispModeError retStatus = DispModeError.FAILURE;
            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);

                if (displayID != InvalidDisplayID)
                {
                    foreach (DisplayAdapter displayAdapter in _displayAdapters)
                    {
                        if (displayAdapter.displayUID == displayID)
                        {
                            if (displayAdapter.Active == true)
                            {
                                retStatus = DeActivateDisplay(displayID);
                            }
                            else
                            {
                                retStatus = ActivateDisplay(displayID, DCTopologyId.Extend);
                            }
                            break;
                        }
                    }
                }

                if (retStatus != DispModeError.SUCCESS)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("ToggleDisplayPower: Display Power on/off failure due to display not found.", LogLevel.ERROR);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("ToggleDisplayPower. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            status.Result = (int)retStatus;
            return status;
        }

        /// <summary>
        /// Sets the Adaptive Sync.
        /// </summary>
        /// <param name="displayUID">The display unique identifier.</param>
        /// <param name="bEnable">true to enable</param>
        /// <returns>Result of the operation</returns>
        public static DispModeError SetAdaptiveSync(string displayUID, bool bEnable)
        {
            // Enables or disables adaptive sync through the driver. INVALID_PARAMETERS covers an
            // unknown ID, a failed driver call and a missing escape interface, whose null
            // reference throws and is caught.
            DispModeError retStatus = DispModeError.INVALID_PARAMETERS;
            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);

                if (displayID != InvalidDisplayID)
                {
                    EscapeCall escape = EscapeCall.GetEscapeInterface();

                    NativeMethods.NTStatus result = escape.SetAdaptiveSync(displayID, bEnable);
                    if ((uint)result == (uint)NativeMethods.NTStatus.Success)
                    {
                        return DispModeError.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetAdaptiveSync. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        public static DispModeError SetAdaptiveSyncLowFPS(string displayUID, bool bEnable)
        {
            // Same flow as SetAdaptiveSync for the low-FPS setting; INVALID_PARAMETERS unless the
            // driver reports success.
            DispModeError retStatus = DispModeError.INVALID_PARAMETERS;
            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);
                if (displayID != InvalidDisplayID)
                {
                    EscapeCall escape = EscapeCall.GetEscapeInterface();

                    NativeMethods.NTStatus result = escape.SetAdaptiveSyncLowFPS(displayID, bEnable);
                    if ((uint)result == (uint)NativeMethods.NTStatus.Success)
                    {
                        return DispModeError.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetAdaptiveSyncLowFPS. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        public static DispModeError SetAdaptiveSyncHighFPS(string displayUID, bool bEnable)
        {
            // Same flow as SetAdaptiveSync for the high-FPS setting; INVALID_PARAMETERS unless the
            // driver reports success.
            DispModeError retStatus = DispModeError.INVALID_PARAMETERS;
            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);
                if (displayID != InvalidDisplayID)
                {
                    EscapeCall escape = EscapeCall.GetEscapeInterface();

                    NativeMethods.NTStatus result = escape.SetAdaptiveSyncHighFPS(displayID, bEnable);
                    if ((uint)result == (uint)NativeMethods.NTStatus.Success)
                    {
                        return DispModeError.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetAdaptiveSyncHighFPS. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        /// <summary>
        /// Sets the Display Processing - ProcAmp Control. 
        /// ProcAmp controls the picture quality options of content type. 
        /// Only applicable for no scaling and/or MDS scaling
        /// </summary>
        /// <param name="displayUID">The display unique identifier.</param>
        /// <param name="itContent">Content type</param>
        /// <returns>NTStatus of the operation</returns>
        public static NativeMethods.NTStatus SetDisplayProcessing(string displayUID, ITContent itContent)
        {
            // Validates the ID and forwards to DisplayConnector; an unknown ID returns
            // NotSupported.
            NativeMethods.NTStatus retStatus = NativeMethods.NTStatus.NotSupported;

            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);

                if (displayID != InvalidDisplayID)
                {
                    retStatus = DisplayConnector.SetDisplayProcessing(displayID, itContent);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDisplayProcessing. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        /// <summary>
        /// Sets the Quantization Range - Applicable for HDMI, DP and HDMI.
        /// Specifies the quantization range selects the full dynamic range of 0-255 or limited range of 16-235
        /// </summary>
        /// <param name="displayUID"></param>
        /// <param name="qRange"></param>
        /// <returns></returns>
        public static NativeMethods.NTStatus SetQuantizationRange(string displayUID, QRange qRange)
        {
            // Validates the ID and forwards to DisplayConnector; an unknown ID returns
            // NotSupported.
            NativeMethods.NTStatus retStatus = NativeMethods.NTStatus.NotSupported;

            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);
                if (displayID != InvalidDisplayID)
                {
                    retStatus = DisplayConnector.SetQuantizationRange(displayID, qRange);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetQuantizationRange. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        /// <summary>
        /// Sets the Aspect Ratio for HDMI, DP only.
        /// </summary>
        /// <param name="displayUID"></param>
        /// <param name="ratio"></param>
        /// <returns></returns>
        public static NativeMethods.NTStatus SetAspectRatio(string displayUID, AspectRatioFlags ratio)
        {
            // Validates the ID and forwards to DisplayConnector; an unknown ID returns
            // NotSupported.
            NativeMethods.NTStatus retStatus = NativeMethods.NTStatus.NotSupported;

            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);
                if (displayID != InvalidDisplayID)
                {
                    retStatus = DisplayConnector.SetAspectRatio(displayID, ratio);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetAspectRatio. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        /// <summary>
        /// Sets driver UI scaling percentages for one display. Each axis must be 0 to 100, so 101
        /// returns InvalidParameters before anything else; an unknown ID returns InvalidParameters
        /// too. A fresh CustomScaling carries only the ID and both percentages to
        /// OPS_SET_UI_SCALING. Without an escape interface the result stays NotSupported.
        /// </summary>
        public static NativeMethods.NTStatus SetCustomScaling(string displayUID, uint xScale, uint yScale)
        {
            NativeMethods.NTStatus retStatus = NativeMethods.NTStatus.NotSupported;

            if (xScale > 100 || yScale > 100)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetCustomScaling: Invalid Parameters.", LogLevel.ERROR);
                return NativeMethods.NTStatus.InvalidParameters;
            }

            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);
                if (displayID != InvalidDisplayID)
                {
                    var escape = EscapeCall.GetEscapeInterface();

                    if (escape != null)
                    {
                        CustomScaling customScaling = new CustomScaling();
                        customScaling.displayID = displayID;
                        customScaling.customScalingX = xScale;
                        customScaling.customScalingY = yScale;

                        retStatus = escape.SetCustomScaling(customScaling, ScalingOps.OPS_SET_UI_SCALING);
                    }
                }
                else
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("SetCustomScaling: Invalid Parameters.", LogLevel.ERROR);
                    return NativeMethods.NTStatus.InvalidParameters;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetCustomScaling. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        /// <summary>
        /// Returns the driver's custom scaling record for a known display; unknown IDs or a missing
        /// escape interface give a freshly constructed record.
        /// </summary>
        public static CustomScaling GetCustomScaling(string displayUID)
        {
            CustomScaling retCustomScaling = new CustomScaling();

            try
            {
                // Validate the display ID
                int displayID = IsDisplayIDValid(displayUID);
                if (displayID != InvalidDisplayID)
                {
                    EscapeCall escape = EscapeCall.GetEscapeInterface();
                    if (escape != null)
                    {
                        retCustomScaling = escape.GetCustomScaling(displayID);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetCustomScaling. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retCustomScaling;
        }

        /// <summary>
        /// Determines whether the display is Intel
        /// DisplayPorts.
        /// </summary>
        /// <param name="displayID">The display identifier.</param>
        /// <returns>true if the target id belongs to an Intel Display Port</returns>
        public static bool IsIntelAdapter(int displayID)
        {
            // Returns the cached intelAdapter flag of the display with that UID, false when it is
            // not cached.
            bool intelDisplay = false;

            try
            {
                foreach (DisplayAdapter displayAdapter in _displayAdapters)
                {
                    if (displayAdapter.displayUID == displayID)
                    {
                        intelDisplay = displayAdapter.intelAdapter;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("IsIntelAdapter. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return intelDisplay;
        }

        /// <summary>
        /// Gets the primary adpater.
        /// </summary>
        /// <param name="primaryAdapter">The primary adapter.</param>
        /// <returns></returns>
        private static bool GetPrimaryAdpater(ref DisplayAdapter primaryAdapter)
        {
            // Copies the first cached adapter marked Primary into the ref argument and returns
            // true; otherwise the argument is untouched and the result false.
            bool retStatus = false;

            try
            {
                foreach (DisplayAdapter displayAdapter in _displayAdapters)
                {
                    if (displayAdapter.Primary == true)
                    {
                        primaryAdapter = displayAdapter;
                        retStatus = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPrimaryAdpater. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        /// <summary>
        /// Gets the intel adpater.
        /// </summary>
        /// <param name="intelAdapter">The intel adapter.</param>
        /// <returns></returns>
        private static bool GetIntelAdpater(ref DisplayAdapter intelAdapter)
        {
            // Copies the first cached adapter flagged intelAdapter into the ref argument and
            // returns true; otherwise false with the argument untouched.
            bool retStatus = false;

            try
            {
                foreach (DisplayAdapter displayAdapter in _displayAdapters)
                {
                    if (displayAdapter.intelAdapter == true)
                    {
                        intelAdapter = displayAdapter;
                        retStatus = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPrimaryAdpater. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }

        /// <summary>
        /// Determines whether Display is supported by IGCC.
        /// </summary>
        /// <param name="deviceAdapter">The device adapter.</param>
        /// <param name="intelAdapter">The intel adapter.</param>
        /// <returns></returns>
        static private bool IsDisplaySupported(string deviceAdapter, ref bool intelAdapter)
        {
            // Decides from the adapter device path whether a display is handled, and whether it
            // gets the driver-specific features. The first vendor code sets intelAdapter true; the
            // two other vendor codes, the marker checked by IsDisplayLinkAdapter and the wireless
            // marker are supported with intelAdapter false. Anything else, or a path that throws,
            // is unsupported.
            intelAdapter = false;

            try
            {
                if (GetVendorID(deviceAdapter) == "8086")
                {
                    intelAdapter = true;
                    return true;
                }
                else if (GetVendorID(deviceAdapter) == "1002" ||
                         GetVendorID(deviceAdapter) == "10DE")
                {
                    intelAdapter = false;
                    return true;
                }
                else if (IsDisplayLinkAdapter(deviceAdapter) == true)
                {
                    intelAdapter = false;
                    return true;
                }
                else if (IsWirelessDisplay(deviceAdapter) == true)
                {
                    intelAdapter = false;
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("IsDisplaySupported:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return false;
        }

        /// <summary>
        /// Determines whether the [is wireless display] [the specified device adapter].
        /// </summary>
        /// <param name="deviceAdapter">The device adapter.</param>
        /// <returns></returns>
        private static bool IsWirelessDisplay(string deviceAdapter)
        {
            // True when the adapter path contains the wireless marker; the match is
            // case-sensitive, and a null path throws, is logged and gives false.
            try
            {
                if (deviceAdapter.Contains("Miracast"))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("IsWirelessDisplay:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is display link adapter] [the specified device adapter].
        /// </summary>
        /// <param name="deviceAdapter">The device adapter.</param>
        /// <returns></returns>
        private static bool IsDisplayLinkAdapter(string deviceAdapter)
        {
            // True when the adapter path contains the literal marker; case-sensitive, and null
            // input gives false after logging.
            try
            {
                if (deviceAdapter.Contains("VID_17E9"))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("IsDisplayLinkAdapter:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return false;
        }

        /// <summary>
        /// Gets the vendor identifier.
        /// </summary>
        /// <param name="adapterPath">The adapter path.</param>
        /// <returns>Vendor ID</returns>
        private static string GetVendorID(string adapterPath)
        {
            // Returns the four characters after "VEN_": "PCI\VEN_ABCD&DEV_1234" gives "ABCD". No
            // marker gives an empty string; fewer than four characters after it throws, is logged,
            // and gives an empty string.
            string vendorID = string.Empty;
            try
            {
                int index = adapterPath.IndexOf("VEN_", StringComparison.Ordinal);

                if (index != InvalidDisplayID)
                {
                    vendorID = adapterPath.Substring(index + 4, 4);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetVendorID:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return vendorID;
        }

        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        /// <param name="adapterPath">The adapter path.</param>
        /// <returns></returns>
        private static string GetDeviceID(string adapterPath)
        {
            // Returns the four characters after "DEV_": "PCI\VEN_ABCD&DEV_1234&SUBSYS" gives
            // "1234"; empty when the marker is missing or too short.
            string deviceID = string.Empty;
            try
            {
                int index = adapterPath.IndexOf("DEV_", StringComparison.Ordinal);

                if (index != InvalidDisplayID)
                {
                    deviceID = adapterPath.Substring(index + 4, 4);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDeviceID:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return deviceID;
        }

        /// <summary>
        /// Gets the revision identifier.
        /// </summary>
        /// <param name="adapterPath">The adapter path.</param>
        /// <returns></returns>
        private static string GetRevisionID(string adapterPath)
        {
            // Returns the two characters after "REV_": "...&REV_05" gives "05"; empty when the
            // marker is missing or too short.
            string revID = string.Empty;

            try
            {
                int index = adapterPath.IndexOf("REV_", StringComparison.Ordinal);

                if (index != InvalidDisplayID)
                {
                    revID = adapterPath.Substring(index + 4, 2);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetRevisionID:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return revID;
        }

        /// <summary>
        /// Gets the display UID.
        /// </summary>
        /// <param name="monitorDeviceID">The monitor device ID.</param>
        /// <returns></returns>
        private static int GetDisplayUID(string monitorDeviceID)
        {
            // Parses the decimal number between "UID" and the next "#" in a monitor device path,
            // so "...#UID12#..." gives 12. Null or empty input returns InvalidDisplayID directly.
            // When "UID" is absent the search starts at index 2; a missing "#" or non-numeric text
            // makes Substring or int.Parse throw, which is logged and gives InvalidDisplayID.
            try
            {
                if (string.IsNullOrEmpty(monitorDeviceID) == true)
                {
                    return InvalidDisplayID;
                }

                int startIndex = monitorDeviceID.IndexOf("UID", StringComparison.Ordinal) + 3;

                string subStr = monitorDeviceID.Substring(startIndex);
                int endIndex = subStr.IndexOf("#", StringComparison.Ordinal);

                string uID = monitorDeviceID.Substring(startIndex, endIndex);
                return int.Parse(uID, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDisplayUID:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }

            return InvalidDisplayID;
        }

        /// <summary>
        /// Places inactive displays one after another to the right of the desktop. The right edge
        /// is taken from the active display with the largest xPos, ties going to the later one,
        /// plus its width. Each inactive display gets that x, y 0 and a current mode built from its
        /// preferred size at 0 degrees with NATIVE scaling. With active displays at x 0 width 1920
        /// and x 1920 width 1280, the first inactive one lands at 3200 and a second, after a
        /// 1920-wide preferred mode, at 5120.
        /// </summary>
        private static void CalcluateDisplayCordinates()
        {
            int xAxis = 0;
            int width = 0;

            foreach (DisplayAdapter displayAdapter in _displayAdapters)
            {
                if (displayAdapter.Active == true && xAxis <= displayAdapter.xPos)
                {
                    xAxis = displayAdapter.xPos;
                    DisplayMode mode = displayAdapter.CurrentMode;
                    width = mode.Width;
                }
            }

            for (int index = 0; index < _displayAdapters.Count; index++)
            {
                // The element is changed and then stored back at the same index, so the list entry
                // holds the new position and mode.
                DisplayAdapter displayAdapter = _displayAdapters.ElementAt(index);

                if (displayAdapter.Active == false)
                {
                    displayAdapter.yPos = 0;
                    displayAdapter.xPos = xAxis + width;

                    DisplayMode prefMode = GetTargetPreferredMode(displayAdapter.pathInfo.targetInfo);

                    // Update the Current Mode Structure.
                    displayAdapter.CurrentMode = new DisplayMode
                    {
                        Width = prefMode.Width,
                        Height = prefMode.Height,
                        RefreshRate = prefMode.RefreshRate,
                        Orientation = DCRotation.Rotate0,
                        Scaling = DCScaling.NATIVE
                    };

                    // Save the repository for the latest copy
                    _displayAdapters[index] = displayAdapter;
                    xAxis = displayAdapter.xPos;
                    width = prefMode.Width;
                }
            }
        }

        /// <summary>
        /// Sets the display operation mode.
        /// </summary>
        private static void SetDisplayOperationMode()
        {
            // Sets OpMode on the cached adapters from the number of active displays. One active
            // display marks list entry 0 as Single. Two use the database topology, or failing that
            // whether both share a source id and mode index, and mark active ones with the result
            // and inactive ones Extended. Any other count defaults list entries 0 to count-1 to
            // Extended and marks pairs sharing a source as Clone.
            try
            {
                DisplayAdapter[] activeDisplays = _displayAdapters.Where(x => x.Active == true).ToArray();
                int numDisplays = activeDisplays.Count();

                // 1. if single display... then its for sure single display operation
                if (numDisplays == 1)
                {
                    DisplayAdapter displayAdapter = _displayAdapters.ElementAt(0);
                    displayAdapter.OpMode = DisplayOperationMode.Single;
                    _displayAdapters[0] = displayAdapter;
                }

                // 2. 2 x displays could mean clone or extended or both (think multipath in CCD Terms)
                else if (numDisplays == 2)
                {
                    // The database topology takes priority; the source comparison below applies
                    // only when neither Clone nor Extend is set.
                    DCTopologyId topologyId = GetDisplayConnectionMode();
                    DisplayOperationMode Mode = DisplayOperationMode.Unknown;

                    if (topologyId.HasFlag(DCTopologyId.Clone) == true)
                    {
                        Mode = DisplayOperationMode.Clone;

                        // Ugly hack to swap resolutions to the child clone display.
                        if (IsRotatedChildClone(_displayAdapters[1].displayUID) == true)
                        {
                            // A rotated child clone has its mode table sizes turned to match its
                            // orientation before OpMode is written back.
                            SwapAdapterResolutions(ref _displayAdapters, 1);
                        }
                    }
                    else if (topologyId.HasFlag(DCTopologyId.Extend) == true)
                    {
                        Mode = DisplayOperationMode.Extended;
                    }
                    else // we are confused, EG: IETM, CCD Board didn't fire driver to assign modes.
                    {
                        DisplayAdapter ppDisp1 = activeDisplays[0];
                        DisplayAdapter ppDisp2 = activeDisplays[1];

                        //IF both of them have same source ID and source modeInfoIdx, its clone
                        if (ppDisp1.pathInfo.sourceInfo.id == ppDisp2.pathInfo.sourceInfo.id && ppDisp1.pathInfo.sourceInfo.modeInfoIdx == ppDisp2.pathInfo.sourceInfo.modeInfoIdx)
                        {
                            Mode = DisplayOperationMode.Clone;

                            // Ugly hack to swap resolutions to the child clone display.
                            if (IsRotatedChildClone(_displayAdapters[1].displayUID) == true)
                            {
                                SwapAdapterResolutions(ref _displayAdapters, 1);
                            }
                        }
                        else
                        {
                            Mode = DisplayOperationMode.Extended;
                        }
                    }

                    //Update the mode
                    DisplayAdapter[] displayAdapters = _displayAdapters.ToArray();

                    for (int index = 0; index < displayAdapters.Count(); index++)
                    {
                        if (displayAdapters[index].Active)
                        {
                            displayAdapters[index].OpMode = Mode;
                        }
                        else
                        {
                            displayAdapters[index].OpMode = DisplayOperationMode.Extended;
                        }
                    }

                    _displayAdapters = displayAdapters.ToList();
                }
                else
                {
                    DisplayAdapter[] displayAdapters = _displayAdapters.ToArray();
                    List<int> cloneMasters = new List<int>();
                    List<int> cloneSlaves = new List<int>();

                    // Mark all displays as Extended - Extended is default
                    for (int index = 0; index < numDisplays; index++)
                    {
                        displayAdapters[index].OpMode = DisplayOperationMode.Extended;
                    }

                    // Pairwise scan: the earlier display of a sharing pair is recorded as master
                    // and the later one as slave, and a display already recorded as slave is not
                    // recorded again.
                    for (int index = 0; index < numDisplays; index++)
                    {
                        for (int index2 = index + 1; index2 < numDisplays; index2++)
                        {
                            if (displayAdapters[index].pathInfo.sourceInfo.id == displayAdapters[index2].pathInfo.sourceInfo.id &&
                                displayAdapters[index].pathInfo.sourceInfo.modeInfoIdx == displayAdapters[index2].pathInfo.sourceInfo.modeInfoIdx)
                            {
                                if (!cloneSlaves.Contains(index2))
                                {
                                    if (!cloneMasters.Contains(index))
                                    {
                                        cloneMasters.Add(index);
                                    }

                                    cloneSlaves.Add(index2);
                                }

                                displayAdapters[index].OpMode = DisplayOperationMode.Clone;
                                displayAdapters[index2].OpMode = DisplayOperationMode.Clone;

                                // Ugly hack to swap resolutions to the child clone display.
                                if (IsRotatedChildClone(_displayAdapters[index2].displayUID) == true && cloneMasters.Contains(index))
                                {
                                    SwapAdapterResolutions(ref _displayAdapters, index2);
                                }
                            }
                        }
                    }

                    _displayAdapters = displayAdapters.ToList();
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDisplayOperationMode:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Swaps the Adapter Resolutions.
        /// This should only be done in an Intel Overlay / Rotated Clone State on the Slave Display.
        /// Only performed during Enumeration Phase.
        /// </summary>
        /// <param name="adapters"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private static bool SwapAdapterResolutions(ref List<DisplayAdapter> adapters, int index)
        {
            // Rewrites one adapter's mode table so each mode's long side follows its orientation:
            // landscape gets width at least height, portrait height at least width. A 1920x1080
            // mode on a 90-degree display becomes 1080x1920, and square modes stay as they are.
            // The table list is cleared and refilled in place. An index larger than the list count
            // throws ArgumentOutOfRangeException inside the try, which is logged and returns
            // false.
            try
            {
                if (adapters.Count >= index)
                {
                    DisplayAdapter resolutionAdapter = adapters[index];

                    // Determine if Portrait / Landscape
                    DCRotation orientation = resolutionAdapter.CurrentMode.Orientation;
                    bool landscapeMode = (orientation == DCRotation.Rotate0 || orientation == DCRotation.Rotate180);

                    // Create a New Mode List
                    List<DisplayMode> newModeList = new List<DisplayMode>();

                    // Run through the current list of modes and add new modes to the table as needed based on orientation
                    foreach (DisplayMode XYMode in adapters[index].ModeTable)
                    {
                        DisplayMode newMode = XYMode;

                        // Swaps the Resolutions
                        if (((XYMode.Width > XYMode.Height) && (landscapeMode == false)) || ((XYMode.Height > XYMode.Width) && (landscapeMode == true)))
                        {
                            int temp = XYMode.Height;
                            newMode.Height = XYMode.Width;
                            newMode.Width = temp;
                        }

                        newModeList.Add(newMode);
                    }

                    // Re-assign modes to the adapter
                    adapters[index].ModeTable.Clear();
                    adapters[index].ModeTable.AddRange(newModeList);

                    return true;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("index");
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SwapAdapterResolutions:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }
            return false;
        }

        /// <summary>
        /// Returns the sort key for the adapter list: wireless 10000, adapters not flagged
        /// intelAdapter 0, and flagged ones by connector, INTERNAL 1, HD15 2, DVI 3, external
        /// DisplayPort 4, HDMI 5, anything else 10000. Ties are broken by displayUID during
        /// enumeration.
        /// </summary>
        private static int GetPriorityOrder(DCVideoOutputTechnology monitorType, bool intelDisplay, bool bWireless)
        {
            int priorityOrder = InvalidDisplayID;
            int maxValue = 10000;

            if (bWireless)
            {
                //Miracast has to be the last priority
                return maxValue;
            }

            if (intelDisplay == false)
            {
                //NVOD or AMD  need to be the first priority
                priorityOrder = 0;
                return priorityOrder;
            }

            switch (monitorType)
            {
                case DCVideoOutputTechnology.HD15: // VGA
                    priorityOrder = 2;
                    break;

                case DCVideoOutputTechnology.DVI: // DVI
                    priorityOrder = 3;
                    break;

                case DCVideoOutputTechnology.HDMI:
                    priorityOrder = 5;
                    break;

                case DCVideoOutputTechnology.DISPLAYPORT_EXTERNAL:
                    priorityOrder = 4;
                    break;

                case DCVideoOutputTechnology.INTERNAL:
                    priorityOrder = 1;
                    break;

                default:
                    priorityOrder = maxValue;
                    break;
            }

            return priorityOrder;
        }

        private static void DumpDisplayInfomation()
        {
        }

        /// <summary>
        /// Validates the parameters of a custom mode.
        /// </summary>
        /// <param name="dipslayID"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="refreshRate"></param>
        /// <returns></returns>
        public static DispModeError CheckCustomModeParameters(int dipslayID, ushort width, ushort height, ushort refreshRate = 0)
        {
            // Validates a custom mode request: width at least 800, height at least 600, both even,
            // and a nonzero refresh rate between 24 and 240. 1366x768 at 60 passes, 1365x768 or
            // 801x600 fails as odd, and a rate of 0 skips the rate check. The display ID is not
            // consulted.
            DispModeError retStatus = DispModeError.SUCCESS;
            try
            {
                if (height < MIN_HEIGHT_SUPPORTED)
                {
                    return DispModeError.INVALID_PARAMETERS;
                }

                if (width < MIN_WIDTH_SUPPORTED)
                {
                    return DispModeError.INVALID_PARAMETERS;
                }

                if (refreshRate != 0)
                {
                    if (refreshRate < MIN_RR || refreshRate > MAX_RR)
                    {
                        return DispModeError.INVALID_PARAMETERS;
                    }
                }
                // Make sure resolution is not odd.
                if (width % 2 != 0)
                {
                    return DispModeError.INVALID_PARAMETERS;
                }

                // Make sure resolution is not odd.
                if (height % 2 != 0)
                {
                    return DispModeError.INVALID_PARAMETERS;
                }

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CheckCustomModeParameters. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return retStatus;
        }

        /// <summary>
        /// Determines whether [is portrait] [the specified orientation].
        /// </summary>
        /// <param name="orientation">The orientation.</param>
        /// <returns></returns>
        public static bool IsPortrait(DCRotation orientation)
        {
            // Portrait means 90 or 270 degrees; 0 and 180 count as landscape.
            if ((orientation == DCRotation.Rotate90 || orientation == DCRotation.Rotate270))
            {
                return true;
            }
            return false;
        }

        #endregion DisplayManager Calls

        #region PInvoke Calls

        /// <summary>
        /// Get list of graphics adapters. There may be multiple graphics adapaters present in the system, out of which
        /// there may also be some adapters which are not active or not supported. So we need to identify the actual
        /// display device(s) which are attached to the activate graphics adapter. Key is to utilize the
        /// state flag which identified the attached and primary devices.
        /// The function returns list of graphics adapter without checking the enabled/disabled status
        /// </summary>
        /// <returns></returns>
        public static List<DISPLAY_DEVICE> GetGraphicsAdapters()
        {
            // Lists graphics adapters by calling EnumDisplayDevices with a null device and rising
            // indexes until it returns false. cb must hold the structure size for the API to
            // accept the buffer; it is set once and the same buffer is reused for each call, with
            // each successful result added.
            List<DISPLAY_DEVICE> graphicsAdapters = new List<DISPLAY_DEVICE>();
            try
            {
                int deviceNum = 0;
                DISPLAY_DEVICE mDisplayDevice = new DISPLAY_DEVICE();
                mDisplayDevice.cb = Marshal.SizeOf(mDisplayDevice);

                while (NativeMethods.EnumDisplayDevices(null, deviceNum, ref mDisplayDevice, (uint)0))
                {
                    graphicsAdapters.Add(mDisplayDevice);
                    deviceNum++;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetGraphicsAdapters: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return graphicsAdapters;
        }

        /// <summary>
        /// Get the list of monitors attached to a given graphics adapter device.
        /// </summary>
        /// <param name="graphicsAdapter">Device Name of the graphics adapter</param>
        /// <returns></returns>
        public static List<DISPLAY_DEVICE> GetMonitors(string graphicsAdapter)
        {
            // Lists monitors under one adapter device name. Flag 1 is
            // EDD_GET_DEVICE_INTERFACE_NAME, which makes the DeviceID field hold the device
            // interface path. Enumeration stops at the first index the API rejects.
            List<DISPLAY_DEVICE> monitors = new List<DISPLAY_DEVICE>();
            try
            {
                int deviceNum = 0;
                DISPLAY_DEVICE mDisplayDevice = new DISPLAY_DEVICE();
                mDisplayDevice.cb = Marshal.SizeOf(mDisplayDevice);

                while (NativeMethods.EnumDisplayDevices(graphicsAdapter, deviceNum, ref mDisplayDevice, (uint)1))
                {
                    monitors.Add(mDisplayDevice);
                    deviceNum++;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetMonitors. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return monitors;
        }

        /// <summary>
        /// Gets the list of modes supported by the specifed graphics adapter
        /// </summary>
        /// <param name="graphicsAdapter"></param>
        /// <returns></returns>
        public static List<DEVMODE> GetDeviceModes(string graphicsAdapter)
        {
            // Lists the GDI modes of a device by index from 0 until EnumDisplaySettings returns 0,
            // keeping duplicates; GetOSModeList removes them.
            List<DEVMODE> monitors = new List<DEVMODE>();
            try
            {
                int modeNum = 0;
                DEVMODE mDeviceMode = new DEVMODE();

                while (NativeMethods.EnumDisplaySettings(graphicsAdapter, modeNum, ref mDeviceMode) != 0)
                {
                    monitors.Add(mDeviceMode);
                    modeNum++;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetDeviceModes. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return monitors;
        }

        /// <summary>
        /// Gets the current mode of the specified display.
        /// </summary>
        /// <param name="graphicsAdapter">The graphics adapter.</param>
        /// <param name="targetID">The display identifier.</param>
        /// <returns></returns>
        public static DisplayMode GetCurrentMode(string graphicsAdapter, int targetID)
        {
            // Reads the device's current GDI settings and converts them; an ID is attached only as
            // DisplayUID, and a failed read returns a default mode whose DisplayUID is 0.
            DisplayMode currentMode = new DisplayMode();

            try
            {
                DriverModeTable driverModes = new DriverModeTable();

                driverModes.validModes = false;

                DEVMODE mDeviceMode = new DEVMODE();

                if (NativeMethods.EnumDisplaySettings(graphicsAdapter, (int)NativeMethods.DISPLAY_ENUMERATE_DEVICES.ENUM_CURRENT_SETTINGS, ref mDeviceMode) != 0)
                {
                    currentMode = OSModeToDisplayMode(graphicsAdapter, targetID, mDeviceMode);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetCurrentMode. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return currentMode;
        }

        /// <summary>
        /// Gets the error reported by the OS.
        /// </summary>
        /// <returns></returns>
        public static int GetLastError()
        {
            // Marshal.GetLastWin32Error returns the error saved by the most recent P/Invoke
            // declared with SetLastError.
            return Marshal.GetLastWin32Error();
        }

        /// <summary>
        /// Converts an OS mode to a display mode.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="displayUID"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private static DisplayMode OSModeToDisplayMode(string deviceName, int displayUID, DEVMODE mode)
        {
            // Converts a GDI mode record into DisplayMode. Interlaced modes get the doubled rate
            // from CalculateInterlacedRR. PortraitMode follows the record's orientation while
            // Orientation is always Rotate0, and width and height are kept as the OS reports them.
            // Supported scalings default to the three basic types.
            DisplayMode dispMode = new DisplayMode();
            try
            {
                List<DCScaling> supportedScalings = new List<DCScaling>();

                dispMode.DeviceName = deviceName;
                dispMode.DisplayUID = displayUID;
                dispMode.Width = mode.dmPelsWidth;
                dispMode.Height = mode.dmPelsHeight;
                dispMode.RefreshRate = mode.dmDisplayFrequency;
                dispMode.BitsPerPixel = mode.dmBitsPerPel;
                dispMode.xPosition = mode.dmPosition.x;
                dispMode.yPosition = mode.dmPosition.y;
                dispMode.FixedOutput = (DisplayFixedOutput)mode.dmDisplayFixedOutput;
                dispMode.Interlaced = false;

                if (mode.dmDisplayFlags.HasFlag(DMFlags.DM_INTERLACED))
                {
                    dispMode.Interlaced = true;
                    dispMode.RefreshRate = CalculateInterlacedRR(mode.dmDisplayFrequency);
                }

                dispMode.Scaling = DCScaling.NATIVE;
                dispMode.Orientation = DCRotation.Rotate0;
                dispMode.PortraitMode = IsPortrait(mode.dmDisplayOrientation);
                dispMode.SupportedScaling = ScalingType.ADJSCALE | ScalingType.NOSCALE | ScalingType.TDSCALE;
                dispMode.IsCustom = false;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CreateDisplayMode. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }

            return dispMode;
        }

        /// <summary>
        /// Converts an EDID supported mode to a display mode.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="displayUID"></param>
        /// <param name="edidMode"></param>
        /// <returns></returns>
        private static DisplayMode EDIDModeToDisplayMode(string deviceName, int displayUID, DisplayEDIDPayload.SupportedMode edidMode, bool bPortrait)
        {
            // Converts an EDID mode into DisplayMode at 32 bits per pixel, swapping width and
            // height for portrait. PortraitMode stays false even after the swap. EDID modes
            // advertise every scaling type, including UISCALE and OVRCLK.
            DisplayMode dispMode = new DisplayMode();
            try
            {
                List<DCScaling> supportedScalings = new List<DCScaling>();

                dispMode.DeviceName = deviceName;
                dispMode.DisplayUID = displayUID;
                dispMode.RefreshRate = edidMode.RefreshRate;
                dispMode.BitsPerPixel = 32;
                dispMode.xPosition = 0;
                dispMode.yPosition = 0;
                dispMode.FixedOutput = DisplayFixedOutput.Default;
                dispMode.Interlaced = false;
                dispMode.Width = edidMode.Width;
                dispMode.Height = edidMode.Height;

                if (bPortrait == true)
                {
                    int iTemp = dispMode.Width;
                    dispMode.Width = dispMode.Height;
                    dispMode.Height = iTemp;
                }

                if (edidMode.bInterlaced == SCAN_LINE_ORDER.INTERLACED)
                {
                    dispMode.Interlaced = true;
                }

                dispMode.Scaling = DCScaling.NATIVE;
                dispMode.Orientation = DCRotation.Rotate0;
                dispMode.PortraitMode = false;

                dispMode.SupportedScaling = ScalingType.ADJSCALE | ScalingType.NOSCALE | ScalingType.TDSCALE | ScalingType.UISCALE | ScalingType.OVRCLK;
                dispMode.IsCustom = false;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("EDIDModeToDisplayMode. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return dispMode;
        }

        /// <summary>
        /// Converts Display mode returned for a Driver Mode info to Display mode.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="displayUID"></param>
        /// <param name="driverMode"></param>
        /// <returns></returns>
        private static DisplayMode DriverModeToDisplayMode(string deviceName, int displayUID, DriverModeInfo driverMode, bool bPortrait)
        {
            // Converts a driver table entry into DisplayMode, swapping width and height for
            // portrait. The entry's usCompensation is read as ScalingType flags; OVRCLK and
            // UISCALE carry over only for progressive modes, so interlaced entries keep the three
            // basic types.
            DisplayMode dispMode = new DisplayMode();
            try
            {
                List<DCScaling> supportedScalings = new List<DCScaling>();

                dispMode.DeviceName = deviceName;
                dispMode.DisplayUID = displayUID;
                dispMode.RefreshRate = driverMode.usRefreshRate;
                dispMode.BitsPerPixel = 32;
                dispMode.xPosition = 0;
                dispMode.yPosition = 0;
                dispMode.FixedOutput = DisplayFixedOutput.Default;
                dispMode.Interlaced = false;
                dispMode.Width = driverMode.usSourceX;
                dispMode.Height = driverMode.usSourceY;

                if (bPortrait == true)
                {
                    int iTemp = dispMode.Width;
                    dispMode.Width = dispMode.Height;
                    dispMode.Height = iTemp;
                }

                if (driverMode.bInterlaced == true)
                {
                    dispMode.Interlaced = true;
                }

                dispMode.Scaling = DCScaling.NATIVE;
                dispMode.Orientation = DCRotation.Rotate0;
                dispMode.PortraitMode = false;
                dispMode.SupportedScaling = ScalingType.ADJSCALE | ScalingType.NOSCALE | ScalingType.TDSCALE;

                ScalingType supportedscalings = (ScalingType)driverMode.usCompensation;

                // Interlaced Mode with Overclock uses manual scaling instead of custom mode support...
                if (supportedscalings.HasFlag(ScalingType.OVRCLK) && !dispMode.Interlaced)
                {
                    dispMode.SupportedScaling |= ScalingType.OVRCLK;
                }

                if (supportedscalings.HasFlag(ScalingType.UISCALE) && !dispMode.Interlaced)
                {
                    dispMode.SupportedScaling |= ScalingType.UISCALE;
                }
                dispMode.IsCustom = false;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DriverModeToDisplayMode. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return dispMode;
        }

        /// <summary>
        /// Converts each entry of the driver mode table; a table without entries gives an empty
        /// list.
        /// </summary>
        private static List<DisplayMode> GetDriverModeList(string deviceName, int displayUID, DriverModeTable driverModes, bool bPortrait)
        {
            List<DisplayMode> alModes = new List<DisplayMode>();
            try
            {
                if (driverModes.ModeTable != null)
                {
                    foreach (DriverModeInfo driverMode in driverModes.ModeTable)
                    {
                        alModes.Add(DriverModeToDisplayMode(deviceName, displayUID, driverMode, bPortrait));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CreateDriverModeTable:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }
            return alModes;
        }

        /// <summary>
        /// Converts the EDID supported modes for the display from DisplayEDID; an empty list when
        /// no EDID data is available.
        /// </summary>
        private static List<DisplayMode> GetEDIDModeList(string deviceName, int displayUID, bool bPortrait)
        {
            List<DisplayMode> alModes = new List<DisplayMode>();
            try
            {
                DisplayEDIDPayload.GeneralInformation displayInfo = DisplayEDID.GetDisplayInformation(displayUID, false);
                if (displayInfo != null && displayInfo.SupportedModes != null)
                {
                    foreach (DisplayEDIDPayload.SupportedMode edidMode in displayInfo.SupportedModes)
                    {
                        alModes.Add(EDIDModeToDisplayMode(deviceName, displayUID, edidMode, bPortrait));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CreateEDIDModeTable:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }
            return alModes;
        }

        /// <summary>
        /// Converts the device's GDI modes, dropping repeats. Interlaced entries count at the
        /// doubled rate and portrait ones with width and height swapped when checking for a repeat;
        /// the entry added is built by OSModeToDisplayMode from the original record.
        /// </summary>
        private static List<DisplayMode> GetOSModeList(string deviceName, int displayUID, bool bPortrait)
        {
            List<DisplayMode> masterModes = new List<DisplayMode>();

            List<DEVMODE> modesEnum = GetDeviceModes(deviceName);

            try
            {
                foreach (DEVMODE mode in modesEnum)
                {
                    bool bInterlaced = false;
                    int refreshRate = mode.dmDisplayFrequency;

                    // Handel Interlaced Mode..
                    if (mode.dmDisplayFlags.HasFlag(DMFlags.DM_INTERLACED))
                    {
                        refreshRate = CalculateInterlacedRR(refreshRate);
                        bInterlaced = true;
                    }

                    int width = mode.dmPelsWidth;
                    int height = mode.dmPelsHeight;

                    if (bPortrait == true)
                    {
                        int iTemp = width;
                        width = height;
                        height = iTemp;
                    }

                    // Check redundants
                    IEnumerable<DisplayMode> redundantModes = masterModes.Where(x => x.Width == width && x.Height == height && x.RefreshRate == refreshRate && x.Interlaced == bInterlaced);

                    if (redundantModes.Any() == false)
                    {
                        // Add the mode.
                        masterModes.Add(OSModeToDisplayMode(deviceName, displayUID, mode));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CreateOSModeTable:" + ex.InnerException + ex.Message, LogLevel.ERROR);
            }
            return masterModes;
        }

        /// <summary>
        /// This function makes sure the current mode is present in the list of valid driver modes; If not add it to the list of 
        /// valid modes.
        /// </summary>
        /// <param name="driverModes"></param>
        /// <param name="currentMode"></param>
        /// <param name="legacyMode"></param>
        /// <param name="modeTable"></param>
        private static void ValidateCurrentMode(DriverModeTable driverModes, ref DisplayMode currentMode, DisplayMode legacyMode, ref List<DisplayMode> modeTable)
        {
            // Logs discrepancies between the current mode and the driver table and adds the
            // current mode to the table when its size is missing. If the driver table lacks the
            // current size and rate, portrait sizes are swapped back; when the table has no entry
            // of that size, the current mode is appended and logged. If the driver supports it, a
            // differing legacy refresh rate is only logged.
            try
            {
                bool bValue = IsDriverModeSupported(driverModes, currentMode.Width, currentMode.Height, currentMode.RefreshRate);

                if (bValue == false)
                {
                    int width = currentMode.Width;
                    int height = currentMode.Height;

                    if (currentMode.PortraitMode == true)
                    {
                        int iTemp = width;
                        width = height;
                        height = iTemp;
                    }

                    DisplayMode[] xyModeArray = modeTable.Where(x => x.Width == width && x.Height == height).ToArray();

                    if (!xyModeArray.Any())
                    {
                        modeTable.Add(currentMode);

                        LoggingServices.Instance.WriteLine<SystrayAppContext>("ValidateCurrentMode: Invalid Current mode - width = " + currentMode.Width.ToString() + " height = " + currentMode.Height.ToString() + " refresh rate = " + currentMode.RefreshRate.ToString(), LogLevel.ERROR);
                    }
                }
                else
                {
                    if (currentMode.RefreshRate != legacyMode.RefreshRate)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("ValidateCurrentMode: refresh rate mismatch current RR " + currentMode.RefreshRate.ToString() + " legacy RR = " + legacyMode.RefreshRate.ToString(), LogLevel.ERROR);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("ValidateCurrentMode. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return;
        }

        /// <summary>
        /// Validates the minimum maximum parameters..
        /// </summary>
        /// <param name="width">The width of the mode.</param>
        /// <param name="height">The height of the mode.</param>
        /// <param name="maxWidth">The maximum width supported.</param>
        /// <param name="maxHeight">The maximum height supported.</param>
        /// <param name="bPortrait">Get the portrait mode.</param>
        /// <returns></returns>
        private static bool ValidateMinMax(int width, int height, int maxWidth, int maxHeight, bool bPortrait)
        {
            // Interchange to check as legacy modes
            if (bPortrait == true)
            {
                // Portrait swaps both the mode and the limits, so the checks below compare
                // landscape values on both sides.
                int iTemp = width;
                width = height;
                height = iTemp;

                iTemp = maxWidth;
                maxWidth = maxHeight;
                maxHeight = iTemp;
            }

            // Rejects sizes under 800x600 or above the limits: with limits 1920x1080, 1024x768
            // passes and 2560x1440 fails.
            if (height < MIN_HEIGHT_SUPPORTED)
            {
                return false;
            }

            if (width < MIN_WIDTH_SUPPORTED)
            {
                return false;
            }

            if (height > maxHeight)
            {
                return false;
            }

            if (width > maxWidth)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the slave display is Rotated and valid Clone
        /// </summary>
        /// <param name="displayID">The display identifier.</param>
        /// <returns></returns>
        private static bool IsRotatedClone(int displayID)
        {
            // True when the display shares its clone group with at least one other display and its
            // cached rotation is 90 or 270 degrees. A display missing from the group map returns
            // false, as does an exception.
            bool _retValue = false;

            try
            {
                Dictionary<uint, ushort> cloneIDTable = QueryCloneGroup();

                ushort? cloneGrpID = null;

                if ((cloneIDTable != null) && (cloneIDTable.ContainsKey((uint)displayID) == true))
                {
                    cloneGrpID = cloneIDTable[(uint)displayID];
                }
                else
                {
                    return false;
                }

                // The count starts at 0 and counts every table entry in the same clone group,
                // including this display.
                int outGrpIDFindCount = 0;

                foreach (var item in cloneIDTable)
                {
                    ushort? cID = item.Value;

                    if (cID == cloneGrpID)
                    {
                        outGrpIDFindCount += 1;
                    }
                }

                var display = GetDisplayAdapter(displayID);
                var orientation = display.CurrentMode.Orientation;

                _retValue = ((outGrpIDFindCount > 1) &&
                                    ((orientation == DCRotation.Rotate90) ||
                                    (orientation == DCRotation.Rotate270)));
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("IsRotatedClone: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                _retValue = false;
            }
            return _retValue;
        }

        /// <summary>
        /// Determines whether the slave clone display is rotated
        /// </summary>
        /// <param name="displayID">The display identifier.</param>
        /// <returns></returns>
        private static bool IsRotatedChildClone(int displayID)
        {
            // Decides whether a display is the rotated child of a clone pair. It finds the first
            // other member of the display's group in the map's enumeration order; the display
            // counts as a child only when that member comes earlier. The result is true when
            // master and child differ between landscape and portrait, for example master at 0
            // degrees and child at 90. Orientations come from the cached adapters.
            bool retValue = false;
            try
            {
                Dictionary<uint, ushort> cloneIDTable = QueryCloneGroup();

                ushort? cloneGrpID = null;

                if (cloneIDTable.ContainsKey((uint)displayID))
                {
                    cloneGrpID = cloneIDTable[(uint)displayID];
                }
                else
                {
                    return false;
                }

                int slaveIndex = -1;
                int outGrpIDFindIndex = -1;
                int displayIndex = 0;
                foreach (var item in cloneIDTable)
                {
                    if (item.Key == displayID)
                    {
                        slaveIndex = displayIndex;
                    }

                    ushort? cID = item.Value;

                    if (cID == cloneGrpID && item.Key != displayID && outGrpIDFindIndex == -1)
                    {
                        outGrpIDFindIndex = displayIndex;
                    }

                    displayIndex++;
                }

                // No other member, or one that comes later, means this display is the master or
                // alone, so it is not a child.
                if ((outGrpIDFindIndex == -1) || (outGrpIDFindIndex > slaveIndex))
                {
                    return false;
                }

                var masterIndex = cloneIDTable.ElementAt(outGrpIDFindIndex).Key;
                var masterDisplay = GetDisplayAdapter((int)masterIndex);
                var masterOrientation = masterDisplay.CurrentMode.Orientation;
                var cloneDisplay = GetDisplayAdapter(displayID);
                var cloneOrientation = cloneDisplay.CurrentMode.Orientation;
                if ((masterOrientation == DCRotation.Rotate0 || masterOrientation == DCRotation.Rotate180) &&
                    (cloneOrientation == DCRotation.Rotate90 || cloneOrientation == DCRotation.Rotate270) ||
                    (masterOrientation == DCRotation.Rotate90 || masterOrientation == DCRotation.Rotate270) &&
                    (cloneOrientation == DCRotation.Rotate0 || cloneOrientation == DCRotation.Rotate180))
                {
                    retValue = true;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("IsFirstClone: Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                retValue = false;
            }
            return retValue;
        }

        /// <summary>
        /// Determines whether [is landscape] [the specified orientation].
        /// </summary>
        /// <param name="orientation">The orientation.</param>
        /// <returns></returns>
        private static bool IsLandscape(DMOrientation orientation)
        {
            // Landscape for GDI orientations means the default orientation or 180 degrees.
            if (orientation == DMOrientation.DMDO_DEFAULT || orientation == DMOrientation.DMDO_180)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is portrait] [the specified orientation].
        /// </summary>
        /// <param name="orientation">The orientation.</param>
        /// <returns></returns>
        private static bool IsPortrait(DMOrientation orientation)
        {
            // Portrait for GDI orientations means 90 or 270 degrees.
            if (orientation == DMOrientation.DMDO_90 || orientation == DMOrientation.DMDO_270)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the scaling supported.
        /// </summary>
        /// <param name="driverModes">The driver modes.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="refreshRate">The refresh rate.</param>
        /// <param name="portraitMode">if set to <c>true</c> [portrait mode].</param>
        /// <returns></returns>
        private static uint GetScalingOption(DriverModeTable driverModes, Int16 width, Int16 height, Int16 refreshRate, bool portraitMode)
        {
            // Returns the usCompensation flags of the first driver table entry matching size and
            // refresh rate, swapping width and height for portrait first. An invalid table, no
            // match or an exception gives 0.
            uint retScaling = 0;
            try
            {
                if (driverModes.validModes == false)
                {
                    return retScaling;
                }

                if (portraitMode == true)
                {
                    Int16 iTemp = width;
                    width = height;
                    height = iTemp;
                }

                IEnumerable<DriverModeInfo> modesMatched = driverModes.ModeTable.Where(p => p.usSourceX == width && p.usSourceY == height && p.usRefreshRate == refreshRate);

                if (modesMatched.Any())
                {
                    retScaling = modesMatched.FirstOrDefault().usCompensation;
                    return retScaling;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetScalingOption. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retScaling;
        }

        /// <summary>
        /// Determines whether [is custom scaling supported] [the specified display ID].
        /// </summary>
        /// <param name="displayID">The display identifier.</param>
        /// <returns></returns>
        static bool CustomScalingSupported(int displayID)
        {
            // Reads bSupported from the driver's custom scaling record; an unknown ID yields a
            // freshly constructed record.
            CustomScaling customScaling = DisplayManager.GetCustomScaling(displayID.ToString(CultureInfo.InvariantCulture));

            return customScaling.bSupported;
        }

        /// <summary>
        /// Determines whether [is scaling supported] [the specified supported scaling].
        /// </summary>
        /// <param name="supportedScaling">The supported scaling.</param>
        /// <param name="scaling">The scaling.</param>
        /// <returns></returns>
        static private bool IsScalingSupported(ScalingType supportedScaling, DCScaling scaling)
        {
            // Maps each scaling to the ScalingType flag that must be present: NATIVE needs OVRCLK,
            // ASPECTSCALE TDSCALE, CENTER ADJSCALE, STRETCH NOSCALE, CUSTOM UISCALE. Anything
            // else, PREFERRED and UNKNOWN included, is unsupported.
            bool retValue = false;
            try
            {
                switch (scaling)
                {
                    case DCScaling.NATIVE:
                        retValue = supportedScaling.HasFlag(ScalingType.OVRCLK);
                        break;

                    case DCScaling.ASPECTSCALE:
                        retValue = supportedScaling.HasFlag(ScalingType.TDSCALE);
                        break;

                    case DCScaling.CENTER:
                        retValue = supportedScaling.HasFlag(ScalingType.ADJSCALE);
                        break;

                    case DCScaling.STRETCH:
                        retValue = supportedScaling.HasFlag(ScalingType.NOSCALE);
                        break;

                    case DCScaling.CUSTOM:
                        retValue = supportedScaling.HasFlag(ScalingType.UISCALE);
                        break;

                    default:
                        retValue = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("IsScalingSupported. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retValue;
        }

        /// <summary>
        /// Determines whether [is driver mode supported] [the specified driver modes].
        /// </summary>
        /// <param name="driverModes">The driver modes.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="refreshRate">The refresh rate.</param>
        /// <returns></returns>
        private static bool IsDriverModeSupported(DriverModeTable driverModes, int width, int height, int refreshRate)
        {
            // An invalid driver table counts as supporting every mode, since there is nothing to
            // check against; otherwise a mode needs an exact size and refresh match. An exception
            // returns false.
            try
            {
                if (driverModes.validModes == false)
                {
                    return true;
                }

                var driverModesMatch = driverModes.ModeTable
                    .Where(p => p.usSourceX == width
                        && p.usSourceY == height
                        && p.usRefreshRate == refreshRate);

                if (driverModesMatch.Any())
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("IsDriverModeSupported. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return false;
        }

        private static bool IsEDIDModeSupported(DriverModeTable driverModes, int width, int height, int refreshRate)
        {
            // Same check as IsDriverModeSupported, run against the driver table passed in; an
            // invalid table again counts as supporting every mode.
            try
            {
                if (driverModes.validModes == false)
                {
                    return true;
                }

                var edidModesMatch = driverModes.ModeTable
                    .Where(p => p.usSourceX == width
                        && p.usSourceY == height
                        && p.usRefreshRate == refreshRate);

                if (edidModesMatch.Any())
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("IsDriverModeSupported. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return false;
        }

        /// <summary>
        /// Queries the driver mode table using pfen call. Fills the structure with the valid monitor timing ranges
        /// reported by the CCD drivers
        /// </summary>
        /// <param name="displayID">The display identifier.</param>
        /// <param name="driverModes">The driver modes.</param>
        static private NativeMethods.NTStatus QueryDriverModeTable(int displayID, ref DriverModeTable driverModes)
        {
            // Replaces the table passed in with a fresh one for the display and asks the driver to
            // fill it; validModes becomes true only when the call succeeds and returns a mode
            // list. Custom modes are queried afterwards whatever the result. An exception before
            // the escape call returns leaves the status at Success with validModes false, so
            // validModes tells whether the table can be used.
            NativeMethods.NTStatus retStatus = NativeMethods.NTStatus.Success;
            try
            {
                driverModes = new DriverModeTable();
                driverModes.displayID = displayID;
                driverModes.validModes = false;

                EscapeCall escape = EscapeCall.GetEscapeInterface();

                retStatus = escape.QueryModeTable(ref driverModes);
                if ((uint)retStatus == (uint)NativeMethods.NTStatus.Success && driverModes.ModeTable != null)
                {
                    driverModes.validModes = true;
                }

                driverModes.customModes = new MIVOVEXCustomMode();

                DisplayCustomMode.QueryCustomMode(displayID, ref driverModes.customModes);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("QueryDriverModeTable. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
            }
            return retStatus;
        }
        #endregion PInvoke Calls

        #region Private members
        /// <summary>
        /// Cache of paths from the last DCQueryAvailableTargets run: every active path plus one
        /// path per connected inactive target. EnumDisplayDevicesAsync, GetTargetInfo,
        /// SetCurrentModeParameters and GetPathInfo read it instead of querying the OS again.
        /// </summary>
        public static List<DCPathInfo> _availablePaths = new List<DCPathInfo>();
        /// <summary>
        /// Cached displays from the last enumeration, sorted by priority and UID. Nearly all ID
        /// validation and lookups go through this list, and EnumDisplayDevicesAsync replaces it
        /// with a new list each run.
        /// </summary>
        private static List<DisplayAdapter> _displayAdapters = new List<DisplayAdapter>();
        #endregion
    }
}
