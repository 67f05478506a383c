/*
 * Stores and reads game records in a LiteDB collection, keyed by TitleId, and returns each outcome
 * as a ReturnCode cast to IntPtr. It never throws LiteException to the caller. Nearly every
 * per-game accessor first loads the whole Game through Get and then reads one nested part. Each
 * update method changes that part in memory and writes the whole document back through Update.
 * Lookups are chained, so the first failing step's code is the one returned. For example,
 * GetActiveProfileId goes through GetTelvirixGameStatus and then Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Igloo.Core.Common;
using Igloo.Core.Data.Database.Interfaces;
using Igloo.Core.Data.Database.Models;
using Igloo.Core.Extensions;
using LiteDB;

namespace Igloo.Core.Data.Database.Collections
{
    /// <summary>
    /// Shares its LiteDatabase with the other collections built by IglooDatabase and holds no state
    /// of its own beyond that connection.
    /// </summary>
    internal class GamesCollection : ICollection<Game, int>
    {
        public LiteDatabase Connection { get; }

        public GamesCollection(LiteDatabase connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// A missing title leaves game null and returns GAME_NOT_FOUND, so callers must test the
        /// status before dereferencing game. The Include call asks LiteDB to resolve the profiles
        /// list while loading the record.
        /// </summary>
        public IntPtr Get(out Game game, int id)
        {
            game = Connection.GetCollection<Game>()
                .Include(s => s.TelvirixGameAvailableProfiles)
                .FindOne(s => s.TitleId == id);

            return (IntPtr)(game == null ? ReturnCode.GAME_NOT_FOUND : ReturnCode.OK);
        }

        public IEnumerable<Game> GetAll()
        {
            return Connection.GetCollection<Game>()
                .FindAll();
        }

        /// <summary>
        /// Filters on Game.Detected, which is a computed property that is true only when the
        /// detection state equals 1.
        /// </summary>
        public IEnumerable<Game> GetAllDetected()
        {
            return Connection.GetCollection<Game>()
                .Find(s => s.Detected);
        }

        /// <summary>
        /// TelvirixStatus 0 is the value treated as optimizable here.
        /// </summary>
        public IEnumerable<Game> GetAllOptimizable()
        {
            return Connection.GetCollection<Game>()
                .Find(s => s.TelvirixStatus == 0);
        }

        /// <summary>
        /// The null test comes first because a game may have no stored TelvirixGameStatus, and
        /// reading GameOptimizationStatus through null would throw.
        /// </summary>
        public IEnumerable<Game> GetAllOptimized()
        {
            return Connection.GetCollection<Game>()
                .Find(s => s.TelvirixGameStatus != null && s.TelvirixGameStatus.GameOptimizationStatus == 1);
        }

        /// <summary>
        /// A LiteException from Insert, such as a TitleId already in the collection, is logged and
        /// returned as DB_UNRECOGNIZED_ERROR. EnsureIndex runs only after an insert succeeds.
        /// </summary>
        public IntPtr Add(Game item)
        {
            var collection = Connection.GetCollection<Game>();
            try
            {
                collection.Insert(item);
                collection.EnsureIndex(x => x.TitleId);
            }
            catch (LiteException e)
            {
                Logger.Error("Unable to add Game record");
                Logger.Error(e.Message);
                return (IntPtr)ReturnCode.DB_UNRECOGNIZED_ERROR;
            }

            return (IntPtr)ReturnCode.OK;
        }

        /// <summary>
        /// LiteDB's Update returns false when no document has the item's TitleId. That case becomes
        /// GAME_NOT_FOUND rather than an exception.
        /// </summary>
        public IntPtr Update(Game item)
        {
            var collection = Connection.GetCollection<Game>();
            try
            {
                if (!collection.Update(item))
                {
                    Logger.Error("Unable to update Game record");
                    return (IntPtr)ReturnCode.GAME_NOT_FOUND;
                }
                return (IntPtr)ReturnCode.OK;
            }
            catch (LiteException e)
            {
                Logger.Error("Unable to update Game record");
                Logger.Error(e.Message);
                return (IntPtr)ReturnCode.DB_UNRECOGNIZED_ERROR;
            }
        }

        /// <summary>
        /// Update is tried first, and any error code falls through to Add. For example, a new
        /// TitleId 42 makes Update return GAME_NOT_FOUND, so Add inserts it. An existing TitleId 42
        /// is simply overwritten.
        /// </summary>
        public IntPtr AddOrUpdate(Game item)
        {
            var result = this.Update(item);
            if (!result.IsError()) return result;
            return this.Add(item);
        }

        public IntPtr Remove(Game item)
        {
            return Remove(item.TitleId);
        }

        /// <summary>
        /// Deletes by the document key, which is TitleId because of its BsonId attribute.
        /// </summary>
        public IntPtr Remove(int id)
        {
            var collection = Connection.GetCollection<Game>();
            try
            {
                if (!collection.Delete(id))
                {
                    Logger.Error($"Unable to remove Game record - '{id}' does not exists");
                    return (IntPtr)ReturnCode.GAME_NOT_FOUND;
                }

                return (IntPtr)ReturnCode.OK;
            }
            catch (LiteException e)
            {
                Logger.Error("Unable to remove Game record");
                Logger.Error(e.Message);
                return (IntPtr)ReturnCode.DB_UNRECOGNIZED_ERROR;
            }
        }

        /// <summary>
        /// The out value is cleared first so a failed lookup yields null. A stored empty list
        /// returns GAME_DETECTION_NOT_EXISTS but still hands that empty list back through the out
        /// value.
        /// </summary>
        public IntPtr GetAllTelvirixGameDetectionActions(out List<TelvirixGameDetection> detectionActions, int titleId)
        {
            detectionActions = null;
            var status = Get(out var game, titleId);
            if (status.IsError()) return status;

            detectionActions = game.TelvirixGameDetectionActions;
            if (detectionActions == null || !detectionActions.Any())
            {
                Logger.Error($"No Telvirix Game Detection Actions found for {titleId} in database");
                return (IntPtr)ReturnCode.GAME_DETECTION_NOT_EXISTS;
            }
            return (IntPtr)ReturnCode.OK;
        }

        /// <summary>
        /// Returns GAME_DETECTION_NOT_EXISTS when the game exists but has no detection status
        /// stored.
        /// </summary>
        public IntPtr GetTelvirixGameDetectionStatus(out TelvirixGameDetectionStatus status, int titleId)
        {
            status = null;
            var result = Get(out var game, titleId);
            if (result.IsError()) return result;

            status = game.TelvirixGameDetectionStatus;
            if (status == null)
            {
                Logger.Error($"Missing TELVIRIXGameDetection record for {titleId} in database");
                return (IntPtr)ReturnCode.GAME_DETECTION_NOT_EXISTS;
            }
            return (IntPtr)ReturnCode.OK;
        }

        /// <summary>
        /// Chains through GetTelvirixGameDetectionStatus and Get, so a missing game or a missing
        /// detection status returns that earlier code. A blank path returns DB_ITEM_EMPTY but
        /// leaves the blank string in location.
        /// </summary>
        public IntPtr GetExecutableLocation(out string location, int titleId)
        {
            location = null;
            var status = GetTelvirixGameDetectionStatus(out var detectionStatus, titleId);
            if (status.IsError()) return status;

            location = detectionStatus.ExecutableLocation;
            if (String.IsNullOrWhiteSpace(location))
            {
                Logger.Error($"Empty executable location for {titleId} in database");
                return (IntPtr)ReturnCode.DB_ITEM_EMPTY;
            }

            Logger.Verbose($"Game executable - {location}");
            return (IntPtr)ReturnCode.OK;
        }

        /// <summary>
        /// An empty profile list is logged only as a warning, unlike the other accessors. It still
        /// returns GAME_PROFILES_NOT_AVAILABLE.
        /// </summary>
        public IntPtr GetAllTelvirixAvailableProfiles(out List<TelvirixGameAvailableProfile> profiles, int titleId)
        {
            profiles = null;
            var status = Get(out var game, titleId);
            if (status.IsError()) return status;

            profiles = game.TelvirixGameAvailableProfiles;
            if (profiles == null || !profiles.Any())
            {
                Logger.Warning($"No profiles available for {titleId} in database");
                return (IntPtr)ReturnCode.GAME_PROFILES_NOT_AVAILABLE;
            }
            
            return (IntPtr)ReturnCode.OK;
        }

        /// <summary>
        /// Replaces the whole profile list, including with null or an empty list, and persists the
        /// entire Game document.
        /// </summary>
        public IntPtr UpdateAllTelvirixAvailableProfiles(List<TelvirixGameAvailableProfile> profiles, int titleId)
        {
            var status = Get(out var game, titleId);
            if (status.IsError()) return status;

            game.TelvirixGameAvailableProfiles = profiles;
            status = Update(game);
            if (status.IsError())
            {
                Logger.Error($"Can't update list of Telvirix Available profiles for {titleId}");
                return status;
            }

            return status;
        }

        /// <summary>
        /// After an OK status the list is non-null and non-empty. An unknown profileId returns the
        /// same GAME_PROFILES_NOT_AVAILABLE code as having no profiles, so callers cannot tell the
        /// two cases apart.
        /// </summary>
        public IntPtr GetProfile(out TelvirixGameAvailableProfile profile, int titleId, int profileId)
        {
            profile = null;
            var status = GetAllTelvirixAvailableProfiles(out var profiles, titleId);
            if (status.IsError()) return status;

            profile = profiles?.FirstOrDefault(s => s.ProfileId == profileId);
            if (profile == null)
            {
                Logger.Error($"Profile with ID:{profileId} doesn't exists for {titleId}");
                return (IntPtr)ReturnCode.GAME_PROFILES_NOT_AVAILABLE;
            }

            return (IntPtr)ReturnCode.OK;
        }

        /// <summary>
        /// Only GAME_NOT_FOUND stops this upsert. A null or empty list continues with a fresh or
        /// existing list.
        /// </summary>
        public IntPtr UpdateTelvirixGameAvailableProfile(TelvirixGameAvailableProfile profile, int titleId)
        {
            var result = GetAllTelvirixAvailableProfiles(out var profiles, titleId);
            if (result.Is(ReturnCode.GAME_NOT_FOUND)) return result;
            if (profiles == null) profiles = new List<TelvirixGameAvailableProfile>();

            // Any entry with the same ProfileId is removed and the new one appended, so a replaced
            // profile moves to the end. For example, [1,2,3] updated with 2 becomes [1,3,2].
            var foundResult = profiles.FirstOrDefault(s => s.ProfileId == profile.ProfileId);
            if (foundResult != null) profiles.Remove(foundResult);
            profiles.Add(profile);
            return this.UpdateAllTelvirixAvailableProfiles(profiles, titleId);
        }

        /// <summary>
        /// Returns GAME_STATUS_NOT_EXISTS when the game exists but has no status object.
        /// </summary>
        public IntPtr GetTelvirixGameStatus(out TelvirixGameStatus status, int titleId)
        {
            status = null;
            var result = Get(out var game, titleId);
            if (result.IsError()) return result;

            status = game.TelvirixGameStatus;
            if (status == null)
            {
                Logger.Error($"Missing TelvirixGameStatus record in DB for {titleId}");
                return (IntPtr)ReturnCode.GAME_STATUS_NOT_EXISTS;
            }

            return (IntPtr)ReturnCode.OK;
        }

        public IntPtr UpdateTelvirixGameStatus(TelvirixGameStatus status, int titleId)
        {
            var result = Get(out var game, titleId);
            if (result.IsError()) return result;

            // Setting null clears the stored status, and later GetTelvirixGameStatus calls then return
            // GAME_STATUS_NOT_EXISTS.
            game.TelvirixGameStatus = status;
            result = Update(game);
            if (result.IsError())
            { 
                Logger.Error($"Can't update Telvirix Game Status for {titleId}");
                return result;
            }

            return result;
        }

        /// <summary>
        /// The status lookup can fail with GAME_NOT_FOUND or GAME_STATUS_NOT_EXISTS. A present
        /// status with a null ProfileUsed returns GAME_PROFILE_NOT_SET.
        /// </summary>
        public IntPtr GetActiveProfileId(out int? profileId, int titleId)
        {
            profileId = null;
            var result = GetTelvirixGameStatus(out var status, titleId);
            if (result.IsError()) return result;

            profileId = status.ProfileUsed;
            if (!profileId.HasValue)
            {
                Logger.Error($"Game {titleId} doesn't have active profile");
                return (IntPtr)ReturnCode.GAME_PROFILE_NOT_SET;
            }

            return (IntPtr)ReturnCode.OK;
        }

        /// <summary>
        /// Like the other list accessors, a null or empty restore list returns
        /// DB_ITEM_RESTORE_NOT_EXISTS.
        /// </summary>
        public IntPtr GetAllTelvirixGameRestoreFiles(out List<TelvirixGameRestoreFile> restoreFiles, int titleId)
        {
            restoreFiles = null;
            var status = Get(out var game, titleId);
            if (status.IsError()) return status;

            restoreFiles = game.TelvirixGameRestoreFiles;
            if (restoreFiles == null || !restoreFiles.Any())
            {
                Logger.Error($"No files to restore for {titleId} in database");
                return (IntPtr)ReturnCode.DB_ITEM_RESTORE_NOT_EXISTS;
            }

            return (IntPtr)ReturnCode.OK;
        }

        /// <summary>
        /// Replaces the entire restore list and writes back the whole Game document.
        /// </summary>
        public IntPtr UpdateAllTelvirixGameRestoreFiles(List<TelvirixGameRestoreFile> restoreFiles, int titleId)
        {
            var result = Get(out var game, titleId);
            if (result.IsError()) return result;

            game.TelvirixGameRestoreFiles = restoreFiles;
            result = Update(game);
            if (result.IsError())
            {
                Logger.Error($"Can't update Telvirix Game Restore Files for {titleId}");
                return result;
            }

            return result;
        }

        public IntPtr UpdateGameVersion(string version, int titleId)
        {
            var result = Get(out var game, titleId);
            if (result.IsError()) return result;

            // Requires a stored detection status; a missing one returns GAME_DETECTION_NOT_EXISTS.
            if (game.TelvirixGameDetectionStatus == null)
            {
                Logger.Error($"Missing TELVIRIXGameDetection record for {titleId} in database");
                return (IntPtr)ReturnCode.GAME_DETECTION_NOT_EXISTS;
            }
            // Only the version on the nested detection status changes, but Update persists the
            // whole Game.
            game.TelvirixGameDetectionStatus.GameVersion = version;
            result = Update(game);
            if (result.IsError())
            {
                Logger.Error($"Can't update game version for {titleId}");
                return result;
            }

            return result;
        }
    }
}
