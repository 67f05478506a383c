using MIVOVEX.Core.Model;
using MIVOVEX.Core.ViewModel.System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.HotKey
{
    /// <summary>
    /// Reads, sets, toggles and restores hotkeys.
    /// </summary>
    public interface IHotKeyService
    {
        /// <summary>
        /// Gets all of the current hotkey settings
        /// </summary>
        /// <returns>an enumerable of HotKeySetting</returns>
        Task<IEnumerable<IHotKeySetting>> GetHotKeySettingsAsync();

        /// <summary>
        /// Sets a new hotkey setting
        /// </summary>
        /// <param name="hotKeyItem">a new HotKeySetting object</param>
        /// <returns></returns>
        Task<bool> SetHotKey(HotKeyItemViewModel hotKeyItem);

        /// <summary>
        /// Initializes all of the HotKeyItems (Hotkey and its associated presetId
        /// </summary>
        /// <returns>task</returns>
        Task InitiateHotKeyItems();

        /// <summary>
        /// Returns whether this service has been initialized
        /// </summary>
        /// <returns></returns>
        Task<bool> Initialized();

        /// <summary>
        /// Enables or disables hotkeys and returns a boolean result.
        /// </summary>
        Task<bool> ToggleHotKey(bool bEnable);

        /// <summary>
        /// Returns whether hotkeys are currently enabled.
        /// </summary>
        Task<bool> GetHotKeyEnabled();

        /// <summary>
        /// Restore all hotkeys to system defaults
        /// </summary>
        /// <returns></returns>
        Task<bool> RestoreToOriginalSettings();

        /// <summary>
        /// Gets all of the current HotKeyItemViewModels
        /// </summary>
        /// <returns>a list of HotKeyItemViewModels</returns>
        Task<List<HotKeyItemViewModel>> GetHotKeyItemViewModels();

        /// <summary>
        /// Populates all HotKeyItems with their preset HotKey from the database (and other supplemental data)
        /// </summary>
        /// <returns>task</returns>
        Task PopulateSettingsFromDB();

        /// <summary>
        /// Gets the PC Folder Output Location which is based of UE4 path  
        /// </summary>
        /// <returns>task</returns>
        Task<string> GetCaptureOutputLocation();

        /// <summary>
        /// Gets the rendered help text for a hotkey.
        /// </summary>
        /// <returns>The rendered help text.</returns>
        Task<SettingHelp> GetHelpAsync(HotKeyItemViewModel hotkey);

        /// <summary>
        /// Gets the rendered toggle help text.
        /// </summary>
        /// <returns>The rendered toggle help text.</returns>
        Task<SettingHelp> GetToggleHelpAsync();

        /// <summary>
        /// Reloads the hotkey state.
        /// </summary>
        Task RefreshHotKeysAsync();
    }
}
