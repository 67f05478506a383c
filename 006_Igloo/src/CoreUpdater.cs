/*
 * Keeps a local copy of the core package current. It first checks that all the package's files are
 * in the libs directory. If they are, it asks the runner for the locally recorded version and the
 * platform's current version, and downloads again when the local one is older or unknown. A
 * download fetches Core.zip over HTTP with credentials, extracts it into the libs directory and
 * then records the installed version through the runner. Version tracking therefore depends on the
 * runner starting from RunnerDirPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Igloo
{
    internal class CoreUpdater
    {
        /// <summary>
        /// All four must exist in the libs directory for the package to count as downloaded; a
        /// single missing file leads to a fresh download instead of a version check.
        /// </summary>
        private readonly List<string> _requiredCorePackageFiles = new List<string>
        {
            "Igloo.Core.dll",
            "IglooRunner.bin",
            "LiteDB.dll",
            "Newtonsoft.Json.dll"
        };

        internal CoreUpdater(string libsDirPath, string runnerDirPath, string cacheDirPath)
        {
            LibsDirPath = libsDirPath;
            RunnerDirPath = runnerDirPath;
            CacheDirPath = cacheDirPath;
        }

        private string RunnerDirPath { get; }
        private string CacheDirPath { get; }
        private string LibsDirPath { get; }
        private Uri BaseAddress => new Uri("http://updates.example/api/");

        private NetworkCredential NetworkCredential => new NetworkCredential("USERNAME_PLACEHOLDER", "PASSWORD_PLACEHOLDER");

        internal void DownloadOrUpdate()
        {
            if (PackageIsDownloaded())
                UpdateCorePackage();
            else
                DownloadCorePackage();
        }

        private void UpdateCorePackage()
        {
            var runner = new Runner(RunnerDirPath, CacheDirPath);


            runner.Start(out int currentLocalVersion, "GetLocalCorePackageVersion");
            // The int-returning runner call leaves 0 when its cache file can't be read or parsed,
            // so an unknown local version forces a full download rather than a comparison.
            if (currentLocalVersion == 0)
            {
                DownloadCorePackage();
                return;
            }

            runner.Start(out int platformCorePackageVersion, "GetCurrentCorePackageVersion");
            // Only an older local version triggers a download; an equal or newer one leaves the
            // files alone. For example, local 3 and platform 5 downloads the package and records
            // 5.
            if (currentLocalVersion < platformCorePackageVersion)
            {
                DownloadCorePackage(platformCorePackageVersion);
            }
        }

        private void DownloadCorePackage(int? currentVersion = null)
        {
            var packagePath = Path.Combine(LibsDirPath, "Core.zip");
            var result = DownloadFile("telvirix/downloadcore", packagePath);
            // Any non-zero result, from a failed request or a non-200 status, stops here, so
            // nothing is extracted and the recorded version stays as it was.
            if (result != IntPtr.Zero) return;
            Zip.Extract(packagePath, LibsDirPath);

            var runner = new Runner(RunnerDirPath, CacheDirPath);
            // With no version given (first download or unknown local version), the platform is
            // asked after extraction, so the recorded number matches what the server reports now.
            if (currentVersion == null)
            {
                runner.Start(out int cVersion, "GetCurrentCorePackageVersion");
                currentVersion = cVersion;
            }

            // No cache file is passed here; the version travels as a single a: argument.
            runner.Start("SetLocalCorePackageVersion", null, currentVersion);
        }

        private bool PackageIsDownloaded()
        {
            var dirInfo = new DirectoryInfo(LibsDirPath);
            if (!dirInfo.Exists) return false;
            foreach (var corePackageFile in _requiredCorePackageFiles)
            {
                var fInfo = new FileInfo(Path.Combine(LibsDirPath, corePackageFile));
                if (!fInfo.Exists) return false;
            }

            return true;
        }


        /// <summary>
        /// Returns IntPtr.Zero when a 200 response body was written to outputPath. Returns -1 when
        /// the request threw (including timeouts and, with HttpWebRequest, error status codes) or
        /// returned any other status.
        /// </summary>
        private nint DownloadFile(string urlPath, string outputPath)
        {
            HttpWebResponse response;
            try
            {
                response = GetResponse(urlPath);
            }
            catch (Exception)
            {
                return new IntPtr(-1);
            }

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var fileInfo = new FileInfo(outputPath);
                // Creates the target folder first, since File.Create fails when the directory is
                // missing.
                fileInfo.Directory.Create();
                using (Stream destStream = File.Create(outputPath))
                using (var responseStream = response.GetResponseStream())
                {
                    if (responseStream != null)
                        responseStream.CopyTo(destStream);
                }

                return IntPtr.Zero;
            }

            return new IntPtr(-1);
        }

        private HttpWebResponse GetResponse(string urlPath)
        {
            // BaseAddress ends in a slash, so urlPath is appended after api/ instead of replacing
            // that last segment.
            var request = (HttpWebRequest) WebRequest.Create(new Uri(BaseAddress, urlPath));
            // Both limits are 30 seconds: Timeout covers getting the response, and
            // ReadWriteTimeout covers each read of the body stream.
            request.ReadWriteTimeout = 30000;
            request.Timeout = 30000;
            request.Credentials = NetworkCredential;
            request.Method = "GET";
            request.Proxy = WebRequest.GetSystemWebProxy();
            return (HttpWebResponse) request.GetResponse();
        }
    }
}
