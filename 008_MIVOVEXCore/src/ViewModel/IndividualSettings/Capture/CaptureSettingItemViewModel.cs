/*
 * Capture setting item view model that adds bitrate unit texts, a folder browse command and rules
 * that tie settings together. Reading IsEnabled also updates visibility from any TypeofCapture
 * dependency. Setting Value unwraps option objects, keeps the first original value, notifies the
 * container and then calls UpdateCaptureSetting. For a video resolution or capture type change,
 * UpdateCaptureSetting rewrites the slider options and value of the bitrate or audio bitrate item
 * in the container's advanced map, then asks the container to rebuild its collections. The
 * constructor only accepts a CaptureSettingContainerViewModel as container.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Common;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Capture;
using ML.CommonLibrary.Util;
using Nito.Mvvm;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;

namespace MIVOVEX.Core.ViewModel.IndividualSettings.Capture
{
    public class CaptureSettingItemViewModel : SettingItemViewModel
    {
        public CaptureSettingItemViewModel(CaptureSettingContainerViewModel container, ISetting model)
            : base(container, model)
        {
            // AsyncCommand wraps the browse task so the view can bind to it.
            BrowseCommand = new AsyncCommand(BrowseCommandAsync);
        }

        public IAsyncCommand BrowseCommand { get; }

        public string BrowseText => TranslatedText.FromId(TranslationId.Capture_BrowseButton).Text;

        public string KbpsText => TranslatedText.FromId(TranslationId.Capture_KbpsDesc).Text;

        public string MbpsText => TranslatedText.FromId(TranslationId.Capture_MbpsDesc).Text;

        public string DefaultText => TranslatedText.FromId(TranslationId.Capture_Profile_Default_Video).Text;

        public string StreamingURLPlaceholder => TranslatedText.FromId(TranslationId.SettingInfo_Capture_StreamURL_PlaceHolder).Text;

        /// <summary>
        /// True only for the folder path setting; every other identifier hides the button.
        /// </summary>
        public bool IsBrowseButtonVisible
        {
            get
            {
                if (_model.Identifier == null || _model == null)
                {
                    return false;
                }
                if (_model.Identifier == SettingType.Titan_FolderPath.ToString())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Only the video and audio bitrate settings can show the default text, and only when their
        /// value unboxes to 0; the cast needs a boxed int.
        /// </summary>
        public bool StickySliderShowDefaultText
        {
            get
            {
                switch (_model.Type)
                {
                    case SettingType.Titan_Bitrate:
                    case SettingType.Titan_AudioBitrate:
                        if ((int)_model.Value == 0)
                        {
                            return true;
                        }
                        break;
                }
                return false;
            }
        }


        /// <summary>
        /// Reading this property has side effects: it resets ToolTipVisible to false and, for each
        /// dependency whose value type is TypeofCapture, sets IsVisible. Value 0 shows the item and
        /// 1 hides it, and InverseDependence reverses both; other values leave visibility as it
        /// was. The returned result depends only on the model's own enabled flag and the
        /// container's read-only state.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                ToolTipVisible = false;
                if (_model.HasSettingDependencies)
                {
                    foreach (var dependsSetting in _model.GetSettingDependencies())
                    {
                        if (dependsSetting.ValueType == typeof(TypeofCapture))
                        {
                            // Example: with InverseDependence true and the dependency at 1,
                            // IsVisible becomes true.
                            switch ((int)dependsSetting.Value)
                            {
                                case 0:
                                    if (_model.InverseDependence)
                                    {
                                        IsVisible = false;
                                    }
                                    else
                                    {
                                        IsVisible = true;
                                    }
                                    break;
                                case 1:
                                    if (_model.InverseDependence)
                                    {
                                        IsVisible = true;
                                    }
                                    else
                                    {
                                        IsVisible = false;
                                    }
                                    break;
                            }
                        }


                    }
                }
                if (this._model.IsEnabled == false || this._container.IsReadOnly)
                {
                    return false;
                }

                return true;
            }
        }

        public override object Value
        {
            get
            {
                var realValue = _model.Value;

                // When the setting has options and one matches the raw value, the option object is
                // returned so a list control can select it; otherwise the raw value is returned,
                // including null.
                if (realValue != null && _model.HasOptions && _model.Options != null)
                {
                    var option = _model.GetOptionByValue(realValue);
                    if (option != null)
                    {
                        realValue = option;
                    }
                }

                return realValue;
            }
            set
            {
                // When the item is disabled, the assignment is dropped but a change notification
                // is still raised, so a bound control reads back the unchanged value.
                if (!IsEnabled)
                {
                    RaisePropertyChanged(nameof(Value));
                    return;
                }

                // Null is rejected after the enabled check, so a null assigned to a disabled item
                // raises no exception.
                if (value == null)
                {
                    LoggingServices.Instance.WriteLine<SettingItemViewModel>("Set Value. Null value", LogLevel.Error, null);
                    throw new ArgumentNullException(nameof(value));
                }

                object realValue = value;

                // Option objects from a list control are unwrapped to their underlying value
                // before being stored.
                if (realValue is IOptionValue)
                {
                    realValue = (realValue as IOptionValue).Value;
                    var option = _model.GetOptionByValue(realValue);
                }

                if (_model.Value != value)
                {
                    // The value before the first modification is kept in _originalValue and is not
                    // overwritten by later changes, while _oldValue holds the value just replaced
                    // on each change.
                    if (IsModified == false)
                    {
                        IsModified = true;
                        _originalValue = _model.Value;
                    }
                    _oldValue = _model.Value;
                    _model.Value = realValue;
                    // The container is notified before UpdateCaptureSetting, which may call
                    // RefreshItems and replace this view model in the container's collections.
                    _container.NotifySettingChanged(this, _oldValue, realValue);
                    UpdateCaptureSetting();

                    RaisePropertyChanged(nameof(Value));
                    // StickySliderShowDefaultText depends on the value, so it is refreshed along
                    // with it.
                    RaisePropertyChanged(nameof(StickySliderShowDefaultText));
                }
            }
        }

        public bool NeedsMbps
        {
            get
            {
                return _model.Type == SettingType.Titan_Bitrate;
            }
        }

        public bool NeedsKbps
        {
            get
            {
                return _model.Type == SettingType.Titan_AudioBitrate;
            }
        }

        private async Task BrowseCommandAsync()
        {
            string folderPath = null;

            var filePath = await ServiceLocator.GetService<IStoragePickerLoader>().GetFilePath();
            folderPath = filePath;
            // The picked path reaches the capture service only when it is non-empty, so a null or
            // empty result changes nothing.
            if (!string.IsNullOrEmpty(folderPath))
            {
                await ServiceLocator.GetService<ICaptureService>().SetFolderPath(folderPath);
            }
        }


        /// <summary>
        /// Only video resolution and capture type changes have follow-up effects. For those, result
        /// becomes true and the container rebuilds its collections at the end; any other type
        /// returns with nothing changed.
        /// </summary>
        private void UpdateCaptureSetting()
        {
            var result = false;
            switch (_model.Type)
            {
                case SettingType.Titan_VideoResolution:
                    var resolution = _model.Value as CaptureEnumConverter<VideoResolutionEnum>;
                    // The resolution value must be a CaptureEnumConverter whose Value is a width
                    // and height tuple. The checked context around the bitrate lookup that follows
                    // makes the uint casts of width and height throw OverflowException for
                    // negative values instead of wrapping.
                    var resValues = (CustomTuple<int, int>)resolution.Value;

                    //Update Bitrate
                    var bitrateValues = checked(ML.CommonLibrary.Util.CaptureBitrate.GetBitrateValues((uint)resValues.Width, (uint)resValues.Height, 60));
                    var bitrateVM = Container.AdvItemsMap;
                    // The bitrate item is looked up only in the advanced map; if it is absent, the
                    // recomputed values are discarded but the container is still refreshed.
                    if (bitrateVM.TryGetValue(SettingType.Titan_Bitrate.ToString(), out var bitratestickyVM))
                    {
                        var stickySlider = (bitratestickyVM.Model as IRangeSetting<int>);
                        stickySlider.SliderOptions = ML.CommonLibrary.Util.CaptureBitrate.GetBitrateList(bitrateValues);
                        // Called with the bitrate item's type just before the assignment below,
                        // which is a change made by code and not by the user.
                        this.GetService<ICaptureService>().IgnoreTelemetryForSetting(bitratestickyVM.Type);
                        // Assigning through the item's Value setter runs the same change path for
                        // the bitrate item, so a disabled bitrate item ignores it. Its type has no
                        // case in UpdateCaptureSetting, so no nested refresh occurs. The default
                        // is formatted with the invariant culture, so the string does not depend
                        // on the user's locale.
                        bitratestickyVM.Value = bitrateValues.defaultBitrate.ToString(NumberFormatInfo.InvariantInfo);
                    }
                    result = true;
                    break;
                case SettingType.Titan_TypeOfCapture:
                    // Local capture gets the local audio bitrate list and any other capture type
                    // gets the streaming list; both branches reset the audio bitrate to 128
                    // through the same Value setter path.
                    if ((TypeofCapture)_model.Value == TypeofCapture.Local)
                    {
                        var audioBitrateVM = Container.AdvItemsMap;
                        if (audioBitrateVM.TryGetValue(SettingType.Titan_AudioBitrate.ToString(), out var audiostickyVM))
                        {
                            var stickySlider = (audiostickyVM.Model as IRangeSetting<int>);
                            stickySlider.SliderOptions = CaptureConstants.LocalAudioBitrateList;
                            this.GetService<ICaptureService>().IgnoreTelemetryForSetting(audiostickyVM.Type);
                            audiostickyVM.Value = 128;
                        }
                    }
                    else
                    {
                        var audioBitrateVM = Container.AdvItemsMap;
                        if (audioBitrateVM.TryGetValue(SettingType.Titan_AudioBitrate.ToString(), out var audiostickyVM))
                        {

                            var stickySlider = (audiostickyVM.Model as IRangeSetting<int>);
                            stickySlider.SliderOptions = CaptureConstants.StreamingAudioBitrateList;
                            this.GetService<ICaptureService>().IgnoreTelemetryForSetting(audiostickyVM.Type);
                            audiostickyVM.Value = 128;
                        }
                    }
                    result = true;
                    break;
            }
            if (result)
            {
                // RefreshItems rebuilds the container's collections with new view models,
                // including a replacement for this one.
                Container.RefreshItems();
            }
        }

        /// <summary>
        /// Toggles the stream URL and stream key items in the basic map by provider. For the first
        /// provider case, RTMP shows the key and hides the URL, and RTMPS does the reverse. The
        /// second case shows the URL and hides the key. Missing items are skipped, and both model
        /// values are cast, so they must hold the matching enum types.
        /// </summary>
        private void UpdateStreamingSettings()
        {
            var container = Container;
            if (container.ItemsMap.TryGetValue(SettingType.Titan_StreamProvider.ToString(), out var stream))
            {
                if (container.ItemsMap.TryGetValue(SettingType.Titan_TypeOfStream.ToString(), out var streamType))
                {
                    switch ((StreamProvider)stream.Model.Value)
                    {
                        case StreamProvider.Twitch:
                            if ((TypeofStream)streamType.Model.Value == TypeofStream.RTMP)
                            {
                                if (container.ItemsMap.TryGetValue(SettingType.Titan_StreamURL.ToString(), out var streamURL))
                                {
                                    streamURL.IsVisible = false;
                                }
                                if (container.ItemsMap.TryGetValue(SettingType.Titan_StreamKey.ToString(), out var streamKey))
                                {
                                    streamKey.IsVisible = true;
                                }
                            }
                            else if ((TypeofStream)streamType.Model.Value == TypeofStream.RTMPS)
                            {
                                if (container.ItemsMap.TryGetValue(SettingType.Titan_StreamURL.ToString(), out var streamURL))
                                {
                                    streamURL.IsVisible = true;
                                }
                                if (container.ItemsMap.TryGetValue(SettingType.Titan_StreamKey.ToString(), out var streamKey))
                                {
                                    streamKey.IsVisible = false;
                                }
                            }
                            break;
                        case StreamProvider.Mixer:
                            if (container.ItemsMap.TryGetValue(SettingType.Titan_StreamURL.ToString(), out var streamURL1))
                            {
                                streamURL1.IsVisible = true;
                            }
                            if (container.ItemsMap.TryGetValue(SettingType.Titan_StreamKey.ToString(), out var streamKey1))
                            {
                                streamKey1.IsVisible = false;
                            }
                            break;
                    }
                }
            }
        }
    }
}
