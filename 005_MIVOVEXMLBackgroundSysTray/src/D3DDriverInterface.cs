/*
 * Turns a stored game profile into a per-application 3D driver settings structure, serializes it
 * and writes it to the registry under "3D", while keeping one driver-wide global settings
 * structure in step through an escape interface. Construction reads the platform features first
 * and then the global settings, building and pushing defaults when the driver cannot report them.
 * SetD3DDriverProfile is the main path: it flags that a profile exists, updates adaptive
 * tessellation, maps each profile enum to a driver enum through private helpers, picks a value
 * name from the executable path or game name, and writes the result. _globalSettings is shared
 * state that several methods change in memory; those changes reach the driver only when
 * SetD3DGlobalSettings runs, which SetD3DApplicationSettings and SetAdaptiveTessellation both
 * call.
 */
using System;
using System.Management;
using MIVOVEX.DataAccessLibrary.Model;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Util;
using Microsoft.Win32;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.DataAccess;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Interface for 3D driver parameter.
    /// </summary>
    public class D3DDriverInterface
    {
        /// <summary>
        /// Global setting.
        /// </summary>
        D3DGlobalSettings _globalSettings;

        /// <summary>
        /// Graphics feature supported by platform.
        /// </summary>
        global::ML.CommonLibrary.Model.System.D3DFeatures _gfxFeatures;

        /// <summary>
        /// Constructor
        /// </summary>
        public D3DDriverInterface()
        {
            // Must run before GetD3DGlobalSettings, because building the default global settings
            // reads _gfxFeatures.AdaptiveTessellation.
            _gfxFeatures = SystemInformationHandler.PlatformCapability.GetD3DFeatures();
            // Fills _globalSettings from the driver, or with pushed defaults when the driver
            // reports the call as unsupported.
            GetD3DGlobalSettings();
        }

        /// <summary>
        /// Set 3D driver profile.
        /// </summary>
        public D3DDriverPayload SetD3DDriverProfile(ProfileTable profileTable)
        {
            var returnPayload = new D3DDriverPayload();
            // Stays false unless every step finishes; any exception, including the
            // ArgumentNullException thrown just below, is caught and logged, so callers see Status
            // false rather than an exception.
            var sucess = false;
            try
            {
                if (profileTable == null)
                {
                    LoggingServices.Instance.WriteLine<D3DDriverPayload>("SetD3DDriverProfile. Null", LogLevel.Error);
                    throw new ArgumentNullException(nameof(profileTable));
                }

                // Changes the in-memory copy only; it reaches the driver when
                // SetAdaptiveTessellation or SetD3DApplicationSettings pushes the global settings.
                _globalSettings.ApplicationProfileExist = true;
                // Starts from the driver defaults rather than what is already stored for this
                // application, so a save replaces the whole structure.
                var appSettings = GetD3DDefaultApplicationSettings();
                // A stored 1 enables tessellation and any other number disables it; on platforms
                // without the feature this call changes nothing.
                SetAdaptiveTessellation(profileTable.AdaptiveTessellation == 1);
                appSettings.AnisotropicFilteringValue = SetAnisotropicValues(profileTable.AnisotropicFiltering, profileTable.AnisotropicFilteringLevel);
                // The integer is cast straight to the enum; a number with no matching member falls
                // to the helper's default, application choice.
                appSettings.VerticalSyncValue = GetVerticalSyncValue((global::ML.CommonLibrary.Model.Game.D3DModel.VerticalSync)profileTable.VerticalSync);
                // Assigned back because the helper sets fields on its argument and returns it.
                appSettings = SetAntialiasingValues(appSettings, (global::ML.CommonLibrary.Model.Game.D3DModel.AntiAliasing)profileTable.AntiAliasing, (global::ML.CommonLibrary.Model.Settings.AntiAliasingTypes)profileTable.AntiAliasingType);
                // An unknown mode number falls to the default branch and gets the performance
                // filter, the same as the explicit performance case.
                switch ((global::ML.CommonLibrary.Model.Settings.TextureFilterMode)profileTable.TextureFilteringMode)
                {
                    case global::ML.CommonLibrary.Model.Settings.TextureFilterMode.TextureFilterModePerformance:
                        appSettings.TextureFilterMode = TEXTUREFILTER.TRILINEAR_FILTER_PERFORMANCE;
                        break;
                    case global::ML.CommonLibrary.Model.Settings.TextureFilterMode.TextureFilterModeQuality:
                        appSettings.TextureFilterMode = TEXTUREFILTER.TRILINEAR_FILTER_QUALITY;
                        break;
                    default:
                        appSettings.TextureFilterMode = TEXTUREFILTER.TRILINEAR_FILTER_PERFORMANCE;
                        break;
                }
                // The registry value name prefers the executable: "C:\Games\x.exe" gives "x.exe",
                // with the full path kept in strApplicationName; with no executable, a game name
                // "Foo" gives "Foo.demo".
                string strAppEXE = string.Empty;
                if (!string.IsNullOrEmpty(profileTable.ExecutableLocation))
                {
                    // GetFullPath throws on a malformed path; the catch below turns that into
                    // Status false.
                    appSettings.strApplicationName = System.IO.Path.GetFullPath(profileTable.ExecutableLocation);
                    strAppEXE = System.IO.Path.GetFileName(profileTable.ExecutableLocation);
                }
                else if (!string.IsNullOrEmpty(profileTable.GameName))
                {
                    strAppEXE = profileTable.GameName + ".demo";
                    appSettings.strApplicationName = profileTable.GameName;
                }

                if (!string.IsNullOrEmpty(strAppEXE))
                {
                    SetD3DApplicationSettings(strAppEXE, appSettings);
                }
                else
                {
                    // Neither name is available, so nothing is written, yet the method still
                    // reports success.
                    LoggingServices.Instance.WriteLine<D3DDriverInterface>("SetD3DDriverProfile. Program name and Program EXE is empty: could be demo mode.", LogLevel.Error);
                }

                sucess = true;
            }
            catch (Exception e)
            {
                // The message and the inner exception's text are joined into one log line.
                LoggingServices.Instance.WriteLine<D3DDriverInterface>("SetD3DDriverProfile. Exception:" + e.Message + e.InnerException, LogLevel.Error);
            }

            returnPayload.Status = sucess;
            return returnPayload;
        }

        /// <summary>
        /// JSON form of SetD3DDriverProfile: a profile table in, the D3DDriverPayload out.
        /// </summary>
        public System.Threading.Tasks.Task<string> SetD3DDriverProfile(string profileTable)
        {
            // A JSON "null" deserializes to null and comes back as Status false through the null
            // check; malformed JSON throws here, outside that method's try block, and propagates.
            var returnPayload = SetD3DDriverProfile(Newtonsoft.Json.JsonConvert.DeserializeObject<ProfileTable>(profileTable));
            // The work is synchronous; the task is already complete when returned.
            return System.Threading.Tasks.Task.FromResult(Newtonsoft.Json.JsonConvert.SerializeObject(returnPayload));
        }

        /// <summary>
        /// Applies the global settings read at construction (the driver's, or the defaults) at start-up.
        /// </summary>
        public void ProcessD3DStartupGlobal()
        {
            // Pushes whatever _globalSettings holds now, including any in-memory changes made
            // since construction.
            SetD3DGlobalSettings();
        }

        /// <summary>
        /// Get vertical syncronization type.
        /// </summary>
        /// <param name="type">Given type.</param>
        /// <returns>Associated driver value.</returns>
        private D3D_VERTICAL_SYNC GetVerticalSyncValue(global::ML.CommonLibrary.Model.Game.D3DModel.VerticalSync type)
        {
            // Any value outside the three known members maps to application choice.
            switch (type)
            {
                case global::ML.CommonLibrary.Model.Game.D3DModel.VerticalSync.VerticalSyncOff:
                    return D3D_VERTICAL_SYNC.CUSTOM_VSYNC_ALWAYS_OFF;

                case global::ML.CommonLibrary.Model.Game.D3DModel.VerticalSync.VerticalSyncOn:
                    return D3D_VERTICAL_SYNC.CUSTOM_VSYNC_ALWAYS_ON;

                case global::ML.CommonLibrary.Model.Game.D3DModel.VerticalSync.VerticalSyncApplicationSetting:
                    return D3D_VERTICAL_SYNC.CUSTOM_VSYNC_APPLICATION_CHOICE;

                default:
                    return D3D_VERTICAL_SYNC.CUSTOM_VSYNC_APPLICATION_CHOICE;
            }
        }

        /// <summary>
        /// Set anisotropic value.
        /// </summary>
        private D3D_ANISOTROPIC_FILTERING SetAnisotropicValues(global::ML.CommonLibrary.Model.Game.D3DModel.AnisotropicFiltering anisotropicFiltering, 
            global::ML.CommonLibrary.Model.Settings.AnisotropicFilterLevel anisotropicFilterLevel)
        {
            // Only Enable with a known level forces a level: Enable with 8x gives the 8X value,
            // Enable with an unknown level, Disable and any unknown mode all give application
            // choice.
            switch (anisotropicFiltering)
            {
                case global::ML.CommonLibrary.Model.Game.D3DModel.AnisotropicFiltering.AnisotropicDisable:
                    return D3D_ANISOTROPIC_FILTERING.CUSTOM_ANISOTROPIC_APPLICATION_CHOICE;
                case global::ML.CommonLibrary.Model.Game.D3DModel.AnisotropicFiltering.AnisotropicEnable:
                    switch (anisotropicFilterLevel)
                    {
                        case global::ML.CommonLibrary.Model.Settings.AnisotropicFilterLevel.AnisotropicFilterLevel2xAf:
                            return D3D_ANISOTROPIC_FILTERING.CUSTOM_ANISOTROPIC_2X;
                        case global::ML.CommonLibrary.Model.Settings.AnisotropicFilterLevel.AnisotropicFilterLevel4xAf:
                            return D3D_ANISOTROPIC_FILTERING.CUSTOM_ANISOTROPIC_4X;
                        case global::ML.CommonLibrary.Model.Settings.AnisotropicFilterLevel.AnisotropicFilterLevel8xAf:
                            return D3D_ANISOTROPIC_FILTERING.CUSTOM_ANISOTROPIC_8X;
                        case global::ML.CommonLibrary.Model.Settings.AnisotropicFilterLevel.AnisotropicFilterLevel16xAf:
                            return D3D_ANISOTROPIC_FILTERING.CUSTOM_ANISOTROPIC_16X;
                        default:
                            return D3D_ANISOTROPIC_FILTERING.CUSTOM_ANISOTROPIC_APPLICATION_CHOICE;
                    }

                case global::ML.CommonLibrary.Model.Game.D3DModel.AnisotropicFiltering.AnisotropicApplicationSetting:
                    return D3D_ANISOTROPIC_FILTERING.CUSTOM_ANISOTROPIC_APPLICATION_CHOICE;
                default:
                    return D3D_ANISOTROPIC_FILTERING.CUSTOM_ANISOTROPIC_APPLICATION_CHOICE;
            }
        }

        /// <summary>
        /// Set antialias value.
        /// </summary>
        private D3DApplicationSettings SetAntialiasingValues(D3DApplicationSettings appSettings, global::ML.CommonLibrary.Model.Game.D3DModel.AntiAliasing antiAliasing,
            global::ML.CommonLibrary.Model.Settings.AntiAliasingTypes antiAliasingTypes)
        {            
            // A value matching none of the three branches leaves both fields as passed in, which
            // from the defaults means MSAA application choice and CMAA off.
            if (antiAliasing == global::ML.CommonLibrary.Model.Game.D3DModel.AntiAliasing.AntiAliasingDisable)
            {
                appSettings.MSAAValue = D3D_MSAA.CUSTOM_MSAA_DISABLED;
                appSettings.CMAAValue = D3D_CMAA.D3D_CMAA_SETTING_TURN_OFF;
            }
            else if (antiAliasing == global::ML.CommonLibrary.Model.Game.D3DModel.AntiAliasing.AntiAliasingApplicationSetting)
            {
                appSettings.MSAAValue = D3D_MSAA.CUSTOM_MSAA_APPLICATION_CHOICE;
                appSettings.CMAAValue = D3D_CMAA.D3D_CMAA_ENHANCE_APPLICATION;
            }
            else if (antiAliasing == global::ML.CommonLibrary.Model.Game.D3DModel.AntiAliasing.AntiAliasingEnable)
            {
                // CMAA selected maps to MSAA disabled plus CMAA override; an MSAA type keeps the
                // application's choice with CMAA enhance.
                if (antiAliasingTypes == global::ML.CommonLibrary.Model.Settings.AntiAliasingTypes.CMAA)
                {
                    appSettings.MSAAValue = D3D_MSAA.CUSTOM_MSAA_DISABLED;
                    appSettings.CMAAValue = D3D_CMAA.D3D_CMAA_OVERRIDE_APPLICATION;
                }
                else
                {
                    appSettings.MSAAValue = D3D_MSAA.CUSTOM_MSAA_APPLICATION_CHOICE;
                    appSettings.CMAAValue = D3D_CMAA.D3D_CMAA_ENHANCE_APPLICATION;
                }
            }
            return appSettings;
        }

        /// <summary>
        /// Delete 3D driver profile
        /// </summary>
        /// <param name="profileName">Profile name</param>
        /// <returns>Operation result.</returns>
        public D3DDeleteDriverPayload DeleteD3DDriverProfile(string profileName)
        {
            var returnPayload = new D3DDeleteDriverPayload();
            var sucess = false;

            // A null or empty name skips the delete and returns Status false; the delete touches
            // HKLM only.
            if (!string.IsNullOrEmpty(profileName))
            {
                RegistryService.DeleteHKLM("3D", profileName, true);
                // Status true means a delete was issued; its outcome is not checked.
                sucess = true;
            }

            returnPayload.Status = sucess;
            return returnPayload;
        }

        /// <summary>
        /// Get default setting.
        /// </summary>
        private D3DApplicationSettings GetD3DDefaultApplicationSettings()
        {
            // TextureFilterMode is not set here and keeps its type default until the caller
            // assigns it.
            return new D3DApplicationSettings
            {
                AnisotropicFilteringValue = D3D_ANISOTROPIC_FILTERING.CUSTOM_ANISOTROPIC_APPLICATION_CHOICE,
                VerticalSyncValue = D3D_VERTICAL_SYNC.CUSTOM_VSYNC_APPLICATION_CHOICE,
                MSAAValue = D3D_MSAA.CUSTOM_MSAA_APPLICATION_CHOICE,
                CMAAValue = D3D_CMAA.D3D_CMAA_SETTING_TURN_OFF,
            };
        }

        /// <summary>
        /// Get 3D Driver application setting.
        /// </summary>
        /// <param name="appName">Given application name.</param>
        /// <returns>Application setting.</returns>
        private D3DApplicationSettings GetD3DApplicationSettings(string appName)
        {
            // A missing registry value yields the defaults; any failure is logged and rethrown as
            // a new Exception without the original attached, so callers learn only that it failed.
            try
            {
                object regValue = null;
                D3DApplicationSettings d3dSetting;
                regValue = RegistryService.ReadHKLM("3D", appName, true);
                if (regValue == null)
                {
                    d3dSetting = GetD3DDefaultApplicationSettings();
                }
                else
                {
                    // The stored value must be binary; anything else makes this cast throw, which
                    // the catch below handles.
                    var buffer = (byte[])regValue;
                    d3dSetting = DriverInterface<D3DApplicationSettings>.GetStructure(buffer);
                }

                return d3dSetting;
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<D3DDriverInterface>("GetD3DApplicationSettings. Exception:" + e.Message + e.InnerException, LogLevel.Error);
                throw new Exception();
            }
        }

        /// <summary>
        /// Get the default 3D driver setting.
        /// </summary>
        public DefaultSettingModel GetD3DDefaultSettings()
        {
            // These are profile-level defaults in the profile's own enum terms, separate from the
            // driver-level defaults above; nothing is read from or written to the registry or
            // driver.
            var settings = new DefaultSettingModel()
            {
                AnisotropicFiltering = global::ML.CommonLibrary.Model.Game.D3DModel.AnisotropicFiltering.AnisotropicApplicationSetting,
                AnisotropicFilteringLevel = global::ML.CommonLibrary.Model.Settings.AnisotropicFilterLevel.AnisotropicFilterLevel2xAf,
                VerticalSync = global::ML.CommonLibrary.Model.Game.D3DModel.VerticalSync.VerticalSyncApplicationSetting,
                AntiAliasing = global::ML.CommonLibrary.Model.Game.D3DModel.AntiAliasing.AntiAliasingDisable,
                AntiAliasingType = global::ML.CommonLibrary.Model.Settings.AntiAliasingTypes.AntiAliasingTypeMsaa,
                AntiAliasingSamplingLevel = 1,
                AdaptiveTessellation = 1,
                TextureFiltering = 1,
                TextureFilteringMode = global::ML.CommonLibrary.Model.Settings.TextureFilterMode.TextureFilterModePerformance,
                FramePacing = 1
            };
            return settings;
        }

        /// <summary>
        /// Set 3D Driver application setting.
        /// </summary>
        /// <param name="appName">Name of application</param>
        /// <param name="appSettings">Perticular applciation setttings</param>
        public void SetD3DApplicationSettings(string appName, D3DApplicationSettings appSettings)
        {
            // The global settings are pushed before the value is written, so a change such as
            // ApplicationProfileExist from SetD3DDriverProfile reaches the driver even when
            // adaptive tessellation is unsupported.
            var bytes = (DriverInterface<D3DApplicationSettings>.GetByteArray(appSettings));
            SetD3DGlobalSettings();
            // The same bytes go to both HKCU and HKLM under the same value name.
            RegistryService.WriteHKCU("3D", appName, bytes, RegistryValueKind.Binary, true);
            RegistryService.WriteHKLM("3D", appName, bytes, RegistryValueKind.Binary, true);
        }

        /// <summary>
        /// Get default global settings.
        /// </summary>
        private D3DGlobalSettings GetD3DDefaultGlobalSettings()
        {
            var d3DGlobalSettings = new D3DGlobalSettings();
            d3DGlobalSettings.ApplicationOptimalModeEnable = D3D_AIL.AIL_ENABLE;
            d3DGlobalSettings.ApplicationProfileExist = true;
            // On platforms without the feature, AdaptiveTessellation keeps the type's default
            // value.
            if (_gfxFeatures.AdaptiveTessellation)
            {
                d3DGlobalSettings.AdaptiveTessellation = D3D_AT.CUSTOM_AT_DISABLE;
            }
            return d3DGlobalSettings;
        }

        /// <summary>
        /// Get 3D driver global setting.
        /// </summary>
        private void GetD3DGlobalSettings()
        {
            var d3dEscapeCall = EscapeCall.GetEscapeInterface();
            // The escape call fills _globalSettings by reference; false means the driver could not
            // supply them.
            var isSupported = d3dEscapeCall.GetD3DGlobalSettings(ref _globalSettings);
            if (!isSupported)
            {
                _globalSettings = GetD3DDefaultGlobalSettings();
                // Pushing the defaults at once keeps the driver and the in-memory copy equal from
                // construction onwards.
                SetD3DGlobalSettings();
            }
        }

        /// <summary>
        /// Set 3D driver global settings.
        /// </summary>
        public void SetD3DGlobalSettings()
        {
            var d3dEscapeCall = EscapeCall.GetEscapeInterface();
            // The whole structure is sent each time, so every pending in-memory change goes with
            // it.
            d3dEscapeCall.SetD3DGlobalSettings(_globalSettings);
        }

        /// <summary>
        /// Set the state for adaptive tessellation.
        /// </summary>
        /// <param name="bEnable">Adaptive Tessellation state</param>
        public void SetAdaptiveTessellation(bool bEnable)
        {
            // When the platform lacks the feature, neither the field nor the driver is touched.
            if (_gfxFeatures.AdaptiveTessellation)
            {
                if (bEnable)
                {
                    _globalSettings.AdaptiveTessellation = D3D_AT.CUSTOM_AT_ENABLE;
                }
                else
                {
                    _globalSettings.AdaptiveTessellation = D3D_AT.CUSTOM_AT_DISABLE;
                }
                SetD3DGlobalSettings();
            }
        }

        /// <summary>
        /// Get the state for adaptive tessellation.
        /// </summary>
        /// <returns>Adaptive Tessellation state</returns>
        public bool GetAdaptiveTessellation()
        {
            if (_gfxFeatures.AdaptiveTessellation)
            {
                // Rereads from the driver, discarding unpushed in-memory changes; if the read is
                // unsupported, defaults are built and pushed again.
                GetD3DGlobalSettings();
                // Compares the raw numeric value with zero rather than with a named member: zero
                // returns true, any other value false.
                if ((uint)_globalSettings.AdaptiveTessellation == 0u)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
