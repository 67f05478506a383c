/*
 * Declares the program catalogue service. It returns global settings, lists and scans for
 * programs, adds and removes them, switches which settings profile a program uses, and updates
 * names and custom art. Programs are addressed by integer identifier, and metadata objects carry
 * them through add, remove, rename and art updates. Profile switches return a GameReturnValues
 * result rather than a bool.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Game;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Program
{
    public interface IProgramService : ISettingsOwner
    {
        Task<IGlobalSettings> GetGlobalSettingsAsync();
        /// <summary>
        /// Called with no argument, the listing uses ProgramType.Shortcut.
        /// </summary>
        Task<IEnumerable<IProgramMetadata>> GetAvailableProgramsAsync(ProgramType type = ProgramType.Shortcut);
        Task<IProgramItem> GetProgramAsync(int programIdentifier);
        Task<int> GetActiveProgramSettingsProfileIdentifierAsync(int programIdentifier);
        Task<GameReturnValues> SetActiveProgramSettingsProfileAsync(int programIdentifier, int profileIdentifier);
        /// <summary>
        /// Both the initial and the active profile setters take the program identifier first and
        /// the profile identifier second.
        /// </summary>
        Task<GameReturnValues> SetInitialProgramSettingsProfileAsync(int programIdentifier, int profileIdentifier);
        Task<SettingInformation> GetCustomSettingInformationAsync(ISetting setting);
        Task<bool> DemoGamesPresent();
        Task<IEnumerable<IProgramMetadata>> ScanForProgramsAsync(bool bEnableTestGames);
        Task<IEnumerable<IProgramMetadata>> GetManualProgramsToAddAsync(ProgramType programType);
        Task AddManualProgramsAsync(IEnumerable<IProgramMetadata> programsToAdd);
        Task AddAutoProgramsAsync(IEnumerable<IProgramMetadata> programsToAdd, bool scannedForUpdates);
        Task<bool> RemoveProgramsAsync(IEnumerable<IProgramMetadata> programsToRemove);
        Task<bool> OptimizeAllGames();
        Task<bool> ExecuteExternalExecPaths(string path);
        Task RescanForOptimization();
        Task<bool> GetGlobalSettingsFromDriverAsync();
        Task<bool> UpdateGameName(IProgramMetadata data, string name);
        Task<bool> SaveCustomArtToLocalStateAsync(string sourceFile, string targetDir, string targetFile, string oldImage);
        Task<bool> UpdateGameArtInDatabase(IProgramMetadata data, string path);
        Task<ProgramTable> GetProgramTableFromMetaData(IProgramMetadata Metadata);
    }

    /// <summary>
    /// String keys for special settings containers. These are const, so their values are compiled
    /// into callers, and changing one requires rebuilding every assembly that uses it.
    /// </summary>
    public static class PresetProgramSettings
    {
        // Special container just for global defaults
        public const string GLOBAL = "program-global";
        // Special container just for recommended game values
        public const string PROGRM_RECOMMENDED = "program-recommended";
    }
}
