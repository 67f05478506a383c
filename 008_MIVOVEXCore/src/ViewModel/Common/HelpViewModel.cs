/*
 * Presents the help content for either a setting or a hotkey, loaded asynchronously into _help.
 * Initialization uses _settingModel when it is set and _hotkeyModel otherwise, then raises change
 * notifications for the derived properties. Until help is loaded, every text property returns null
 * and the image and before/after flags report false. The literal path "none" marks a help entry
 * with no image. Image flow direction follows the current language's right-to-left setting unless
 * the help entry disallows flipping.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Common;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Setting;
using MIVOVEX.Core.ViewModel.Preferences;
using Nito.Mvvm;
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using MIVOVEX.Core.ViewModel.System;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.HotKey;
using ML.CommonLibrary.Logging;

namespace MIVOVEX.Core.ViewModel.Common
{
    public abstract class HelpViewModel : AsyncBaseViewModel
    { 
        


        #region public properties

        public CustomUISettings CustomSettings;
        protected ISetting _settingModel;
        protected HotKeyItemViewModel _hotkeyModel;
        protected SettingHelp _help;
        public SettingHelp Help { get { return _help; } }
        public bool IsBeforeAfterTextVisible { get { return _help != null && _help.IsBeforeAfterTextVisible; } }
        public ISetting Model { get => _settingModel; }
        public IAsyncCommand LearnMoreCommand { get; protected set; }

        public string Name
        {
            get
            {
                return _help?.Name.Text;
            }
        }

        public string Description
        {
            get
            {
                return _help?.Description.Text;
            }
        }

        public string WhatDescription
        {
            get
            {
                return _help?.WhatDescription.Text;
            }
        }

        /// <summary>
        /// The same "none" check on LargeImageSourcePath also gates both URI properties below, so
        /// all three change together.
        /// </summary>
        public bool IsImageAvailable
        {
            get
            {
                if (_help != null && _help.LargeImageSourcePath != "none")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Falls back to left-to-right when no localization service is registered or no language
        /// code is set. Otherwise right-to-left needs both a right-to-left language and flip
        /// permission. Before help loads, flip defaults to true, so a right-to-left language
        /// mirrors the image. A right-to-left language with ImageFlipAllowed false gives
        /// LeftToRight.
        /// </summary>
        public FlowDirection ImageFlowDirection
        {
            get
            {
                var localizationService = ServiceLocator.GetService<ILocalizationService>();

      if (   localizationService == null
          || string.IsNullOrEmpty(localizationService.CurrentLanguageCode)
      )
      {
        return FlowDirection.LeftToRight;
      }

                var flip = true;
                if (_help != null)
                {
                    flip = _help.ImageFlipAllowed;
                }

                return localizationService.IsCurrentLanguageRightToLeft && flip
                    ? FlowDirection.RightToLeft
                    : FlowDirection.LeftToRight;
            }
        }

        public string WhyDescription
        {
            get
            {
                return _help?.WhyDescription.Text;
            }
        }

        /// <summary>
        /// Returns null when no help is loaded or the large image path is "none". Otherwise the Uri
        /// constructor throws on a path that is not absolute, unlike GetSafeUri.
        /// </summary>
        public Uri ImageSourceUri
        {
            get
            {
                Uri uri = null;
                if (_help != null && _help.LargeImageSourcePath != "none")
                {
                    uri = new Uri(_help.ImageSourcePath);
                }
                return uri;
            }
        }

        public Uri LargeImageSourceUri
        {
            get
            {
                Uri uri = null;
                if (_help != null && _help.LargeImageSourcePath != "none")
                {
                    uri = new Uri(_help.LargeImageSourcePath);
                }
                return uri;
            }
        }

        /// <summary>
        /// Each HelpInfo text is looked up again on every read, and only once help has loaded.
        /// </summary>
        public string HelpInfo_OFF_Text
        {
            get { return _help == null ? null : TranslatedText.FromId(TranslationId.HelpInfo_OFF_Text).Text; }
        }

        public string HelpInfo_ON_Text
        {
            get { return _help == null ? null : TranslatedText.FromId(TranslationId.HelpInfo_ON_Text).Text; }
        }

        public string HelpInfo_Popup_What_Title
        {
            get { return _help == null ? null : TranslatedText.FromId(TranslationId.HelpInfo_Popup_What_Title).Text; }
        }

        public string HelpInfo_Popup_Why_Title
        {
            get { return _help == null ? null : TranslatedText.FromId(TranslationId.HelpInfo_Popup_Why_Title).Text; }
        }

        #endregion

        /// <summary>
        /// When _settingModel is null, the hotkey service is called with _hotkeyModel even if that
        /// is null too. Both branches are awaited, so the notifications below always run after
        /// _help is assigned.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            if (_settingModel != null)
            {
                _help = await GetService<ISettingInformationService>().GetHelpAsync(_settingModel);
            }
            else
            {
                _help = await GetService<IHotKeyService>().GetHelpAsync(_hotkeyModel);
            }
            // The HelpInfo texts are not re-notified here.
            SafeRaisePropertyChanged("Help");
            SafeRaisePropertyChanged("IsImageAvailable");
            SafeRaisePropertyChanged("IsBeforeAfterTextVisible");
            SafeRaisePropertyChanged("Name");
            SafeRaisePropertyChanged("ImageSourceUri");
            SafeRaisePropertyChanged("Description");
            SafeRaisePropertyChanged("WhyDescription");
            SafeRaisePropertyChanged("WhatDescription");
            SafeRaisePropertyChanged("LargeImageSourceUri");
            SafeRaisePropertyChanged("ImageFlowDirection");
        }  
                
        /// <summary>
        /// Logs a path that cannot be parsed, then falls back to null.
        /// </summary>
        protected Uri GetSafeUri(string path)
        {
            // Catches every exception from the Uri constructor, so a null, relative or malformed
            // path all end in the logged null result.
            try
            {
                return new Uri(path);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SettingHelpViewModel>($"GetInstalledGames. failed to load help image {path} . Exception: {ex.InnerException}{ex.Message}", ML.CommonLibrary.Logging.LogLevel.Critical);
            }
            return null;
        }

        /// <summary>
        /// Passes this instance to the settings help dialog and completes when that call's task
        /// completes.
        /// </summary>
        protected async Task OnLearnMoreAsync()
        {
            await Dialogs.ShowSettingsHelpDialogAsync(this);
        }
    }
}
