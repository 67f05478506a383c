/*
 * Turns game bridge requests into calls on a TELVIRIXManager and packs each result into a status
 * object the bridge can return. Invoke is the single entry point. It switches on the request's
 * bridge type, calls one of the per-operation methods, and copies Success, ErrorCode and
 * ErrorMessage into a return payload, plus the game list for the two listing operations. Each
 * operation creates its own manager inside a using block, so no manager state carries over between
 * calls. Each operation reads an IntPtr status code from that manager to decide its outcome, and
 * each method catches its own exceptions and reports them through its returned status instead of
 * throwing.
 */
using Igloo;
using TELVIRIX.CommonLib;
using Igloo.Core.Extensions;
using Igloo.Models;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge.Game;
using ML.CommonLibrary.Model.Game;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.Game
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of requests; all per-call state lives in
    /// locals and in the manager each method creates.
    /// </summary>
    public class AGSIGLOOService
    {
        /// <summary>
        /// Dispatches one request and always returns a non-null payload. A null request, or a
        /// bridge type that no case below matches, returns the newly constructed payload with none
        /// of its fields set by this method. The single-title cases pass only request.GameInfo on,
        /// while the listing cases pass the whole request so the helper can read OfflineInfo.
        /// </summary>
        public async Task<IGLOOBridgeReturnPayload> Invoke(IGLOORequestPayload requestPayload)
        {
            var returnPayload = new IGLOOBridgeReturnPayload();
            try
            {
                if (requestPayload != null)
                {
                    switch (requestPayload.BridgeType)
                    {
                        case TELVIRIX_IGLOO_BridgeType.ProfileActive:
                            {
                                // Only the status triple is copied. The profile check's answer
                                // reaches the caller through Success, which the helper sets true
                                // only for a zero status.
                                var assignedSettings = await this.IsProfileActiveAsync(requestPayload.GameInfo);
                                returnPayload.Success = assignedSettings.Success;
                                returnPayload.ErrorCode = assignedSettings.ErrorCode;
                                returnPayload.ErrorMessage = assignedSettings.ErrorMessage;
                                break;
                            }
                        // The listing cases also copy DetectedGameLists, which the helper assigns
                        // only when at least one game was returned.
                        case TELVIRIX_IGLOO_BridgeType.GetGames:
                            var gameInfosStatus = await this.GetIGLOOGameInfosAsync(requestPayload);
                            returnPayload.DetectedGameLists = gameInfosStatus.DetectedGameLists;
                            returnPayload.Success = gameInfosStatus.Success; ;
                            returnPayload.ErrorCode = gameInfosStatus.ErrorCode;
                            returnPayload.ErrorMessage = gameInfosStatus.ErrorMessage;
                            break;
                        // Copies the same fields as GetGames; the helper differs only in the
                        // manager call it makes.
                        case TELVIRIX_IGLOO_BridgeType.GetGamesForRescan:
                            var rescanGameInfosStatus = await this.GetIGLOORescanGameInfosAsync(requestPayload);
                            returnPayload.DetectedGameLists = rescanGameInfosStatus.DetectedGameLists;
                            returnPayload.Success = rescanGameInfosStatus.Success; ;
                            returnPayload.ErrorCode = rescanGameInfosStatus.ErrorCode;
                            returnPayload.ErrorMessage = rescanGameInfosStatus.ErrorMessage;
                            break;
                        case TELVIRIX_IGLOO_BridgeType.ApplySetting:
                            {
                                // The boolean chooses the branch inside the helper: true applies
                                // settings for the title, and false (the RestoreSetting case
                                // below) restores them.
                                var assignedSettings = await this.ApplyRestoreSettingAsync(requestPayload.GameInfo, true);
                                returnPayload.Success = assignedSettings.Success;
                                returnPayload.ErrorCode = assignedSettings.ErrorCode;
                                returnPayload.ErrorMessage = assignedSettings.ErrorMessage;
                                break;
                            }
                        case TELVIRIX_IGLOO_BridgeType.RestoreSetting:
                            {
                                var assignedSettings = await this.ApplyRestoreSettingAsync(requestPayload.GameInfo, false);
                                returnPayload.Success = assignedSettings.Success;
                                returnPayload.ErrorCode = assignedSettings.ErrorCode;
                                returnPayload.ErrorMessage = assignedSettings.ErrorMessage;
                                break;
                            }
                        case TELVIRIX_IGLOO_BridgeType.RunExternalExe:
                            {
                                // RunExecutableAsync checks GameInfo.EXEPath, not TitleId, so this
                                // case can run for an entry without a positive title id.
                                var assignedSettings = await this.RunExecutableAsync(requestPayload.GameInfo);
                                returnPayload.Success = assignedSettings.Success;
                                returnPayload.ErrorCode = assignedSettings.ErrorCode;
                                returnPayload.ErrorMessage = assignedSettings.ErrorMessage;
                                break;
                            }
                        case TELVIRIX_IGLOO_BridgeType.GameStart:
                            {
                                var assignedSettings = await this.StartGameAsync(requestPayload.GameInfo);
                                returnPayload.Success = assignedSettings.Success;
                                returnPayload.ErrorCode = assignedSettings.ErrorCode;
                                returnPayload.ErrorMessage = assignedSettings.ErrorMessage;
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches whatever escapes the dispatch itself, including anything a helper throws
                // outside its own try block. ErrorCode is left as it was. The message appends the
                // inner exception's ToString to Message, and that part is empty when there is no
                // inner exception.
                LoggingServices.Instance.WriteLine<AGSIGLOOService>("Invoke. Exception:" + ex.Message + ex.InnerException, LogLevel.Critical);
                returnPayload.Success = false;
                returnPayload.ErrorMessage = ex.Message + ex.InnerException;
            }
            // Task.FromResult gives an already completed task, so this await adds no asynchrony.
            // Every helper ends the same way and awaits nothing else, so each awaited helper above
            // finishes synchronously on the calling thread.
            return await Task.FromResult<IGLOOBridgeReturnPayload>(returnPayload).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs a fresh detection through DetectGames and maps the result into IGLOOGameInfo
        /// entries. Success becomes true only when the status is not an error and at least one game
        /// came back. A null or empty list only logs an error, leaving Success, ErrorCode and
        /// DetectedGameLists as the new status object had them.
        /// </summary>
        public async Task<IGLOODetectReturnStatus> GetIGLOOGameInfosAsync(IGLOORequestPayload requestPayload)
        {
            var returnStatus = new IGLOODetectReturnStatus();
            var gameInfos = new List<IGLOOGameInfo>();

            try
            {
                // Server may call to detect games. Instantiation of manager to be called within the function
                using (var amgr = new TELVIRIXManager())
                {
                    // The offline package is initialized before detection, and only when all four
                    // conditions hold. An offline request with an empty path goes straight to
                    // plain detection and logs nothing.
                    if (requestPayload != null && requestPayload.OfflineInfo != null && requestPayload.OfflineInfo.IsOffline && !string.IsNullOrEmpty(requestPayload.OfflineInfo.OfflinePackagePath))
                    {
                        TELVIRIXManager.InitializeOfflinePackage(requestPayload.OfflineInfo.OfflinePackagePath);
                    }

                    bool bFailure = false;
                    // The returned IntPtr is used only as a status code, through IsError and
                    // ToInt32; the games come back through the out parameter.
                    IntPtr feature = amgr.DetectGames(out var gamesInfo);

                    if (feature.IsError() == true)
                    {
                        // In a 64-bit process, IntPtr.ToInt32 throws OverflowException for a value
                        // outside int range, and the catch below would then record it.
                        returnStatus.ErrorCode = feature.ToInt32();
                        bFailure = true;
                    }

                    if (!bFailure)
                    {
                        if (gamesInfo != null && gamesInfo.Count > 0)
                        {
                            returnStatus.Success = true;
                            // Construct IGLOO GameInfo with TELVIRIX GameInfo fields
                            foreach (var gameInfo in gamesInfo)
                            {
                                // A null AppliedProfile becomes -1, so a source entry with no
                                // value yields -1 and one holding 3 yields 3. EXEPath takes
                                // ExecutableLocation.
                                gameInfos.Add(new IGLOOGameInfo()
                                {
                                    TitleId = gameInfo.TitleId,
                                    GameName = gameInfo.TitleName,
                                    Optimizable = gameInfo.Optimizable,
                                    Optimized = gameInfo.Optimized,
                                    AppliedProfile = gameInfo.AppliedProfile == null ? -1 : gameInfo.AppliedProfile.Value,
                                    Detected = gameInfo.Detected,
                                    EXEPath = gameInfo.ExecutableLocation
                                });
                            }
                            // The list is published only after every entry has been mapped, so
                            // callers never see a partial list.
                            returnStatus.DetectedGameLists = gameInfos;
                        }
                        else
                        {
                            LoggingServices.Instance.WriteLine<AGSIGLOOService>("GetIGLOOGameInfosAsync. Detected games list is empty", LogLevel.Error);
                        }
                    }
                    else
                    {
                        // Stores the same code already written above; this is the only path that
                        // sets Success to false explicitly.
                        returnStatus.Success = false;
                        returnStatus.ErrorCode = feature.ToInt32();
                    }
                }
            }
            catch (Exception ex)
            {
                // Stores only Message, while Invoke's catch also appends the inner exception; the
                // log line here keeps both.
                returnStatus.ErrorMessage = ex.Message;
                LoggingServices.Instance.WriteLine<AGSIGLOOService>("GetIGLOOGameInfosAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Critical);
            }
            return await Task.FromResult<IGLOODetectReturnStatus>(returnStatus).ConfigureAwait(false);
        }

        /// <summary>
        /// Follows the same steps as GetIGLOOGameInfosAsync but calls ListDetectedGames instead of
        /// DetectGames. The offline package step, error handling, -1 mapping for a missing
        /// AppliedProfile and empty-list logging all match.
        /// </summary>
        public async Task<IGLOODetectReturnStatus> GetIGLOORescanGameInfosAsync(IGLOORequestPayload requestPayload)
        {
            var returnStatus = new IGLOODetectReturnStatus();
            var gameInfos = new List<IGLOOGameInfo>();

            try
            {
                // Server may call to detect games. Instantiation of manager to be called within the function
                using (var amgr = new TELVIRIXManager())
                {
                    if (requestPayload != null && requestPayload.OfflineInfo != null && requestPayload.OfflineInfo.IsOffline && !string.IsNullOrEmpty(requestPayload.OfflineInfo.OfflinePackagePath))
                    {
                        TELVIRIXManager.InitializeOfflinePackage(requestPayload.OfflineInfo.OfflinePackagePath);
                    }

                    bool bFailure = false;
                    // Only this manager call differs from the method above; the out list is mapped
                    // the same way.
                    IntPtr feature = amgr.ListDetectedGames(out var gamesInfo);

                    if (feature.IsError() == true)
                    {
                        returnStatus.ErrorCode = feature.ToInt32();
                        bFailure = true;
                    }

                    if (!bFailure)
                    {
                        if (gamesInfo != null && gamesInfo.Count > 0)
                        {
                            returnStatus.Success = true;
                            // Construct IGLOO GameInfo with TELVIRIX GameInfo fields
                            foreach (var gameInfo in gamesInfo)
                            {
                                gameInfos.Add(new IGLOOGameInfo()
                                {
                                    TitleId = gameInfo.TitleId,
                                    GameName = gameInfo.TitleName,
                                    Optimizable = gameInfo.Optimizable,
                                    Optimized = gameInfo.Optimized,
                                    AppliedProfile = gameInfo.AppliedProfile == null ? -1 : gameInfo.AppliedProfile.Value,
                                    Detected = gameInfo.Detected,
                                    EXEPath = gameInfo.ExecutableLocation
                                });
                            }
                            returnStatus.DetectedGameLists = gameInfos;
                        }
                        else
                        {
                            LoggingServices.Instance.WriteLine<AGSIGLOOService>("GetIGLOORescanGameInfosAsync. Detected games list is empty", LogLevel.Error);
                        }
                    }
                    else
                    {
                        returnStatus.Success = false;
                        returnStatus.ErrorCode = feature.ToInt32();
                    }
                }
            }
            catch (Exception ex)
            {
                returnStatus.ErrorMessage = ex.Message;
                LoggingServices.Instance.WriteLine<AGSIGLOOService>("GetIGLOORescanGameInfosAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Critical);
            }
            return await Task.FromResult<IGLOODetectReturnStatus>(returnStatus).ConfigureAwait(false);
        }

        /// <summary>
        /// Does nothing and logs nothing when gameInfo is null or TitleId is zero or negative, and
        /// returns the status as constructed. Otherwise bApply picks ApplySettings or
        /// RestoreSettings for the title. Unlike the other per-title methods, success here is
        /// decided by IsOk() rather than by comparing the status with IntPtr.Zero.
        /// </summary>
        public async Task<IGLOOReturnStatus> ApplyRestoreSettingAsync(IGLOOGameInfo gameInfo, bool bApply)
        {
            var returnStatus = new IGLOOReturnStatus();

            try
            {
                if (gameInfo != null && gameInfo.TitleId > 0)
                {
                    // Server may call to apply settings. Instantiation of manager to be called within the function
                    using (var amgr = new TELVIRIXManager())
                    {
                        IntPtr feature = IntPtr.Zero;

                        if (bApply)
                        {
                            feature = amgr.ApplySettings(gameInfo.TitleId, 1);

                            if (feature.IsError() == true)
                            {
                                returnStatus.ErrorCode = feature.ToInt32();
                            }
                        }
                        else
                        {
                            feature = amgr.RestoreSettings(gameInfo.TitleId);

                            if (feature.IsError() == true)
                            {
                                returnStatus.ErrorCode = feature.ToInt32();
                            }
                        }

                        // Both branches join here. When IsError is true and IsOk is false,
                        // ErrorCode is written twice with the same value.
                        if (feature.IsOk())
                        {
                            returnStatus.Success = true;
                        }
                        else
                        {
                            returnStatus.Success = false;
                            returnStatus.ErrorCode = feature.ToInt32();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                returnStatus.ErrorMessage = ex.Message;
                // The log prefix reads ApplySetting for both the apply and the restore path.
                LoggingServices.Instance.WriteLine<AGSIGLOOService>("ApplySetting. Exception:" + ex.Message + ex.InnerException, LogLevel.Critical);
            }
            return await Task.FromResult<IGLOOReturnStatus>(returnStatus).ConfigureAwait(false);
        }

        /// <summary>
        /// Starts the game for a positive TitleId. Success requires the status to equal IntPtr.Zero
        /// exactly. Any other value, including one IsError does not flag, sets Success false and
        /// stores that value as ErrorCode.
        /// </summary>
        public async Task<IGLOOReturnStatus> StartGameAsync(IGLOOGameInfo gameInfo)
        {
            var returnStatus = new IGLOOReturnStatus();

            try
            {
                if (gameInfo != null && gameInfo.TitleId > 0)
                {
                    using (var amgr = new TELVIRIXManager())
                    {
                        IntPtr feature = IntPtr.Zero;

                        feature = amgr.StartGame(gameInfo.TitleId);

                        if (feature.IsError() == true)
                        {
                            returnStatus.ErrorCode = feature.ToInt32();
                        }

                        // Success is judged by comparing with zero directly, not by IsError or
                        // IsOk.
                        if (feature == IntPtr.Zero)
                        {
                            returnStatus.Success = true;
                        }
                        else
                        {
                            returnStatus.Success = false;
                            returnStatus.ErrorCode = feature.ToInt32();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                returnStatus.ErrorMessage = ex.Message;
                // Logged under the same ApplySetting prefix as the other per-title methods, so a
                // search on that prefix finds these failures too.
                LoggingServices.Instance.WriteLine<AGSIGLOOService>("ApplySetting. Exception:" + ex.Message + ex.InnerException, LogLevel.Critical);
            }
            return await Task.FromResult<IGLOOReturnStatus>(returnStatus).ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the manager's profile check for a positive TitleId. Success is true only for a
        /// zero status, and any nonzero status is stored in ErrorCode. A null gameInfo or
        /// non-positive TitleId skips the manager and returns the status as constructed.
        /// </summary>
        public async Task<IGLOOReturnStatus> IsProfileActiveAsync(IGLOOGameInfo gameInfo)
        {
            var returnStatus = new IGLOOReturnStatus();

            try
            {
                if (gameInfo != null && gameInfo.TitleId > 0)
                {
                    using (var amgr = new TELVIRIXManager())
                    {
                        IntPtr feature = IntPtr.Zero;

                        feature = amgr.IsProfileActive(gameInfo.TitleId, 1);

                        if (feature.IsError() == true)
                        {
                            returnStatus.ErrorCode = feature.ToInt32();
                        }

                        if (feature == IntPtr.Zero)
                        {
                            returnStatus.Success = true;
                        }
                        else
                        {
                            returnStatus.Success = false;
                            returnStatus.ErrorCode = feature.ToInt32();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                returnStatus.ErrorMessage = ex.Message;
                LoggingServices.Instance.WriteLine<AGSIGLOOService>("ApplySetting. Exception:" + ex.Message + ex.InnerException, LogLevel.Critical);
            }
            return await Task.FromResult<IGLOOReturnStatus>(returnStatus).ConfigureAwait(false);
        }

        /// <summary>
        /// Requires a non-empty EXEPath rather than a TitleId, and passes null as the second
        /// argument to RunExternalExecutable. Success follows the same zero-status rule as
        /// StartGameAsync.
        /// </summary>
        public async Task<IGLOOReturnStatus> RunExecutableAsync(IGLOOGameInfo gameInfo)
        {
            var returnStatus = new IGLOOReturnStatus();

            try
            {
                if (gameInfo != null && !string.IsNullOrEmpty(gameInfo.EXEPath))
                {
                    using (var amgr = new TELVIRIXManager())
                    {
                        IntPtr feature = IntPtr.Zero;

                        feature = amgr.RunExternalExecutable(gameInfo.EXEPath, null);

                        if (feature.IsError() == true)
                        {
                            returnStatus.ErrorCode = feature.ToInt32();
                        }

                        if (feature == IntPtr.Zero)
                        {
                            returnStatus.Success = true;
                        }
                        else
                        {
                            returnStatus.Success = false;
                            returnStatus.ErrorCode = feature.ToInt32();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                returnStatus.ErrorMessage = ex.Message;
                // Uses the same ApplySetting log prefix as the other per-title methods.
                LoggingServices.Instance.WriteLine<AGSIGLOOService>("ApplySetting. Exception:" + ex.Message + ex.InnerException, LogLevel.Critical);
            }
            return await Task.FromResult<IGLOOReturnStatus>(returnStatus).ConfigureAwait(false);
        }
    }
}
