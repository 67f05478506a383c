/*
 * Decides whether the legal landing page is being shown on a first run, and supplies the page's
 * localized title, body text, button captions and text color. The constructor reads a flag from
 * the app's local settings once and caches the answer. Each text property looks up its translation
 * again every time it is read.
 */
namespace MIVOVEX.Core.ViewModel.Landing
{
    using global::System;
    using global::System.Threading.Tasks;
    using Core.Message;
    using Core.Service.Localization;
    using GalaSoft.MvvmLight.Messaging;
	using ML.CommonLibrary.Logging;
    using Windows.Storage;
    using Windows.UI;
    using Windows.UI.Xaml.Media;

    public class LandingLegalViewModel : AsyncBaseViewModel
    {
        public LandingLegalViewModel()
        {
            // Waits synchronously for the settings lookup, so FirstTimeApp is fixed before any
            // binding reads it.
            _firstTimeApp = GetFirstTimeApp().GetAwaiter().GetResult();
        }

        private bool _firstTimeApp;
        public bool FirstTimeApp
        {
            get { return _firstTimeApp; }
        }

        public string ConfirmActionText
        {
            get { return TranslatedText.FromId(TranslationId.Landing_Page_Accept_Button_Text).Text; }
        }

        public string DeclineActionText
        {
            get { return TranslatedText.FromId(TranslationId.Landing_Page_Decline_Button_Text).Text; }
        }

        public SolidColorBrush TextColor
        {
            get { return CustomUISettings.Instance.ListTextColor; }
        }

        public string Title
        {
            get { return TranslatedText.FromId(TranslationId.Support_Legal_Heading_Text).Text; }
        }

        public string Description
        {
            get { return TranslatedText.FromId(TranslationId.Support_Legal_Text).Text; }
        }

        /// <summary>
        /// Returns the negation of the stored AppFirstTimeKey value, so a stored "True" yields
        /// false and a stored "false" yields true. A missing key, a null value, text that
        /// bool.TryParse rejects (such as "yes"), absent settings or any exception all yield true.
        /// </summary>
        private async Task<bool> GetFirstTimeApp()
        {
            var localSettings = ApplicationData.Current.LocalSettings;
            try
            {
                if (localSettings == null)
                {
                    return await Task.FromResult(true);
                }

                if (localSettings.Values.TryGetValue("AppFirstTimeKey", out object appFirstTimeValue) == true &&
                    appFirstTimeValue != null && bool.TryParse(appFirstTimeValue.ToString(), out bool value) == true)
                {
                    return await Task.FromResult(!value);
                }

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<LandingLegalViewModel>("GetFirstTimeApp. Exception: " + ex.Message + ex.InnerException, LogLevel.Error);
            }

            return await Task.FromResult(true);
        }
    }
}
