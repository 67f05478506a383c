/*
 * Drives the video and capture screens end to end through their view models, each inside a started
 * FrontEnd host, and checks the outcome where it lands. The result is read from the tray's
 * registry file, the database, the copied video files or the recording file. Every screen comes
 * from Page, every command runs through Run, and every setting change goes through Set, so the
 * work happens on the host's UI side. The tests wait with SpinWait for work the host finishes
 * later. InOneHome runs several FrontEnd starts over one data folder, so a later start can check
 * what an earlier one stored.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Input;
using System.Xml.Linq;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.HotKey;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.ViewModel;
using MIVOVEX.Core.ViewModel.Home;
using MIVOVEX.Core.ViewModel.IndividualSettings.Capture;
using MIVOVEX.Core.ViewModel.Video;
using ML.CommonLibrary.Model.Capture;
using ML.CommonLibrary.Model.Settings;
using Nito.Mvvm;
using Windows.Storage;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace MIVOVEX.App.Tests
{
    /// <summary>The video and capture screens' jobs, each page's part done as its view does it.</summary>
    public class VideoCaptureTests
    {
        /// <summary>
        /// Fetches the page's view model from the service locator and runs its
        /// InitializeViewModelAsync through FrontEnd.OnUi before the test touches any property of
        /// it.
        /// </summary>
        private static T Page<T>() where T : AsyncBaseViewModel
        {
            var page = ServiceLocator.GetService<T>();
            FrontEnd.OnUi(() => page.InitializeViewModelAsync());
            return page;
        }

        /// <summary>Starts the front end once for each part, in one home (the second start reads back what the first set).</summary>
        private static void InOneHome(params Action[] parts)
        {
            // Gives the data folder a fresh name under the temp path, "app-" plus the first 8 hex
            // digits of a GUID such as "app-3f2a9c1d", so runs never share stored profiles.
            var home = Path.Combine(Path.GetTempPath(), "app-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                // Each part gets its own FrontEnd, disposed before the next part starts, so the
                // next start reads only what was persisted.
                foreach (var part in parts)
                {
                    using (new FrontEnd("Primary", home))
                    {
                        part();
                    }
                }
            }
            finally
            {
                // Cleanup swallows IOException so a file the host still holds cannot turn a
                // passing test into a failure.
                try { Directory.Delete(home, true); } catch (IOException) { }
            }
        }

        /// <summary>
        /// The cast makes every command passed in an IAsyncCommand, and a plain ICommand would
        /// throw InvalidCastException here.
        /// </summary>
        private static void Run(ICommand command, object parameter = null) => FrontEnd.OnUi(() => ((IAsyncCommand)command).ExecuteAsync(parameter));

        /// <summary>
        /// Looks the setting up among the basic items first and falls back to the advanced ones.
        /// The lambda returns a completed Task only because OnUi takes a Task-returning function.
        /// </summary>
        private static void Set(Core.ViewModel.Common.SettingContainerViewModel settings, string setting, object value) =>
            FrontEnd.OnUi(() => { (settings.ItemsMap.TryGetValue(setting, out var item) ? item : settings.AdvItemsMap[setting]).Value = value; return System.Threading.Tasks.Task.CompletedTask; });

        /// <summary>A value of the tray's registry model of the video settings (Mono's registry file).</summary>
        private static string MediaKey(string name)
        {
            // Requires MONO_REGISTRY_PATH to be set, since Path.Combine throws
            // ArgumentNullException on a null part. The path then leads into the LocalMachine hive
            // of that registry folder.
            var file = Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", "software/intel/display/igfxcui/mediakeys", "values.xml");
            try
            {
                // Takes the first value element whose name attribute matches. It yields null when
                // no such value exists yet, which the SpinUntil callers treat as "not yet" and
                // poll again.
                return XDocument.Load(file).Descendants("value").FirstOrDefault(v => (string)v.Attribute("name") == name)?.Value;
            }
            catch (Exception e) when (e is IOException || e is System.Xml.XmlException)
            {
                return null; // not written yet, or being written
            }
        }

        /// <summary>A float as the tray's registry model keeps it: its bits in a DWORD.</summary>
        private static string Bits(float value) => BitConverter.ToInt32(BitConverter.GetBytes(value), 0).ToString();

        /// <summary>
        /// The first part creates and edits profiles. The second part starts again in the same home
        /// and must find the last active profile and its brightness.
        /// </summary>
        [Fact]
        public void Video_Profiles_CreateSetRenameDuplicateDeleteSelectRestore_ReadBackAfterARestart()
        {
            InOneHome(() =>
            {
                var video = Page<VideoViewModel>();
                Assert.Equal(new[] { "Default" }, video.Profiles.Select(p => p.Name));
                // Sorting makes the check independent of the order the presets are listed in.
                Assert.Equal(new[] { "Brighten Video", "Darken Video" }, video.InitialProfiles.Select(p => p.Name).OrderBy(n => n));

                Run(video.CreateProfileCommand);
                // The new profile shows up asynchronously, so the test polls for up to 20 seconds
                // for it to become the selected one.
                Assert.True(SpinWait.SpinUntil(() => video.SelectedProfile?.Name == "Custom 1", 20000), "the new profile was not selected");
                var mine = video.SelectedProfile;
                // Colour correction is switched on before brightness, so the brightness change is
                // made on an enabled profile.
                Set(mine.Settings, "Video_color_correction_enabled", true);
                Set(mine.Settings, "Video_brightness", 20);
                // Brightness is stored as the float's bit pattern, so 20 is compared as Bits(20),
                // which is 0x41A00000 or "1101004800".
                Assert.True(SpinWait.SpinUntil(() => MediaKey("ProcAmpBrightness") == Bits(20), 20000), "the brightness was not applied");

                mine.RenamingValue = "Movie";
                Run(mine.EndRenameCommand);
                // The rename has freed "Custom 1", so the duplicate is expected to take that name
                // again.
                Run(video.DuplicateProfileCommand, mine);
                Assert.True(SpinWait.SpinUntil(() => video.SelectedProfile?.Name == "Custom 1", 20000), "the copy was not selected");
                var copy = video.SelectedProfile;
                // The copy carries over the brightness of 20 set on the source profile.
                Assert.Equal(20f, copy.Model.Brightness);
                // A name another profile has is refused.
                copy.RenamingValue = "Movie";
                Run(copy.EndRenameCommand);
                Assert.Equal("Custom 1", copy.Name);

                // Deleting "Movie" leaves the copy. Its brightness of 30, waited for in the
                // registry, is what the second start must read back.
                Run(video.DeleteProfileCommand, mine);
                Assert.Equal(new[] { "Default", "Custom 1" }, video.Profiles.Select(p => p.Name));
                Set(copy.Settings, "Video_brightness", 30);
                Assert.True(SpinWait.SpinUntil(() => MediaKey("ProcAmpBrightness") == Bits(30), 20000), "the brightness was not applied");
            }, () =>
            {
                var video = Page<VideoViewModel>();
                Assert.True(SpinWait.SpinUntil(() => video.SelectedProfile?.Name == "Custom 1", 20000), "the active profile was not read back");
                Assert.Equal(30f, video.SelectedProfile.Model.Brightness);
                // Selecting the preset writes its brightness to the registry. Bits(-15) has the
                // sign bit set, so its expected string is negative.
                Run(video.SelectProfileCommand, video.InitialProfiles.First(p => p.Name == "Darken Video"));
                Assert.True(SpinWait.SpinUntil(() => MediaKey("ProcAmpBrightness") == Bits(-15), 20000), "the brightness was not applied");

                // Restoring defaults removes the custom profile, reselects Default and puts
                // brightness back to Bits(0), which is "0".
                Run(video.RestoreToDefaults);
                Assert.Equal(new[] { "Default" }, video.Profiles.Select(p => p.Name));
                Assert.True(SpinWait.SpinUntil(() => video.SelectedProfile?.Name == "Default", 20000));
                Assert.True(SpinWait.SpinUntil(() => MediaKey("ProcAmpBrightness") == Bits(0), 20000), "the brightness was not applied");
            });
        }

        [Fact]
        public void Video_EachSettingGoesToTheTraysRequestForIt()
        {
            using (new FrontEnd())
            {
                var video = Page<VideoViewModel>();
                Run(video.CreateProfileCommand);
                Assert.True(SpinWait.SpinUntil(() => video.SelectedProfile?.Name == "Custom 1", 20000), "the new profile was not selected");
                var settings = video.SelectedProfile.Settings;
                // Each row holds the setting name, the value set, the registry key and the string
                // expected there. Float-backed keys go through Bits, while flags, intensities and
                // levels are kept as plain decimal strings, such as true becoming "1" and
                // VideoInputRangeEnum.Limited becoming "1".
                foreach (var (setting, value, key, stored) in new (string, object, string, string)[]
                {
                    ("Video_color_correction_enabled", true, "ProcAmpApplyAlways", "1"), ("Video_brightness", -40, "ProcAmpBrightness", Bits(-40)),
                    ("Video_contrast", 3, "ProcAmpContrast", Bits(3)), ("Video_hue", 90, "ProcAmpHue", Bits(90)), ("Video_saturation", 2, "ProcAmpSaturation", Bits(2)),
                    ("Video_total_color_correction_enabled", true, "EnableTCC", "1"), ("Video_red_intensity", 100, "SatFactorRed", "100"),
                    ("Video_green_intensity", 110, "SatFactorGreen", "110"), ("Video_blue_intensity", 120, "SatFactorBlue", "120"),
                    ("Video_cyan_intensity", 130, "SatFactorCyan", "130"), ("Video_magenta_intensity", 140, "SatFactorMagenta", "140"),
                    ("Video_yellow_intensity", 150, "SatFactorYellow", "150"),
                    ("Video_sharpness_enabled", true, "SharpnessEnabledAlways", "1"), ("Video_sharpness", 30, "SharpnessFactor", Bits(30)),
                    ("Video_noise_enabled", true, "NoiseReductionEnabledAlways", "1"), ("Video_noise", 12, "NoiseReductionFactor", Bits(12)),
                    ("Video_skin_tone_enhance_enabled", true, "EnableSTE", "1"), ("Video_skin_tone_enhance", 7, "SkinTone", "7"),
                    ("Video_contrast_enhancement_enabled", true, "EnableACE", "1"), ("Video_contrast_enhancement", 8, "AceLevel", "8"),
                    ("Video_film_detection", true, "EnableFMD", "1"), ("Video_input_range", VideoInputRangeEnum.Limited, "InputYUVRange", "1"),
                })
                {
                    // Rows are applied one at a time and each is waited for before the next. Every
                    // enable switch also comes just before the value it gates.
                    Set(settings, setting, value);
                    // The failure message reads the key once more, so a timeout reports the value
                    // actually found.
                    Assert.True(SpinWait.SpinUntil(() => MediaKey(key) == stored, 20000), setting + ": " + key + " is " + MediaKey(key));
                }
            }
        }

        [Fact]
        public void Video_PreviewVideos_AddSelectPlayRemove_AndTheSystemsVideoSettings()
        {
            using (new FrontEnd())
            {
                // The clip is 64 zero bytes, which is enough for the copy and the delete.
                // FILEPICKER_PATH is what the host's file picker hands back when the add command
                // opens it.
                var clip = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "clip.mp4");
                File.WriteAllBytes(clip, new byte[64]);
                Environment.SetEnvironmentVariable("FILEPICKER_PATH", clip);
                try
                {
                    var video = Page<VideoViewModel>();
                    Assert.Empty(video.Videos);
                    Run(video.AddNewVideoCommand);
                    var added = Assert.Single(video.Videos);
                    // Adding copies the file into the app's local Videos folder and names the
                    // entry after the file without its extension.
                    var copied = Path.Combine(ApplicationData.Current.LocalFolder.Path, "Videos", "clip.mp4");
                    Assert.Equal(("clip", copied), (added.Name, video.CurrentVideoPath));

                    Run(video.SelectVideoCommand, added);
                    Assert.True(added.IsSelected);
                    var player = new MediaElement();
                    // The MediaElement stands in for the view's player, and the preview command is
                    // expected to start it playing.
                    Run(video.AddCustomVideoPreviewCommand, player);
                    Assert.True(player.IsPlaying);

                    Run(video.RemoveVideoCommand, added);
                    Assert.Empty(video.Videos);
                    // Removing the entry also deletes the copied file, not just the list item.
                    Assert.False(File.Exists(copied));
                    // ms-settings: is Windows' own: this host answers false, and the screen goes on.
                    Run(video.OpenMicrosoftSystemPanelCommand);
                }
                finally
                {
                    // The picker variable is cleared even on failure so that later tests get no
                    // stale answer from the picker.
                    Environment.SetEnvironmentVariable("FILEPICKER_PATH", null);
                }
            }
        }

        /// <summary>
        /// The first part shapes a profile's resolution, capture type and name. The second start
        /// must restore the surviving copy with the same height and bitrate.
        /// </summary>
        [Fact]
        public void Capture_Profiles_BitratesFollowResolutionAndCaptureType_ReadBackAfterARestart()
        {
            InOneHome(() =>
            {
                var capture = Page<CaptureViewModel>();
                Assert.Equal("Default", Assert.Single(capture.Profiles).Name);

                Run(capture.CreateProfileCommand);
                Assert.True(SpinWait.SpinUntil(() => capture.SelectedProfile?.Name == "Custom 1", 20000), "the new profile was not selected");
                var mine = capture.SelectedProfile;
                // Choosing the 1440p option sets the height to 1440 and the bitrate to 20, and it
                // caps the bitrate slider at 45.
                Set(mine.Settings, "Titan_VideoResolution", mine.Settings.ItemsMap["Titan_VideoResolution"].Model.Options.Single(o => o.Label == "1440p"));
                var bitrate = (IRangeSetting<int>)mine.Settings.AdvItemsMap["Titan_Bitrate"].Model;
                Assert.Equal((1440, 20, 45.0), (mine.Model.Height, mine.Model.Bitrate, bitrate.SliderOptions.Max()));
                // Capture type 1 turns streaming on, and the audio bitrate slider then offers the
                // streaming list. The profile is set back to Local afterwards.
                Set(mine.Settings, "Titan_TypeOfCapture", (TypeofCapture)1);
                Assert.True(mine.Model.EnableStreaming);
                Assert.Equal(CaptureConstants.StreamingAudioBitrateList, ((IRangeSetting<int>)mine.Settings.AdvItemsMap["Titan_AudioBitrate"].Model).SliderOptions);
                Set(mine.Settings, "Titan_TypeOfCapture", TypeofCapture.Local);

                // An empty name is refused.
                mine.RenamingValue = "  ";
                Run(mine.EndRenameCommand);
                Assert.Equal("Custom 1", mine.Name);
                mine.RenamingValue = "Game";
                Run(mine.EndRenameCommand);
                // After the rename to "Game", the duplicate takes the freed name "Custom 1" and
                // keeps the 1440 height.
                Run(capture.DuplicateProfileCommand, mine);
                Assert.True(SpinWait.SpinUntil(() => capture.SelectedProfile?.Name == "Custom 1", 20000), "the copy was not selected");
                Assert.Equal(1440, capture.SelectedProfile.Model.Height);
                // Deleting "Game" leaves the copy as the only custom profile, which the second
                // start must find selected.
                Run(capture.DeleteProfileCommand, capture.Profiles.Single(p => p.Name == "Game"));
                Assert.Equal(new[] { "Default", "Custom 1" }, capture.Profiles.Select(p => p.Name));
            }, () =>
            {
                var capture = Page<CaptureViewModel>();
                Assert.True(SpinWait.SpinUntil(() => capture.SelectedProfile?.Name == "Custom 1", 20000));
                Assert.Equal((1440, 20), (capture.SelectedProfile.Model.Height, capture.SelectedProfile.Model.Bitrate));

                // Restoring defaults leaves the single Default profile, and the selection settles
                // on it asynchronously.
                Run(capture.RestoreToDefaults);
                Assert.Equal("Default", Assert.Single(capture.Profiles).Name);
                Assert.True(SpinWait.SpinUntil(() => capture.SelectedProfile?.Name == "Default", 20000));
            });
        }

        [Fact]
        public void Capture_Recording_IntoTheChosenFolderAtTheChosenFrameRate_StartsAndStops()
        {
            using (new FrontEnd())
            {
                var capture = Page<CaptureViewModel>();
                // The folder is created first so the picker has an existing directory to return.
                var folder = Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "recordings")).FullName;
                Environment.SetEnvironmentVariable("FILEPICKER_PATH", folder);
                try
                {
                    var browse = (CaptureSettingItemViewModel)capture.SelectedProfile.Settings.ItemsMap["Titan_FolderPath"];
                    // Browse reads FILEPICKER_PATH, and the finally block clears it whether or not
                    // the command succeeds.
                    FrontEnd.OnUi(() => browse.BrowseCommand.ExecuteAsync(null));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("FILEPICKER_PATH", null);
                }
                // The chosen folder reaches the profile model asynchronously, so the test polls
                // for it.
                Assert.True(SpinWait.SpinUntil(() => capture.SelectedProfile?.Model.FolderPath == folder, 20000), "the folder was not taken");
                var settings = capture.SelectedProfile.Settings;
                Set(settings, "Titan_FPS", settings.AdvItemsMap["Titan_FPS"].Model.Options.Single(o => o.Label == "30"));

                Run(capture.ToggleRecording);
                Assert.True(capture.IsRecording);
                // In this host the recording file is text. Starting writes the size and frame rate
                // into it, and stopping adds a duration.
                var recording = Path.Combine(folder, "Capture.mp4");
                Assert.Contains("size=1920x1080 fps=30", File.ReadAllText(recording));
                // The short pause gives the recording some length before it is stopped.
                Thread.Sleep(200);
                Run(capture.ToggleRecording);
                Assert.False(capture.IsRecording);
                Assert.Contains("duration_ms=", File.ReadAllText(recording));
            }
        }

        /// <summary>
        /// The entry point comes from the host's "winapi" library and simulates pressing a hot key.
        /// </summary>
        [DllImport("winapi")]
        private static extern int WinapiPressHotKey(int modifiers, int vk);

        [Fact]
        public void Capture_TheScreenFollowsARecordingOfTheCaptureHotKeys()
        {
            using (new FrontEnd())
            {
                // Opening the page lets its IsRecording follow the tray's recording state.
                var capture = Page<CaptureViewModel>();
                // The tray's key records into the active profile's folder as it stands (it creates none).
                var folder = Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "recordings")).FullName;
                FrontEnd.OnUi(() => ServiceLocator.GetService<ICaptureService>().SetFolderPath(folder));
                // What the system screen's switch calls, waited for: the tray has rebuilt its keys when it answers.
                FrontEnd.OnUi(() => ServiceLocator.GetService<IHotKeyService>().ToggleHotKey(true));
                // The tray's start, done in the background, ends by storing that nothing records.
                Assert.True(SpinWait.SpinUntil(() => ServiceLocator.GetService<IDatabaseService>().Database.GetPreferencesSettingAsync("EnableScreenRecording").Result.Id > 0, 20000));

                // A return of 1 is the test's sign that the press was delivered. The screen is
                // then polled until IsRecording follows it.
                Assert.Equal(1, WinapiPressHotKey(3, 0x74)); // Ctrl+Alt+F5
                Assert.True(SpinWait.SpinUntil(() => capture.IsRecording, 20000), "the screen did not follow the start");
                Assert.Equal(1, WinapiPressHotKey(3, 0x75)); // Ctrl+Alt+F6
                Assert.True(SpinWait.SpinUntil(() => !capture.IsRecording, 20000), "the screen did not follow the stop");
            }
        }
    }
}
