/*
 * Runs the home, preferences, global settings and program screens of a started front end, creating
 * view models on the UI thread through FrontEnd.OnUi and checking what they store through services
 * taken from ServiceLocator. GameFrontEnd is an xUnit class fixture, so every HomeAndProgramsTests
 * test shares one machine, one game directory and one program store. For that reason several tests
 * first remove or re-add the scanned game, and others put preferences back as they found them.
 * Async commands are awaited through Run, and effects that land after a command returns are polled
 * with Until. HomeAndProgramsRestartTests starts its own front end twice over one temporary home,
 * to check what survives a restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Igloo.Tests;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.Initializer;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.ViewModel.Home;
using MIVOVEX.Core.ViewModel.Main;
using MIVOVEX.Core.ViewModel.Preferences;
using MIVOVEX.Core.ViewModel.RecommendedActions;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.Game.D3DModel;
using ML.CommonLibrary.Model.Preferences;
using ML.CommonLibrary.Model.System;
using Nito.Mvvm;
using Windows.Storage;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace MIVOVEX.App.Tests
{
    /// <summary>The game-data server (title 1001 installed) and one front end started with http_proxy pointing at it; its legal terms accepted.</summary>
    public sealed class GameFrontEnd : IDisposable
    {
        /// <summary>
        /// The machine's GameDir and Root hold the files the tests write. It is disposed after the
        /// front end, which is the reverse of the order they are built in.
        /// </summary>
        internal readonly GameplayMachine Machine = new GameplayMachine();
        internal readonly FrontEnd FrontEnd = new FrontEnd();

        public GameFrontEnd()
        {
            // Settings.ini starts as the user's own settings. The profile tests later compare this
            // file against UserSettings and ProfileSettings to see which profile was last written
            // to the game.
            File.WriteAllText(Path.Combine(Machine.GameDir, "Settings.ini"), GameplayMachine.UserSettings);
            // The home view model is initialized once on the UI thread, so the front end has been
            // through its home start before any test in the class runs.
            FrontEnd.OnUi(() => new HomeViewModel().InitializeViewModelAsync());
        }

        public void Dispose()
        {
            // Tears down in reverse order of construction: the front end first, then the machine
            // whose files it may still be using.
            FrontEnd.Dispose();
            Machine.Dispose();
        }
    }

    /// <summary>Home, games and programs, program profiles, global settings and preferences, as the pages do their part.</summary>
    public class HomeAndProgramsTests : IClassFixture<GameFrontEnd>
    {
        /// <summary>
        /// The shared fixture. Tests use it only for the machine's paths and for Started().
        /// </summary>
        private readonly GameFrontEnd _machine;

        public HomeAndProgramsTests(GameFrontEnd machine) => _machine = machine;

        /// <summary>
        /// Casts to IAsyncCommand and awaits ExecuteAsync, so the test resumes only after the
        /// command's whole asynchronous work, not at its first await. A command that is not an
        /// IAsyncCommand throws InvalidCastException here.
        /// </summary>
        private static Task Run(System.Windows.Input.ICommand command, object parameter = null) => ((IAsyncCommand)command).ExecuteAsync(parameter);

        /// <summary>
        /// Polls at most 100 times, 100 ms apart (about 10 s), and stops early once the condition
        /// holds. It then asserts the condition one last time, with the caller's position in the
        /// message so a timed-out wait can be found.
        /// </summary>
        private static async Task Until(Func<bool> condition, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            for (int i = 0; i < 100 && !condition(); i++) await Task.Delay(100);
            Assert.True(condition(), "line " + line);
        }

        /// <summary>
        /// Resolved again on each access rather than cached, so it always answers from the current
        /// front end's service locator.
        /// </summary>
        private static IProgramService Programs => ServiceLocator.GetService<IProgramService>();

        [Fact]
        public void Home_GamesTab_GlobalSettingsEnabled_NoRecommendedActions_ShowGamesOffShowsPrograms()
        {
            FrontEnd.OnUi(async () =>
            {
                var home = new HomeViewModel();
                await home.InitializeViewModelAsync();
                // With gaming shown, the home page holds exactly one tab, and that tab is the very
                // Games instance.
                Assert.Same(home.Games, home.Items.Single());
                // The tray answers the virtual adapter's family (a Gen9 part); only a Celeron disables global settings.
                Assert.Equal(CoreFamily.GenerationNineAndAbove, ServiceLocator.GetService<IAllInitializationService>().GetCoreFamily());
                // Global settings stay enabled because the reported family is not one that turns
                // them off.
                Assert.True(home.EnableGlobalSettings);
                var actions = new RecommendedActionsViewModel();
                await actions.InitializeViewModelAsync();
                Assert.False(actions.IsRecommendedActionAvailable);

                var preferences = new PreferencesViewModel();
                await preferences.InitializeViewModelAsync();
                Assert.True(preferences.ShowGaming);
                // Hiding gaming swaps the home page's single tab to Programs. The swap happens
                // after the setter returns, so it is waited for rather than asserted at once.
                preferences.ShowGaming = false;
                await Until(() => home.Items.Single() == home.Programs);
                Assert.True(preferences.CorporateUser);
                // Hiding gaming is stored, not only shown: the preferences service reads false
                // back.
                Assert.False(await ServiceLocator.GetService<Core.Service.Preferences.IPreferencesService>().GetShowGamingEnabledValue());
                // Turning gaming back on restores Games as the only tab. It also leaves the shared
                // store as the other tests expect it.
                preferences.ShowGaming = true;
                await Until(() => home.Items.Single() == home.Games);
            });
        }

        [Fact]
        public void MainScreen_MenuOfSix_Background_Navigation_Search()
        {
            FrontEnd.OnUi(async () =>
            {
                var main = new MainViewModel();
                // The menu order matters: index 3 is "System", which the navigation step below
                // relies on.
                Assert.Equal(new[] { "Home", "Display", "Video", "System", "Support", "Preferences" }, main.MainMenuList.Select(x => x.NavigationLink));
                Assert.Equal("ms-appx:///Assets/Themes/0/background.png", main.BackgroundFeatureImage.SourcePath);
                // Execute is used rather than Run because the current page key is checked
                // immediately, so navigation takes effect within Execute.
                main.MainMenuList[3].NavigateCommand.Execute(null);
                Assert.Equal("System", ServiceLocator.GetService<GalaSoft.MvvmLight.Views.INavigationService>().CurrentPageKey);
                // The search command is only awaited, to show that it completes without throwing.
                await Run(main.ShowSearchCommand);
            });
        }

        [Fact]
        public void Preferences_ThemePromotionsTrayIcon_AreReadBack()
        {
            FrontEnd.OnUi(async () =>
            {
                // The shared GlobalSettingsViewModel is initialized before the preferences page is
                // built. The page is expected to hold two items, with the preferences view model
                // first.
                await ServiceLocator.GetService<GlobalSettingsViewModel>().InitializeViewModelAsync();
                var page = new BasePreferencesViewModel();
                Assert.Equal(2, page.Items.Count());
                var preferences = (PreferencesViewModel)page.Items.First();
                await preferences.InitializeViewModelAsync();
                Assert.Equal(ThemeProfiles.Nebula, preferences.ThemeSelected.Themes);
                Assert.True(preferences.Promotion);
                // A new machine: the tray icon hidden, as the tray's start keeps it; the display lock offered, off.
                Assert.Equal((false, true, false), (preferences.TrayIcon, preferences.ShowLockDisplay, preferences.LockDisplay));
                // These setters store their values asynchronously. Until polls the preferences
                // service, reading its task results synchronously inside the condition, until all
                // three changes are visible.
                preferences.ThemeSelected = preferences.AppThemeItems.Single(x => x.Themes == ThemeProfiles.Gamer);
                preferences.Promotion = false;
                preferences.TrayIcon = true;
                var service = ServiceLocator.GetService<Core.Service.Preferences.IPreferencesService>();
                await Until(() => service.GetSelectedTheme().Themes == ThemeProfiles.Gamer && !service.GetPromotionValue().Result && service.GetTrayIconEnabledValue().Result);

                // A freshly built view model reads the stored values. This proves the earlier
                // changes were persisted, not just kept in the first view model's memory.
                var again = new PreferencesViewModel();
                await again.InitializeViewModelAsync();
                Assert.Equal(ThemeProfiles.Gamer, again.ThemeSelected.Themes);
                Assert.False(again.Promotion);
                Assert.True(again.TrayIcon);
                // What the tray reads at its start.
                Assert.Equal("True", (await ServiceLocator.GetService<IDatabaseService>().Database.GetPreferencesSettingAsync("EnableTrayIcon")).Value);
                // Nebula and promotions are put back because the store is shared with later tests,
                // which expect the initial theme.
                again.ThemeSelected = again.AppThemeItems.Single(x => x.Themes == ThemeProfiles.Nebula);
                again.Promotion = true;
                await Until(() => service.GetSelectedTheme().Themes == ThemeProfiles.Nebula && service.GetPromotionValue().Result);
            });
        }

        [Fact]
        public void GlobalSettings_TessellationAndAntiAliasing_AreSetAndReadBack_IntegerScalingUnsupportedIsHidden()
        {
            FrontEnd.OnUi(async () =>
            {
                var global = new GlobalSettingsViewModel();
                await global.InitializeViewModelAsync();
                // The stand-in's driver generation answers integer scaling as unsupported.
                Assert.DoesNotContain(global.GlobalSettings.Items, x => x.Type == SettingType.Global_Pixel_Scaling_Mode);
                // Changing item values alone stores nothing. ApplySettingsAsync writes them, and
                // the program service then reads them back independently of the view model.
                global.GlobalAdvancedSettings.Items.Single(x => x.Type == SettingType.Global_adaptive_tessellation).Value = true;
                global.GlobalAdvancedSettings.Items.Single(x => x.Type == SettingType.Global_anti_aliasing).Value = AntiAliasing.AlwaysOn;
                await global.GlobalAdvancedSettings.ApplySettingsAsync();

                var again = await Programs.GetGlobalSettingsAsync();
                Assert.True(again.AdaptiveTessellation);
                Assert.Equal(AntiAliasing.AlwaysOn, again.AntiAliasing);
            });
        }
        [Fact]
        public void ProgramsTab_ScanAndAddGames_OptimizeAll_AddAProgramByPath_EditItsDetails()
        {
            // The tool file only has to exist for manual add to accept its path. The art file's
            // four bytes are what the edit dialog copies.
            string tool = Path.Combine(_machine.Machine.Root, "tool.exe");
            File.WriteAllText(tool, "#!/bin/sh\n");
            string art = Path.Combine(_machine.Machine.Root, "cover.png");
            File.WriteAllBytes(art, new byte[] { 0x89, 0x50, 0x4e, 0x47 });
            FrontEnd.OnUi(async () =>
            {
                // All games are removed first, so the scan's result is the only game and the
                // Single calls below hold.
                await Programs.RemoveProgramsAsync(await Programs.GetAvailableProgramsAsync(ProgramType.Game));
                var games = new ProgramsTabViewModel(ProgramType.Game);
                await games.InitializeViewModelAsync();
                Assert.True(games.HasPromotionItems, "promo");
                // The scan fills ProgramItems after the command returns, so the title is waited
                // for.
                await Run(games.ScanForProgramCommand);
                await Until(() => games.ProgramItems.Any(x => x.Title == "Sample Game"));

                await Run(games.OptimizeAllCommand);
                // Optimizing every game marks the scanned game with the "Optimized" profile. It
                // also rewrites the game's Settings.ini from UserSettings to ProfileSettings.
                Assert.Equal("Optimized", (await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Single().ActiveOptimizationName);
                Assert.Equal(GameplayMachine.ProfileSettings, File.ReadAllText(Path.Combine(_machine.Machine.GameDir, "Settings.ini")));

                // A game taken while the optimiser could not optimise it gets its optimized profile at a rescan.
                var game = (await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Single();
                // The game is removed and re-added with IsOptimizable false. The rescan must then
                // give it an optimized setting id above zero.
                await Programs.RemoveProgramsAsync(new[] { game });
                game.IsOptimizable = false;
                await Programs.AddAutoProgramsAsync(new[] { game }, false);
                await Run(games.RescanForOptimizationCommand);
                Assert.True(await (await Programs.GetProgramAsync(game.Identifier)).GetIntelOptimizedSettingIdAsync() > 0);

                var programs = new ProgramsTabViewModel(ProgramType.Program);
                await programs.InitializeViewModelAsync();
                // A path that is no file adds nothing.
                Environment.SetEnvironmentVariable("FILEPICKER_PATH", tool + ".missing");
                await Run(programs.ManualAddProgramCommand);
                Environment.SetEnvironmentVariable("FILEPICKER_PATH", tool);
                await Run(programs.ManualAddProgramCommand);
                // After the valid path, exactly one program is listed.
                await Until(() => programs.ProgramItems.Count == 1);
                // Added again: replaced where the user says so.
                await Run(programs.ManualAddProgramCommand);
                // CONTENTDIALOG_ANSWER picks the button the replace dialog returns. After a
                // Primary replace and a None decline, the answer is set back to Primary for later
                // dialogs. Either way the store holds one program.
                Environment.SetEnvironmentVariable("CONTENTDIALOG_ANSWER", "None");
                await Run(programs.ManualAddProgramCommand);
                Environment.SetEnvironmentVariable("CONTENTDIALOG_ANSWER", "Primary");
                Assert.Single(await Programs.GetAvailableProgramsAsync(ProgramType.Program));

                // The edit dialog's view model takes the stored program as its Data, as the
                // programs menu would hand it over.
                var edit = new EditGameDetailsViewModel { Data = (await Programs.GetAvailableProgramsAsync(ProgramType.Program)).Single() };
                await edit.InitializeViewModelAsync();
                Assert.True(edit.RefreshDialog(), "refresh");
                edit.Name = "My Tool";
                Environment.SetEnvironmentVariable("FILEPICKER_PATH", art);
                // The picked art is copied on save into LocalFolder/Games2/<identifier>/Assets
                // under its own file name. The assertions below check both that path and that the
                // file exists.
                await Run(edit.EditArtCommand);
                await Run(edit.SaveCommand);
                // Clearing the picker path keeps later pickers in this process from silently
                // reusing the art file.
                Environment.SetEnvironmentVariable("FILEPICKER_PATH", null);
                var stored = (await Programs.GetAvailableProgramsAsync(ProgramType.Program)).Single();
                Assert.Equal("My Tool", stored.Name);
                Assert.Equal(Path.Combine(ApplicationData.Current.LocalFolder.Path, "Games2", stored.Identifier.ToString(), "Assets", "cover.png"), stored.IconSourcePath);
                Assert.True(File.Exists(stored.IconSourcePath), "art");
                // The program is removed so the Program list is empty again for the restart and
                // dialog tests.
                await Programs.RemoveProgramsAsync(new[] { stored });
            });
        }

        [Fact]
        public void ProgramItem_Profiles_CreateRenameSaveRevertDuplicateDeleteActivate_Reset_Launch_Remove()
        {
            // Settings.ini is reset to UserSettings because an earlier test may have left
            // ProfileSettings in it after optimizing.
            string ini = Path.Combine(_machine.Machine.GameDir, "Settings.ini");
            File.WriteAllText(ini, GameplayMachine.UserSettings);
            FrontEnd.OnUi(async () =>
            {
                // The game is added only when none is stored. Test order is not fixed, and some
                // tests remove all games when they finish.
                if (!(await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Any())
                {
                    await Programs.AddAutoProgramsAsync(await Programs.ScanForProgramsAsync(false), false);
                }
                var item = new ProgramItemViewModel((await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Single());
                await item.InitializeViewModelAsync();
                // A new game starts with exactly two profiles, the optimized one before the
                // default one, in this order.
                Assert.Equal(new[] { SettingsProfileType.INTEL_OPTIMIZED, SettingsProfileType.CUSTOM_DEFAULT }, item.CustomProfiles.Select(x => x.ProfileType).ToArray());

                // Creating a profile adds one USER_CREATED profile and selects it at once. Its
                // activation lands later, so IsActive is waited for.
                await Run(item.CreateProfileCommand);
                var custom = item.CustomProfiles.Single(x => x.ProfileType == SettingsProfileType.USER_CREATED);
                string first = custom.Name;
                Assert.Same(custom, item.SelectedProfile);
                await Until(() => custom.IsActive);
                // An empty name and another profile's name are refused.
                foreach (var rename in new[] { new[] { " ", first }, new[] { "Default", first }, new[] { "Fast", "Fast" } })
                {
                    // Each pair is the typed name and the name expected after EndRename. A blank
                    // name and "Default" leave the generated name unchanged; "Fast" is accepted
                    // and stays the profile's name for the rest of the test.
                    await Run(custom.BeginRenameCommand);
                    custom.RenamingValue = rename[0];
                    await Run(custom.EndRenameCommand);
                    Assert.Equal(rename[1], custom.Name);
                }

                // Editing anti-aliasing sets IsModified, and SaveChanges stores it. The vsync edit
                // after it is reverted unsaved, so the store still holds ApplicationControlled.
                custom.AdvancedSettings.Items.Single(x => x.Type == SettingType.Global_anti_aliasing).Value = AntiAliasing.AlwaysOn;
                Assert.True(custom.IsModified);
                await Run(item.SaveChangesCommand, custom);
                custom.AdvancedSettings.Items.Single(x => x.Type == SettingType.Global_vertical_sync).Value = VerticalSync.AlwaysOn;
                item.RevertChangesCommand.Execute(custom);
                var profiles = await Programs.GetProgramAsync(item.Identifier);
                var saved = await profiles.GetProfileSettingsAsync(custom.Identifier);
                // The stored profile reads back the rename, the saved edit and the untouched
                // vsync: "Fast", AlwaysOn, ApplicationControlled.
                Assert.Equal(new object[] { "Fast", AntiAliasing.AlwaysOn, VerticalSync.ApplicationControlled }, new object[] { saved.Name, saved.AntiAliasing, saved.VerticalSync });

                await Run(item.DuplicateProfileCommand, custom);
                // The copy is selected and activated.
                await Until(() => item.CustomProfiles.Count(x => x.IsActive) == 1 && item.CustomProfiles.Single(x => x.IsActive).Identifier > custom.Identifier);
                // The list may be rebuilt after duplication, so the profile is found again by
                // identifier before it is edited.
                custom = item.CustomProfiles.Single(x => x.Identifier == custom.Identifier);
                custom.AdvancedSettings.Items.Single(x => x.Type == SettingType.Global_vertical_sync).Value = VerticalSync.AlwaysOn;
                // Save As leaves "Fast" unchanged and stores the edit in a new profile. That gives
                // five in total: optimized, default, Fast, its duplicate and the saved-as copy.
                await Run(item.SaveAsChangesCommand, custom);
                Assert.Equal(5, item.CustomProfiles.Count);
                // The saved-as copy gets the highest identifier and becomes the active profile
                // once activation lands.
                await Until(() => item.CustomProfiles.Single(x => x.IsActive).Identifier == item.CustomProfiles.Max(x => x.Identifier));
                var savedAs = item.CustomProfiles.Single(x => x.IsActive);
                Assert.Equal(VerticalSync.AlwaysOn, (await profiles.GetProfileSettingsAsync(savedAs.Identifier)).VerticalSync);
                // Every user-created profile but Fast is deleted. ToList takes a snapshot first,
                // because deleting changes CustomProfiles while it is being iterated.
                foreach (var copy in item.CustomProfiles.Where(x => x.ProfileType == SettingsProfileType.USER_CREATED && x.Identifier != custom.Identifier).ToList())
                {
                    await Run(item.DeleteProfileCommand, copy);
                }
                // The store is back to three profiles: optimized, default and Fast.
                Assert.Equal(3, (await profiles.GetAvailableProfilesAsync()).Count());

                // Activating the optimized profile writes ProfileSettings to the game's file.
                // Resetting to original settings makes the default profile active and writes
                // UserSettings back.
                await Run(item.ActivateProfileCommand, item.CustomProfiles.Single(x => x.ProfileType == SettingsProfileType.INTEL_OPTIMIZED));
                Assert.Equal(GameplayMachine.ProfileSettings, File.ReadAllText(ini));
                await Run(item.ResetToOriginalSettingsCommand);
                Assert.Equal(item.CustomProfiles.Single(x => x.ProfileType == SettingsProfileType.CUSTOM_DEFAULT).Identifier, await profiles.GetActiveProfileIdentifierAsync());
                Assert.Equal(GameplayMachine.UserSettings, File.ReadAllText(ini));

                await Run(item.LaunchProgramCommand);
                // A plain launch leaves Started() empty. Only the overlay launch below records
                // anything.
                Assert.Equal("", _machine.Machine.Started());
                // The overlay program records its arguments beside the game.
                string launcher = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Overwolf", "OverwolfLauncher.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(launcher));
                File.WriteAllText(launcher, $"#!/bin/sh\necho \"$@\" > \"{_machine.Machine.GameDir}/started\"\n");
                // The script needs the execute bit before it can be launched.
                System.Diagnostics.Process.Start("chmod", $"+x \"{launcher}\"").WaitForExit();
                // Any old "started" file is deleted, so the assertion below reads only this
                // launch's output.
                File.Delete(Path.Combine(_machine.Machine.GameDir, "started"));
                await Run(item.OpenOverwolfCommand);
                // The overlay launcher receives the game's executable path as its arguments.
                Assert.Equal(Path.Combine(_machine.Machine.GameDir, "game.exe"), _machine.Machine.Started());

                // Removing the program from its own menu leaves no games in the store.
                await Run(item.RemoveProgramCommand);
                Assert.Empty(await Programs.GetAvailableProgramsAsync(ProgramType.Game));
            });
        }

        [Fact]
        public void ProgramMenu_CaptureEntry_StartsAndStopsARecordingWithTheActiveCaptureProfile()
        {
            // A folder of this test's home: Mono's MyVideos keeps the home the test process started with.
            string folder = Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "menu-recordings")).FullName, recording = Path.Combine(folder, "Capture.mp4");
            // Capture items are initialized and the folder is set before the menu entry is used,
            // so the recording goes to a known file.
            FrontEnd.OnUi(async () =>
            {
                if (!(await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Any())
                {
                    await Programs.AddAutoProgramsAsync(await Programs.ScanForProgramsAsync(false), false);
                }
                var item = new ProgramItemViewModel((await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Single());
                await item.InitializeViewModelAsync();
                var capture = ServiceLocator.GetService<Core.Service.Home.ICaptureService>();
                await capture.InitializeCaptureItems();
                await capture.SetFolderPath(folder);
                var screen = ServiceLocator.GetService<Core.ViewModel.Home.CaptureViewModel>();
                // The capture entry toggles. Its first run starts a recording that the service and
                // the shared capture screen both report, and the file records the size and frame
                // rate.
                await Run(item.TitanSDKCommand);
                Assert.True(capture.IsRecording && screen.IsRecording);
                Assert.Contains("size=1920x1080 fps=60", File.ReadAllText(recording));
                // The second run stops the recording on both, and the file then carries a duration
                // entry.
                await Run(item.TitanSDKCommand);
                Assert.False(capture.IsRecording || screen.IsRecording);
                Assert.Contains("duration_ms=", File.ReadAllText(recording));
            });
        }

        [Fact]
        public void Dialogs_HaveWhatTheyAreHanded_AScannedGameUnticked_DetailsEditedFromTheProgramsMenu()
        {
            FrontEnd.OnUi(async () =>
            {
                await Programs.RemoveProgramsAsync(await Programs.GetAvailableProgramsAsync(ProgramType.Game));
                var games = new ProgramsTabViewModel(ProgramType.Game);
                await games.InitializeViewModelAsync();
                // The add dialog's page unticks the game found, the edit dialog's page takes the program it is handed.
                IProgramMetadata handed = null;
                // ContentDialog.Opened is static, so this handler sees every dialog opened in the
                // process. The add dialog gets all its rows unticked. The edit dialog's content is
                // kept, and "?? handed" keeps an earlier value when a dialog of another kind
                // opens.
                Action<ContentDialog> page = dialog =>
                {
                    (dialog.Content as AddProgramsViewModel)?.ProgramItems.ForEach(x => x.IsSelected = false);
                    handed = dialog.Content as IProgramMetadata ?? handed;
                };
                // The handler is removed in finally, so a failing assertion cannot leave it
                // unticking dialogs in other tests.
                ContentDialog.Opened += page;
                try
                {
                    await Run(games.ScanForProgramCommand);
                    // With the found game unticked, the scan adds nothing.
                    Assert.Empty(await Programs.GetAvailableProgramsAsync(ProgramType.Game));
                    // The game is then added directly, so the programs menu has an item whose
                    // details dialog can be opened.
                    await Programs.AddAutoProgramsAsync(await Programs.ScanForProgramsAsync(false), false);
                    var item = new ProgramItemViewModel((await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Single());
                    await item.InitializeViewModelAsync();
                    await Run(item.OpenGameDetailsCommand);
                }
                finally
                {
                    ContentDialog.Opened -= page;
                }
                // The edit view model is built from whatever the details dialog was handed. A save
                // that renames the stored game shows it was given the right program.
                var edit = new EditGameDetailsViewModel { Data = handed };
                await edit.InitializeViewModelAsync();
                Assert.True(edit.RefreshDialog(), "refresh");
                edit.Name = "Renamed Game";
                await Run(edit.SaveCommand);
                Assert.Equal("Renamed Game", (await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Single().Name);
                // All games are removed so later tests start from an empty game list and scan
                // again.
                await Programs.RemoveProgramsAsync(await Programs.GetAvailableProgramsAsync(ProgramType.Game));
            });
        }

        [Fact]
        public void ProgramItem_AProfileActivatedAfterThePageReadIt_SavedStaysActive_ItsValuesGoToTheDriver()
        {
            // The file backing the driver's 3D profile registry key under MONO_REGISTRY_PATH. Its
            // text is compared before and after the save.
            string driverProfiles = Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", "software/intel/display/igfxcui/3d", "values.xml");
            FrontEnd.OnUi(async () =>
            {
                if (!(await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Any())
                {
                    await Programs.AddAutoProgramsAsync(await Programs.ScanForProgramsAsync(false), false);
                }
                var item = new ProgramItemViewModel((await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Single());
                await item.InitializeViewModelAsync();
                await Run(item.CreateProfileCommand);
                var custom = item.CustomProfiles.Single(x => x.ProfileType == SettingsProfileType.USER_CREATED);
                await Until(() => custom.IsActive);
                // The created profile is deactivated and then activated again, so it becomes
                // active after the page first read the profiles.
                await Run(item.ActivateProfileCommand, item.CustomProfiles.Single(x => x.ProfileType == SettingsProfileType.CUSTOM_DEFAULT));
                await Run(item.ActivateProfileCommand, custom);
                // A snapshot of the driver's values before the save. Any write by the save must
                // change this text.
                string before = File.ReadAllText(driverProfiles);

                custom.AdvancedSettings.Items.Single(x => x.Type == SettingType.Global_vertical_sync).Value = VerticalSync.AlwaysOn;
                // Saving the active profile keeps it active and pushes its values into the
                // driver's registry file.
                await Run(item.SaveChangesCommand, custom);
                Assert.Equal(custom.Identifier, await (await Programs.GetProgramAsync(item.Identifier)).GetActiveProfileIdentifierAsync());
                Assert.NotEqual(before, File.ReadAllText(driverProfiles));
                await Programs.RemoveProgramsAsync(await Programs.GetAvailableProgramsAsync(ProgramType.Game));
            });
        }

        [Fact]
        public void ProgramItem_EditsDiscardedOnSwitchingProfiles_AreReverted()
        {
            FrontEnd.OnUi(async () =>
            {
                if (!(await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Any())
                {
                    await Programs.AddAutoProgramsAsync(await Programs.ScanForProgramsAsync(false), false);
                }
                var item = new ProgramItemViewModel((await Programs.GetAvailableProgramsAsync(ProgramType.Game)).Single());
                await item.InitializeViewModelAsync();
                // The default profile is activated first, so the edited profile is the one
                // switched away from.
                var profile = item.CustomProfiles.Single(x => x.ProfileType == SettingsProfileType.CUSTOM_DEFAULT);
                await Run(item.ActivateProfileCommand, profile);
                var vsync = profile.AdvancedSettings.Items.Single(x => x.Type == SettingType.Global_vertical_sync);
                // The model's value is captured before the edit, so the revert can be checked
                // against it.
                object saved = vsync.Model.Value;
                vsync.Value = VerticalSync.AlwaysOn;
                Assert.True(profile.IsModified);
                var optimized = item.CustomProfiles.Single(x => x.ProfileType == SettingsProfileType.INTEL_OPTIMIZED);
                // Answering Secondary to the unsaved-changes dialog discards the edit while
                // switching. Primary is restored at once for later dialogs.
                Environment.SetEnvironmentVariable("CONTENTDIALOG_ANSWER", "Secondary");
                await Run(item.SelectProfileCommand, optimized);
                Environment.SetEnvironmentVariable("CONTENTDIALOG_ANSWER", "Primary");
                // Discarded: the edit is undone, so it is neither asked about again nor saved later.
                Assert.Equal((false, saved), (profile.IsModified, vsync.Model.Value));
                // The switch still goes through, and the optimized profile becomes active.
                await Until(() => optimized.IsActive);
                await Programs.RemoveProgramsAsync(await Programs.GetAvailableProgramsAsync(ProgramType.Game));
            });
        }
    }

    /// <summary>What the screens set, read back after the front end starts again.</summary>
    public class HomeAndProgramsRestartTests
    {
        [Fact]
        public void ProgramsSortedByRecent_ThemeAndGlobalSettings_AfterTheFrontEndStartsAgain_BothRemovedAtOnce()
        {
            // A fresh home directory, so both front ends share one store that no other test
            // touches.
            string home = Path.Combine(Path.GetTempPath(), "app-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string[] tools = { Path.Combine(home, "a.exe"), Path.Combine(home, "b.exe") };
            try
            {
                // The first front end over this home stores the programs, the launch time, the
                // theme and the vsync setting. It is disposed before the second one starts.
                using (new FrontEnd("Primary", home))
                {
                    foreach (string tool in tools)
                    {
                        File.WriteAllText(tool, "#!/bin/sh\n");
                        // The tools are made executable so the launch command can start them.
                        System.Diagnostics.Process.Start("chmod", $"+x \"{tool}\"").WaitForExit();
                    }
                    FrontEnd.OnUi(async () =>
                    {
                        // The home view model is initialized first, as the shared fixture does for
                        // the other tests.
                        await new HomeViewModel().InitializeViewModelAsync();
                        var programs = new ProgramsTabViewModel(ProgramType.Program);
                        await programs.InitializeViewModelAsync();
                        foreach (string tool in tools)
                        {
                            Environment.SetEnvironmentVariable("FILEPICKER_PATH", tool);
                            await programs.ManualAddProgramCommand.ExecuteAsync(null);
                        }
                        Environment.SetEnvironmentVariable("FILEPICKER_PATH", null);
                        // The store keeps the time to the second.
                        await Task.Delay(1100);
                        // The program added from b.exe is listed as "b". It is launched after the
                        // delay, so its recent time is later than a's.
                        var item = new ProgramItemViewModel((await ServiceLocator.GetService<IProgramService>().GetAvailableProgramsAsync(ProgramType.Program)).Single(x => x.Name == "b"));
                        await item.InitializeViewModelAsync();
                        await ((IAsyncCommand)item.LaunchProgramCommand).ExecuteAsync(null);

                        // The theme and global vsync are changed here and only checked after the
                        // restart.
                        await ServiceLocator.GetService<Core.Service.Preferences.IPreferencesService>().SetTheme(ThemeProfiles.Outrun);
                        var global = new GlobalSettingsViewModel();
                        await global.InitializeViewModelAsync();
                        global.GlobalAdvancedSettings.Items.Single(x => x.Type == SettingType.Global_vertical_sync).Value = VerticalSync.AlwaysOff;
                        await global.GlobalAdvancedSettings.ApplySettingsAsync();
                    });
                }
                // A second front end over the same home must read everything back from the store.
                using (new FrontEnd("Primary", home))
                {
                    FrontEnd.OnUi(async () =>
                    {
                        // Sort by recent is set before initialization. The loop waits up to 10 s
                        // for both programs, and the last launched, b, comes first.
                        var programs = new ProgramsTabViewModel(ProgramType.Program) { IsSortByRecent = true };
                        await programs.InitializeViewModelAsync();
                        for (int i = 0; i < 100 && programs.ProgramItems.Count < 2; i++) await Task.Delay(100);
                        Assert.Equal(new[] { "b", "a" }, programs.ProgramItems.Select(x => x.Title).ToArray());
                        // Switching to sort by name reorders the list to a, b. The wait ends once
                        // a is first.
                        programs.IsSortByName = true;
                        for (int i = 0; i < 100 && programs.ProgramItems.FirstOrDefault()?.Title != "a"; i++) await Task.Delay(100);
                        Assert.Equal(new[] { "a", "b" }, programs.ProgramItems.Select(x => x.Title).ToArray());
                        Assert.Equal(ThemeProfiles.Outrun, ServiceLocator.GetService<Core.Service.Preferences.IPreferencesService>().GetSelectedTheme().Themes);
                        Assert.Equal(VerticalSync.AlwaysOff, (await ServiceLocator.GetService<IProgramService>().GetGlobalSettingsAsync()).VerticalSync);

                        // Both rows ticked in the remove dialog, as its checkboxes would, then removed at once.
                        Action<ContentDialog> tick = dialog => (dialog.Content as RemoveProgramsViewModel)?.ProgramItems.ForEach(x => x.IsSelected = true);
                        // The handler is attached only for the remove command and detached right
                        // after, since Opened is static.
                        ContentDialog.Opened += tick;
                        await ((IAsyncCommand)programs.RemoveMultipleCommand).ExecuteAsync(null);
                        ContentDialog.Opened -= tick;
                        Assert.Empty(await ServiceLocator.GetService<IProgramService>().GetAvailableProgramsAsync(ProgramType.Program));
                        Assert.Empty(programs.ProgramItems);
                    });
                }
            }
            finally
            {
                // Cleanup ignores IOException, so a locked or vanished file cannot fail a test
                // whose assertions passed.
                try { Directory.Delete(home, true); } catch (IOException) { }
            }
        }
    }
}
