/*
 * Runs video setup in two independent stages. First it turns split-screen preview off. Then it
 * copies two values from VideoCustomization into preferences and, unless the driver registry flag
 * is exactly 1, rebuilds the full set of video adjustments from the active stored settings row and
 * sends them as one JSON string to the video handler. Each stage has its own catch, so a
 * split-screen failure does not stop the settings stage and nothing throws out of Invoke.
 * SaveToDatabase updates or creates one preference, and ReadLace parses the stored Lace preference
 * as a bool.
 */
using IGCC.OneApp.CoreLibrary.Customization;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Settings;
using Newtonsoft.Json;
using OneApp.ZALSAREL.CoreLibrary.Video;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.Startup
{
    internal class VideoStartup
    {
        /// <summary>
        /// Full path of the database file, used by every preferences and settings call in this
        /// class except ReadLace.
        /// </summary>
        private readonly string _appdataDBPath;

        public VideoStartup(string appDataPath)
        {
            _appdataDBPath = appDataPath;
        }

        public async Task Invoke()
        {
            try
            {
                VideoInterface videoInterface = new VideoInterface();
                // Toggling the Function to disable split screen functionality
                videoInterface.SplitScreenPreview(false);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<VideoStartup>("SplitScreen Invoke VideoStartup:" + ex.Message + ex.InnerException + " " + ex.StackTrace, LogLevel.ERROR);
            }

            try
            {
                LoggingServices.Instance.WriteLine<VideoStartup>($"Initializing Video Settings", LogLevel.SILENT);
                // The ACE and STE values come from VideoCustomization and are stored under the
                // keys EnableACE and EnableSTE.
                int enableACEValue = VideoCustomization.EnableACEValueInRegistry();
                int enableSTEValue = VideoCustomization.EnableSTEValueInRegistry();
                // SaveToDatabase returns void, so these two writes are started, not awaited. The
                // code below can run before they finish, and their errors are logged inside
                // SaveToDatabase rather than reaching the catch here.
                SaveToDatabase(enableACEValue, "EnableACE");
                SaveToDatabase(enableSTEValue, "EnableSTE");

                // Starts at -1 so that a failed registry read, logged as a warning below, still
                // lets the settings stage run; only a value of exactly 1 skips it.
                int iIgnoreMediaValue = -1;
                try
                {
                    iIgnoreMediaValue = RegistryService.GetRegDriverInfo<int>("IgnoreIGCCMediaStartup", Microsoft.Win32.RegistryValueKind.DWord);
                    LoggingServices.Instance.WriteLine<VideoStartup>($"Video startup is {(iIgnoreMediaValue == 1 ? "skipped" : "invoked")}", LogLevel.SILENT);
                }
                catch (Exception ex)
                {
                    LoggingServices.Instance.WriteLine<VideoStartup>("VideoStartup.Invoke " + ex.Message + ex.InnerException, LogLevel.WARNING);
                }

                if (iIgnoreMediaValue != 1)
                {
                    // UWP/Bridge video settings have applied in older version. In order to keep the 
                    // backward compatibility, here so far we just need to make sure that we are not deleting
                    // the Video settings of older BF version.
                    List<VideoSettingsTable> listModel = await SystrayAppContext.Database.GetAllVideoSettingsAsync(_appdataDBPath);
                    // Fallback when the list holds no active row, including when it is empty: the
                    // payloads are then built from a new VideoSettingsTable's default field
                    // values.
                    VideoSettingsTable videoModel = new VideoSettingsTable();

                    // The first row with isActive equal to 1 wins; any later active rows are
                    // ignored.
                    foreach (VideoSettingsTable masterItem in listModel)
                    {
                        if (masterItem.isActive == 1)
                        {
                            videoModel = masterItem;
                            break;
                        }
                    }

                    AllVideoSettings settings = new AllVideoSettings();
                    // Each Enabled column counts as on only when it equals 1, and every numeric
                    // column is cast to int before it goes into its payload; the same pattern
                    // repeats for every payload below.
                    VideoStandardColorCorrectionPayload sccPayload = new VideoStandardColorCorrectionPayload(videoModel.StandardColorCorrectionEnabled == 1,
                                                                            (int)videoModel.StandardColorCorrectionBrighntess,
                                                                            (int)videoModel.StandardColorCorrectionContrast,
                                                                            (int)videoModel.StandardColorCorrectionHue,
                                                                            (int)videoModel.StandardColorCorrectionSaturation);

                    VideoTotalColorCorrectionPayload tccPayload = new VideoTotalColorCorrectionPayload(videoModel.TotalColorCorrectionEnabled == 1,
                                                                (int)videoModel.TotalColorCorrectionRed,
                                                                (int)videoModel.TotalColorCorrectionGreen,
                                                                (int)videoModel.TotalColorCorrectionBlue,
                                                                (int)videoModel.TotalColorCorrectionCyan,
                                                                (int)videoModel.TotalColorCorrectionMagenta,
                                                                (int)videoModel.TotalColorCorrectionYellow);

                    VideoSharpnessPayload sharpnessPayload = new VideoSharpnessPayload(videoModel.SharpnessEnabled == 1,
                                                                (int)videoModel.SharpnessValue);

                    VideoSkinToneEnhancementPayload skinPayload = new VideoSkinToneEnhancementPayload(videoModel.SkinToneEnhancementEnabled == 1,
                                                                    (int)videoModel.SkinToneEnhancementValue);

                    VideoNoiseReductionPayload noisePayload = new VideoNoiseReductionPayload(videoModel.NoiseReductionEnabled == 1,
                                                                (int)videoModel.NoiseReductionValue);

                    VideoContrastEnhancementPayload contrastPayload = new VideoContrastEnhancementPayload(videoModel.ContrastEnhancementEnabled == 1,
                                                                            (int)videoModel.ContrastEnhancementValue);
                    VideoFilmModeDetectionPayload filmPayload = new VideoFilmModeDetectionPayload(videoModel.FilmModeDetectionEnabled == 1);

                    VideoInputRangeEnum inputVideo = VideoInputRangeEnum.Full;
                    // Stored 0 maps to Limited, 1 to Full and 2 to FullBlackAndWhite. Any other
                    // number, for example 5, falls to default and becomes Full, the same as the
                    // initial value.
                    switch ((int)videoModel.InputRange)
                    {
                        case 0:
                            inputVideo = VideoInputRangeEnum.Limited;
                            break;

                        case 1:
                            inputVideo = VideoInputRangeEnum.Full;
                            break;

                        case 2:
                            inputVideo = VideoInputRangeEnum.FullBlackAndWhite;
                            break;

                        default:
                            inputVideo = VideoInputRangeEnum.Full;
                            break;
                    }

                    VideoInputRangePayload videoInput = new VideoInputRangePayload(inputVideo);

                    settings.ContrastEnhancement = contrastPayload;
                    settings.SCC = sccPayload;
                    settings.TCC = tccPayload;
                    settings.Sharpness = sharpnessPayload;
                    settings.SkinTone = skinPayload;
                    settings.NoiseReduction = noisePayload;
                    settings.FilmModeDetection = filmPayload;
                    settings.InputRange = videoInput;
                    // All eight payloads travel in a single serialized call. It is awaited, so a
                    // failure there skips the success log and is reported by the catch below.
                    await VideoHandler.SetAllVideoSettings(JsonConvert.SerializeObject(settings));

                    LoggingServices.Instance.WriteLine<VideoStartup>($"Initializing Video Settings set", LogLevel.SILENT);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<VideoStartup>("Invoke Video Settings Failed:" + ex.Message + ex.InnerException + " " + ex.StackTrace, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Looks the key up first. A found record with a positive Id keeps its identity and gets
        /// Name and Value overwritten before being saved again. Otherwise a new record carrying
        /// only Name and Value is saved. The value is written in invariant culture, so 1 is stored
        /// as "1".
        /// </summary>
        private async void SaveToDatabase(int value, string dbKey)
        {
            try
            {
                //Read from Database
                var preferences = await SystrayAppContext.Database.GetPreferencesSettingAsync(dbKey, _appdataDBPath);
                if (preferences != null && preferences.Id > 0)
                {
                    preferences.Name = dbKey;
                    preferences.Value = value.ToString(CultureInfo.InvariantCulture);
                    await SystrayAppContext.Database.SavePreferencesAsync(preferences, _appdataDBPath);
                    return;
                }
                PreferencesTable record = new PreferencesTable()
                {
                    Name = dbKey,
                    Value = value.ToString(CultureInfo.InvariantCulture),
                };
                await SystrayAppContext.Database.SavePreferencesAsync(record, _appdataDBPath);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<VideoStartup>("SaveToDatabase Failed: " + ex.Message + ex.InnerException + " " + ex.StackTrace, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Passes null as the database path, unlike every other lookup in this class. Any value
        /// that does not parse as a bool yields false. There is no catch here, so a failed lookup
        /// or a null record reaches the caller as an exception.
        /// </summary>
        private async Task<bool> ReadLace()
        {
            //Read from Database
            var preferences = await SystrayAppContext.Database.GetPreferencesSettingAsync("Lace", null);
            var isParsable = bool.TryParse(preferences.Value, out var laceValue);
            if (isParsable)
            {
                return await Task.FromResult(laceValue);
            };
            return await Task.FromResult(false);
        }
    }
}
