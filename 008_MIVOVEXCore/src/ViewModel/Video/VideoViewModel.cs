/*
 * Drives the video settings page: it loads video profiles and preview videos from IVideoService
 * into bindable collections, activates the chosen profile and previews the chosen video.
 * Initialization and ForceRefresh run the same sequence: rebuild profiles, rebuild videos, then
 * read the adapter status that drives autoplay, loop and IntelAdapter. Profile edits (create,
 * delete, restore) go through the service, then rebuild the profile list from scratch, so the
 * collections always mirror the service rather than being patched in place. Service calls that may
 * be slow are handed to ITasksViewModel.BeginTask, and their result is read afterwards from the
 * same task object. A messenger subscription re-reads display status when a RefreshVideoMessage
 * arrives.
 */
using System;using MIVOVEX.Core.Service;using MIVOVEX.Core.Service.Localization;using MIVOVEX.Core.Service.Telemetry;using MIVOVEX.Core.Service.Video;using MIVOVEX.Core.Util;using MIVOVEX.Core.ViewModel.Common;using MIVOVEX.Core.ViewModel.Main;using ML.CommonLibrary.Logging;using ML.CommonLibrary.Model.Telemetry;using Nito.Mvvm;using System.Collections.Generic;using System.Collections.ObjectModel;using System.Globalization;using System.Linq;using System.Threading.Tasks;using System.Windows.Input;using Windows.Storage;using Windows.UI.Xaml.Controls;
namespace MIVOVEX.Core.ViewModel.Video{public class VideoViewModel : AsyncBaseViewModel{private readonly CustomObservableCollection<VideoProfileViewModel> _profiles;private readonly CustomObservableCollection<VideoMediaPlayerViewModel> _videos;private readonly IVideoService _videoSvc;private VideoProfileViewModel _selectedProfile;private VideoMediaPlayerViewModel _selectedVideo;private int _currentMaxProfileIdentifier=0;private string _currentVideoPath;private string _currentStaticVideoImage;private VideoMediaPlayerViewModel _oldSelectedVideo;private bool _bVideoLoop=true;private bool _bVideoAutoPlay=true;private bool _intelAdapter=true;
        /// <summary>
        /// All setup sits in one try block, so if any step throws, the later fields and commands
        /// are left unassigned and the error is only logged.
        /// </summary>
        public VideoViewModel() : base(){_bVideoLoop=true;_bVideoAutoPlay=true;try{
// The collections are created before any command, so a command that refreshes them never meets a
// null collection.
_profiles = new CustomObservableCollection<VideoProfileViewModel>();_videos = new CustomObservableCollection<VideoMediaPlayerViewModel>();InitialProfiles = new HashSet<VideoProfileViewModel>();

// CreateProfileAsync takes its template from the argument, or from SelectedProfile when none is
// given. It passes FindUniqueProfileName and _currentMaxProfileIdentifier to the service. On a
// non-null result it logs telemetry, rebuilds the profiles and selects the new one by Identifier
// without awaiting.
CreateProfileCommand = new AsyncCommand(async x => await CreateProfileAsync());
// DuplicateProfileCommand passes its parameter as the template. DeleteProfileAsync refuses
// read-only and active profiles with a message, otherwise asks for confirmation. It reloads the
// profiles only when the service reports a successful delete, and shows a failure message when it
// does not.
_videoSvc = this.GetService<IVideoService>();DuplicateProfileCommand = new AsyncCommand(async x => await CreateProfileAsync((VideoProfileViewModel)x));DeleteProfileCommand = new AsyncCommand(async x => await DeleteProfileAsync((VideoProfileViewModel)x));SelectProfileCommand = new AsyncCommand(async x => await SelectProfileAsync((VideoProfileViewModel)x));SelectVideoCommand = new AsyncCommand(async x => await SelectVideoAsync((VideoMediaPlayerViewModel)x));AddCustomVideoPreviewCommand = new AsyncCommand(async x => await AddCustomVideoPreview((MediaElement)x));
ShowSideDialog = new AsyncCommand(ShowSideDialogAsync);RestoreToDefaults = new AsyncCommand(RestoreToDefaultSettingsAsync);OpenMicrosoftSystemPanelCommand = new AsyncCommand(OpenMicrosoftSystemPanelAsync);RemoveVideoCommand=new AsyncCommand(async x=> await RemoveVideoAsync((VideoMediaPlayerViewModel)x));AddNewVideoCommand=new AsyncCommand(AddNewVideo);
// The handler is async void and calls RefreshDisplayStatus, which updates only the adapter-driven
// player flags, not the profile or video lists.
LaunchVideoCommand=new AsyncCommand(LaunchStaticVideoAsync);this.GetService<GalaSoft.MvvmLight.Messaging.IMessenger>().Register<RefreshVideoMessage>(this, OnNotifyRefreshVideoOnDisplayChanged);//Fix for disconnect/connect monitor
}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"VideoViewModel. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}
/// <summary>
/// Each label resolves its translated text on every read, so a language change shows up at the next
/// binding refresh.
/// </summary>
public string Add_Video_Title => TranslatedText.FromId(TranslationId.Add_Video_Title).Text;
public string Video_Profile_Restore_To_Original_Settings => TranslatedText.FromId(TranslationId.Video_Profile_Restore_To_Original_Settings).Text;
public string Video_Profile_Create_Button => TranslatedText.FromId(TranslationId.Video_Profile_Create_Button).Text;
public string Video_Profile_Readonly_Tooltip => TranslatedText.FromId(TranslationId.Video_Profile_Readonly_Tooltip).Text;
public string Video_SidePanel_VideoPreview_Title => TranslatedText.FromId(TranslationId.Video_SidePanel_VideoPreview_Title).Text;
public string Video_System_Settings_Button => TranslatedText.FromId(TranslationId.Video_System_Settings_Button).Text;
public string Video_Profile_Title => TranslatedText.FromId(TranslationId.Video_Profile_Title).Text;
/// <summary>
/// The text comes from the Monitor_Connected_To_Not_Supported_Device id, not from an id matching
/// the property name.
/// </summary>
public string Video_Non_Intel_Adapter_Title => TranslatedText.FromId(TranslationId.Monitor_Connected_To_Not_Supported_Device).Text;
/// <summary>
/// FindUniqueProfileName appends a counter to the button text and compares names case-insensitively
/// in the current culture. For example, if profiles "&lt;text&gt; 1" and "&lt;text&gt; 2" exist, it
/// tries 1 and 2 and returns "&lt;text&gt; 3".
/// </summary>
public string Video_Profile_MoreMenu=> TranslatedText.FromId(TranslationId.Video_Profile_MoreMenu).Text;public ICommand CreateProfileCommand { get; }
public ICommand ShowSideDialog { get; }
/// <summary>
/// RemoveVideoAsync removes by Identifier and then rebuilds the whole video list, which resets the
/// selection to the service's active video.
/// </summary>
public ICommand RemoveVideoCommand { get; }
/// <summary>
/// AddNewVideo takes a file name from the picker and registers it under LocalFolder + "/Videos/" +
/// name. It then rebuilds the video list and raises a change notification for Videos.
/// </summary>
public ICommand AddNewVideoCommand { get; }
/// <summary>
/// Holds the profiles whose name equals the translated Brighten or Darken text; these are kept out
/// of Profiles. VideoRefreshAvailableProfiles clears and refills it.
/// </summary>
public HashSet<VideoProfileViewModel> InitialProfiles { get; }public ICommand DeleteProfileCommand { get; }
public ICommand SelectProfileCommand { get; }
/// <summary>
/// SelectVideoAsync clears the mark on the previously selected video and takes path and image from
/// the new one. It records the new video in _oldSelectedVideo, which LaunchVideoCommand and
/// AddCustomVideoPreviewCommand later use.
/// </summary>
public ICommand SelectVideoCommand { get; }
public ICommand DuplicateProfileCommand { get; }
/// <summary>
/// With IntelAdapter true the file is played inside the given MediaElement; otherwise it is handed
/// to the system launcher. On success the previously selected preview is unmarked.
/// </summary>
public ICommand AddCustomVideoPreviewCommand { get; }
public ICommand RestoreToDefaults { get; }
public ICommand OpenMicrosoftSystemPanelCommand { get; }
/// <summary>
/// Launches the PackageVideoSource of _oldSelectedVideo, which is set only by SelectVideoAsync.
/// </summary>
public ICommand LaunchVideoCommand { get; }
/// <summary>
/// The backing CustomObservableCollection supplies the AddRange used when the lists are rebuilt.
/// </summary>
public ObservableCollection<VideoProfileViewModel> Profiles => _profiles;
/// <summary>
/// Setting SelectedProfile starts SelectProfileAsync without awaiting it. _selectedProfile changes
/// only after activation succeeds, so a read right after the set can still return the old profile.
/// </summary>
public ObservableCollection<VideoMediaPlayerViewModel> Videos => _videos;public VideoProfileViewModel SelectedProfile{get => _selectedProfile;private set{SelectProfileAsync(value).Forget();}}public VideoMediaPlayerViewModel SelectedVideo{get=> _selectedVideo;private set{_selectedVideo=value;SafeRaisePropertyChanged();}}
/// <summary>
/// The image source setter also raises CurrentStaticImageSourceUri, whose getter builds a new Uri
/// from the string on each read. The three flag setters notify only on an actual change.
/// </summary>
public string CurrentVideoPath{get { return _currentVideoPath; }set{ _currentVideoPath = value;SafeRaisePropertyChanged();}}public Uri CurrentStaticImageSourceUri{get{return new global::System.Uri(CurrentStaticImageSource);}}public string CurrentStaticImageSource{get { return _currentStaticVideoImage;}set { _currentStaticVideoImage = value;SafeRaisePropertyChanged();SafeRaisePropertyChanged(nameof(CurrentStaticImageSourceUri));}}public bool IntelAdapter{get { return _intelAdapter; }set { if (value != _intelAdapter){_intelAdapter = value;SafeRaisePropertyChanged();}}}public bool VideoLoop{get { return _bVideoLoop; }set { if (value != _bVideoLoop){ _bVideoLoop=value;SafeRaisePropertyChanged();}}}public bool VideoAutoplay{get { return _bVideoAutoPlay; }set{ if (value != _bVideoAutoPlay){_bVideoAutoPlay = value;SafeRaisePropertyChanged();}}}
/// <summary>
/// Unlike the normal initialize path, ForceRefresh first asks the service to initialize its video
/// items, then runs the same three refresh steps in the same order.
/// </summary>
public async Task ForceRefresh(){   try{await GetService<IVideoService>().InitializeVideoItems();await VideoRefreshAvailableProfiles();await RefreshVideos();await UpdateVideoPlayerParams();}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"VideoViewModel. ForceRefresh. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}
/// <summary>
/// When the service is missing or not yet initialized, the full ForceRefresh runs as an Activating
/// task so the UI shows progress instead of blocking.
/// </summary>
protected override async Task OnInitializeViewModelAsync(){try{var videoSvc = this.GetService<IVideoService>();if (videoSvc != null && await videoSvc.Initialized())
{
// Profiles come first, because creating a profile later relies on the highest identifier recorded
// here.
await VideoRefreshAvailableProfiles();
await RefreshVideos();
// Runs last, so the adapter status sets autoplay, loop and IntelAdapter after the lists exist.
await UpdateVideoPlayerParams();
}else{var tasksVM = GetService<ITasksViewModel>();await tasksVM.BeginTask(ForceRefresh(), TranslationId.TaskStatus_Initializing, TaskType.Activating);}
}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"OnInitializeViewModelAsync. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}private async Task CreateProfileAsync(VideoProfileViewModel basedOn = null){try{var videoSvc = this.GetService<IVideoService>();var taskVM = this.GetService<ITasksViewModel>();if (basedOn == null && SelectedProfile != null){basedOn = SelectedProfile;}var newProfile = videoSvc.CreateProfileAsync(FindUniqueProfileName(), basedOn?.Model, _currentMaxProfileIdentifier);await taskVM.BeginTask(newProfile, TranslatedText.FromId(TranslationId.TaskStatus_Adding), TaskType.Saving, TimeSpan.FromSeconds(0));var newProfileResult = newProfile.GetAwaiter().GetResult();if (newProfileResult != null){await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ButtonClick, "Video_General_CreateProfile");await VideoRefreshAvailableProfiles();var ignore=SelectProfileAsync(FindSettingsProfileById(newProfileResult.Identifier));}}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"CreateProfileAsync. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}private async void OnNotifyRefreshVideoOnDisplayChanged(object obj){await RefreshDisplayStatus().ConfigureAwait(false);}private async Task ShowSideDialogAsync(){await Dialogs.ShowStaticSidePanelDialog();}private string FindUniqueProfileName(){string NewName=TranslatedText.FromId(TranslationId.Video_Profile_Create_Button).Text+" ";try{var names = Profiles.Select(x => x.Name.ToLower(CultureInfo.CurrentCulture)).ToList();int id = 1;do{NewName = TranslatedText.FromId(TranslationId.Video_Profile_Create_Button).Text + " " + id.ToString();id++;}while (names.Contains(NewName.ToLower(CultureInfo.CurrentCulture)));}catch (Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"FindUniqueProfileName. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}return NewName;}private VideoProfileViewModel FindSettingsProfileById(int id){return _profiles.Where(x => x.Identifier == id).FirstOrDefault();}private async Task<bool> DeleteProfileAsync(VideoProfileViewModel profile){TranslationId title = TranslationId.MessageBox_VideoProfile_Remove_Title;bool result = false;try{if (profile.IsReadonly){await Dialogs.ShowMessage(TranslationId.MessageBox_VideoProfile_Remove_Readonly_Details, title);}else if (profile.IsActive){await Dialogs.ShowMessage(TranslationId.MessageBox_VideoProfile_Remove_Active_Details,  title);}else{var confirm = await Dialogs.ShowMessageAsync(TranslationId.MessageBox_VideoProfile_Remove_Confirm_Details, title, TranslationId.MessageBox_Button_Remove, TranslationId.MessageBox_Button_Cancel);if (confirm){var svc = this.GetService<IVideoService>();result = await svc.DeleteProfileAsync(profile.Identifier);if (!result){await Dialogs.ShowMessage(TranslationId.MessageBox_VideoProfile_Remove_Failed_Details, title);}}}if (result){await this.VideoRefreshAvailableProfiles();}}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"DeleteProfileAsync. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}return result;}
/// <summary>
/// Telemetry is written before the confirmation dialog, so a cancelled reset is still recorded as a
/// click.
/// </summary>
private async Task RestoreToDefaultSettingsAsync(){try{
// The result is read from the same task given to BeginTask. Only the profiles are reloaded after a
// reset; the videos are left as they are.
await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ButtonClick, "Video_General_Restore_To_Defaults");var videoSvc = this.GetService<IVideoService>();var taskVM = this.GetService<ITasksViewModel>();bool confirm = await Dialogs.ShowMessageAsync(TranslationId.MessageBox_Video_Profile_Reset_Confirm_Details,  TranslationId.MessageBox_Program_Video_Reset_Title, TranslationId.MessageBox_Button_Reset, TranslationId.MessageBox_Button_Cancel);if (confirm){var task = videoSvc.RestoreToDefaults();await taskVM.BeginTask(task, TranslatedText.FromId(TranslationId.TaskStatus_Saving), TaskType.Saving,TimeSpan.FromSeconds(0));if (task.GetAwaiter().GetResult()){await this.VideoRefreshAvailableProfiles();}}}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"RestoreToDefaultSettingsAsync. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}
/// <summary>
/// RefreshDisplayStatus resumes with ConfigureAwait(false), so the adapter flags may be set on a
/// context other than the one the message arrived on. UpdateVideoPlayerParams sets all three player
/// flags from the single adapter status.
/// </summary>
private async Task RefreshDisplayStatus(){try{var videoSvc = this.GetService<IVideoService>();await videoSvc.RefreshDisplayStatus().ConfigureAwait(false);await UpdateVideoPlayerParams().ConfigureAwait(false) ;}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"ForceRefresh. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}private async Task UpdateVideoPlayerParams(){bool adapterParamValue=await MIVOVEX.Core.Service.ServiceLocator.GetService<IVideoService>().GetVideoIntelAdapterStatusAsync();VideoAutoplay=adapterParamValue;VideoLoop=adapterParamValue;IntelAdapter=adapterParamValue;}private async Task RefreshVideos(){
// The list is cleared before the service is queried, so the view shows no videos while the new
// list is built.
try{ _videos.Clear();var svc = this.GetService<IVideoService>();int activeId = svc.GetActiveVideoMediaPlayer();VideoMediaPlayerViewModel activeProfile = null;var allVideos=new List<VideoMediaPlayerViewModel>();foreach (var videoId in await svc.GetAvailableVideosAsync())
{var videoViewModel = new VideoMediaPlayerViewModel(videoId);await videoViewModel.InitializeViewModelAsync();allVideos.Add(videoViewModel);if (videoId == activeId){
// Although named activeProfile, this variable holds the video whose id matches the service's
// active media player id.
activeProfile = videoViewModel;}}if (allVideos!=null && allVideos.Count>0){
// The first video supplies the default path and image. For example, with ids 3, 5, 7 and 5 active,
// video 3's path is set here and then replaced by video 5's in SelectVideoAsync.
_videos.AddRange(allVideos);CurrentVideoPath=_videos[0].Model.VideoSource;
// _selectedVideo is assigned directly, so no SelectedVideo change notification is raised here.
CurrentStaticImageSource=_videos[0].Model.StaticImageSource.SourcePath;_selectedVideo=_videos[0];}if (activeProfile != null){await SelectVideoAsync(activeProfile);}else{LoggingServices.Instance.WriteLine<VideoViewModel>($"RefreshVideos. Active Profile is null", LogLevel.Error);}}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"RefreshVideos. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}private async Task VideoRefreshAvailableProfiles(){
try{
// _currentMaxProfileIdentifier only grows and is never reset. For example, ids 2, 5, 3 leave it at
// 5, and it stays 5 even after profile 5 is deleted.
_profiles.Clear();InitialProfiles.Clear();var svc = this.GetService<IVideoService>();int activeProfileId = svc.GetActiveSettingsIdentifier();VideoProfileViewModel activeProfile = null;var allProfiles=new List<VideoProfileViewModel>();foreach (var profileId in await svc.GetAvailableSettingsAsync()){var profileViewModel = new VideoProfileViewModel(profileId);if (profileId > _currentMaxProfileIdentifier){_currentMaxProfileIdentifier = profileId;}await profileViewModel.InitializeViewModelAsync();
// Names are compared with == against the translated text, so the match is exact and
// case-sensitive. The active-id check runs for InitialProfiles too, so an active Brighten profile
// is selected although it is not in Profiles.
if(profileViewModel.Name==TranslatedText.FromId(TranslationId.Video_Profile_Brighten_Video).Text||profileViewModel.Name==TranslatedText.FromId(TranslationId.Video_Profile_Darken_Video).Text)InitialProfiles.Add(profileViewModel);else allProfiles.Add(profileViewModel);if (profileId == activeProfileId){activeProfile = profileViewModel;SelectedProfile = profileViewModel;}}try{
// Sorting puts Profiles in ascending Identifier order, so ids 9, 4, 6 show as 4, 6, 9. With no
// active match, the first sorted profile is selected and marked.
allProfiles=allProfiles.OrderBy(o=>o.Identifier).ToList();_profiles.AddRange(allProfiles);}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"Error in VideoViewModel in function RefreshAvailableProfiles. Something went wrong with allProfiles "+E,LogLevel.Information);}if (activeProfile == null && _profiles != null && _profiles.Count > 0){SelectedProfile = _profiles[0];SelectedProfile.SetSelected(true);}await SelectProfileAsync(activeProfile);}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"RefreshAvailableProfiles. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}
/// <summary>
/// SelectProfileAsync does nothing, not even notify, when the profile is already current. Otherwise
/// it clears the old mark and activates the profile's settings through the service. Only on a true
/// result does it store and mark the profile and log telemetry for the Brighten, Darken or Default
/// names. The finally block raises SelectedProfile whether or not activation succeeded.
/// </summary>
private async Task SelectProfileAsync(VideoProfileViewModel profile){try{var taskVM = this.GetService<ITasksViewModel>();var oldSelection = _selectedProfile;if (_selectedProfile != profile){try{if (oldSelection != null){oldSelection.SetSelected(false);}if (profile != null){await profile.InitializeViewModelAsync();var svc = this.GetService<IVideoService>();var task = svc.SetActiveVideoSettingsAsync(profile.Settings.Model as IVideoSettings);await taskVM.BeginTask(task, TranslatedText.FromId(TranslationId.TaskStatus_Activating), TaskType.Activating);if (task.GetAwaiter().GetResult()){_selectedProfile = profile;if (_selectedProfile.Name==TranslatedText.FromId(TranslationId.Video_Profile_Brighten_Video).Text){await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ButtonClick, "Video_General_BrightenProfile");}if (_selectedProfile.Name==TranslatedText.FromId(TranslationId.Video_Profile_Darken_Video).Text){await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ButtonClick, "Video_General_DarkenProfile");}if (_selectedProfile.Name==TranslatedText.FromId(TranslationId.Video_Profile_Default_Video).Text){await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ButtonClick, "Video_General_DefaultProfile");}_selectedProfile.SetSelected(true);}}}finally{SafeRaisePropertyChanged(nameof(SelectedProfile));}}}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"SelectProfileAsync. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}private async Task LaunchStaticVideoAsync(){try{var launcher = this.GetService<ILauncherHelper>();var video = await launcher.LaunchFileAsync(_oldSelectedVideo.Model.PackageVideoSource);}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"LaunchStaticVideoAsync. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}private async Task AddCustomVideoPreview(MediaElement video){try{await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ButtonClick, "Video_General_Add_CustomVideo");bool success =false;if(IntelAdapter){var loaderHelper=this.GetService<IStoragePickerLoader>();success=await loaderHelper.PlayVideo(video);}else{var launcher = this.GetService<ILauncherHelper>();success = await launcher.LaunchFileAsync();}if (success){_oldSelectedVideo.SetSelected(false);}else{LoggingServices.Instance.WriteLine<VideoViewModel>($"Error in VideoViewModel in function AddCustomVideoPreview ",LogLevel.Information);}}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"AddCustomVideoPreview. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}private async Task AddNewVideo(){try{var videoSvc = this.GetService<IVideoService>();string name=await this.GetService<IStoragePickerLoader>().GetVideoFileStream() ;string localVideoPath=ApplicationData.Current.LocalFolder.Path + "/Videos/"+name;await videoSvc.AddNewVideo(name,localVideoPath);await RefreshVideos();SafeRaisePropertyChanged("Videos");}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"AddNewVideo. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}private async Task SelectVideoAsync(VideoMediaPlayerViewModel video){try{if (_oldSelectedVideo!=null)_oldSelectedVideo.SetSelected(false);try {CurrentVideoPath=_currentVideoPath = video.Model.VideoSource;CurrentStaticImageSource = video.Model.StaticImageSource.SourcePath;_oldSelectedVideo=video;}catch(Exception e){LoggingServices.Instance.WriteLine<VideoViewModel>($"Error in VideoViewModel in function SelectVideoAsync "+e,LogLevel.Error);}video.SetSelected(true);}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"SelectVideoAsync. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}private async Task RemoveVideoAsync(VideoMediaPlayerViewModel x){try{var videoSvc = this.GetService<IVideoService>();await videoSvc.RemoveVideo(x.Identifier);await RefreshVideos();}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"RemoveVideoAsync. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}
/// <summary>
/// Writes click telemetry, then opens the ms-settings:videoplayback URI through ILauncherHelper.
/// </summary>
private async Task OpenMicrosoftSystemPanelAsync(){try{await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ButtonClick, "Video_General_OpenMicrosoftSettings");var launcher = this.GetService<ILauncherHelper>();await launcher.LaunchAsync("ms-settings:videoplayback");}catch(Exception E){LoggingServices.Instance.WriteLine<VideoViewModel>($"OpenMicrosoftSystemPanelAsync. Exception:{E.Message}{E.InnerException?.ToString()}",LogLevel.Error);}}}}
