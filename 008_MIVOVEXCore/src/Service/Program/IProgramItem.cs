/*
 * Declares one program entry, with its metadata and the settings profiles kept for it. Profiles
 * are addressed by integer identifier: callers list them, read which one is active, fetch a
 * profile's settings, and create, duplicate, rename or delete profiles. A new profile starts
 * either from a name alone or from an existing settings container.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Game;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Program
{
    public interface IProgramItem
    {
        int Identifier { get; }
        IProgramMetadata Metadata { get; }
        Task<int> GetActiveProfileIdentifierAsync();
        Task<IEnumerable<SettingsProfileMetadata>> GetAvailableProfilesAsync();
        Task<IProgramSettings> GetProfileSettingsAsync(int profileIdentifier);
        /// <summary>
        /// bInitial defaults to false, so callers must pass true explicitly.
        /// </summary>
        Task<IProgramSettings> CreateProfileAsync(string name, bool bInitial = false);
        Task<IProgramSettings> CreateSaveAsProfileAsync(string name, IProgramSettings container);
        Task<IProgramSettings> DuplicateProfileAsync(int profileToDuplicateIdentifier, string newName);
        Task<bool> RenameProfileAsync(int profileIdentifier, string newName);
        Task<bool> DeleteProfileAsync(int profileIdentifier);
        Task<bool> GetLaunchGamePathAsync();
        Task<bool> LaunchOverwolfAsync();
        Task<int> GetIntelOptimizedSettingIdAsync();
        Task<bool> OpenExternalGameSettingsAsync();
        Task<bool> ResetToOriginalSettingsAsync();
        int GetProgramCount();
        /// <summary>
        /// These two checks are synchronous, while reading the optimized setting's identifier is
        /// awaited.
        /// </summary>
        bool HasIntelOptimizedSetting();
        bool IsOptimizable();
        Task<TitanSDKPayload> TitanSDKCommandAsync();
    }
}
