// Stand-in for the two servers that cannot be had: the game-data API (http://gameplayapi.example/api/)
// that 009 Igloo.Core.Data.ApiConnection.GameplayApi calls, and the core-update server
// (http://updates.example/api/) that 006 Igloo.CoreUpdater calls. It answers, from a data folder,
// the paths those callers request, in the shapes they read, and 204 No Content where the data
// holds nothing for the request (GameplayApi maps 204 to "nothing found"). Credentials are not
// checked. It listens on 127.0.0.1 only and takes both plain and proxy-form requests, so the
// callers reach it through the http_proxy variable with no change to their code.
// It also builds the data folder's zips from this repo's build outputs (see README).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameplayServer
{
    internal static class Program
    {
        private const string Usage =
            "GameplayServer.exe serve <port> <dataDir>\n" +
            "GameplayServer.exe core <dataDir> <runnerOutputDir>\n" +
            "GameplayServer.exe detector <dataDir> <detectorOutputDir>\n" +
            "GameplayServer.exe wrapper <dataDir> <titleId> <wrapperDll>\n" +
            "GameplayServer.exe profile <dataDir> <platformId> <titleId> <profileId> <settingsDir>";

        private static int Main(string[] args)
        {
            switch (args.FirstOrDefault())
            {
                case "serve" when args.Length == 3:
                    Serve(int.Parse(args[1]), args[2]);
                    return 0;
                case "core" when args.Length == 3:
                    // CoreUpdater needs Igloo.Core.dll, IglooRunner.bin, LiteDB.dll and Newtonsoft.Json.dll;
                    // the runner's output folder holds them and what Mono needs beside them.
                    CreateZip(Path.Combine(args[1], "Core.zip"), Directory.GetFiles(args[2]));
                    return 0;
                case "detector" when args.Length == 3:
                    // LiteDB, which Detector.dll uses, already stands in the core's folder.
                    CreateZip(Path.Combine(args[1], "Detector.zip"), new[] { Path.Combine(args[2], "Detector.dll") });
                    return 0;
                case "wrapper" when args.Length == 4:
                    // 009 loads a title's wrapper as Wrappers/<titleId>.dll.
                    CreateZip(Path.Combine(args[1], "wrappers", $"{args[2]}.zip"), new[] { args[3] }, $"{args[2]}.dll");
                    return 0;
                case "profile" when args.Length == 6:
                    // 009 takes the entry named Settings.zip out of a downloaded profile; its files sit at its root.
                    var settingsZip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "Settings.zip");
                    CreateZip(settingsZip, Directory.GetFiles(args[5]));
                    CreateZip(Path.Combine(args[1], "profiles", args[2], args[3], $"{args[4]}.zip"), new[] { settingsZip });
                    Directory.Delete(Path.GetDirectoryName(settingsZip), true);
                    return 0;
                default:
                    Console.Error.WriteLine(Usage);
                    return 1;
            }
        }

        private static void CreateZip(string zipPath, string[] files, string entryName = null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(zipPath)));
            File.Delete(zipPath);
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    archive.CreateEntryFromFile(file, entryName ?? Path.GetFileName(file));
                }
            }

            Console.WriteLine($"{zipPath}: {files.Length} file(s)");
        }

        private static void Serve(int port, string dataDir)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"Serving {Path.GetFullPath(dataDir)} on http://127.0.0.1:{port}/");
            while (true)
            {
                var client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Handle(client, dataDir));
            }
        }

        private static void Handle(TcpClient client, string dataDir)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var requestLine = reader.ReadLine() ?? "";
                string header;
                do
                {
                    header = reader.ReadLine();
                } while (!string.IsNullOrEmpty(header));

                // "GET /api/telvirix/getcoreversion HTTP/1.1", or through a proxy setting
                // "GET http://gameplayapi.example/api/telvirix/getcoreversion HTTP/1.1".
                var parts = requestLine.Split(' ');
                var target = parts.Length > 1 ? parts[1] : "";
                var path = target.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                    ? new Uri(target).AbsolutePath
                    : target.Split('?')[0];

                HttpStatusCode status;
                byte[] body = null;
                string contentType = "application/json";
                try
                {
                    status = Answer(dataDir, path, out body, ref contentType);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    status = HttpStatusCode.InternalServerError;
                }

                body = status == HttpStatusCode.OK ? body : new byte[0];
                Console.WriteLine($"{requestLine} -> {(int)status}");
                var head = $"HTTP/1.1 {(int)status} {status}\r\n" +
                           (status == HttpStatusCode.OK ? $"Content-Type: {contentType}\r\n" : "") +
                           $"Content-Length: {body.Length}\r\nConnection: close\r\n\r\n";
                var headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        /// <summary>
        /// The paths of GameplayApi and CoreUpdater, under /api/; their prefix is spelt both
        /// "telvirix/" and "TELVIRIX/". Ids are read as they come.
        /// </summary>
        private static HttpStatusCode Answer(string dataDir, string path, out byte[] body, ref string contentType)
        {
            body = null;
            // An id may be empty (a processor name that yields no platform id): "getgamesprofiles//1001/".
            path = Uri.UnescapeDataString(path).TrimStart('/');
            var segments = (path.EndsWith("/") ? path.Substring(0, path.Length - 1) : path).Split('/');
            if (segments.Length < 3 || !segments[0].Equals("api", StringComparison.OrdinalIgnoreCase) ||
                !segments[1].Equals("telvirix", StringComparison.OrdinalIgnoreCase))
            {
                return HttpStatusCode.NotFound;
            }

            var args = segments.Skip(3).ToArray();
            string json;
            switch (segments[2].ToLowerInvariant() + "/" + args.Length)
            {
                case "getcoreversion/0":
                    json = Version(dataDir, "Value", "Core");
                    break;
                case "getdetectorversion/0":
                    json = Version(dataDir, "Value", "Detector");
                    break;
                case "getdetectiondataversion/0":
                    json = Version(dataDir, "Value", "DetectionData");
                    break;
                case "getwrapperversion/1":
                    json = Version(dataDir, "Version", "Wrappers", args[0]);
                    break;
                case "getdetectiongames/0":
                    json = ReadJson(Path.Combine(dataDir, "games.json"))?.ToString();
                    break;
                case "getdetectiongames/1":
                    json = Select(ReadJson(Path.Combine(dataDir, "games.json")), args[0])?.FirstOrDefault()?.ToString();
                    break;
                case "getgamesprofiles/1":
                    json = ReadJson(Path.Combine(dataDir, "profiles", $"{args[0]}.json"))?.ToString();
                    break;
                case "getgamesprofiles/2":
                    var profiles = Select(ReadJson(Path.Combine(dataDir, "profiles", $"{args[0]}.json")), args[1]);
                    json = profiles != null && profiles.Any() ? new JArray(profiles).ToString() : null;
                    break;
                case "downloadcore/0":
                    return Download(Path.Combine(dataDir, "Core.zip"), out body, ref contentType);
                case "downloaddetector/0":
                    return Download(Path.Combine(dataDir, "Detector.zip"), out body, ref contentType);
                case "downloadwrapper/1":
                    return Download(Path.Combine(dataDir, "wrappers", $"{args[0]}.zip"), out body, ref contentType);
                case "downloadgameprofiles/3":
                    return Download(Path.Combine(dataDir, "profiles", args[0], args[1], $"{args[2]}.zip"), out body, ref contentType);
                default:
                    return HttpStatusCode.NotFound;
            }

            if (json == null)
            {
                return HttpStatusCode.NoContent;
            }

            body = Encoding.UTF8.GetBytes(json);
            return HttpStatusCode.OK;
        }

        private static JToken ReadJson(string path)
        {
            return File.Exists(path) ? JToken.Parse(File.ReadAllText(path)) : null;
        }

        /// <summary>The entries of a list whose TitleId is the requested one.</summary>
        private static JToken[] Select(JToken list, string titleId)
        {
            return list?.Where(s => (string)s["TitleId"] == titleId).ToArray();
        }

        /// <summary>A version of versions.json as the object the callers read: {"Value":n} or {"Version":n}.</summary>
        private static string Version(string dataDir, string field, params string[] keys)
        {
            JToken version = ReadJson(Path.Combine(dataDir, "versions.json"));
            foreach (var key in keys)
            {
                version = version?[key];
            }

            return version == null ? null : new JObject { [field] = version }.ToString();
        }

        private static HttpStatusCode Download(string path, out byte[] body, ref string contentType)
        {
            body = null;
            if (!File.Exists(path))
            {
                return HttpStatusCode.NoContent;
            }

            body = File.ReadAllBytes(path);
            contentType = "application/zip";
            return HttpStatusCode.OK;
        }
    }
}
