using System.Collections.Generic;
using System.IO;
using Igloo.Models;

namespace Igloo
{
    /// <summary>
    /// Public entry point. Each method starts the runner once with its method name and arguments,
    /// waits for it to exit and returns its result code. The code is -1 when the runner cannot be
    /// started or, for methods with an out list or value, when no cache file can be created.
    /// </summary>
    public class TELVIRIXManager : Manager
    {
        /// <summary>
        /// The base constructor has already run InitializeIgloo against DefaultDirPath and built
        /// the Runner. Setting StorageDirPath here changes only paths computed afterwards, not the
        /// Runner's.
        /// </summary>
        public TELVIRIXManager()
        {
            StorageDirPath = DefaultDirPath;
        }

        /// <summary>
        /// Static, so it can run before any manager is constructed. Returns 0 once the zip is
        /// extracted into the default directory and deleted, and -1 when opening or extracting
        /// throws, a missing zip included.
        /// </summary>
        public static nint InitializeOfflinePackage(string offlinePackageZipPath)
        {
            // The package's igloo.igdb replaces the store's: LiteDB must not read it with the log of the store it replaces.
            var log = Path.Combine(DefaultDirPath, "igloo-log.igdb");
            // The log is deleted only when the package exists, so a missing package leaves the
            // current store and its log untouched.
            if (File.Exists(offlinePackageZipPath) && File.Exists(log)) File.Delete(log);
            return Zip.Extract(offlinePackageZipPath, DefaultDirPath);
        }

        /// <summary>
        ///     Gets the list of supported games.
        /// </summary>
        /// <param name="supportedGames"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint ListSupportedGames(out List<GameInfo> supportedGames)
        {
            // supportedGames stays null when no cache file can be created.
            return Runner.Start(out supportedGames, "ListSupportedGames");
        }

        /// <summary>
        ///     Run an external executable with the given arguments.
        /// </summary>
        /// <param name="executablePath"></param>
        /// <param name="arguments"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint RunExternalExecutable(string executablePath, string arguments)
        {
            // Path and arguments travel as two separate a: values, each quoted when it holds a
            // space, tab or quote. The whole arguments string therefore reaches the runner as one
            // value.
            return Runner.Start("RunExternalExecutable", null, executablePath, arguments);
        }

        /// <summary>
        ///     Detect an executable game installed in this system.
        /// </summary>
        /// <param name="id"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint DetectGame(int id)
        {
            return Runner.Start("DetectGame", null, id);
        }

        /// <summary>
        ///     Confirm a detected game.
        /// </summary>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint ConfirmGameDetection(int id)
        {
            return Runner.Start("ConfirmGameDetection", null, id);
        }

        /// <summary>
        ///     Detect all executable games installed in this system.
        /// </summary>
        /// <param name="detectedGames"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint DetectGames(out List<GameInfo> detectedGames)
        {
            return Runner.Start(out detectedGames, "DetectGames");
        }

        /// <summary>
        ///     Get the current list of detected games.
        /// </summary>
        /// <param name="detectedGames"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint ListDetectedGames(out List<GameInfo> detectedGames)
        {
            return Runner.Start(out detectedGames, "ListDetectedGames");
        }

        /// <summary>
        ///     Start the game with the specified ID.
        /// </summary>
        /// <param name="id"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint StartGame(int id)
        {
            return Runner.Start("StartGame", null, id);
        }

        /// <summary>
        ///     Get the name of the game with the specified ID.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint GetGameName(out string name, int id)
        {
            // name is null when the runner wrote JSON null or no cache file could be created.
            return Runner.Start(out name, "GetGameName", id);
        }

        /// <summary>
        ///     Apply the settings defined by the specified game profile.
        /// </summary>
        /// <param name="titleId"></param>
        /// <param name="profileId"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint ApplySettings(int titleId, int profileId = 1)
        {
            // profileId defaults to 1. The ids are sent in the order titleId, then profileId.
            return Runner.Start("ApplySettings", null, titleId, profileId);
        }

        /// <summary>
        ///     Determine whether the specified game profile can run on the platform.
        /// </summary>
        /// <param name="titleId"></param>
        /// <param name="profileId"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint IsProfileApplicable(int titleId, int profileId = 1)
        {
            return Runner.Start("IsProfileApplicable", null, titleId, profileId);
        }

        /// <summary>
        ///     Checks if the profile is active
        ///     UMS_PLATFORM_SUCCESS: The profile is active
        ///     UMS_DETECT_GAME_UNSUCCESSFUL: The profile is inactive
        ///     UMS_PLATFORM_FAILED: Failed
        /// </summary>
        /// <param name="titleId"></param>
        /// <param name="profileId"></param>
        /// <returns>UMS_PLATFORM_SUCCESS</returns>
        public nint IsProfileActive(int titleId, int profileId = 1)
        {
            // Active and inactive are told apart only by the returned code; there is no out value.
            // On Unix the code is read from the last printed line.
            return Runner.Start("IsProfileActive", null, titleId, profileId);
        }

        /// <summary>
        ///     Gets the list of game profile IDs available for the specified game.
        /// </summary>
        /// <param name="profileIds"></param>
        /// <param name="titleId"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint ListAvailableGameProfiles(out List<int> profileIds, int titleId)
        {
            // profileIds stays null when no cache file can be created.
            return Runner.Start(out profileIds, "ListAvailableGameProfiles", titleId);
        }

        /// <summary>
        ///     Gets the list of detected games that can be optimized.
        /// </summary>
        /// <param name="optimizableGames"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint ListOptimizableGames(out List<GameInfo> optimizableGames)
        {
            return Runner.Start(out optimizableGames, "ListOptimizableGames");
        }

        /// <summary>
        ///     Gets the list of currently optimized games.
        /// </summary>
        /// <param name="optimizedGames"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint ListOptimizedGames(out List<GameInfo> optimizedGames)
        {
            return Runner.Start(out optimizedGames, "ListOptimizedGames");
        }

        /// <summary>
        ///     Restore the settings including driver and system configurations to the original state (or to the state before
        ///     running the optimizer).
        /// </summary>
        /// <param name="titleId"></param>
        /// <returns>
        ///     UMS_PLATFORM_SUCCESS: Success
        ///     UMS_PLATFORM_FAILED: Failed
        ///     UMS_API_PENDING: The API call is pending. (API call)
        /// </returns>
        public nint RestoreSettings(int titleId)
        {
            return Runner.Start("RestoreSettings", null, titleId);
        }
    }
}
