/*
 * Reads and writes named string rows through three helpers: Read returns null for a missing row,
 * ReadBool falls back to a given default, and Save writes a new row with the name and value.
 * Booleans are stored with bool.ToString and read back with bool.TryParse, so anything unparsable
 * counts as unset. Bridge calls and store access run on the thread pool via Task.Run, and change
 * messages go out only after the save has completed. The display lock lives only on the driver
 * side and is never stored here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Message;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.ViewModel.Preferences;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Preferences;

namespace MIVOVEX.Core.Service.Preferences
{
    /// <summary>
    /// The app's preferences, kept in the store's PreferencesTable ("Theme", "Promotions",
    /// "Notifications", "EnableTrayIcon" which the tray reads at its start, "ShowGaming"); the tray
    /// icon is also told to the tray (TrayIcon), whether games are shown defaults to the driver's
    /// setting and the display lock is the driver's (PreferencesGetData). A change of promotions or
    /// of games shown is sent to the screens that show them.
    /// </summary>
    public class PreferencesService : IPreferencesService
    {
        /// <summary>
        /// Both the theme list shown and the lookup for the stored theme; a stored number that is
        /// not among these keys makes GetSelectedTheme throw.
        /// </summary>
        private static readonly Dictionary<ThemeProfiles, TranslationId> Themes = new Dictionary<ThemeProfiles, TranslationId>
        {
            { ThemeProfiles.Nebula, TranslationId.Preferences_Nebula_Theme_Title },
            { ThemeProfiles.Acrylic, TranslationId.Preferences_Acrylic_Theme_Title },
            { ThemeProfiles.IceLake, TranslationId.Preferences_IceLake_Theme_Title },
            { ThemeProfiles.Gamer, TranslationId.Preferences_Gamer_Theme_Title },
            { ThemeProfiles.Creator, TranslationId.Preferences_Creator_Theme_Title },
            { ThemeProfiles.Waves, TranslationId.Preferences_Waves_Theme_Title },
            { ThemeProfiles.Outrun, TranslationId.Preferences_Outrun_Theme_Title },
        };

        public Task<List<AppThemeSelector>> GetAppThemes() =>
            Task.FromResult(Themes.Select(x => new AppThemeSelector((int)x.Key, x.Value, x.Key)).ToList());

        // Kept by number: a theme's name can be read as another of the same value.
        public Task SetTheme(ThemeProfiles curentTheme) => Save("Theme", ((int)curentTheme).ToString());

        public Task<AppThemeSelector> GetCurrentTheme() => Task.FromResult(GetSelectedTheme());

        public AppThemeSelector GetSelectedTheme()
        {
            // Blocks the caller until the store read completes, since this method is synchronous.
            string value = Read("Theme").GetAwaiter().GetResult();
            // A missing or non-numeric value selects DefaultTheme.
            var theme = int.TryParse(value, out int stored) ? (ThemeProfiles)stored : ThemeProfiles.DefaultTheme;
            return new AppThemeSelector((int)theme, Themes[theme], theme);
        }

        public Task<bool> GetPromotionValue() => ReadBool("Promotions", true);

        public async Task SetPromotions(bool value)
        {
            await Save("Promotions", value.ToString()).ConfigureAwait(false);
            ServiceLocator.GetService<IMessenger>().Send(new PromotionsChangedMessage(value));
        }

        public Task<bool> GetNotificationValue() => ReadBool("Notifications", true);

        public Task SetNotifications(bool value) => Save("Notifications", value.ToString());

        public async Task SetNotificationTrayIcon(bool value)
        {
            await Save("EnableTrayIcon", value.ToString()).ConfigureAwait(false);
            // The tray is told only after the save, and its reply is not checked.
            await Task.Run(() => DesktopBridgeUtil.Call<TrayIconReturnPayload>(BridgeCommand.TrayIcon, new TrayIconPayload { Value = value })).ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike promotions and notifications, which default to true, the tray icon counts as off
        /// when unset.
        /// </summary>
        public Task<bool> GetTrayIconEnabledValue() => ReadBool("EnableTrayIcon", false);

        public async Task<bool> GetShowGamingEnabledValue()
        {
            string value = await Read("ShowGaming").ConfigureAwait(false);
            // A stored choice always wins; the driver is asked only when none is stored.
            if (bool.TryParse(value, out bool stored))
            {
                return stored;
            }
            var reply = await Task.Run(() => DesktopBridgeUtil.Call<CorporateUserSettingPayload>(BridgeCommand.PreferencesGetData,
                new PreferencesInputPayload { Type = PreferenceGeneralType.Get_Basic_Settings })).ConfigureAwait(false);
            // A failed bridge call also shows games; otherwise they are hidden only when the
            // driver reports Disabled.
            return !reply.IsSuccess || reply.Payload.IsGamingEnabled != UserModesEnum.Disabled;
        }

        public async Task SetGamingValue(bool value)
        {
            await Save("ShowGaming", value.ToString()).ConfigureAwait(false);
            ServiceLocator.GetService<IMessenger>().Send(new OnShowGamesChanged(value));
        }

        public async Task<bool> GetLockDisplayEnabledValue() => (await GetLockDisplay().ConfigureAwait(false)).Enabled;

        public async Task<bool> GetLockDisplaySupportedValue() => (await GetLockDisplay().ConfigureAwait(false)).Supported;

        /// <summary>
        /// Supported is always sent as true; the value is not written to the store.
        /// </summary>
        public Task SetLockDisplayValue(bool value) =>
            Task.Run(() => DesktopBridgeUtil.Call<LockDisplayResultPayload>(BridgeCommand.PreferencesGetData, new PreferencesInputPayload
            {
                Type = PreferenceGeneralType.Set_Lock_Display,
                LockDisplayInputPayloadValue = new LockDisplayInputPayload { Supported = true, Enabled = value }
            }));

        private static async Task<LockDisplayResultPayload> GetLockDisplay()
        {
            var reply = await Task.Run(() => DesktopBridgeUtil.Call<LockDisplayResultPayload>(BridgeCommand.PreferencesGetData,
                new PreferencesInputPayload { Type = PreferenceGeneralType.Get_Lock_Display })).ConfigureAwait(false);
            // A failed call yields a new payload with that type's default values rather than null.
            return reply.IsSuccess ? reply.Payload : new LockDisplayResultPayload();
        }

        private static async Task<bool> ReadBool(string name, bool defaultValue) =>
            bool.TryParse(await Read(name).ConfigureAwait(false), out bool value) ? value : defaultValue;

        private static async Task<string> Read(string name)
        {
            var row = await Task.Run(() => ServiceLocator.GetService<IDatabaseService>().Database.GetPreferencesSettingAsync(name)).ConfigureAwait(false);
            // Id above 0 marks a row that exists; the row itself must not be null, or Id throws.
            return row.Id > 0 ? row.Value : null;
        }

        /// <summary>
        /// A new row carrying only the name and value; the Id is left unset.
        /// </summary>
        private static Task Save(string name, string value) =>
            Task.Run(() => ServiceLocator.GetService<IDatabaseService>().Database.SavePreferencesAsync(new PreferencesTable { Name = name, Value = value }));
    }
}
