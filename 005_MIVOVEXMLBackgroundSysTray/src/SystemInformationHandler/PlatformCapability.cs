/*
 * Reads graphics platform facts for the tray app from a driver system-information query, and
 * answers capability questions from them. The private GetSystemInformation fills the shared
 * _systemInformation once and sets a cached flag only on success, so a failed query is retried by
 * the next caller. GetCoreFamily maps the reported product family to a core family and keeps the
 * result in GenCore. GetD3DFeatures and GetMaxSupportedPipes build on that family. Other members
 * ask the escape interface, DisplayManager, DisplayColor or the Windows light sensor directly, and
 * most log exceptions and return a fallback instead of rethrowing.
 */
using ML.CommonLibrary;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.System;
using Newtonsoft.Json;
using MIVOVEX.ML.BackgroundSysTray.Display;
using System;
using System.Collections.Generic;
using System.Globalization;
using Windows.Devices.Sensors;

namespace MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler
{
    public static class PlatformCapability
    {
        /// <summary>
        /// Backing store for GenCore; CoreFamily.Unknown here means the family has not been
        /// resolved yet, so GetCoreFamily computes it again.
        /// </summary>
        private static CoreFamily _genCore;
        /// <summary>
        /// Shared result of the driver query, written by reference in GetSystemInformation and read
        /// by the getters below.
        /// </summary>
        private static MIVOVEXSystemInformation _systemInformation;
        /// <summary>
        /// Set only when the driver query returns NTStatus.Success; while false, every getter
        /// triggers a new query.
        /// </summary>
        private static bool _bSysInformationCached = false;

        public static CoreFamily GenCore
        {
            get
            {
                return _genCore;
            }
            set
            {
                _genCore = value;
            }
        }

