/*
 * Contract for the settings store, covering preferences, hot keys, display colour, video and
 * capture profiles, and the program library with its per-program profiles. Every member is
 * asynchronous. Several reads and saves take an optional database path that defaults to null,
 * while the hot key methods require the path. Video and capture saves return an int and accept an
 * incomingId that defaults to 0. Deletes, renames and activations report their outcome as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ML.CommonLibrary.Model.Game;

namespace ML.CommonLibrary.Model.DataAccess.Interface
{
    /// <summary>
    /// The data store as the tray (SystrayAppContext.Database), the view models (IDatabaseService)
    /// and DataAccessManager call it.
    /// </summary>
    public interface IDataAccess
    {
        Task CheckForDatabaseIntegrity();

        Task<PreferencesTable> GetPreferencesSettingAsync(string name, string dbPath = null);

        Task SavePreferencesAsync(PreferencesTable model, string dbPath = null);

        /// <summary>
        /// The path comes first and the name second, the reverse of the order in
        /// GetPreferencesSettingAsync.
        /// </summary>
        Task<HotKeyTable> GetHotKeySettingAsync(string dbPath, string name);

        /// <summary>
        /// The path parameter is named dbPathName here and comes before the model, the reverse of
        /// SavePreferencesAsync.
        /// </summary>
        Task SaveHotKeyAsync(string dbPathName, HotKeyTable model);

        Task<int> SaveDisplayColorSettingsAsync(DisplayColorTable displayTable);

        Task<int> SaveDisplayColorAccuracySettingsAsync(DisplayColorTable displayTable);

        Task<DisplayColorTable> GetDisplayColorSettingsAsync(string display, string subType);

        Task<int> SaveTELVIRIXGameInfoAsync(TELVIRIXGameInfoModel model, string strDBPath = null);

        Task<List<VideoSettingsTable>> GetAllVideoSettingsAsync(string path = null);

        Task<List<CaptureSettingsTable>> GetAllCaptureSettingsAsync(string path = null);

        Task<int> SaveVideoSettingsAsync(VideoSettingsTable videoTable, int incomingId = 0);

        Task<int> SaveIntelVideoSettingAsync(VideoSettingsTable videoTable);

        /// <summary>
        /// This takes only a profile id, whereas SaveActiveProfileAsync for programs also takes the
        /// program id and a flag.
        /// </summary>
        Task<bool> SaveActiveSettingAsync(int Id);

        Task<bool> RenameProfileSettingNameAsync(int Id, string NewName);

        Task<bool> DeleteVideoProfileAsync(int profileId);

        Task<bool> DeleteCustomVideoProfilesAsync();

        Task<int> SaveCaptureSettingsAsync(CaptureSettingsTable captureTable, int incomingId = 0);

        Task<bool> SaveActiveCaptureSettingAsync(int Id);

        Task<bool> RenameCaptureProfileSettingNameAsync(int Id, string NewName);

        Task<bool> DeleteCaptureProfileAsync(int profileId);

        Task<bool> DeleteCaptureCustomProfilesAsync();
    

        // The library of games and programs and their settings profiles (the front end's program service).
        Task<List<ProgramTable>> GetAllProgramsDataAsync(ProgramType programType);

        Task<int> SaveProgramInfoAsync(ProgramTable programValues);

        Task<bool> UpdateGameNameAsync(ProgramTable programValues, string name);

        Task<bool> UpdateGameArtAsync(ProgramTable programValues, string targetpath);

        Task<bool> UpdateProgramTableDateAsync(int programId);

        Task<bool> DeleteProgramAsync(int programId);

        Task<bool> DemoGamesPresentAsync();

        /// <summary>
        /// Three reads cover a program's profiles: metadata by program id, one full table by
        /// profile id, and profile models by program id.
        /// </summary>
        Task<List<SettingsProfileMetadata>> GetProfileInfoForProgramAsync(int ProgramId);

        Task<ProgramProfileTable> GetProfileDataForProgramAsync(int ProfileId);

        Task<List<ProgramProfileModel>> GetProgramProfileDataAsync(int ProgramId);

        /// <summary>
        /// Unlike the other saves, this returns a ProgramProfileIds value rather than an int or a
        /// bool.
        /// </summary>
        Task<ProgramProfileIds> SaveSettingsAsync(ProgramTable programsData, ProgramProfileTable profileTable);

        Task SaveProfileTableAsync(ProgramProfileTable profileTable);

        Task<bool> SaveProfileNameAsync(int profileId, string newName);

        Task<bool> SaveActiveProfileAsync(int programId, int profileId, bool isIntelOptimized);

        Task<bool> DeleteProgramProfileAsync(int profileId);
    }
}
