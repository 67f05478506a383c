/*
 * Declares asynchronous get and set pairs for user preferences covering theme, promotions,
 * notifications, tray icon, gaming and lock display. Each boolean setter takes the new value
 * directly.
 */
using MIVOVEX.Core.ViewModel.Preferences;
using ML.CommonLibrary.Model.Preferences;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Preferences
{
    public interface IPreferencesService
    {
        Task<List<AppThemeSelector>> GetAppThemes();
        Task SetTheme(ThemeProfiles curentTheme);
        Task<AppThemeSelector> GetCurrentTheme();
        Task<bool> GetPromotionValue();
        Task SetPromotions(bool value);
        Task<bool> GetNotificationValue();
        Task SetNotifications(bool value);
        /// <summary>
        /// Unlike the awaitable GetCurrentTheme, GetSelectedTheme is the only synchronous member
        /// here.
        /// </summary>
        AppThemeSelector GetSelectedTheme();
        Task SetNotificationTrayIcon(bool value);
        Task<bool> GetTrayIconEnabledValue();
        Task<bool> GetShowGamingEnabledValue();
        Task SetGamingValue(bool value);
        Task<bool> GetLockDisplayEnabledValue();
        /// <summary>
        /// Lock display has its own supported query, separate from the enabled query.
        /// </summary>
        Task<bool> GetLockDisplaySupportedValue();
        Task SetLockDisplayValue(bool value);
    }
}