        /// <summary>
        /// Get GOP Version
        /// </summary>
        /// <returns></returns>
        public static string GetGOPVersion()
        {
            try
            {
                GetSystemInformation();
                // Returns whatever the structure holds even if the query just failed, because
                // GetSystemInformation reports failure only through the log.
                return _systemInformation.GOPVersion;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("GetGOPVersion: " + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return string.Empty;
        }

        /// <summary>
        /// Retrieves Max BIOS Graphics Memory from Miniport for the platform
        /// </summary>
        /// <returns>Max video memory size in MB, 1024 MB when it cannot be retrieved</returns>
        public static uint GetGfxMaxMemorySize()
        {
            try
            {
                GetSystemInformation();
                // The driver reports bytes and this converts to MB, for example 2147483648 /
                // 1048576 = 2048. The 1024 fallback below applies only when an exception is
                // thrown, not when the query fails quietly.
                return (uint)(_systemInformation.DVMTMemSize.ulMaxVidMemSize / (1024 * 1024));
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("GetGfxMaxMemorySize:" + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return 1024;
        }

        /// <summary>
        /// Video features the platform supports, as the driver reports them in its system
        /// information; 0 when they cannot be read.
        /// </summary>
        public static uint GetSupportedVideoFeatures()
        {
            // The query result is not checked here, so the returned value is whatever FeatureList
            // currently holds.
            GetSystemInformation();
            return _systemInformation.FeatureList;
        }

        /// <summary>
        /// Media capability of the platform as JSON.
        /// </summary>
        public static string GetMediaCapability()
        {
            // Serializes a freshly constructed MediaFeatures and does not consult the driver's
            // system information.
            return JsonConvert.SerializeObject(new MediaFeatures());
        }

        /// <summary>
        /// Retrieves Gen Core
        /// </summary>
        /// <returns>Core family of the graphics platform</returns>
        public static CoreFamily GetCoreFamily()
        {
            // A resolved family is returned from the cache without another driver query; a value
            // set through the GenCore setter is returned the same way.
            if (GenCore != CoreFamily.Unknown)
            {
                return GenCore;
            }
            GetSystemInformation();
            // If the query failed, Unknown is returned and nothing is cached, so a later call
            // tries again.
            if (!_bSysInformationCached)
            {
                return CoreFamily.Unknown;
            }

            // Every branch below assigns a family other than Unknown, so once system information
            // is cached the family is resolved for good.
            GenCore = CoreFamily.Unknown;

            switch (_systemInformation.MivovexPlatformInfo.ProductFamily)
            {
                case GFX_PRODUCT_FAMILY.IGFX_VALLEYVIEW:
                case GFX_PRODUCT_FAMILY.IGFX_CRESTLINE:
                case GFX_PRODUCT_FAMILY.IGFX_BROOKDALE:
                case GFX_PRODUCT_FAMILY.IGFX_BRODWATER:
                case GFX_PRODUCT_FAMILY.IGFX_EAGLELAKE:
                case GFX_PRODUCT_FAMILY.IGFX_IRONLAKE:
                case GFX_PRODUCT_FAMILY.IGFX_SANDYBRIDGE:
                case GFX_PRODUCT_FAMILY.IGFX_IVYBRIDGE:
                case GFX_PRODUCT_FAMILY.IGFX_HASWELL:
                case GFX_PRODUCT_FAMILY.IGFX_CHERRYVIEW:
                    {
                        GenCore = CoreFamily.GenerationSeven;
                    }
                    break;

                case GFX_PRODUCT_FAMILY.IGFX_SKYLAKE:
                case GFX_PRODUCT_FAMILY.IGFX_BROXTON:
                case GFX_PRODUCT_FAMILY.IGFX_GOLDWATER:
                case GFX_PRODUCT_FAMILY.IGFX_BLACKTOP:
                case GFX_PRODUCT_FAMILY.IGFX_WHITETIP:
                case GFX_PRODUCT_FAMILY.IGFX_WARPLOCK:
                case GFX_PRODUCT_FAMILY.IGFX_MINNOW:
                case GFX_PRODUCT_FAMILY.IGFX_GENERICAVXIMPL:
                    {
                        GenCore = CoreFamily.GenerationNineAndAbove;
                    }
                    break;

                case GFX_PRODUCT_FAMILY.IGFX_ICELAKE_LP:
                case GFX_PRODUCT_FAMILY.IGFX_LAKEFIELD:
                case GFX_PRODUCT_FAMILY.IGFX_ICELAKE_HP:
                case GFX_PRODUCT_FAMILY.IGFX_TIGERLAKE_HP:
                case GFX_PRODUCT_FAMILY.IGFX_DG1:
                    {
                        GenCore = CoreFamily.GenerationNextAndAbove;
                    }
                    break;

                default:
                    {
                        // Families not listed above are classed by their position in the
                        // GFX_PRODUCT_FAMILY enum: below IGFX_SKYLAKE is Gen7, from IGFX_SKYLAKE
                        // up to but not including IGFX_DG1 is Gen9 and above, and anything else is
                        // the next generation. This depends on the enum's numeric order.
                        if (_systemInformation.MivovexPlatformInfo.ProductFamily < GFX_PRODUCT_FAMILY.IGFX_SKYLAKE)
                            GenCore = CoreFamily.GenerationSeven;
                        else if (_systemInformation.MivovexPlatformInfo.ProductFamily < GFX_PRODUCT_FAMILY.IGFX_DG1)
                            GenCore = CoreFamily.GenerationNineAndAbove;
                        else
                            GenCore = CoreFamily.GenerationNextAndAbove;
                        break;
                    }
            }

            return GenCore;
        }

        /// <summary>
        /// Returns Supported D3D Features
        /// </summary>
        /// <returns>Gen7 support neither TextureFiltering or Tessellation
        /// Gen8P support both
        /// </returns>
        public static D3DFeatures GetD3DFeatures()
        {
            // Every CoreFamily value used here has an entry, including GenerationEightZeroAndFive,
            // which GetCoreFamily never produces itself. A family missing from the table makes the
            // indexer throw.
            var supportedFeatures = new Dictionary<CoreFamily, D3DFeatures>()
            {
                {CoreFamily.Unknown,                    new D3DFeatures() { AdaptiveTessellation = false, TextureFiltering = false }},
                {CoreFamily.GenerationSeven,            new D3DFeatures() { AdaptiveTessellation = false, TextureFiltering = false }},
                {CoreFamily.GenerationEightZeroAndFive, new D3DFeatures() { AdaptiveTessellation = true,  TextureFiltering = true }},
                {CoreFamily.GenerationNineAndAbove,     new D3DFeatures() { AdaptiveTessellation = true,  TextureFiltering = true }},
                {CoreFamily.GenerationNextAndAbove,     new D3DFeatures() { AdaptiveTessellation = true,  TextureFiltering = true }}
            };

            // If the lookup throws, the caller receives this default-constructed instance.
            D3DFeatures feature = new D3DFeatures();
            try
            {
                var gen = PlatformCapability.GetCoreFamily();
                feature = supportedFeatures[gen];
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("GetD3DFeatures: Exception - " + ex.Message + ex.InnerException, LogLevel.Error);
            }

            return feature;
        }

        /// <summary>
        /// Returns Supported Graphics Features
        /// </summary>
        /// <returns>Whether an adaptive sync display is present</returns>
        public static DisplayGraphicsFeatures GetGraphicsCapability()
        {
            DisplayGraphicsFeatures graphicsFeatures = new DisplayGraphicsFeatures();
            try
            {
                // Set before the escape call so that an exception leaves AdaptiveSync false rather
                // than unset.
                graphicsFeatures.AdaptiveSync = false;
                EscapeCall escapeCall = EscapeCall.GetEscapeInterface();
                graphicsFeatures.AdaptiveSync = escapeCall.AdaptiveSyncDisplayPresent(-1);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("GetGraphicsCapability: Exception - " + ex.Message + ex.InnerException, LogLevel.Error);
            }

            return graphicsFeatures;
        }

        /// <summary>
        /// Returns number of Pipes Supported
        /// </summary>
        /// <returns>Platform pipe count for Gen9 and above, 3 Pipes otherwise</returns>
        public static string GetMaxSupportedPipes()
        {
            // Ensures the structure is loaded even when GetCoreFamily returns a cached GenCore
            // without querying.
            GetSystemInformation();

            // This is an ordinal enum comparison, so it holds for every family whose value is at
            // or above GenerationNineAndAbove. When the family is Unknown because the query
            // failed, it falls through to the fixed answer.
            if (GetCoreFamily() >= CoreFamily.GenerationNineAndAbove)
            {
                // The count is formatted with the invariant culture so callers always get plain
                // digits, for example "4".
                return (_systemInformation.MivovexPlatformInfo.MaxSupportedPipes).ToString(CultureInfo.InvariantCulture);
            }

            return "3";
        }

        /// <summary>
        /// Function to determine if there are Intel adapters on the system
        /// </summary>
        /// <returns>Boolean value if the IntelAdapter is present</returns>
        public static bool IsIntelAdapterPresent()
        {
            // Returns on the first Intel adapter; an empty adapter list gives false.
            foreach (var adapter in DisplayManager.DisplayAdaptersList)
            {
                if (adapter.intelAdapter)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns display color capability
        /// </summary>
        /// <param name="displayID">displayID</param>
        /// <returns>DisplayColorFeatures</returns>
        public static DisplayColorFeatures GetDisplayColorCapability(string displayID)
        {
            DisplayColorFeatures colorCapability = new DisplayColorFeatures();

            // IsDisplayIDValid yields the adapter index for the display, or -1 when the ID is not
            // recognised.
            int adapterIndex = DisplayManager.IsDisplayIDValid(displayID);
            if (-1 != adapterIndex)
            {
                // Invalid IDs and non-Intel adapters both get the default-constructed
                // DisplayColorFeatures.
                if (DisplayManager.IsIntelAdapter(adapterIndex))
                {
                    string colorFeatures = DisplayColor.GetDisplayColorFeatures(adapterIndex);
                    // The color query returns JSON wrapped in a DisplayColorData, and only its
                    // ColorFeatures part is kept.
                    colorCapability = JsonConvert.DeserializeObject<DisplayColorData>(colorFeatures).ColorFeatures;
                }
            }

            return colorCapability;
        }

        /// <summary>
        /// Returns true/false based on the ALS availability
        /// </summary>
        /// <returns></returns>
        public static bool ALSSensorAvailable()
        {
            bool sensorAvailable = false;
            // LightSensor.GetDefault returns null when the system has no ambient light sensor, and
            // that null check is the whole test.
            var als = LightSensor.GetDefault();
            if (null != als)
            {
                sensorAvailable = true;
            }

            return sensorAvailable;
        }

        /// <summary>
        /// Retrieves MIVOVEXSysCall Information
        /// </summary>
        private static void GetSystemInformation()
        {
            // After one successful query the cached data is reused for the rest of the process.
            if (_bSysInformationCached)
            {
                return;
            }

            try
            {
                EscapeCall escapeCall = EscapeCall.GetEscapeInterface();
                // The structure is passed by reference, so a failed call can still leave it partly
                // or wholly written.
                var status = escapeCall.GetSystemInformation(ref _systemInformation);

                if (NativeMethods.NTStatus.Success == status)
                {
                    _bSysInformationCached = true;
                }
                else
                {
                    // A non-success status is only logged; callers learn of it solely through
                    // _bSysInformationCached staying false.
                    LoggingServices.Instance.WriteLine<PlatformInformation>("GetSystemInformaiton: failed.", LogLevel.Error);
                }
            }
            catch (Exception)
            {
                // Exceptions are logged and swallowed here, so public callers never see a failure
                // from this method.
                LoggingServices.Instance.WriteLine<PlatformInformation>("GetSystemInformaiton:", LogLevel.Error);
            }
        }
    }
}
