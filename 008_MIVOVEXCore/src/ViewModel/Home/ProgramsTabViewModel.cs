/*
 * Backs a home-screen tab that lists either games or programs. It loads the library entries of the
 * current ProgramType from IProgramService into ProgramItems and a four-slot RecentItems list,
 * loads promotions into PromotionItems with a wrap-around current item, and runs the add, scan,
 * optimize, remove and rescan flows through dialogs and ITasksViewModel. Work starts both from
 * commands and from messenger messages registered in the constructor: program-change messages and
 * sort-mode changes lead to RefreshItemsAsync, while promotion messages and service events lead to
 * RefreshPromotionsAsync. IsRefreshingProgramItems guards RefreshItemsAsync, so overlapping calls
 * return early instead of interleaving. The promotion filter is a static field shared by every
 * instance, and LockCurrentSelection freezes the selection once an item's detail page is being
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using MIVOVEX.Core.Message;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Preferences;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.Service.Promotions;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.ViewModel.Main;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.Telemetry;
using Nito.Mvvm;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;

namespace MIVOVEX.Core.ViewModel.Home
{
    /// <summary>
    /// The base class supplies the OnInitializeViewModelAsync hook and the Title property, both
    /// overridden here.
    /// </summary>
    public class ProgramsTabViewModel : HomeItemViewModel
    {
        /// <summary>
        /// Scan results that ScanForProgramAsync reads after the waiting dialog closes. The dialog
        /// is handed this instance, and a null or empty value leads to the auto-scan failure
        /// message.
        /// </summary>
        public IEnumerable<IProgramMetadata> ScanTask;

        /// <summary>
        /// Means no promotion is current. A forward step of 1 from this value yields index 0, so
        /// each reload restarts at the first promotion.
        /// </summary>
        private const int PROMOTION_INDEX_INVALID = -1;

        private CustomObservableCollection<ProgramMetadataViewModel> _items;
        private CustomObservableCollection<PromotionItemViewModel> _promotionItems;
        /// <summary>
        /// Backing field for SelectedItem. RefreshItemsAsync clears it at the start of every
        /// reload, unless the selection is locked.
        /// </summary>
        private BaseListItemViewModel _selectedItem;
        private PromotionItemViewModel _currentPromoItem;
        private int _currentPromotionIndex;
        private ProgramSortMode _listSortMode;
        private ProgramType _programType;
        /// <summary>
        /// Reentrancy flag for RefreshItemsAsync. It is reset in that method's finally block, so a
        /// failed refresh does not block later ones.
        /// </summary>
        private bool _isRefreshingProgramItems;
        /// <summary>
        /// Number of entries RecentItems receives on every refresh, taken from the newest programs
        /// first.
        /// </summary>
        private readonly int _totalRecentGames = 4;
        private CustomObservableCollection<BaseListItemViewModel> _recentItems = new CustomObservableCollection<BaseListItemViewModel>();
        /// <summary>
        /// Static, so the filter is shared across instances. True keeps every promotion; false
        /// keeps only those flagged GamePlayPromo. It is set during initialization from the
        /// preferences and by PromotionsChangedMessage.
        /// </summary>
        private static bool _showAllPromotions = true;

        public ProgramsTabViewModel(ProgramType type)
        {
            // Start with no current promotion so the first promotion refresh lands on index 0.
            _currentPromotionIndex = PROMOTION_INDEX_INVALID;
            // Both Populate calls return tasks that are not awaited. Each one runs up to its first
            // await and applies the service value whenever that completes, so CorporateUser and
            // ListSortMode may change after the constructor has returned.
            PopulateCorporateUserSetting();
            PopulateListSortModeSetting();
            _items = new CustomObservableCollection<ProgramMetadataViewModel>();
            _promotionItems = new CustomObservableCollection<PromotionItemViewModel>();
            // Assigned through the setter, so Title is notified when the type differs from the
            // field's default.
            ProgramType = type;
            CustomSettings = CustomUISettings.Instance;
            ScanForProgramCommand = new AsyncCommand(ScanForProgramAsync);
            AddProgramCommand = new AsyncCommand(AddProgramAsync);
            ManualAddProgramCommand = new AsyncCommand(ManualAddProgramsAsync);
            OptimizeAllCommand = new AsyncCommand(OptimizeAllAsync);
            RemoveMultipleCommand = new AsyncCommand(RemoveMultiplePromgramsAsync);
            RescanForOptimizationCommand = new AsyncCommand(RescanForOptimizationAsync);
            // The previous and next commands step through promotions with wrap-around; see
            // ChangeCurrentPromotionPosition.
            PreviousPromotionCommand = new RelayCommand(() => ChangeCurrentPromotionPosition(-1));
            NextPromotionCommand = new RelayCommand(() => ChangeCurrentPromotionPosition(1));

            // UITestPassPatch - Notify current widget to open
            GetService<IMessenger>().Register<OpenApplicationDetailMessage>(this, OnNotifyOpenApplicationDetail);

            // UITestPassPatch - Listen for list changes
            GetService<IMessenger>().Register<ProgramsChangedMessage>(this, OnNotifyProgramsChangedMessage);
            // This handler stores the message's show-all flag in the static field before reloading
            // promotions.
            GetService<IMessenger>().Register<PromotionsChangedMessage>(this, OnNotifyPromotionsChangedMessage);

            // UITestPassPatch - Listen to switch 
            GetService<IMessenger>().Register<OnShowGamesChanged>(this, OnShowGamesChangedAsync);
        }

        /// <summary>
        /// A messenger callback, hence async void. A false Value switches to corporate mode with
        /// the Program type; true switches to the Game type. Changing CorporateUser notifies all
        /// the texts that depend on it.
        /// </summary>
        private async void OnShowGamesChangedAsync(OnShowGamesChanged obj)
        {
            CorporateUser = obj.Value == false;
            if (CorporateUser)
            { ProgramType = ProgramType.Program; }
            else
            { ProgramType = ProgramType.Game; }

            // OnInitializeViewModelAsync only does work while IsInitialized is false. The items
            // refresh is therefore started explicitly afterwards, so the list reloads for the new
            // type even on an already initialized tab.
            await OnInitializeViewModelAsync().ConfigureAwait(false);
            RefreshItemsAsync().Forget();

        }
        public ProgramType ProgramType
        {
            get { return _programType; }
            set
            {
                // Only a real change raises Title. Nothing here reloads items, so callers start
                // RefreshItemsAsync themselves.
                if (value != _programType)
                {
                    _programType = value;
                    SafeRaisePropertyChanged(nameof(Title));
                }
            }
        }

        public override TranslatedText Title
        {
            get
            {
                // Any type other than Game gets the programs title.
                if (ProgramType == ProgramType.Game)
                    return TranslatedText.FromId(TranslationId.Home_Tab_Title_Games);
                return TranslatedText.FromId(TranslationId.Home_Tab_Title_Programs);
            }
        }

        public TranslatedText ListTitle
        {
            get
            {
                // Keyed on CorporateUser rather than ProgramType: corporate mode shows the
                // programs group title, otherwise the games title.
                if (CorporateUser)
                    return TranslatedText.FromId(TranslationId.Home_Group_Title_Programs);
                return TranslatedText.FromId(TranslationId.Home_Group_Title_Games);
            }
        }

        public IAsyncCommand ScanForProgramCommand { get; }
        public IAsyncCommand AddProgramCommand { get; }
        public IAsyncCommand ManualAddProgramCommand { get; }

        public ICommand PreviousPromotionCommand { get; }
        public ICommand NextPromotionCommand { get; }

        public ICommand OptimizeAllCommand { get; }

        public ICommand RemoveMultipleCommand { get; }
        public ICommand RescanForOptimizationCommand { get; }

        public CustomUISettings CustomSettings;

        public string Home_Left_Button { get { return TranslatedText.FromId(TranslationId.Home_Left_Button).Text; } }
        public string Home_Right_Button { get { return TranslatedText.FromId(TranslationId.Home_Right_Button).Text; } }
        public string HomeExtraOptions { get { return TranslatedText.FromId(TranslationId.Home_Extra_Options).Text; } }
        public string HomeMenuOptimizeText { get { return TranslatedText.FromId(TranslationId.Home_Menu_OptimizeAll).Text; } }
        public string HomeMenuEditProgramText
        {
            get
            {
                if (!CorporateUser)
                {
                    return TranslatedText.FromId(TranslationId.Home_Menu_EditPrograms).Text;
                }

                return TranslatedText.FromId(TranslationId.Home_Menu_EditPrograms_PGM).Text;
            }
        }

        public string HomeMenuRescanForOptimizationText { get { return TranslatedText.FromId(TranslationId.Home_Menu_RescanPrograms).Text; } }
        public string HomeListViewToolTipText { get { return TranslatedText.FromId(TranslationId.Home_List_View).Text; } }
        public string HomeGridViewToolTipText { get { return TranslatedText.FromId(TranslationId.Home_Grid_View).Text; } }
        public string Home_Sort_Games { get { return TranslatedText.FromId(TranslationId.Home_Sort_Games).Text; } }
        public string Home_Menu_SortByName { get { return TranslatedText.FromId(TranslationId.Home_Menu_SortByName).Text; } }
        public string Home_Menu_SortByRecent { get { return TranslatedText.FromId(TranslationId.Home_Menu_SortByRecent).Text; } }
        public string Home_Add_Games { get { return TranslatedText.FromId(TranslationId.Home_Add_Games).Text; } }
        public string Home_Menu_EditSettings { get { return TranslatedText.FromId(TranslationId.Home_Menu_EditSettings).Text; } }
        public string Home_Menu_Remove { get { return TranslatedText.FromId(TranslationId.Home_Menu_Remove).Text; } }
        public string Home_EmptyState_Title { get { return TranslatedText.FromId(TranslationId.Home_EmptyState_Title).Text; } }
        public string Home_EmptyState_Description
        {
            get
            {
                if (!CorporateUser)
                {
                    return TranslatedText.FromId(TranslationId.Home_EmptyState_Description).Text;
                }

                return TranslatedText.FromId(TranslationId.Home_EmptyState_Program_Description).Text;
            }
        }

        public string Home_AutoDetect_Title { get { return TranslatedText.FromId(TranslationId.Home_AutoDetect_Title).Text; } }
        public string Home_AutoDetect_Description { get { return TranslatedText.FromId(TranslationId.Home_AutoDetect_Description).Text; } }
        public string Home_ManualSelect_Title { get { return TranslatedText.FromId(TranslationId.Home_ManualSelect_Title).Text; } }
        public string Home_ManualSelect_Description
        {
            get
            {
                if (!CorporateUser)
                {
                    return TranslatedText.FromId(TranslationId.Home_ManualSelect_Description).Text;
                }

                return TranslatedText.FromId(TranslationId.Home_ManualSelect_Program_Description).Text;
            }
        }

        public string Home_SelectedItem_ActiveOptimization_Title { get { return TranslatedText.FromId(TranslationId.Home_SelectedItem_ActiveOptimization_Title).Text; } }
        public string Home_SelectedItem_LastOpened_Title { get { return TranslatedText.FromId(TranslationId.Home_SelectedItem_LastOpened_Title).Text; } }
        public string Home_Title_Recent { get { return TranslatedText.FromId(TranslationId.Home_Title_Recent).Text; } }


        /// <summary>
        /// False both when the collection is null and when it is empty. The change notification is
        /// raised from the finally block of RefreshItemsAsync.
        /// </summary>
        public bool HasPrograms => ProgramItems != null && ProgramItems.Count > 0;
        private bool _corporateUser;
        public bool CorporateUser
        {
            get { return _corporateUser; }
            set
            {
                // The setter raises notifications even when the value is unchanged, together with
                // every text property whose wording depends on corporate mode.
                _corporateUser = value;
                SafeRaisePropertyChanged(nameof(CorporateUser));
                SafeRaisePropertyChanged(nameof(ListTitle));
                SafeRaisePropertyChanged(nameof(HomeMenuEditProgramText));
                SafeRaisePropertyChanged(nameof(Home_EmptyState_Description));
                SafeRaisePropertyChanged(nameof(Home_ManualSelect_Description));
            }
        }
        public bool HasSelectedItem => SelectedItem != null;
        public bool HasPromotionItems
        {
            get
            {
                // Blocks the caller synchronously on the preferences call each time the getter is
                // read. Promotions count as present only when that preference is true and at least
                // one promotion is loaded.
                var valPromotion = GetService<IPreferencesService>().GetPromotionValue().GetAwaiter().GetResult();
                return PromotionItems != null && PromotionItems.Count > 0 && valPromotion;
            }
        }

        /// <summary>
        /// Set to true when an item's detail page is opened. While it is true, the SelectedItem and
        /// CurrentPromotionItem setters ignore new values, including the null that
        /// RefreshItemsAsync assigns.
        /// </summary>
        public bool LockCurrentSelection { get; set; }

        public CustomObservableCollection<ProgramMetadataViewModel> ProgramItems
        {
            get { return _items; }
            set
            {
                _items = value;
                SafeRaisePropertyChanged(nameof(ProgramItems));
            }
        }

        public CustomObservableCollection<PromotionItemViewModel> PromotionItems
        {
            get { return _promotionItems; }
            set
            {
                _promotionItems = value;
                SafeRaisePropertyChanged(nameof(PromotionItems));
            }
        }

        public BaseListItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // The write is dropped while the selection is locked, and also when the same
                // instance is assigned again, which avoids duplicate notifications.
                if (LockCurrentSelection == false && !ReferenceEquals(_selectedItem, value))
                {
                    _selectedItem = value;
                    SafeRaisePropertyChanged(nameof(SelectedItem));
                    SafeRaisePropertyChanged(nameof(HasSelectedItem));
                }
            }
        }

        public CustomObservableCollection<BaseListItemViewModel> RecentItems
        {
            get { return _recentItems; }
            set
            {
                _recentItems = value;
                SafeRaisePropertyChanged(nameof(RecentItems));
            }
        }

        public PromotionItemViewModel CurrentPromotionItem
        {
            get { return _currentPromoItem; }
            set
            {
                // Same locking rule as SelectedItem, so a promotion refresh during an open detail
                // page leaves the displayed promotion unchanged.
                if (LockCurrentSelection == false && !ReferenceEquals(_currentPromoItem, value))
                {
                    _currentPromoItem = value;
                    SafeRaisePropertyChanged(nameof(CurrentPromotionItem));
                }
            }
        }

        public bool IsSortByName
        {
            get
            {
                return ListSortMode == ProgramSortMode.Name;
            }
            // The assigned value is ignored. Any write, true or false, logs telemetry and switches
            // to Name mode. The ListSortMode setter does nothing further if the mode was already
            // Name.
            set
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.UserAction, "Games_SortName").Forget();
                ListSortMode = ProgramSortMode.Name;
            }
        }

        public bool IsSortByRecent
        {
            get
            {
                return ListSortMode == ProgramSortMode.Recent;
            }
            // As with IsSortByName, any write logs telemetry and selects Recent mode regardless of
            // the value given.
            set
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.UserAction, "Games_SortRecent").Forget();
                ListSortMode = ProgramSortMode.Recent;
            }
        }

        public ProgramSortMode ListSortMode
        {
            get { return _listSortMode; }
            set
            {
                // Only an actual mode change notifies both sort flags and starts a reload of the
                // list in the new order. The reload is not awaited.
                if (_listSortMode != value)
                {
                    _listSortMode = value;
                    SafeRaisePropertyChanged(nameof(ListSortMode));
                    SafeRaisePropertyChanged(nameof(IsSortByName));
                    SafeRaisePropertyChanged(nameof(IsSortByRecent));
                    RefreshItemsAsync().Forget();
                }
            }
        }

        public bool IsRefreshingProgramItems
        {
            get { return _isRefreshingProgramItems; }
            // Private setter. RefreshItemsAsync sets and clears this flag as its reentrancy guard.
            private set
            {
                if (_isRefreshingProgramItems != value)
                {
                    _isRefreshingProgramItems = value;
                    SafeRaisePropertyChanged(nameof(IsRefreshingProgramItems));
                }
            }
        }

        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                // Everything below runs only while the base reports the view model as not yet
                // initialized.
                if (!IsInitialized)
                {
                    ITasksViewModel taskVM = GetService<ITasksViewModel>();
                    IPromotionsService svcPromo = GetService<IPromotionsService>();
                    if (svcPromo != null)
                    {
                        // Subscribed before the first load so that later changes in the promotions
                        // service also trigger reloads.
                        svcPromo.PromotionsChanged += OnPromotionsChanged;
                        // This first load filters with whatever _showAllPromotions held before the
                        // preference is read below.
                        await RefreshPromotionsAsync();
                    }
                    // Started but not awaited here, so it runs alongside the preference read. It
                    // is handed to the task view model at the end.
                    Task taskGames = RefreshItemsAsync();
                    IPreferencesService prefMan = ServiceLocator.GetService<IPreferencesService>();
                    bool valuePromo = await prefMan.GetPromotionValue();

                    // UITestPassPatch - Pick up setting from User Preferences
                    _showAllPromotions = valuePromo;

                    // A second, unawaited load applies the filter that was just read from the
                    // preferences.
                    RefreshPromotionsAsync().Forget();
                    // The items task is reported through the task view model with the
                    // adding-to-library status text and a zero time span.
                    await taskVM.BeginTask(taskGames, TranslatedText.FromId(TranslationId.TaskStatus_AddingToLibrary), TaskType.Activating, TimeSpan.FromSeconds(0));
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so an error leaves the tab in whatever
                // state it had reached.
                LoggingServices.Instance.WriteLine<ProgramsTabViewModel>("OnInitializeViewModelAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }

            await Task.CompletedTask;
        }

        private async Task AddProgramAsync()
        {
            try
            {
                // Telemetry - User Event add games through Library
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.UserAction, "Games_Add_Library").Forget();

                // UITestPassPatch - Replaced Refresh with our Dialog Service
                var addModeViewModel = new AddProgramsModeViewModel(CorporateUser);


                // Proceeds only when the mode dialog returns true. Auto mode runs the scan flow;
                // otherwise the manual-pick flow runs. Each flow writes its own telemetry.
                if (await Dialogs.AddProgramsModeSelectionDialogAsync(addModeViewModel))
                {
                    if (addModeViewModel.IsAutoScanMode)
                    {
                        await ScanForProgramAsync();
                    }
                    else
                    {
                        await ManualAddProgramsAsync();
                    }
                }

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramsTabViewModel>("AddProgramAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        private async Task ManualAddProgramsAsync()
        {
            try
            {
                // Telemetry - User Event add games through Manual
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.UserAction, "Games_Add_Manual").Forget();

                IProgramService svcPrograms = GetService<IProgramService>();
                ITasksViewModel taskVM = GetService<ITasksViewModel>();
                // The task is started first and then handed to the task view model for progress
                // display. Its result is read with GetResult once BeginTask returns, which blocks
                // if the task has not finished yet.
                Task<IEnumerable<IProgramMetadata>> scanTask = svcPrograms.GetManualProgramsToAddAsync(ProgramType);
                await taskVM.BeginTask(scanTask, TranslationId.TaskStatus_Adding, TaskType.Searching);

                var eligiblePrograms = scanTask.GetAwaiter().GetResult();
                // A null or empty result ends the flow without opening the selection dialog.
                if (eligiblePrograms != null && eligiblePrograms.Any())
                {
                    AddProgramsViewModel addProgramsVM = new AddProgramsViewModel(eligiblePrograms, CorporateUser);

                    // UITestPassPatch - Replaced Refresh with our Dialog Service
                    bool bCanceled = await Dialogs.AddProgramsDialogAsync(addProgramsVM);
                    // A true dialog result leads to adding the checked entries; false ends the
                    // flow.
                    if (bCanceled)
                    {
                        List<IProgramMetadata> selectedItems = new List<IProgramMetadata>();
                        foreach (SelectProgramMetadataViewModel selectVM in addProgramsVM.ProgramItems)
                        {
                            if (selectVM.IsSelected)
                            {
                                selectedItems.Add(selectVM.Model);
                            }
                        }

                        // The service is not called when no entry was checked.
                        if (selectedItems.Any())
                        {
                            Task addTask = svcPrograms.AddManualProgramsAsync(selectedItems);
                            await taskVM.BeginTask(addTask, TranslationId.TaskStatus_AddingToLibrary, TaskType.Saving);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramsTabViewModel>("ManualAddProgramsAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }


        private async Task OptimizeAllAsync()
        {
            try
            {
                // Telemetry - User Event optimize games
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.UserAction, "Games_Optimize_All").Forget();

                IProgramService svcPrograms = GetService<IProgramService>();
                ITasksViewModel taskVM = GetService<ITasksViewModel>();
                Task<bool> optimizeTask = svcPrograms.OptimizeAllGames();
                await taskVM.BeginTask(optimizeTask, TranslationId.TaskStatus_Activating, TaskType.Activating);
                // Result read after BeginTask returns. A false result shows the apply-error
                // message, but the flow still continues to the notification below.
                bool bRes = optimizeTask.GetAwaiter().GetResult();
                // A ProgramsChangedMessage is sent afterwards whether or not optimization
                // succeeded. The constructor registers this instance for that message, and its
                // handler reloads the list.
                if (bRes == false)
                {
                    await Dialogs.ShowMessage(TranslationId.ProgramSettings_Optimization_All_Apply_Error_Details, TranslationId.ProgramSettings_Optimization_All_Apply_Error_Title);
                }

                // UITestPassPatch - Notify others that program has changed
                GetService<IMessenger>().Send(new ProgramsChangedMessage());
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramsTabViewModel>("OptimizeAllAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        // UITestPassPatch - Minor Update on Strings for only one Program
        private async Task RemoveMultiplePromgramsAsync()
        {
            try
            {

                // Telemetry - User Event from Edit mode remove games
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.UserAction, "Games_Edit_Library_Remove").Forget();

                IProgramService svcPrograms = GetService<IProgramService>();
                ITasksViewModel taskVM = GetService<ITasksViewModel>();
                // Every program currently listed is offered in the removal dialog. An empty list
                // ends the flow without any dialog.
                List<IProgramMetadata> items = ProgramItems.Select(x => x.Model).ToList();
                if (items.Any())
                {
                    RemoveProgramsViewModel vm = new RemoveProgramsViewModel(items);

                    // UITestPassPatch - Replaced with our Dialog Service
                    bool bCanceled = await Dialogs.RemoveProgramsDialogAsync(vm);
                    // A true dialog result moves on to collecting the checked entries.
                    if (bCanceled)
                    {
                        List<IProgramMetadata> selectedItems = new List<IProgramMetadata>();
                        foreach (SelectProgramMetadataViewModel selectVM in vm.ProgramItems)
                        {
                            if (selectVM.IsSelected)
                            {
                                selectedItems.Add(selectVM.Model);
                            }
                        }

                        // Before anything is removed, a confirmation is shown whose text depends
                        // on the count. One selection uses the single-program text; three
                        // selections use the multiple-program text formatted with 3.
                        if (selectedItems.Any())
                        {
                            // UITestPassPatch - Minor update on Strings for Single Program Deltion
                            bool bValue = await Dialogs.ShowMessageAsync(
                                    (selectedItems.Count == 1) ?
                                        TranslationId.MessageBox_Program_Remove_Confirm_Details :
                                        new TranslatedText(TranslationId.MessageBox_Program_Remove_Multiple_Confirm_Details, selectedItems.Count),
                                    TranslationId.MessageBox_Program_Remove_Title, TranslationId.MessageBox_Button_Remove, TranslationId.MessageBox_Button_Cancel, true, null);

                            // Only a true answer to the confirmation starts the removal task.
                            if (bValue)
                            {
                                Task<bool> addTask = svcPrograms.RemoveProgramsAsync(selectedItems);
                                await taskVM.BeginTask(addTask, TranslationId.TaskStatus_Removing, TaskType.Saving);
                                // On success the list reloads before other listeners are told
                                // about the change. A false result leaves the list as it was.
                                bool bRes = addTask.GetAwaiter().GetResult();
                                if (bRes)
                                {
                                    await RefreshItemsAsync();

                                    // UITestPassPatch - Notify others that our program list has changed
                                    ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramsTabViewModel>("RemoveMultiplePromgramsAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        // UITestPassPatch - Rescan for more apps
        private async Task RescanForOptimizationAsync()
        {
            try
            {
                IProgramService svcPrograms = GetService<IProgramService>();
                ITasksViewModel taskVM = GetService<ITasksViewModel>();
                // Only reports progress through the task view model; no list reload happens in
                // this method.
                Task scanTask = svcPrograms.RescanForOptimization();
                await taskVM.BeginTask(scanTask, TranslationId.TaskStatus_Scanning_Extended, TaskType.Searching);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramsTabViewModel>("RescanForOptimizationAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }

            await Task.CompletedTask;

        }

        private async Task ScanForProgramAsync()
        {
            try
            {
                // Telemetry - User Event add games through Auto detect
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.UserAction, "Games_Add_AutoDetect").Forget();

                IProgramService svcPrograms = GetService<IProgramService>();
                ITasksViewModel taskVM = GetService<ITasksViewModel>();

                // UITestPassPatch - Verify if any demo game was left
                bool bDemoGamePresent = await svcPrograms.DemoGamesPresent();
                // Auto-detection is refused while demo games remain, and the demo-games message is
                // shown instead.
                if (!bDemoGamePresent)
                {
                    // The Ctrl and Shift states are sampled from the current window at the moment
                    // the scan starts.
                    bool bExtendedScanForGames = (Window.Current.CoreWindow.GetKeyState(VirtualKey.Control).HasFlag(CoreVirtualKeyStates.Down));
                    bool bSearchForPrograms = (Window.Current.CoreWindow.GetKeyState(VirtualKey.Shift).HasFlag(CoreVirtualKeyStates.Down));
                    // The waiting dialog receives this instance, and ScanTask is read only after
                    // the dialog returns.
                    bool bCanceled = await Dialogs.ShowWaitingDialog(this);
                    // The else branch shows the failure message when the dialog returns false as
                    // well as when ScanTask is null or empty.
                    if (ScanTask != null && ScanTask.Any() && bCanceled)
                    {
                        AddProgramsViewModel addProgramsVM = new AddProgramsViewModel(ScanTask, CorporateUser);

                        // UITestPassPatch - Replaced Refresh with our Dialog Service
                        bCanceled = await Dialogs.AddProgramsDialogAsync(addProgramsVM);
                        if (bCanceled)
                        {
                            List<IProgramMetadata> selectedItems = new List<IProgramMetadata>();
                            bool bIsDemoGamePresent = false;
                            // Collects the checked entries and records whether at least one of
                            // them is a demo game. Once a demo game is found, the flag is no
                            // longer overwritten.
                            foreach (SelectProgramMetadataViewModel selectVM in addProgramsVM.ProgramItems)
                            {
                                if (selectVM.IsSelected)
                                {
                                    selectedItems.Add(selectVM.Model);
                                    if (!bIsDemoGamePresent)
                                    {
                                        bIsDemoGamePresent = selectVM.Model.IsDemoGame;
                                    }
                                }
                            }

                            if (selectedItems.Any())
                            {
                                // The selected items go to the service with false as the second
                                // argument, and progress is shown as a saving task.
                                Task addTask = svcPrograms.AddAutoProgramsAsync(selectedItems, false);
                                await taskVM.BeginTask(addTask, TranslationId.TaskStatus_AddingToLibrary, TaskType.Saving);
                            }
                        }
                    }
                    else
                    {
                        await Dialogs.ShowMessage(TranslationId.MessageBox_Program_AutoScan_Failed_Details, TranslationId.MessageBox_Program_AutoScan_Title);
                    }
                }
                else
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Program_AutoScan_DemoGames, TranslationId.MessageBox_Program_AutoScan_DemoGames_Title);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramsTabViewModel>("ScanForProgramAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        // UITestPassPatch - Added cleared for event message for  program changed
        private void OnNotifyProgramsChangedMessage(ProgramsChangedMessage msg)
        {
            // Fire-and-forget. If a refresh is already running, this call clears the selection and
            // then returns early.
            RefreshItemsAsync().Forget();
        }

        // UITestPassPatch - Refresh Promotions
        private void OnNotifyPromotionsChangedMessage(PromotionsChangedMessage msg)
        {
            // Stored in the static field before reloading, so every instance filters with this
            // value on its next promotion reload.
            _showAllPromotions = msg.ShowAll;
            RefreshPromotionsAsync().Forget();
        }

        // UITestPassPatch - Added message to Open the Widget via Service
        private void OnNotifyOpenApplicationDetail(OpenApplicationDetailMessage msg)
        {
            if (msg.Item != null)
            {
                BaseListItemViewModel itemToOpen = null;

                // Only items of this tab's type are looked up, by Identifier, in the current
                // ProgramItems. When nothing matches, nothing happens.
                if (msg.Item.ProgramType == ProgramType)
                {
                    itemToOpen = ProgramItems.FirstOrDefault(x => x.Identifier == msg.Item.Identifier);
                }

                if (itemToOpen != null)
                {
                    // Selecting, locking and navigating run later on the UI thread at low
                    // priority, not inside the message delivery.
                    GetService<IDispatcherHelper>().InvokeLowPriorityOnUi(async () =>
                    {
                        if (!ReferenceEquals(SelectedItem, itemToOpen))
                        {
                            SelectedItem = itemToOpen;
                        }

                        // The lock is set after selecting and before the begin message is sent.
                        // Later selection changes, including the clearing done by a refresh, are
                        // then ignored while the detail page is open.
                        LockCurrentSelection = true;

                        // Check if we need to cancel this operation
                        BeginOptionApplicationDetailMessage msgBeginApplicationDetail = new BeginOptionApplicationDetailMessage(msg.Item);
                        // Receivers may set Cancel on this message, and navigation to the details
                        // page happens only if none of them did.
                        ServiceLocator.GetService<IMessenger>().Send(msgBeginApplicationDetail);
                        if (!msgBeginApplicationDetail.Cancel)
                        {
                            GetService<INavigationService>().NavigateTo("ProgramDetails", null);
                        }
                    });
                }
            }

            return;
        }

        /// <summary>
        /// Moves the current promotion by offset with wrap-around. With 3 promotions: from index 2,
        /// +1 gives 3 % 3 = 0; from 0, -1 gives -1, which becomes 3 + -1 = 2; from the invalid -1,
        /// +1 gives 0. A null or empty collection leaves the index and the current item unchanged.
        /// </summary>
        private void ChangeCurrentPromotionPosition(int offset)
        {
            if (PromotionItems != null && PromotionItems.Count > 0)
            {
                var maxCount = PromotionItems.Count;
                var index = _currentPromotionIndex + offset;
                if (index < 0)
                {
                    index = maxCount + index;
                }
                index = (index % maxCount).Clamp(0, maxCount - 1);
                _currentPromotionIndex = index;
                CurrentPromotionItem = PromotionItems[index];
            }
        }

        private async Task RefreshItemsAsync()
        {
            // Selection is cleared even when the guard below returns early, unless
            // LockCurrentSelection blocks the write.
            SelectedItem = null;
            // Overlapping calls return at once instead of queuing, so a change made during a
            // running refresh is not reloaded by that call.
            if (IsRefreshingProgramItems)
            {
                return;
            }

            IsRefreshingProgramItems = true;

            try
            {
                // Cleared before the await, so the list stays empty while the service call runs.
                ProgramItems.Clear();
                IProgramService svcPrograms = GetService<IProgramService>();
                List<ProgramMetadataViewModel> items = new List<ProgramMetadataViewModel>();
                IEnumerable<IProgramMetadata> programsMeta = await svcPrograms.GetAvailableProgramsAsync(ProgramType);
                foreach (var program in programsMeta)
                {
                    // Entries whose type differs from the tab's type are dropped, even though the
                    // service was asked for that type.
                    if (program.ProgramType == ProgramType)
                    {
                        var itemModel = new ProgramMetadataViewModel(program);
                        items.Add(itemModel);
                    }
                }

                List<ProgramMetadataViewModel> sortedRecentList = items;
                if (sortedRecentList != null)
                {
                    // Sorted newest first by RecentTimeStamp. This list feeds RecentItems and is
                    // also what Recent sort mode displays.
                    sortedRecentList = sortedRecentList.OrderByDescending(x => x.RecentTimeStamp).ToList();

                    RecentItems.Clear();
                    // Always adds exactly four entries. With two programs, slots 0 and 1 hold
                    // them, and slots 2 and 3 get whatever ItemAtIndexOrDefault returns for an
                    // out-of-range index.
                    for (int i = 0; i < _totalRecentGames; i++)
                    {
                        RecentItems.Add(sortedRecentList.ItemAtIndexOrDefault(i));
                    }
                }

                switch (ListSortMode)
                {
                    case ProgramSortMode.Name:
                        // Name mode shows the items in ascending Title order.
                        items = items.OrderBy(x => x.Title).ToList();
                        ProgramItems.AddRange(items);
                        break;

                    case ProgramSortMode.Recent:
                        items.Sort((a, b) => a.RecentTimeStamp.CompareTo(b.RecentTimeStamp));
                        // Recent mode shows sortedRecentList, newest first, because that list is
                        // non-null at this point.
                        ProgramItems.AddRange(sortedRecentList ?? items);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged. The finally block still resets the guard so that later
                // refreshes can run.
                LoggingServices.Instance.WriteLine<ProgramsTabViewModel>("RefreshItemsAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            finally
            {
                IsRefreshingProgramItems = false;
                // HasPrograms is computed from the collection, so it is notified here whatever the
                // outcome.
                SafeRaisePropertyChanged(nameof(HasPrograms));
            }
        }

        private async Task RefreshPromotionsAsync()
        {
            try
            {
                // Cleared before the await, so the promotion list stays empty while promotions
                // load.
                PromotionItems.Clear();
                List<PromotionItemViewModel> promos = new List<PromotionItemViewModel>();
                IPromotionsService svcPromotions = GetService<IPromotionsService>();
                IEnumerable<IPromotion> promoData = await svcPromotions.GetAvailablePromotionsAsync(ProgramType);
                // UITestPassPatch - Support ShowALL as independent setting
                foreach (IPromotion promo in promoData)
                {
                    // Show-all keeps every promotion; otherwise only entries flagged GamePlayPromo
                    // are kept.
                    if (_showAllPromotions)
                    {
                        promos.Add(new PromotionItemViewModel(promo));
                    }
                    else
                    {
                        if (promo.GamePlayPromo)
                        {
                            promos.Add(new PromotionItemViewModel(promo));
                        }
                    }
                }
                PromotionItems.AddRange(promos);
                // Resetting and then stepping forward selects index 0, the first loaded promotion.
                // With none loaded, the step does nothing and CurrentPromotionItem keeps its
                // previous value.
                _currentPromotionIndex = PROMOTION_INDEX_INVALID;
                ChangeCurrentPromotionPosition(1);
                SafeRaisePropertyChanged(nameof(HasPromotionItems));
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramsTabViewModel>("RefreshPromotionsAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Handler for the promotions service event subscribed during initialization. It reloads
        /// promotions without awaiting.
        /// </summary>
        private void OnPromotionsChanged(object sender, EventArgs e)
        {
            RefreshPromotionsAsync().Forget();
        }

        private async Task PopulateCorporateUserSetting()
        {
            // Defaults to false first, so a missing home service leaves the non-corporate texts in
            // place. The setter raises notifications on both assignments.
            CorporateUser = false;
            var svcHome = ServiceLocator.GetService<IHomeService>();
            if (svcHome != null)
            {
                CorporateUser = await svcHome.GetCorporateUserFlag();
            }
        }

        private async Task PopulateListSortModeSetting()
        {
            var svcHome = ServiceLocator.GetService<IHomeService>();
            if (svcHome != null)
            {
                // Assigned through the setter, so a value that differs from the current mode also
                // starts RefreshItemsAsync.
                ListSortMode = await svcHome.GetListSortMode();
            }
        }
    }
}
