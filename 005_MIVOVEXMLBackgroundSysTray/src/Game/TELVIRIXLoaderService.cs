/*
 * Prepares and performs one call into a dynamically loaded library described by a bridge payload.
 * The constructor chooses the library path from the operation type, checks that it exists and
 * records the result in Loaded. It also captures the method name, database path, arguments and
 * simulation flag. InitiateOptimization then loads the chosen library through
 * DynamicLoaderService, invokes the configured method with that stored configuration and disposes
 * the loader.
 */
using MIVOVEX.ML.TELVIRIXLoader.Service;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Bridge.Game;
using ML.CommonLibrary.Model.Game;
using System;
using System.Collections.Generic;
using System.IO;

namespace MIVOVEX.ML.BackgroundSysTray.Game
{
    public class TELVIRIXLoaderService
    {
        #region Ctor / Private Methods
        /// <summary>
        /// Operation Type - IGCC Installation/GameLaunch
        /// </summary>
        public OperationType Type;

        /// <summary>
        /// List of arguments that needs to be passed to TELVIRIX method if any
        /// </summary>
        public List<string> MethodArguments;

        /// <summary>
        /// Build dll location
        /// </summary>
        private readonly string DllLocationPath;

        /// <summary>
        /// Offline detection location
        /// </summary>
        private readonly string OfflineDetectionDllLocationPath;

        /// <summary>
        /// Method to be invoked at TELVIRIX side
        /// </summary>
        private readonly string MethodToCall;

        /// <summary>
        /// Database path
        /// </summary>
        private readonly string DBPathName;

        /// <summary>
        /// Property to control simulation
        /// </summary>
        private readonly bool SimulationGamesEnabled;

        /// <summary>
        ///  TELVIRIXService. The constructor checks for mandatory service and parameters.
        /// </summary>
        public TELVIRIXLoaderService(TELVIRIXBridgePayload payload)
        {
            // A null payload is logged at Critical level before the exception is thrown.
            if (payload == null)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXLoaderService>("TELVIRIXLoaderService. Null", LogLevel.Critical);
                throw new ArgumentNullException("payload");
            }

            LoggingServices.Instance.WriteLine<TELVIRIXService>("TELVIRIXLoaderService. Initializing", LogLevel.Debug);

            Type = payload.OperationType;

            if (payload.OperationType == OperationType.GameLaunch)
            {
                // For a game launch the check is on the cache folder CachePath\GameID, so a
                // CachePath of cache with GameID 42 checks cache\42. If the folder exists, the
                // path is replaced by DllPath. If it does not, DllLocationPath keeps the folder
                // path and Loaded is false.
                DllLocationPath = payload.CachePath + "\\" + payload.GameID;

                if (System.IO.Directory.Exists(DllLocationPath))
                {
                    DllLocationPath = payload.DllPath;
                    Loaded = true;
                }
                else
                {
                    Loaded = false;
                }
            }
            else
            {
                // OfflineDetectionDllLocationPath is set only on this branch, so it stays null for
                // GameLaunch. Loaded reflects only DllPath, never the offline library.
                OfflineDetectionDllLocationPath = payload.OfflineDetectionPath;

                if (File.Exists(payload.DllPath))
                {
                    LoggingServices.Instance.WriteLine<TELVIRIXService>("TELVIRIXLoaderService. detect dll exists", LogLevel.Debug);
                    DllLocationPath = payload.DllPath;
                    Loaded = true;
                }
                else
                {
                    Loaded = false;
                }

            }

            // These values are copied whatever the operation type. MethodArguments holds the
            // payload's own list instance and is a public field, so whatever list it refers to
            // when InitiateOptimization runs is the one passed on.
            MethodToCall = payload.MethodToCall;
            DBPathName = payload.DBPath;
            MethodArguments = payload.MethodStrArguments;
            SimulationGamesEnabled = payload.SimulationEnabled;
        }

        #endregion

        #region TELVIRIX specific

        /// <summary>
        /// Loaded
        /// </summary>
        public bool Loaded { get; }

        /// <summary>
        /// Invoke optimization profile
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public TELVIRIXBridgeReturnPayload InitiateOptimization(string token, bool bUseOfflineDetectionDll = false)
        {
            // Returns this default payload unchanged when the loader reports it could not load.
            // The instance's own Loaded property is not consulted here.
            var payload = new TELVIRIXBridgeReturnPayload();

            try
            {
                //Loading dll
                string dllLocationPath = string.Empty;

                // The flag selects the offline library path, which is null for instances built for
                // GameLaunch.
                if (bUseOfflineDetectionDll)
                {
                    dllLocationPath = OfflineDetectionDllLocationPath;
                }
                else
                {
                    dllLocationPath = DllLocationPath;
                }

                LoggingServices.Instance.WriteLine<TELVIRIXService>("InitiateOptimization. loading dll " + dllLocationPath, LogLevel.Debug);
                var loader = new DynamicLoaderService(dllLocationPath);
                if (loader != null)
                {
                    if (loader.Loaded)
                    {
                        // A successful invocation replaces the default payload entirely with the
                        // loader's result.
                        payload = loader.InvokeTELVIRIXMethod(DBPathName, MethodToCall, token, MethodArguments, SimulationGamesEnabled);
                    }
                    loader.Dispose();
                }

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<TELVIRIXLoaderService>("InitiateOptimization. Exception " + ex.InnerException + ex.Message, LogLevel.Critical);
                // The stored message puts the inner exception text before Message, the reverse of
                // the order used elsewhere in this bridge.
                payload.ErrorMessage = "InitiateOptimization. Exception " + ex.InnerException + ex.Message;
                payload.Success = false;
            }
            return payload;
        }

        #endregion
    }
}
