/*
 * Backs the app's main shell: a fixed navigation menu, the background feature image, the update
 * badge, the detail item being shown and a search command. The constructor builds the menu and
 * loads the image synchronously. It then starts an update check that finishes later. Finally it
 * subscribes to three messenger messages that refresh the detail item, the update badge and the
 * background image after construction.
 */
namespace MIVOVEX.Core.ViewModel.Main
{
    using global::System.Collections.Generic;
    using global::System.Threading.Tasks;
    using global::System.Windows.Input;
    using Core.Message;
    using Core.Model;
    using Core.Service.Home;
    using Core.Service.Localization;
    using Core.Service.Update;
    using Core.ViewModel.Common;
    using Core.ViewModel.Home;
    using GalaSoft.MvvmLight.Messaging;
    using Nito.Mvvm;

    public class MainViewModel : BasePageViewModel
    {
        public CustomUISettings CustomSettings;
        private List<NavigationItemViewModel> _mainMenuList;
        private AsyncViewModelWrapper<ProgramItemViewModel> _currentItem;
        private FeatureImageViewModel _backgroundFeatureImage;
        private bool _updateAvailable;

        public MainViewModel()
        {
            this.CustomSettings = CustomUISettings.Instance;
            // InitMenu also loads the background image, so the constructor waits for the home
            // service before returning.
            InitMenu();
            // Starts the update check without waiting for it, so the constructor continues while
            // the check runs.
            InitUpdates();
            ShowSearchCommand = new AsyncCommand(ShowSearchAsync);

            // This instance is registered as the recipient, so the handlers run when these
            // messages are sent through the same messenger.
            this.GetService<IMessenger>().Register<OpenApplicationDetailMessage>(this, OnOpenApplicationDetail);
            this.GetService<IMessenger>().Register<HomeUpdateChangedMessage>(this, OnNotifyHomeUpdateChangedMessage);
            this.GetService<IMessenger>().Register<UpdateBackgroundImage>(this, OnNotifyUpdateBackgroundImage);
        }

        public List<NavigationItemViewModel> MainMenuList
        {
            get { return _mainMenuList; }
        }

        public AsyncViewModelWrapper<ProgramItemViewModel> CurrentApplicationItem
        {
            get { return _currentItem; }
            set { Set(ref _currentItem, value); }
        }

        public FeatureImageViewModel BackgroundFeatureImage
        {
            get { return _backgroundFeatureImage; }
            set { Set(ref _backgroundFeatureImage, value); }
        }

        public bool UpdateAvailable
        {
            get { return _updateAvailable; }
            set { Set(ref _updateAvailable, value); }
        }

        public string MenuTitleUpdates
        {
            get { return TranslatedText.FromId(TranslationId.Navigation_Menu_Title_Updates).Text; }
        }

        public ICommand ShowSearchCommand { get; }

        private void OnNotifyHomeUpdateChangedMessage(HomeUpdateChangedMessage obj)
        {
            // The extra raise after the property assignment notifies bindings again, including
            // when the value did not change.
            UpdateAvailable = obj.bShowIconUpdate;
            SafeRaisePropertyChanged(nameof(UpdateAvailable));
        }

        private void OnNotifyUpdateBackgroundImage(UpdateBackgroundImage obj)
        {
            // Reloads the image from the home service, waiting synchronously. It replaces the
            // whole FeatureImageViewModel so that the BackgroundFeatureImage binding is notified.
            BackgroundFeatureImage = new FeatureImageViewModel(this.GetService<MIVOVEX.Core.Service.Home.IHomeService>().GetBackgroundImageAsync().GetAwaiter().GetResult());
        }

        private async void InitUpdates()
        {
            IUpdateService updateService = this.GetService<IUpdateService>();
            if (updateService != null)
            {
                // Assigns the backing field instead of the property, so no PropertyChanged is
                // raised when the result arrives. A later HomeUpdateChangedMessage updates the
                // value through the property.
                _updateAvailable = await updateService.UpdatesAvailable();
            }
        }

        /// <summary>
        /// Builds six entries in display order. The navigation link strings are page keys that are
        /// passed to the navigation service and matched by NavigationItemViewModel's telemetry
        /// switch, so they must stay in step with both.
        /// </summary>
        private void InitMenu()
        {
            _mainMenuList = new List<NavigationItemViewModel>();
            AddNavigationItem(_mainMenuList, Translator.AsText(TranslationId.Navigation_Menu_Title_Home), "Home", "ms-appx:///Assets/Icons/Nav/icon_home.png");
            AddNavigationItem(_mainMenuList, Translator.AsText(TranslationId.Navigation_Menu_Title_Display), "Display", "ms-appx:///Assets/Icons/Nav/icon_display.png");
            AddNavigationItem(_mainMenuList, Translator.AsText(TranslationId.Navigation_Menu_Title_Video), "Video", "ms-appx:///Assets/Icons/Nav/icon_video.png");
            AddNavigationItem(_mainMenuList, Translator.AsText(TranslationId.Navigation_Menu_Title_System), "System", "ms-appx:///Assets/Icons/Nav/icon_system.png");
            AddNavigationItem(_mainMenuList, Translator.AsText(TranslationId.Navigation_Menu_Title_Support), "Support", "ms-appx:///Assets/Icons/Nav/icon_support.png");
            AddNavigationItem(_mainMenuList, Translator.AsText(TranslationId.Navigation_Menu_Title_Preferences), "Preferences", "ms-appx:///Assets/Icons/Nav/icon_gears.png");
            _backgroundFeatureImage = new FeatureImageViewModel(this.GetService<MIVOVEX.Core.Service.Home.IHomeService>().GetBackgroundImageAsync().GetAwaiter().GetResult());
        }

        private void AddNavigationItem(List<NavigationItemViewModel> menu, TranslatedText displayName, string navigationLink, string iconUri)
        {
            menu.Add(new NavigationItemViewModel(displayName, navigationLink, iconUri));
        }

        private void OnOpenApplicationDetail(OpenApplicationDetailMessage msg)
        {
            // A null item clears the detail view. Otherwise the item is wrapped in a fresh
            // AsyncViewModelWrapper each time a message arrives.
            if (msg.Item != null)
            {
                CurrentApplicationItem = new AsyncViewModelWrapper<ProgramItemViewModel>(msg.Item);
            }
            else
            {
                CurrentApplicationItem = null;
            }
        }

        private async Task ShowSearchAsync()
        {
            await Dialogs.ShowSearchDialogAsync();
        }
    }
}
