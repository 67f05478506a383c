/*
 * Runs the external runner program with a method name and arguments, and turns its reply into
 * values. The base Start builds a command line of m:, c: and a: tokens, then waits for the
 * process. It returns the last number the runner printed on Unix, or its exit code, and -1 when
 * the runner is missing or can't start. Typed overloads first create an empty file in the cache
 * directory and pass its path as the c: token for the runner to fill. They then parse that file as
 * JSON or an integer and delete it. QuoteArgument makes each token survive Windows-style
 * command-line splitting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using Igloo.Models;

namespace Igloo
{
    internal class Runner
    {
        private readonly string _runnerPath;
        private readonly string _cacheDirPath;

        public Runner(string runnerPath, string cacheDirPath)
        {
            _runnerPath = runnerPath;
            _cacheDirPath = cacheDirPath;
        }

        internal nint Start(string method, string cacheFilePath, params object[] args)
        {
            const int INVALID_VALUE = -1;

            if (string.IsNullOrWhiteSpace(_runnerPath))
                return new IntPtr(INVALID_VALUE);

            if (!File.Exists(_runnerPath))
                return new IntPtr(INVALID_VALUE);

            var arguments = "";
            var processStartInfo = new ProcessStartInfo
            {
                FileName = _runnerPath,
                UseShellExecute = false,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                // An exit code keeps only 8 bits on Linux, so there the runner's printed result is read.
                RedirectStandardOutput = Environment.OSVersion.Platform == PlatformID.Unix
            };

            // The method is passed unquoted, while the cache path and each argument are quoted
            // only when needed; for example, Start("SetX", null, 5) yields m:SetX a:5.
            arguments = $"m:{method} ";

            if (!string.IsNullOrWhiteSpace(cacheFilePath))
                arguments += $"{QuoteArgument($"c:{cacheFilePath}")} ";

            // Each argument becomes text through interpolation, so a null argument becomes a bare
            // a:.
            if (args.Any()) arguments += $"{string.Join(" ", args.Select(s => QuoteArgument($"a:{s}")))}";

            processStartInfo.Arguments = arguments;

            var platformProcess = Process.Start(processStartInfo);
            if (platformProcess == null)
                return new IntPtr(INVALID_VALUE);

            // Standard output is read to the end before waiting, so a runner that fills the pipe
            // can't block while this side waits for it to exit.
            var output = processStartInfo.RedirectStandardOutput ? platformProcess.StandardOutput.ReadToEnd() : "";
            platformProcess.WaitForExit();
            // On Windows the output is empty, no line parses and the exit code is returned. On
            // Unix the last non-blank line wins, for example 1234 from "1234\n\n", and the exit
            // code is used only if that line isn't an integer.
            if (int.TryParse(output.Split('\n').LastOrDefault(s => s.Trim() != "")?.Trim(), out var result))
                return new IntPtr(result);
            return new IntPtr(platformProcess.ExitCode);
        }

        private static string QuoteArgument(string value)
        {
            // Values without a space, tab or quote are returned unchanged.
            if (value.IndexOfAny(new[] { ' ', '\t', '"' }) < 0) return value;

            var builder = new StringBuilder("\"");
            var backslashes = 0;
            foreach (var c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                // Backslashes need escaping only before a quote: a run of n backslashes before a
                // quote becomes 2n+1 so the quote stays literal, and elsewhere the run is kept as
                // is. For example, a:x "y" becomes "a:x \"y\"".
                builder.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                builder.Append(c);
                backslashes = 0;
            }

            // Trailing backslashes are doubled so the closing quote isn't escaped; for example,
            // c:C:\My Dir\ becomes "c:C:\My Dir\\".
            builder.Append('\\', backslashes * 2).Append('"');
            return builder.ToString();
        }


        internal nint Start(out List<GameInfo> outList, string method, params object[] args)
        {
            outList = null;

            // If no cache file can be created, this returns -1 with outList still null. Otherwise
            // it returns the runner's own result, even when parsing yields null.
            var cacheFile = NewCacheFile();
            if (cacheFile == null) return new IntPtr(-1);

            var response = Start(method, cacheFile, args);
            outList = ParseCacheGameInfo(cacheFile);
            File.Delete(cacheFile);
            return response;
        }

        internal nint Start(out List<int> outList, string method, params object[] args)
        {
            outList = null;

            var cacheFile = NewCacheFile();
            if (cacheFile == null) return new IntPtr(-1);

            var response = Start(method, cacheFile, args);
            outList = ParseCache<int>(cacheFile);
            File.Delete(cacheFile);
            return response;
        }

        internal nint Start(out string outValue, string method, params object[] args)
        {
            outValue = null;

            var cacheFile = NewCacheFile();
            if (cacheFile == null) return new IntPtr(-1);

            var response = Start(method, cacheFile, args);
            // The cache holds the name as JSON (null where none was found); Mono's serializer reads a
            // bare null only inside a list.
            outValue = new JavaScriptSerializer().Deserialize<List<string>>($"[{System.IO.File.ReadAllText(cacheFile)}]").FirstOrDefault();
            File.Delete(cacheFile);
            return response;
        }

        public nint Start(out int outValue, string method, params object[] args)
        {
            // outValue stays 0 when the cache file holds no valid integer, such as when the runner
            // failed and left it empty. The call then returns -1 whatever the runner returned.
            outValue = 0;

            var cacheFile = NewCacheFile();
            if (cacheFile == null) return new IntPtr(-1);

            var response = Start(method, cacheFile, args);

            try
            {
                outValue = Convert.ToInt32(System.IO.File.ReadAllText(cacheFile));
                File.Delete(cacheFile);
            }
            catch (Exception)
            {
                return new IntPtr(-1);
            }
            return response;
        }

        internal string NewCacheFile()
        {
            try
            {
                // A GUID name gives each call its own file, so repeated or concurrent calls never
                // share a cache.
                var fileName = Path.Combine(_cacheDirPath, Guid.NewGuid().ToString());

                // The file is created empty and closed at once, so the runner can open it and
                // write to it.
                using (File.Create(fileName))
                {
                    return fileName;
                }
            }
            catch (Exception)
            {
                // Any failure, such as a missing cache directory, returns null, which the typed
                // Start overloads turn into -1.
                return null;
            }
        }

        public static List<GameInfo> ParseCacheGameInfo(string cacheFile)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Each JSON object reaches GameInfo as a dynamic dictionary; a JSON null yields null
            // instead of an empty list.
            return serializer.Deserialize<List<dynamic>>(System.IO.File.ReadAllText(cacheFile))
                ?.Select(s => new GameInfo(s)).ToList();
        }

        private List<T> ParseCache<T>(string cacheFile)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Deserialize<List<T>>(System.IO.File.ReadAllText(cacheFile));
        }
    }
}
