using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Igloo.Core.Common;
using Igloo.Core.Extensions; //Because IntPtr are returns in this class we need extension
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Igloo.Core.Data.ApiConnection
{
    internal class GameplayApi
    {
        #region Credentials
        private Uri BaseAddress { get; }
        /// <summary>
        /// A new credential object is built on every access, so each request gets its own instance.
        /// </summary>
        private NetworkCredential NetworkCredential =>
            new NetworkCredential("<api-username>", "<api-password>");
        #endregion

        #region Intialization
        internal GameplayApi(Uri baseAddress)
        {
            // A null base address falls back to the built-in default URL.
            if (baseAddress != null)
            {
                this.BaseAddress = baseAddress;
                Logger.Verbose($"API URL: {this.BaseAddress}");
            }
            else
            {
                this.BaseAddress = new Uri("http://gameplayapi.example/api/");
                Logger.Verbose($"API URL: {this.BaseAddress}");
            } 
        }
        #endregion

        #region DownloadGameProfile
        /// <summary>
        /// Download Wrapper as .zip
        /// </summary>
        /// <param name="titleId">Entitlement of game / titleId</param>
        /// <param name="outputPath">Location for the zip-file</param>
        /// <returns>See IntPtrExtentions for return type</returns>
        internal IntPtr DownloadWrapperZip(int titleId, string outputPath)
        {
            return this.DownloadFile($"telvirix/downloadwrapper/{titleId}", outputPath);
        }

        /// <summary>
        /// Get Wrapper Version
        /// </summary>
        /// <param name="version">Pass through variable for version</param>
        /// <param name="titleId">Entitlement of game / titleId</param>
        /// <returns>See IntPtrExtentions for return type</returns>
        internal IntPtr GetWrapperVersion(out int version, int titleId)
        {
            version = 0;
            var result = this.GetString(out string json, $"telvirix/getwrapperversion/{titleId}");

            if (result.IsError()) return result;
            dynamic gameStartUpArguments = JsonConvert.DeserializeObject(json);
            // Reads the "Version" member of the response JSON. version stays 0 whenever an error
            // code is returned.
            version = gameStartUpArguments.Version;
            
            return result;
        }

        /// <summary>
        /// Download GameStartupArguments
        /// </summary>
        /// <param name="platformId">PlatformId for title</param>
        /// <param name="titleId">Entitlement of game / titleId</param>
        /// <param name="outputPath">Location for the zip-file</param>
        /// <returns>See IntPtrExtentions for return type</returns>
        internal IntPtr DownloadGameProfile(string platformId, int titleId, string outputPath)
        {
            return this.DownloadFile($"telvirix/downloadgameprofiles/{platformId}/{titleId}/", outputPath);
        }

        /// <summary>
        /// Download GameStartupArguments
        /// </summary>
        /// <param name="platformId">PlatformId for title</param>
        /// <param name="titleId">Entitlement of game / titleId</param>
        /// <param name="profileId">Id of game-startup profile that should be downloaded</param>
        /// <param name="outputPath">Location for the zip-file</param>
        /// <returns>See IntPtrExtentions for return type</returns>
        internal IntPtr DownloadGameProfile(string platformId, int titleId, int profileId, string outputPath)
        {
            // Same endpoint as the overload above, with profileId appended to fetch a single
            // profile.
            return this.DownloadFile($"telvirix/downloadgameprofiles/{platformId}/{titleId}/{profileId}", outputPath);
        }

        /// <summary>
        /// Get GameStartupArguments Version
        /// </summary>
        /// <param name="version">Pass through variable for version</param>
        /// <param name="platformId">PlatformId for title</param>
        /// <param name="titleId">Entitlement of game / titleId</param>
        /// <param name="profileId">ProfileId of gameprofile</param>
        /// <returns>See IntPtrExtentions for return type</returns>
        internal IntPtr GetGameProfileVersion(out int version, string platformId, int titleId, int profileId)
        {
            version = 0;
            IntPtr result;

            // Fetches every profile of the title and then picks the requested one locally.
            result = this.GetGameProfileInfo(out dynamic gamesProfileInfo, titleId, platformId);

            if (result.IsError())
                return result;

            // Matches on ProfileId through dynamic comparison. If several profiles share the id,
            // the first one wins.
            dynamic profileInfoDic = ((IEnumerable)gamesProfileInfo).Cast<dynamic>().FirstOrDefault(s => s.ProfileId == profileId);

            // An unknown profileId is reported as 2400, the same code as an empty response, and
            // version stays 0.
            if (profileInfoDic == null)
                return new IntPtr(2400);

            version = profileInfoDic.Version;
            // new IntPtr() is zero, the same value GetString returns on success.
            return new IntPtr();
        }
        #endregion

        #region GameProfileInfo
        /// <summary>
        /// Get all profiles for wanted game.
        /// </summary>
        /// <param name="profileInfo">JSON data associated with the game</param>
        /// <param name="titleId">Entitlement of game / titleId</param>
        /// <param name="platformId">PlatformId for title</param>
        /// <returns>State of the request</returns>
        internal IntPtr GetGameProfileInfo(out dynamic profileInfo, int titleId, string platformId)
        {
            profileInfo = null;
            var result = this.GetString(out string json, $"telvirix/getgamesprofiles/{platformId}/{titleId}/");

            if (result.IsError())
                return result;

            profileInfo = JsonConvert.DeserializeObject(json);

            // A response that parses to zero entries is treated like "no content" and returns
            // 2400. profileInfo still holds the empty result.
            if (!(profileInfo.Count > 0))
                return new IntPtr(2400);

            return result;
        }

        /// <summary>
        /// Get information about all games supported
        /// </summary>
        /// <param name="profilesInfo">List of profiles</param>
        /// <param name="platformId">PlatformId for title</param>
        /// <returns>State of the request</returns>
        internal IntPtr GetAllGamesProfileInfo(out List<dynamic> profilesInfo, string platformId)
        {
            profilesInfo = new List<dynamic>();
            var result = this.GetString(out string json, "telvirix/getgamesprofiles/" + platformId + "/");

            if (result.IsError())
                return result;

            // JArray.Parse requires the body to be a top-level JSON array. On an empty array the
            // method returns 2400 with an empty list.
            profilesInfo = JArray.Parse(json).ToObject<List<dynamic>>();

            if (!(profilesInfo.Count > 0))
                return new IntPtr(2400);

            return result;
        }
        #endregion

        #region Detector
        /// <summary>
        /// Download TelvirixDetector as .zip
        /// </summary>
        /// <param name="outputPath">Location for the zip-file</param>
        /// <returns>See IntPtrExtentions for return type</returns>
        internal IntPtr DownloadDetectorZip(string outputPath)
        {
            return this.DownloadFile("telvirix/downloaddetector/", outputPath);
        }
        #endregion

        #region Version

        /// <summary>
        /// Get IglooCore version
        /// </summary>
        /// <param name="version">Pass through variable for version</param>
        /// <returns>State of the request</returns>
        internal IntPtr GetIglooCoreVersion(out int version)
        {
            version = 0;
            var result = this.GetString(out string json, "telvirix/getcoreversion");

            if (result.IsError())
                return result;

            dynamic versionObject = JsonConvert.DeserializeObject(json);
            // Reads the "Value" member of the returned JSON. For example, {"Value": 12} sets
            // version to 12.
            version = versionObject.Value;

            return result;
        }

        /// <summary>
        /// Download Zip package of latest IglooCore version
        /// </summary>
        /// <param name="outputPath">Location for package to be saved</param>
        /// <returns>State of the request</returns>
        internal IntPtr DownloadIglooCoreZipPackage(string outputPath)
        {
            return this.DownloadFile("telvirix/downloadcore", outputPath);
        }

        /// <summary>
        /// Get detector version
        /// </summary>
        /// <param name="version">Pass through variable for version</param>
        /// <returns>State of the request</returns>
        internal IntPtr GetDetectorVersion(out int version)
        {
            version = 0;
            var result = this.GetString(out string json, "TELVIRIX/getdetectorversion/");

            if (result.IsError())
                return result;

            dynamic versionObject = JsonConvert.DeserializeObject(json);
            version = versionObject.Value;

            return result;
        }
        #endregion

        #region MasterJSON
        /// <summary>
        /// Masterjson with detection data
        /// </summary>
        /// <param name="masterJson">Json output</param>
        internal IntPtr GetMasterJson(out string masterJson)
        {
            // Returns the raw JSON text without parsing it. The caller interprets the detection
            // data.
            return this.GetString(out masterJson, "TELVIRIX/getdetectiongames/");

        }

        /// <summary>
        /// Get Version of masterjson, to check for new version. 
        /// </summary>
        /// <param name="version">Pass through variable for version</param>
        /// <returns>State of the request</returns>
        internal IntPtr GetMasterJsonVersion(out int version)
        {
            version = 0;

            var result = this.GetString(out string json, "TELVIRIX/getdetectiondataversion/");

            if (result.IsError())
                return result;

            dynamic versionObject = JsonConvert.DeserializeObject(json);
            version = versionObject.Value;

            return result;
        }

        internal IntPtr GetTitleJson(out string titleJson, int titleId)
        {
            // Same endpoint as the master JSON, narrowed to a single titleId.
            return this.GetString(out titleJson, $"TELVIRIX/getdetectiongames/{titleId}");
        }
        #endregion

        #region Custom Funtions
        /// <summary>
        /// Performs a GET on urlPath and reads the body as UTF-8. returnedValue stays null unless
        /// the status is 200.
        /// </summary>
        private IntPtr GetString(out string returnedValue, string urlPath)
        {
            returnedValue = null;
            HttpWebResponse response;

            try
            {
                response = this.GetResponse(urlPath);
            }
            catch (WebException e)
            {
                Logger.Error("Connection error");
                Logger.Error(e.Message);
                return new IntPtr(2410);

            }
            catch (Exception e)
            {
                Logger.Error("Unknown error while getting data");
                Logger.Error(e.Message);
                return new IntPtr(-1);
            }

            // HttpWebRequest throws WebException for most non-success statuses. Those come back as
            // 2410 from the catch above, so this switch mostly sees success codes. Codes used
            // here: 0 success, 2400 no content, 2410 connection error, 2499 other status, -1
            // unexpected exception.
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    using (var stream = response.GetResponseStream())
                    {
                        var sr = new StreamReader(stream, System.Text.Encoding.UTF8);
                        returnedValue = sr.ReadToEnd();
                        return new IntPtr(0);
                    }

                case HttpStatusCode.NoContent:
                    return new IntPtr(2400);

                default:
                    return new IntPtr(2499);
            }
        }

        /// <summary>
        /// Performs a GET on urlPath and writes the body to outputPath. It returns the same status
        /// codes as GetString.
        /// </summary>
        private IntPtr DownloadFile(string urlPath, string outputPath)
        {
            HttpWebResponse response;

            try
            {
                response = this.GetResponse(urlPath);
            }
            catch (WebException e)
            {
                Logger.Error("Connection Error");
                Logger.Error(e.Message);
                return new IntPtr(2410);
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error while downloading file");
                Logger.Error(e.Message);
                return new IntPtr(-1);
            }

            switch (response.StatusCode)
            {
                // The output file is created only after a 200 response. A failed request leaves
                // any existing file at outputPath untouched.
                case HttpStatusCode.OK:
                    var fi = new FileInfo(outputPath);
                    // Creates any missing parent folders. Nothing happens if the folder already
                    // exists.
                    fi.Directory.Create();
                    // File.Create overwrites an existing file at outputPath. If the response
                    // stream is null, an empty file is left behind.
                    using (var fs = File.Create(outputPath))
                    using (Stream content = response.GetResponseStream())
                    {
                        content?.CopyTo(fs);
                    }

                    break;

                case HttpStatusCode.NoContent:
                    return new IntPtr(2400);

                default:
                    return new IntPtr(2499);
            }

            return new IntPtr(0);
        }

        /// <summary>
        /// Every request carries the fixed credentials, a 30-second limit and the system proxy.
        /// </summary>
        private HttpWebResponse GetResponse(string urlPath)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(this.BaseAddress, urlPath));
            // Both limits are 30 * 1000 = 30000 ms. Timeout covers waiting for the response, and
            // ReadWriteTimeout covers reading the body stream.
            request.ReadWriteTimeout = 30 * 1000;
            request.Timeout = 30 * 1000;
            request.Credentials = this.NetworkCredential;
            request.Method = "GET";
            // Requests go through the proxy configured for the system.
            request.Proxy = WebRequest.GetSystemWebProxy();

            return (HttpWebResponse)request.GetResponse();
        }

        #endregion
    }

    public class GameStartupArgument
    {
        public int StarterId { get; set; }

        public string Arguments { get; set; }

        public int[] DetectionRestriction { get; set; }

        public string Other { get; set; }

        public int Priority { get; set; }
    }
}
