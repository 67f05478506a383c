/*
 * Declares a video service that extends the identifier-based settings lookup of IDataService with
 * active-profile and media-player selection. Profiles are created from a name, a base settings
 * object and an id, and are renamed or deleted by id. Videos are added by name and path and
 * removed by identifier.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Setting;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Video
{
    public interface IVideoService : IDataService
    {
        Task<bool> Initialized();
        Task InitializeVideoItems();
        /// <summary>
        /// The active identifiers are read synchronously, while setting them is awaited.
        /// </summary>
        int GetActiveSettingsIdentifier();
        int GetActiveVideoMediaPlayer();
        Task<bool> SetActiveVideoSettingsAsync(IVideoSettings settings);
        Task<bool> SetActiveVideoMediaPlayerAsync(IVideoMediaPlayers players);
        Task<IVideoMediaPlayers> GetVideoMediaPlayerAsync(int videoId);
        Task<IEnumerable<int>> GetAvailableVideosAsync();

        Task<IVideoSettings> CreateProfileAsync(string name, IVideoSettings basedOn, int id);
        Task<bool> DeleteProfileAsync(int profileId);
        Task<bool> RenameProfileAsync(int profileId, string newName);
        Task<bool> GetCustomVideoPreview();
        Task<bool> RestoreToDefaults();

        Task AddNewVideo(string name, string path);
        Task RemoveVideo(int identifier);
        Task<bool> GetVideoIntelAdapterStatusAsync();
        Task SetContrastEnhancement(bool value);
        bool GetContrastEnhancementEnabled();
        Task RefreshDisplayStatus();
    }
}
