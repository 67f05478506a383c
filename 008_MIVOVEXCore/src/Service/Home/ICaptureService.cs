using MIVOVEX.Core.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Home
{
    /// <summary>
    /// Manages capture profiles, recording state and streaming.
    /// </summary>
    public interface ICaptureService : ISettingsOwner
    {
        /// <summary>
        /// the service is in a state of recording
        /// </summary>
        bool IsRecording { get; }

        /// <summary>
        /// Captures service is initialized
        /// </summary>
        /// <returns>if the service is initialized</returns>
        Task<bool> Initialized();

        /// <summary>
        /// Creates a new profile for capture based on a custom name
        /// </summary>
        /// <param name="name">name of profile</param>
        /// <param name="basedOn">copies properties to base new profile on based on capture setting</param>
        /// <returns>returns a new profile created for user</returns>
        Task<ICaptureSettings> CreateProfileAsync(string name, ICaptureSettings basedOn, int id);

        /// <summary>
        /// Deletes a profile for capture
        /// </summary>
        /// <param name="profileId">selects profile</param>
        /// <returns>if the profile was deleted</returns>
        Task<bool> DeleteProfileAsync(int profileId);

        /// <summary>
        /// renames a profile for a capture
        /// </summary>
        /// <param name="profileid">selects profile</param>
        /// <param name="newName">selects the new name of the profile</param>
        /// <returns>if the profile was renamed</returns>
        Task<bool> RenameProfileAsync(int profileId, string newName);

        /// <summary>
        /// restores the capture settings defaults from setting Model Generator
        /// </summary>
        /// <returns></returns>
        Task<bool> RestoreToDefaults();

        /// <summary>
        /// Sets the current setting in use for captures
        /// </summary>
        /// <param name="settings">selects the profile</param>
        /// <returns>if the settings were successfully set</returns>
        Task<bool> SetActiveCaptureSettingsAsync(ICaptureSettings settings);

        /// <summary>
        /// Initializes all capture items
        /// </summary>
        /// <returns></returns>
        Task InitializeCaptureItems();

        /// <summary>
        /// Gets the current identifier in use for the profile
        /// </summary>
        /// <returns>identifier in use for the profile</returns>
        int GetActiveSettingsIdentifier();

        /// <summary>
        /// Gets the capture settings once a profile is selected
        /// </summary>
        /// <param name="settingContainerIdentifier">identifier of profile sent in by user</param>
        /// <returns>the capture settings that are available for use in settings</returns>
        Task<ISettingContainer> GetSettingsAsync(int settingContainerIdentifier);

        /// <summary>
        /// grabs the available settings to display for UI when headless is false
        /// </summary>
        /// <returns>returns a setting container settings</returns>
        Dictionary<int, ISettingContainer> GetAvailableSettingsAsync();

        /// <summary>
        /// Refreshes the current capture settings captured from the xml file
        /// </summary>
        /// <returns></returns>
        Task RefreshAsync();

        /// <summary>
        /// Starts recording
        /// </summary>
        /// <returns></returns>
        Task<bool> StartRecording();

        /// <summary>
        /// Stops recording
        /// </summary>
        /// <returns></returns>
        Task StopRecording();

        /// <summary>
        /// sets the folder path for the recording
        /// </summary>
        /// <param name="path">folderpath desired</param>
        /// <returns></returns>
        Task SetFolderPath(string path);

        /// <summary>
        /// Toggles the capture recording button to a recording state when true, non-recording state when false
        /// </summary>
        /// <param name="isRecording">the recording state</param>
        /// <returns></returns>
        Task ToggleRecordingButton(bool isRecording);

        /// <summary>
        /// Updates the stored recording state.
        /// </summary>
        Task SetCurrentRecordingState();

        /// <summary>
        /// Checks to see if the streaming is enabled or not
        /// </summary>
        /// <returns></returns>
        Task<bool> IsStreamingEnabled();

        /// <summary>
        /// Ignores a telemetry setting
        /// </summary>
        /// <param name="setting"></param>
        void IgnoreTelemetryForSetting(SettingType setting);

        /// <summary>
        /// Refreshed the capture telemetry setting on a hotplug
        /// </summary>
        /// <returns></returns>
        Task RefreshSettingsOnDisplayChanged();
    }
}
