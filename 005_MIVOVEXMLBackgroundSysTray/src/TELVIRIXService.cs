/*
 * Runs recommended-settings operations for games through two paths. The first path builds a
 * semicolon-separated key=value argument string from game, user, GPU, display and platform
 * details. It finds the game's DLL at appFolder\Games\<gameID>\<gameID>.dll and calls one exported
 * function through TELVIRIXLibraryHandler, which loads and frees the library around that single
 * call. The second path passes the whole payload to TELVIRIXLoaderService; for game detection it
 * first saves each game record, with name and JSON encrypted, to the database.
 * ProcessTELVIRIXPayload chooses between the paths, and GetURLData downloads a file and checks it
 * according to its declared type.
 */
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Game;
using Newtonsoft.Json;
using MIVOVEX.ML.BackgroundSysTray.Display;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using ML.CommonLibrary.Util;
using MIVOVEX.ML.TELVIRIXLoader.Service;
using MIVOVEX.ML.BackgroundSysTray.Game;
using MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler;
using ML.CommonLibrary.Model.DataAccess;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Has no fields and keeps no state between calls; every method works only from its arguments,
    /// the file system and static members such as the logger and SystrayAppContext.Database.
    /// </summary>
    public class TELVIRIXService
    {
        #region TELVIRIX1.0 Code
        /// <summary>
        /// retValue starts true and is cleared only when a game library exists but its argument
        /// string could not be built or the native ApplyRecommendedSettings call returned non-zero.
        /// A missing game folder or DLL therefore reports true. Any exception is logged and becomes
        /// false.
        /// </summary>
        public async Task<bool> ApplyTELVIRIXGameSettingsAsync(string appFolder, string gameID, string gameExe)
        {
            try
            {
                bool retValue = true;
                string TELVIRIXLibLocation = await this.GetTELVIRIXLibraryLocation(appFolder, gameID);
                if (!string.IsNullOrEmpty(TELVIRIXLibLocation))
                {
                    LoggingServices.Instance.WriteLine<TELVIRIXService>("Setting TELVIRIX Arguments ", LogLevel.Information);
                    // GetGameArguments returns null if anything throws while the string is built;
                    // that counts as a failed apply.
                    string telvirixArgs = await GetGameArguments(appFolder, gameID, gameExe);
                    if (telvirixArgs != null)
                    {
                        LoggingServices.Instance.WriteLine<TELVIRIXService>("TELVIRIX Arguments: " + telvirixArgs, LogLevel.Information);
                        // A result of 0 means success and any other value, e.g. 1 or -5, makes the
                        // method return false. CallTELVIRIXFunction also returns 0 when the export
                        // cannot be found, so that case counts as success here.
                        int Result = TELVIRIXLibraryHandler.CallTELVIRIXFunction(TELVIRIXLibLocation, "ApplyRecommendedSettings", telvirixArgs);
                        LoggingServices.Instance.WriteLine<TELVIRIXService>("TELVIRIX Success: " + Result.ToString(CultureInfo.InvariantCulture), LogLevel.Information);
                        if (Result != 0)
                        {
                            retValue = false;
                        }
                    }
                    else
                    {
                        retValue = false;
                    }
                }
                return retValue;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("ApplyTELVIRIXGameSettingsAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Same flow as ApplyTELVIRIXGameSettingsAsync, but it calls the RestoreRecommendedSettings
        /// export and also returns true when no library is found. It has no try/catch of its own,
        /// so exceptions reach the caller; ProcessTELVIRIXPayload catches them.
        /// </summary>
        public async Task<bool> RestoreTELVIRIXGameSettingsAsync(string appFolder, string gameID, string gameExe)
        {
            bool retValue = true;
            string TELVIRIXLibLocation = await this.GetTELVIRIXLibraryLocation(appFolder, gameID);
            if (!string.IsNullOrEmpty(TELVIRIXLibLocation))
            {
                string telvirixArgs = await GetGameArguments(appFolder, gameID, gameExe);
                if (telvirixArgs != null)
                {
                    int Result = TELVIRIXLibraryHandler.CallTELVIRIXFunction(TELVIRIXLibLocation, "RestoreRecommendedSettings", telvirixArgs);
                    if (Result != 0)
                    {
                        retValue = false;
                    }
                }
                else
                {
                    retValue = false;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Downloads payload.URL to payload.PathToStore when ExecuteURL is set, then checks the
        /// stored file by payload.Type. Text reads the content into Data, Dll test-loads it through
        /// DynamicLoaderService, and Payload needs a non-zero size. The file check also runs when
        /// ExecuteURL is false, so an already stored file can be checked without downloading.
        /// Success starts true and is cleared only by a failed check or an exception.
        /// </summary>
        public async Task<TELVIRIXBridgeReturnPayload> GetURLData(TELVIRIXBridgeURLPayload payload)
        {
            TELVIRIXBridgeReturnPayload returnPayload = new TELVIRIXBridgeReturnPayload();
            returnPayload.Success = true;
            try
            {
                // The ArgumentNullException is caught below, so a null payload returns Success
                // false with the exception text in ErrorMessage instead of throwing to the caller.
                if (payload is null)
                {
                    LoggingServices.Instance.WriteLine<Task<TELVIRIXBridgeReturnPayload>>("GetURLData. Null", LogLevel.Error);
                    throw new ArgumentNullException("payload");
                }

                if (payload.ExecuteURL)
                {
                    Uri url = new Uri(payload.URL);
                    using (WebClient webClient = new WebClient())
                    {
                        // Credentials is read as user name at index 0 and password at index 1; an
                        // array with fewer than two entries throws and is reported through the
                        // outer catch.
                        if (payload.Credentials != null)
                        {
                            webClient.Credentials = new NetworkCredential(payload.Credentials[0], payload.Credentials[1]);
                        }

                        // DownloadFile blocks the calling thread until the file is written; a
                        // network or write failure throws into the outer catch.
                        webClient.DownloadFile(url, payload.PathToStore);
                        webClient.Dispose();
                    }
                }

                if (File.Exists(payload.PathToStore))
                {
                    returnPayload.Success = true;
                    // Any other type leaves Success true with no Data once the file exists.
                    if (payload.Type == TELVIRIXDownloadType.Text)
                    {
                        returnPayload.Data = File.ReadAllText(payload.PathToStore);
                    }
                    else if (payload.Type == TELVIRIXDownloadType.Dll)
                    {
                        try
                        {
                            // Loaded decides Success, and the service's ErrorMessage is copied in
                            // either case. The service is disposed right after the check.
                            DynamicLoaderService mService = new DynamicLoaderService(payload.PathToStore);
                            if (mService != null)
                            {
                                if (mService.Loaded)
                                {
                                    returnPayload.Success = true;
                                }
                                else
                                {
                                    returnPayload.Success = false;
                                }
                                returnPayload.ErrorMessage = mService.ErrorMessage;
                                mService.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            returnPayload.Success = false;
                            LoggingServices.Instance.WriteLine<TELVIRIXService>("GetURLData.TELVIRIXDownloadType.Dll Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                        }
                    }
                    else if (payload.Type == TELVIRIXDownloadType.Payload)
                    {
                        // An empty file is the only Payload failure; any size of one byte or more
                        // passes.
                        long lSize = new FileInfo(payload.PathToStore).Length;
                        if (lSize == 0)
                        {
                            returnPayload.Success = false;
                        }
                    }
                }
                else
                {
                    returnPayload.Success = false;
                    returnPayload.ErrorMessage = "File does not exists";
                }

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetURLData. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                returnPayload.Success = false;
                returnPayload.ErrorMessage = ex.Message + ex.InnerException;
            }

            // Task.FromResult wraps a value that is already computed, so this await completes at
            // once. All the work above runs synchronously on the caller's thread.
            TELVIRIXBridgeReturnPayload result = await Task.FromResult(returnPayload);
            return result;
        }

        #endregion TELVIRIX1.0 Code

        #region TELVIRIX2.0 Code
        /// <summary>
        /// For a Detection operation with MethodToCall "DetectGame", it processes each listed game
        /// and returns only the games the loader accepted, in DetectedGameLists. For any other
        /// request it runs a single optimisation on the loaded library and returns the loader's
        /// payload. Exceptions are logged and reported in the returned payload.
        /// </summary>
        public async Task<TELVIRIXBridgeReturnPayload> Invoke(TELVIRIXBridgePayload payload)
        {
            TELVIRIXBridgeReturnPayload returnPayload = new TELVIRIXBridgeReturnPayload();
            returnPayload.Success = true;
            try
            {
                if (payload is null)
                {
                    LoggingServices.Instance.WriteLine<Task<TELVIRIXBridgeReturnPayload>>("Invoke. Null", LogLevel.Error);
                    throw new ArgumentNullException("payload");
                }

                // An empty DllPath does not end the method; the loader below is still constructed
                // from the same payload.
                if (string.IsNullOrEmpty(payload.DllPath))
                {
                    returnPayload.Success = false;
                    returnPayload.ErrorMessage = "Dll path is empty";
                    LoggingServices.Instance.WriteLine<TELVIRIXService>("Invoke. Dll path is empty", LogLevel.Information);
                }
                // The detection loop reuses this one loader for every game and replaces
                // MethodArguments with the current title ID before each call.
                TELVIRIXLoaderService telvirixService = new TELVIRIXLoaderService(payload);

                if ((payload.OperationType == OperationType.Detection) && (payload.MethodToCall == "DetectGame"))
                {
                    List<DetectionGameItem> ResultDetectedGameLists = new List<DetectionGameItem>();
                    if (payload.DetectionGameLists != null)
                    {
                        foreach (DetectionGameItem item in payload.DetectionGameLists)
                        {
                            DetectionGameItem detectionGameItem = new DetectionGameItem();
                            LoggingServices.Instance.WriteLine<TELVIRIXService>("GetInstalledGames. Detecting " + item.Name, LogLevel.Information);

                            TELVIRIXGameInfoModel dbItem = new TELVIRIXGameInfoModel();
                            dbItem.TitleId = item.TitleId;
                            // Only the name and the full serialized item are encrypted; TitleId
                            // and status are stored as they are.
                            dbItem.TitleName = DataProtection.Encrypt(item.Name);
                            dbItem.Status = item.TELVIRIXStatus;
                            string strGameData = JsonConvert.SerializeObject(item);
                            dbItem.GameJson = DataProtection.Encrypt(strGameData);
                            // A positive return counts as a successful write. Zero or below skips
                            // optimisation for this game and logs an error.
                            int i = await SystrayAppContext.Database.SaveTELVIRIXGameInfoAsync(dbItem, payload.DBPath);

                            if (i > 0)
                            {
                                telvirixService.MethodArguments = new List<string>() { item.TitleId.ToString(CultureInfo.InvariantCulture) };
                                // A game is added only after a call that returns Success with
                                // ErrorCode 0. A first call with false that gives ErrorCode -1 is
                                // repeated with true. For example, false giving -1 and then true
                                // giving 0 adds the game, while false giving ErrorCode 2 drops it
                                // without a retry.
                                TELVIRIXBridgeReturnPayload optimiseConfigReturn = telvirixService.InitiateOptimization(payload.Token, false);
                                if ((optimiseConfigReturn.Success == true) && (optimiseConfigReturn.ErrorCode == 0))
                                {
                                    detectionGameItem = item;
                                    ResultDetectedGameLists.Add(detectionGameItem);
                                }
                                else if (optimiseConfigReturn.ErrorCode == -1)
                                {
                                    TELVIRIXBridgeReturnPayload detectionReturn = telvirixService.InitiateOptimization(payload.Token, true);
                                    if ((detectionReturn.Success == true) && (detectionReturn.ErrorCode == 0))
                                    {
                                        detectionGameItem = item;
                                        ResultDetectedGameLists.Add(detectionGameItem);
                                    }
                                }
                            }
                            else
                            {
                                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetInstalledGames. Could not write to db " + item.Name, LogLevel.Error);
                            }
                        }
                    }
                    returnPayload.DetectedGameLists = ResultDetectedGameLists;
                }
                else
                {
                    // If the loader did not load, the returned payload is the initial one: Success
                    // true, unless the DllPath check above cleared it.
                    LoggingServices.Instance.WriteLine<TELVIRIXService>("Invoke. TELVIRIX Title " + payload.GameID, LogLevel.Information);
                    if (telvirixService.Loaded)
                    {
                        returnPayload = telvirixService.InitiateOptimization(payload.Token, false);
                        // The retry with true happens only for Detection operations; for any other
                        // operation ErrorCode -1 goes back to the caller unchanged.
                        if ((returnPayload.ErrorCode == -1) && (payload.OperationType == OperationType.Detection))
                        {
                            returnPayload = telvirixService.InitiateOptimization(payload.Token, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("DetectGames. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                returnPayload.Success = false;
                returnPayload.ErrorMessage = "DetectGames. Exception:" + ex.Message + ex.InnerException;
            }

            TELVIRIXBridgeReturnPayload result = await Task.FromResult(returnPayload);
            return result;
        }
        /// <summary>
        /// When TELVIRIX20Enabled is set, it runs one optimisation through TELVIRIXLoaderService.
        /// Otherwise Optimize chooses between applying and restoring settings through the game's
        /// native library. Only the apply or restore result, or an exception, sets Success.
        /// </summary>
        public async Task<TELVIRIXBridgeReturnPayload> ProcessTELVIRIXPayload(TELVIRIXBridgePayload payLoad)
        {
            TELVIRIXBridgeReturnPayload returnPayload = new TELVIRIXBridgeReturnPayload();
            bool success = true;

            try
            {
                if (payLoad is null)
                {
                    LoggingServices.Instance.WriteLine<Task<TELVIRIXBridgeReturnPayload>>("ProcessTELVIRIXPayload. Null", LogLevel.Error);
                    throw new ArgumentNullException("payLoad");
                }
                if (payLoad.TELVIRIX20Enabled)
                {
                    LoggingServices.Instance.WriteLine<TELVIRIXService>("ProcessTELVIRIXPayload. TELVIRIX 2.0 enabled", LogLevel.Information);
                    TELVIRIXLoaderService telvirixService = new TELVIRIXLoaderService(payLoad);
                    if (telvirixService.Loaded)
                    {
                        // The loader's returned payload is not read, so on this path success stays
                        // true unless an exception is thrown.
                        telvirixService.InitiateOptimization(payLoad.Token, false);
                    }
                }
                else if (payLoad.Optimize == true)
                {
                    bool retValue = await ApplyTELVIRIXGameSettingsAsync(payLoad.AppFolder, payLoad.GameID, payLoad.GameEXEPath);
                    success = retValue;
                }
                else
                {
                    // Any Optimize value other than true leads here and restores the settings.
                    bool retValue = await RestoreTELVIRIXGameSettingsAsync(payLoad.AppFolder, payLoad.GameID, payLoad.GameEXEPath);
                    success = retValue;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("ProcessTELVIRIXPayload. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                success = false;
                returnPayload.ErrorMessage = "ProcessTELVIRIXPayload. Exception:" + ex.Message + ex.InnerException;
            }
            returnPayload.Success = success;
            TELVIRIXBridgeReturnPayload result = await Task.FromResult(returnPayload);
            return result;
        }

        /// <summary>
        /// Collects the values for the native call and joins them into one string. Any exception is
        /// logged and returns null, which callers treat as failure. For example, First() throws
        /// when GraphicsInfo is empty.
        /// </summary>
        public async Task<string> GetGameArguments(string appFolder, string gameID, string gameExe)
        {
            try
            {
                PlatformInformation platformInformation = new PlatformInformation();
                PlatformInfo platInfo = platformInformation.GetPlatformInfo(null);

                string platID = platformInformation.GetPlatformID();
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetGameArguments. Platform ID: " + platID, LogLevel.Information);

                // Current Display Info
                string strDisplayRes = DisplayManager.GetCurrentMode();
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetGameArguments. Display: " + strDisplayRes, LogLevel.Information);

                // GPU Device ID
                string strGPUID = (platInfo.GraphicsInfo.First().Value.GfxDeviceID != null) ? platInfo.GraphicsInfo.First().Value.GfxDeviceID.ToString(CultureInfo.InvariantCulture) : string.Empty;
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetGameArguments. GPU ID: " + strGPUID, LogLevel.Information);

                // Graphics Driver Version
                string strGraphicsVer = platInfo.GraphicsInfo.First().Value.GfxDriverVersion;
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetGameArguments. Driver Version: " + strGraphicsVer, LogLevel.Information);

                string userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetGameArguments. userProfile Path: " + userProfilePath, LogLevel.Information);

                string userProfileName = Environment.UserName;
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetGameArguments. User Profile: " + userProfileName, LogLevel.Information);

                // Create arguments string for DLL function call
                string cachePath = await this.GetTELVIRIXGameFolder(appFolder, gameID);
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetGameArguments. Cache Path: " + cachePath, LogLevel.Information);

                string exeNameOnly = Path.GetFileName(gameExe);
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetGameArguments. Exe name: " + exeNameOnly, LogLevel.Information);

                string exePath = Path.GetDirectoryName(gameExe);
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetGameArguments. Exe Path: " + exePath, LogLevel.Information);

                // Values are inserted as they are, in a fixed key order. For C:\Games\X\x.exe the
                // string begins "exe_name=x.exe;exe_path=C:\Games\X;cache_path=".
                string csFullpath = "exe_name=" + exeNameOnly + ";exe_path=" +
                    exePath + ";cache_path=" + cachePath + ";ac_user_prof_path=" + userProfilePath + ";ac_user_prof=" +
                    userProfileName + ";gpu_id=" + strGPUID + ";platform_id=" + platID + ";max_display_res=" + strDisplayRes +
                    ";graphics_driver_ver=" + strGraphicsVer;

                LoggingServices.Instance.WriteLine<TELVIRIXService>("csFullpath: " + csFullpath, LogLevel.Information);
                return csFullpath;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXService>("GetGameArguments. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                return null;
            }
        }

        /// <summary>
        /// Returns appFolder\Games\&lt;gameID&gt; only if that directory exists, otherwise an empty
        /// string, which callers read as not found. A null gameID makes Path.Combine throw.
        /// </summary>
        private async Task<string> GetTELVIRIXGameFolder(string appFolder, string gameID)
        {
            if (!string.IsNullOrEmpty(appFolder))
            {
                string strPath = Path.Combine(appFolder, "Games", gameID);
                if (Directory.Exists(strPath))
                {
                    string result = await Task.FromResult(strPath);
                    return result;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks for &lt;gameID&gt;.dll in the game folder; for gameID 42 that is
        /// appFolder\Games\42\42.dll. It returns the full path, or an empty string when the folder
        /// or the file is missing.
        /// </summary>
        private async Task<string> GetTELVIRIXLibraryLocation(string appFolder, string gameID)
        {
            if (!string.IsNullOrEmpty(appFolder))
            {
                string gamesFolder = await GetTELVIRIXGameFolder(appFolder, gameID);
                if (!string.IsNullOrEmpty(gamesFolder))
                {
                    string dllPath = Path.Combine(gamesFolder, gameID) + ".dll";
                    LoggingServices.Instance.WriteLine<TELVIRIXService>("Dll location: " + dllPath, LogLevel.Information);
                    if (File.Exists(dllPath))
                    {
                        LoggingServices.Instance.WriteLine<TELVIRIXService>("Dll exists", LogLevel.Information);
                        return dllPath;
                    }
                }
            }
            LoggingServices.Instance.WriteLine<TELVIRIXService>("Dll location not found", LogLevel.Information);
            return string.Empty;
        }
        #endregion TELVIRIX2.0 Code
    }

    /// <summary>
    /// Calls one exported function of a native library: it loads the DLL, looks up the export by
    /// name, invokes it with the argument string and frees the library again, so no library handle
    /// is kept after the call.
    /// </summary>
    static class TELVIRIXLibraryHandler
    {
        /// <summary>
        /// Every export called through this class is treated as taking one string and returning an
        /// int, with default marshalling because the delegate has no attributes.
        /// </summary>
        private delegate int TELVIRIXFunction(string telvirixArgs);

        public static int CallTELVIRIXFunction(string dllPath, string functionName, string telvirixArgs)
        {
            // iResult changes only when the function is actually called, so a library that fails
            // to load or lacks the export also yields 0.
            int iResult = 0;
            IntPtr fPtr = IntPtr.Zero;
            IntPtr pDll = NativeMethods.LoadLibrary(dllPath);
            if (pDll != IntPtr.Zero)
            {
                fPtr = NativeMethods.GetProcAddress(pDll, functionName);
                if (fPtr != IntPtr.Zero)
                {
                    TELVIRIXFunction function = (TELVIRIXFunction)Marshal.GetDelegateForFunctionPointer(fPtr, typeof(TELVIRIXFunction));
                    iResult = function(telvirixArgs);
                }
                // The library is freed as soon as the call returns, and also when the export was
                // not found.
                NativeMethods.FreeLibrary(pDll);
                pDll = IntPtr.Zero;
            }
            return iResult;
        }
    }
}
