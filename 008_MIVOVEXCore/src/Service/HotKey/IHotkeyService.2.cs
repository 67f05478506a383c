using MIVOVEX.Core.Model;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.ViewModel.System;
using ML.CommonLibrary.Model.HotKey;
using ML.CommonLibrary.Service.Hotkey;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.Hotkey
{
    public interface IHotkeyService
    {
        /// <summary>
        /// Gets hotkey settings to be displayed
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<IHokeySetting>> GetHotkeySettingsAsync();

        /// <summary>
        /// used by the user settings to change hotkeys.  This method is specifically used to change or modify user setting via the functions
        /// call the underlying hotkey service
        /// </summary>
        /// <param name="hotKeyItem"></param>
        /// <returns></returns>
        Task<bool> SetHotKey(HotKeyItemViewModel hotKeyItem);

        /// <summary>
        /// Initializes the hotkey items
        /// </summary>
        /// <returns></returns>
        Task InitiateHotKeyItems();

        /// <summary>
        /// returns true if hokey service is successfully intialized
        /// </summary>
        /// <returns></returns>
        Task<bool> Initialized();

        /// <summary>
        /// Allows user to turn off or on all hotkeys
        /// </summary>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        Task<bool> ToggleHotkey(bool bEnable);

        /// <summary>
        /// Checks to see if the Hotkeys is enabled
        /// </summary>
        /// <returns></returns>
        Task<bool> GetHotKeyEnabled();

        /// <summary>
        /// This method restores the setting to the values read from the DB
        /// </summary>
        /// <returns></returns>
        Task<bool> RestoreToOriginalSettings();

        /// <summary>
        /// Gets the list of hotkey item view models
        /// </summary>
        /// <returns></returns>
        Task<List<HotKeyItemViewModel>> GetHotKeyItemViewModels();

        /// <summary>
        /// Reads the hotkeys from the database
        /// </summary>
        /// <returns></returns>
        Task PopulateSettingsFromDB();

        /// <summary>
        /// Reloads the hotkeys so the items reflect their current values.
        /// </summary>
        Task RefreshHotkeysAsync();

        /// <summary>
        /// Returns the data store location to save captures to.  This comes from the internal MIVOVEXDataHotkeyDB database
        /// </summary>
        /// <returns></returns>
        Task<string> GetCaptureOutputLocation();

        /// <summary>
        /// Gets the help content shown for the given hotkey item.
        /// </summary>
        Task<SettingHelp> GetHelpAsync(HotKeyItemViewModel hotkey);

        /// <summary>
        /// Gets the help content for the switch that turns all hotkeys on or off.
        /// </summary>
        Task<SettingHelp> GetToggleHelpAsync();
    }
}
