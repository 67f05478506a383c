using System;
using System.IO;
using System.IO.Compression;
using Igloo.Core.Protection;
using LiteDB;
using Newtonsoft.Json;

namespace Igloo.Core.Tests
{
    /// <summary>
    /// Builds the game data the engine reads: an igloo.igdb with the master JSON and games in it,
    /// and an offline package zip of that database and a detector file.
    /// </summary>
    internal static class IglooData
    {
        internal const string MasterJson =
            "[{\"TitleId\":11,\"Name\":\"Alpha\",\"TELVIRIXStatus\":0,\"DetectionActions\":[],\"StartupArguments\":[]}," +
            "{\"TitleId\":12,\"Name\":\"Beta\",\"TELVIRIXStatus\":1,\"DetectionActions\":[],\"StartupArguments\":[]}]";

        internal static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "igloo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A master JSON entry of a game found by one detection action and started with "--fullscreen".
        /// </summary>
        internal static string DetectableGame(int titleId, int actionId, string arguments) =>
            JsonConvert.SerializeObject(new
            {
                TitleId = titleId,
                Name = "Game " + titleId,
                TELVIRIXStatus = 0,
                DetectionActions = new[] { new { ActionId = actionId, Arguments = arguments, Priority = 1 } },
                StartupArguments = new[] { new { StarterId = 0, Arguments = "--fullscreen", Priority = 1 } }
            });

        /// <summary>Master JSON only, stored at the given time with the given version.</summary>
        internal static void SeedMasterJson(string storageDir, DateTime downloadDate, int version, string content = MasterJson)
        {
            using (var db = Open(storageDir))
            {
                db.GetCollection("JsonStorage").Upsert(new BsonDocument
                {
                    ["_id"] = "MasterJson",
                    ["Content"] = content,
                    ["DownloadDate"] = downloadDate,
                    ["Version"] = version
                });
            }
        }

        /// <summary>
        /// Master JSON (a day old) and both games: 11 optimized with profile 1 stored, 12 not.
        /// </summary>
        internal static void SeedGames(string storageDir)
        {
            SeedMasterJson(storageDir, DateTime.Now.AddDays(-1), 3);
            using (var db = Open(storageDir))
            {
                var games = db.GetCollection("Game");
                games.Upsert(new BsonDocument
                {
                    ["_id"] = 11,
                    ["TitleName"] = "Alpha",
                    ["TelvirixStatus"] = 0,
                    ["TelvirixGameStatus"] = new BsonDocument { ["GameOptimizationStatus"] = 1, ["ProfileUsed"] = 1 },
                    ["TelvirixGameAvailableProfiles"] = new BsonArray
                    {
                        new BsonDocument { ["ProfileId"] = 1, ["LocationPath"] = Path.Combine(storageDir, "Profiles", "11", "1") }
                    }
                });
                games.Upsert(new BsonDocument { ["_id"] = 12, ["TitleName"] = "Beta", ["TelvirixStatus"] = 1 });
            }
        }

        /// <summary>An offline package: igloo.igdb (SeedGames) and the real Detector.dll at its root.</summary>
        internal static string OfflinePackage()
        {
            string content = NewFolder();
            SeedGames(content);
            // The package carries igloo.igdb alone, so the log is written into it, on a fresh
            // connection (LiteDB 5.0.21 cannot checkpoint pages that the same connection wrote).
            using (var db = Open(content))
                db.Checkpoint();
            File.Delete(Path.Combine(content, "igloo-log.igdb"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Detector.dll"), Path.Combine(content, "Detector.dll"));
            string zip = Path.Combine(NewFolder(), "offline package.zip");
            ZipFile.CreateFromDirectory(content, zip);
            return zip;
        }

        internal static LiteDatabase Open(string storageDir)
        {
            var credentials = new CredentialManager(storageDir);
            return new LiteDatabase($"Filename={credentials.DbLocation};Password={credentials.DbPassword}");
        }
    }
}
