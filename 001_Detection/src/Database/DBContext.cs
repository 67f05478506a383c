/*
 * Reads and updates per-title detection data in a LiteDB game collection and hands it to callers
 * as JSON strings or plain objects. Each public method loads the whole document by title id, reads
 * or changes only its own fields, and writes the document back with Update, so every other field
 * round-trips untouched. Startup arguments cross between the stored BSON array and a JSON array
 * through one shared JavaScriptSerializer, with field names mapped in each direction. The
 * connection opens lazily on the first access of Games and is released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using LiteDB;

namespace Detection.Database
{
    /// <summary>
    /// The detector's view of Igloo.Core's LiteDB store (igloo.igdb): one document per game in the
    /// collection "Game", keyed by TitleId, holding the detection actions, the startup arguments,
    /// the detection status and the available profiles. Only the fields the detector owns are
    /// changed, so the rest of the document stays as Igloo.Core wrote it. The file is opened on
    /// first use, so contexts that never touch it can be held open alongside another one.
    /// </summary>
    internal class DBContext : IDisposable
    {
        /// <summary>
        /// Every query goes through this one collection; documents are looked up by their _id,
        /// which holds the title id.
        /// </summary>
        private const string GameCollectionName = "Game";
        /// <summary>
        /// Field holding the detection sub-document; its absence means no detection is stored for
        /// the title.
        /// </summary>
        private const string DetectionStatusField = "TelvirixGameDetectionStatus";

        private readonly ConnectionParameters _parameters;
        /// <summary>
        /// One serializer instance builds every JSON string this context returns and parses the
        /// startup arguments it is given.
        /// </summary>
        private readonly JavaScriptSerializer _serializer = new JavaScriptSerializer();
        /// <summary>
        /// Stays null until Games is first read, and is set back to null by Dispose.
        /// </summary>
        private LiteDatabase _database;

        internal DBContext(ConnectionParameters parameters)
        {
            _parameters = parameters;
        }

        private ILiteCollection<BsonDocument> Games
        {
            get
            {
                // Opening is deferred to here, so constructing a context never touches the file; a
                // wrong location or key only throws at the first query.
                if (_database == null)
                    _database = new LiteDatabase($"Filename={_parameters.Location};Password={_parameters.Key}");
                return _database.GetCollection(GameCollectionName);
            }
        }

        /// <summary>
        /// The store keeps all three former tables inside the game documents, so a table is
        /// usable when it is one the detector knows and the store opens and reads.
        /// </summary>
        internal bool CheckTableCorrectness(string table)
        {
            if (!DetectionTablesDefinition.DetectionRequiredTables.ContainsKey(table))
                return false;
            // The count itself is discarded; the call forces the lazy open and a read, so an
            // unreadable store throws here rather than returning false.
            Games.Count();
            return true;
        }

        internal TelvirixGameInfo GetTelvirixGameInfo(int titleId)
        {
            // A title with no document gives null, not an empty info object.
            var game = Games.FindById(titleId);
            if (game == null)
                return null;

            // Actions that are not sub-documents are dropped, and an action whose ActionId is not
            // a number gets 0; a missing or non-array field yields an empty array, which
            // serializes as [].
            var actions = game["TelvirixGameDetectionActions"].IsArray
                ? game["TelvirixGameDetectionActions"].AsArray.Where(a => a.IsDocument).Select(a => new Dictionary<string, object>
                {
                    { "ActionID", a["ActionId"].IsNumber ? a["ActionId"].AsInt32 : 0 },
                    { "Arguments", a["Arguments"].AsString },
                    { "Priority", a["Priority"].AsInt32 },
                }).ToArray()
                : new Dictionary<string, object>[0];

            var info = new TelvirixGameInfo
            {
                TitleID = titleId,
                Name = game["TitleName"].AsString,
                TELVIRIXStatus = game["TelvirixStatus"].AsInt32,
            };
            // GameJSON nests the startup arguments as an already-serialized JSON string, so that
            // value is a string inside the outer object rather than a nested array.
            info.GameJSON = _serializer.Serialize(new Dictionary<string, object>
            {
                { "TitleId", titleId },
                { "Name", info.Name },
                { "TELVIRIXStatus", info.TELVIRIXStatus },
                { "StartupArguments", StartupArgumentsToJson(game["TelvirixGameStartupArguments"]) },
                { "GameDetectionActions", actions },
            });
            return info;
        }

        internal TelvirixGameDetection GetTelvirixGameDetection(int titleId)
        {
            // The null-conditional covers a missing game; the IsDocument check covers a game whose
            // status field is absent or of another type.
            var status = Games.FindById(titleId)?[DetectionStatusField];
            if (status == null || !status.IsDocument)
                return null;

            var action = status["DetectedByAction"];
            return new TelvirixGameDetection
            {
                TitleID = titleId,
                DetectionStatus = status["State"].AsInt32,
                ActionID = action.IsDocument && action["ActionId"].IsNumber ? action["ActionId"].AsInt32 : null,
                ActionArguments = action.IsDocument ? action["Arguments"].AsString : null,
                ExecutableLocation = status["ExecutableLocation"].AsString,
                StartupParameters = StartupArgumentsToJson(status["StartupArguments"]),
                GamesVersion = status["GameVersion"].AsString,
            };
        }

        /// <summary>
        /// Stores a successful detection (State 1, which Igloo.Core lists as detected) with the
        /// action that found the game and the title's startup arguments.
        /// </summary>
        internal bool SetTelvirixGameDetection(int titleId, int actionId, string actionArguments, string executableLocation, string startupArguments)
        {
            // Fails with false when the title has no document; no new document is created.
            var game = Games.FindById(titleId);
            if (game == null)
                return false;

            // The stored action is matched on both id and argument string, so two actions sharing
            // an id but differing in arguments stay distinct; when none matches, a minimal
            // document with just those two values is stored.
            var detectedBy = game["TelvirixGameDetectionActions"].IsArray
                ? game["TelvirixGameDetectionActions"].AsArray.FirstOrDefault(a => a.IsDocument && a["ActionId"] == actionId && a["Arguments"].AsString == actionArguments)
                : null;
            // Replaces any earlier status whole, so fields from a previous detection do not
            // linger.
            game[DetectionStatusField] = new BsonDocument
            {
                ["DetectedByAction"] = detectedBy ?? new BsonDocument { ["ActionId"] = actionId, ["Arguments"] = actionArguments },
                ["State"] = 1,
                ["ExecutableLocation"] = executableLocation,
                ["StartupArguments"] = StartupArgumentsFromJson(startupArguments),
            };
            // The top-level Detected flag is kept in step with State: true here, false on delete,
            // and State == 1 on a status update.
            game["Detected"] = true;
            return Games.Update(game);
        }

        internal bool DeleteTelvirixGameDetection(int titleId)
        {
            var game = Games.FindById(titleId);
            if (game == null)
                return false;
            // Removing a field that is not there is harmless, so deleting twice still returns the
            // result of Update.
            game.Remove(DetectionStatusField);
            game["Detected"] = false;
            return Games.Update(game);
        }

        internal bool UpdateTelvirixGameDetectionStatus(int titleId, int detectionStatus)
        {
            var game = Games.FindById(titleId);
            // Only changes a status that already exists; with no stored detection it returns false
            // instead of creating one.
            if (game == null || !game[DetectionStatusField].IsDocument)
                return false;
            game[DetectionStatusField]["State"] = detectionStatus;
            // Example: a detectionStatus of 2 keeps the status document but sets Detected to
            // false.
            game["Detected"] = detectionStatus == 1;
            return Games.Update(game);
        }

        internal bool SetTelvirixGameAvailableProfile(int titleId, int profileId, string locationPath)
        {
            var game = Games.FindById(titleId);
            if (game == null)
                return false;
            // Replace-or-add by ProfileId: an earlier entry with the same id is taken out first,
            // so each id appears at most once and the changed entry moves to the end.
            var profiles = game["TelvirixGameAvailableProfiles"].IsArray ? game["TelvirixGameAvailableProfiles"].AsArray : new BsonArray();
            profiles.Remove(profiles.FirstOrDefault(p => p.IsDocument && p["ProfileId"] == profileId));
            profiles.Add(new BsonDocument { ["ProfileId"] = profileId, ["LocationPath"] = locationPath });
            game["TelvirixGameAvailableProfiles"] = profiles;
            return Games.Update(game);
        }

        /// <summary>
        /// Igloo.Core keeps its cache in its storage folder, the folder of the store.
        /// </summary>
        internal string GetCacheLocation()
        {
            // A relative location resolves against the process's current directory before its
            // folder is taken; a null, empty or blank location gives null.
            return string.IsNullOrWhiteSpace(_parameters?.Location) ? null : Path.GetDirectoryName(Path.GetFullPath(_parameters.Location));
        }

        private string StartupArgumentsToJson(BsonValue arguments)
        {
            // Stored names map to output names here (StarterId becomes StarterID); non-document
            // entries are skipped and a missing restriction list becomes an empty array.
            var list = arguments.IsArray
                ? arguments.AsArray.Where(a => a.IsDocument).Select(a => new Dictionary<string, object>
                {
                    { "StarterID", a["StarterId"].AsInt32 },
                    { "Arguments", a["Arguments"].AsString },
                    { "DetectionRestriction", a["DetectionRestriction"].IsArray ? a["DetectionRestriction"].AsArray.Select(r => r.AsInt32).ToArray() : new int[0] },
                    { "Other", a["Other"].AsString },
                    { "Priority", a["Priority"].AsInt32 },
                }).ToArray()
                : new Dictionary<string, object>[0];
            // Never returns null: a missing or non-array field serializes as "[]".
            return _serializer.Serialize(list);
        }

        private BsonArray StartupArgumentsFromJson(string json)
        {
            var result = new BsonArray();
            // Blank input, or JSON that deserializes to null, gives an empty array; malformed JSON
            // throws from the serializer.
            var arguments = string.IsNullOrWhiteSpace(json) ? null : _serializer.Deserialize<TitleStartupArguments[]>(json);
            foreach (var argument in arguments ?? new TitleStartupArguments[0])
            {
                result.Add(new BsonDocument
                {
                    ["StarterId"] = argument.StarterID,
                    ["Arguments"] = argument.Arguments,
                    ["Other"] = argument.Other,
                    ["Priority"] = argument.Priority,
                    ["DetectionRestriction"] = new BsonArray((argument.DetectionRestriction ?? new int[0]).Select(r => new BsonValue(r))),
                });
            }
            return result;
        }

        public void Dispose()
        {
            // Nulling the field after disposing lets a later access of Games open the file again
            // instead of using a disposed database.
            _database?.Dispose();
            _database = null;
        }
    }
}
