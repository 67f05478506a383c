/*
 * Applies a game profile by overwriting each user settings file's whole text with the profile's
 * text, then letting derived classes adjust it through AdditionalModification and
 * ReplaceResolution. The results are collected in ModifiedUserFilesContent rather than written
 * here. The two checks relax the base class's verdicts: an inactive profile is reported as still
 * applicable when a user file exists, and a profile is applicable only if every user settings file
 * exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Igloo.Core.Common;
using Igloo.Core.TELVIRIX.Config;
using Igloo.Core.IO;
using Igloo.Core.Extensions;

namespace Igloo.Core.TELVIRIX
{
    public abstract class TelvirixReplaceConfig : TelvirixBaseConfig
    {
        /// <summary>
        /// Uses original user's settings file and replaces settings with
        /// the profile settings attributes
        /// </summary>
        protected override IntPtr ModifyUserSettings()
        {
            // A new dictionary per call, so a second call starts empty; Add below still throws if
            // two settings files share a FileName.
            ModifiedUserFilesContent = new Dictionary<string, string>();

            // Both flags persist across files, so a change in any single file is enough to produce
            // the warning code.
            bool urlIsChanged = false;
            bool resolutionIsChanged = false;

            foreach (SettingsFile fileOb in GameSettingFiles)
            {
                Logger.Info($"Applying Profile settings to {fileOb.FileName}");
                string profileConfigContent = File.ReadAllText(GetProfileTempFilePath(fileOb.FileName));
                // File.ReadAllText throws if either the profile temp file or the user file is
                // missing, and nothing here catches it.
                string userConfigContent = File.ReadAllText(BaseConfig.GetUserFilePath(fileOb.FileName));
                Logger.Info("User and Profile config files read");

                Logger.Info("Replacing all user settings");
                userConfigContent = profileConfigContent; // Replace all the settings in the original user's file
                Logger.Info("All user settings replaced");

                AdditionalModification(fileOb.FileName, ref userConfigContent, ref urlIsChanged);

                if (fileOb.ContainsResolution) resolutionIsChanged = ReplaceResolution(userConfigContent, profileConfigContent, out userConfigContent);

                ModifiedUserFilesContent.Add(fileOb.FileName, userConfigContent);
            }
            // For example, with one file where only the URL changed, urlIsChanged is true and the
            // result is GAME_PROFILE_WARN_OPTIONS_NOT_PRESENT.
            return (IntPtr) (int) ((urlIsChanged || resolutionIsChanged) ? ReturnCode.GAME_PROFILE_WARN_OPTIONS_NOT_PRESENT : ReturnCode.OK);
        }

        /// <summary>
        /// Compares profile settings attributes and user settings related to TELVIRIX optimization attributes
        /// </summary>
        /// <returns></returns>
        protected override IntPtr VerifyIsProfileActive()
        {
            IntPtr result = base.VerifyIsProfileActive();
            // Only the inactive result is refined; every other base result is returned unchanged.
            if (result == (IntPtr) (int) ReturnCode.GAME_PROFILE_INACTIVE)
            {
                foreach (SettingsFile gameOb in GameSettingFiles)
                {
                    if (File.Exists(BaseConfig.GetUserFilePath(gameOb.FileName)))
                    {
                        Logger.Warning($"Settings mismatch but {gameOb.FileName} file exists so the settings can be applied");
                        // Once any file is found, later files cannot reset this code.
                        result = (IntPtr) (int) ReturnCode.GAME_PROFILE_INACTIVE_USER_CONFIG_EXISTS;
                    }
                }
            }
            return result;
        }

        protected override IntPtr VerifyIsProfileApplicable()
        {
            ReturnCode returnCode = ReturnCode.OK;
            // The loop does not stop at the first missing file, so each missing file gets its own
            // warning.
            foreach (SettingsFile settingsFile in GameSettingFiles)
            {
                Logger.Info($"Comparing settings in {settingsFile.FileName} file");
                if (!File.Exists(BaseConfig.GetUserFilePath(settingsFile.FileName)))
                {
                    Logger.Warning($"User's {settingsFile.FileName} file doesn't exist");
                    returnCode = ReturnCode.SETTINGS_NOT_APPLICABLE;
                }
            }
            return (IntPtr) (int) returnCode;
        }

        protected TelvirixReplaceConfig(TelvirixConfiguration telvirixConfiguration) : base(telvirixConfiguration) {}
    }
}
