/*
 * Gives the detector tests one private machine per run. The static constructor points Mono's
 * registry, the data folder and HOME at a fresh temporary root. The helpers build folders, script
 * games, password-protected LiteDB stores of game documents and encrypted handshake tokens.
 * Connect joins Token and the stores' password into a ready detector, so NewStore, Read and
 * Connect must all use DbPassword.
 */
using System;
using System.IO;
using System.Linq;
using Detection;
using Detection.Database;
using LiteDB;
using Xunit;

namespace Detector.Tests
{
    /// <summary>
    /// A private machine for the tests: Mono's registry, the user's data folder and a store in
    /// Igloo.Core's shape (collection "Game", _id = TitleId) under a fresh temporary folder.
    /// </summary>
    internal static class Machine
    {
        internal const string DbPassword = "<DB_PASSWORD>";
        /// <summary>
        /// Guid format N is 32 hex digits without hyphens, so each test run writes under its own
        /// root.
        /// </summary>
        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "detector-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs once, before any member of Machine is first used, so every store and folder lands
        /// under Root; only the registry folder is created here.
        /// </summary>
        static Machine()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            Environment.SetEnvironmentVariable("HOME", Path.Combine(Root, "home"));
            Directory.CreateDirectory(Path.Combine(Root, "registry"));
        }

        internal static string NewFolder()
        {
            var folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A program that writes its arguments to "marker" next to it.</summary>
        internal static string NewGame(string folder, string name = "game.exe")
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/marker\"\n");
            System.Diagnostics.Process.Start("chmod", $"+x \"{path}\"").WaitForExit();
            return path;
        }

        /// <summary>
        /// Each tuple becomes one detection action. For example, Game(201, "", (11,
        /// "/none/game.exe", 1)) gives _id 201 with one action of ActionId 11, plus the one startup
        /// entry with StarterId 0 that every game gets.
        /// </summary>
        internal static BsonDocument Game(int titleId, string startupArguments, params (int actionId, string arguments, int priority)[] actions)
        {
            return new BsonDocument
            {
                ["_id"] = titleId,
                ["TitleName"] = "Game " + titleId,
                ["TelvirixStatus"] = 0,
                ["Detected"] = false,
                ["TelvirixGameDetectionActions"] = new BsonArray(actions.Select(a => (BsonValue)new BsonDocument
                {
                    ["ActionId"] = a.actionId,
                    ["Arguments"] = a.arguments,
                    ["Priority"] = a.priority,
                })),
                ["TelvirixGameStartupArguments"] = new BsonArray
                {
                    new BsonDocument
                    {
                        ["StarterId"] = 0,
                        ["Arguments"] = startupArguments,
                        ["Priority"] = 1,
                        ["DetectionRestriction"] = new BsonArray(),
                    }
                },
            };
        }

        internal static string NewStore(params BsonDocument[] games)
        {
            var path = Path.Combine(NewFolder(), "igloo.igdb");
            using (var db = new LiteDatabase($"Filename={path};Password={DbPassword}"))
            {
                // Insert adds all the documents at once; two games with the same title id would
                // clash on the unique _id.
                db.GetCollection("Game").Insert(games);
            }
            return path;
        }

        internal static BsonDocument Read(string store, int titleId)
        {
            using (var db = new LiteDatabase($"Filename={store};Password={DbPassword}"))
            {
                // FindById gives null when the title is not in the store.
                return db.GetCollection("Game").FindById(titleId);
            }
        }

        internal static string Token(string value, DateTime time)
        {
            // The plain text is the value, an underscore and the local time to the second with
            // hyphens, so 14:05:09 becomes 14-05-09; the handshake test parses replies with the
            // same pattern.
            return DataProtection.Encrypt($"{value}_{time:yyyy-MM-dd HH-mm-ss}");
        }

        /// <summary>A detector after the handshake and the parameters that Igloo.Core hands it.</summary>
        internal static Detection.Detector Connect(string store, bool simulation = false)
        {
            var detector = new Detection.Detector();
            // The token is one second old, well inside the handshake's window; the encrypted reply
            // is not needed here.
            detector.Handshake(Token("AGSVALUE", DateTime.Now.AddSeconds(-1)));
            var result = detector.SetConfigurationParameters($"TELVIRIX_DB_Loc={store};TELVIRIX_DB_Key={DbPassword}" + (simulation ? ";SIMULATION=True" : ""));
            // Zero means the parameters were taken; any other result stops the calling test here
            // rather than in a later call.
            Assert.Equal(0, result.ToInt32());
            return detector;
        }
    }
}
