using System.Collections.Generic;
using System.Threading.Tasks;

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

        Task<HotKeyTable> GetHotKeySettingAsync(string dbPath, string name);

        Task SaveHotKeyAsync(string dbPathName, HotKeyTable model);

        Task<int> SaveDisplayColorSettingsAsync(DisplayColorTable displayTable);

        Task<int> SaveDisplayColorAccuracySettingsAsync(DisplayColorTable displayTable);

        Task<DisplayColorTable> GetDisplayColorSettingsAsync(string display, string subType);

        Task<int> SaveTELVIRIXGameInfoAsync(TELVIRIXGameInfoModel model, string strDBPath = null);

        Task<List<VideoSettingsTable>> GetAllVideoSettingsAsync(string path = null);

        Task<List<CaptureSettingsTable>> GetAllCaptureSettingsAsync(string path = null);
    }
}
