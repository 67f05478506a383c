using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Util;
using GalaSoft.MvvmLight.Command;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Telemetry;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.UI.Xaml.Data;

namespace MIVOVEX.Core.ViewModel.Home
{
    /// <summary>
    /// A list of programs intended for user-selection in the UI.
    /// </summary>
    public class SelectProgramsViewModel : BaseViewModel
    {
        private readonly CustomUISettings CustomSettings;
        private readonly List<SelectProgramMetadataViewModel> _items;
        private string _filterText;
        private bool _corporateUser;
        private SelectDialogType _dialogType;
        /// <summary>
        /// Creates a new SelectProgramsViewModel
        /// </summary>
        /// <param name="programs">A sequence of <see cref="IProgramMetadata"/> for all selectable programs.</param>
        public SelectProgramsViewModel(IEnumerable<IProgramMetadata> programs)
        {
            // A null sequence is logged and rejected before any command or item is built.
            if (programs == null)
            {
                LoggingServices.Instance.WriteLine<SelectProgramsViewModel>(
                    "SelectProgramsViewModel. Null value", LogLevel.Error);
                throw new ArgumentNullException(nameof(programs));
            }
            this.SelectNoneCommand = new RelayCommand(this.SelectNone);
            this.SelectAllCommand = new RelayCommand(this.SelectAll);
            // An empty filter passes every item. The predicate tests IsNullOrEmpty first, so a
            // null FilterText also shows all items and never reaches ToLower.
            this._filterText = string.Empty;
            this._items = new List<SelectProgramMetadataViewModel>();
            // Each program is wrapped once, in input order. Duplicate entries stay as separate
            // items.
            foreach (var program in programs)
            {
                this._items.Add(new SelectProgramMetadataViewModel(program));
            }
            // The filter is a case-insensitive substring match on Title in the current culture, so
            // "ball" matches "Football". The predicate reads _filterText when it is evaluated, so
            // the view changes only when RefreshFilter runs.
            this.FilteredPrograms = this.GetService<ICollectionViewSourceHelper>().CreateFitleredCollectionView(
                this._items, x => string.IsNullOrEmpty(this._filterText)
                || ((SelectProgramMetadataViewModel)x).Title.ToLower(CultureInfo.CurrentCulture).Contains(this._filterText.ToLower(CultureInfo.CurrentCulture)));

            CustomSettings = CustomUISettings.Instance;
            // Filter changes are throttled by 0.5 seconds, so a burst of keystrokes yields a
            // single refresh after typing pauses. ObserveOn moves that refresh onto the
            // dispatcher.
            Observable.FromEventPattern<EventArgs>(this, nameof(FilterChanged)).Throttle(TimeSpan.FromSeconds(0.5)).ObserveOn((IScheduler)this.GetService<IDispatcherHelper>()).Subscribe(x => this.OnRefreshFilteredView());
            // This is not awaited. The constructor returns while the flag loads, and CorporateUser
            // reads false until the load completes.
            this.PopulateCorporateUserSetting();
        }

        /// <summary>
        /// This is raised by the FilterText setter only when the text changes. The throttled
        /// subscription turns it into a view refresh.
        /// </summary>
        public event EventHandler FilterChanged;

        /// <summary>
        /// Gets an <seealso cref="SelectDialogType"/> value indicating for which action this view model is operating on.
        /// </summary>
        public SelectDialogType SelectDialogType
        {
            get
            {
                return _dialogType;
            }
            protected set
            {
                _dialogType = value;
            }
        }
        /// <summary>
        /// Gets the string resource for the title of the action button in XAML.
        /// </summary>
        public string TitleText { get; protected set; }

        /// <summary>
        /// Gets the string resource for the description of this view model.
        /// </summary>
        public string DescriptionText { get; protected set; }

        /// <summary>
        /// Gets the string resource for the text of the action button in XAML.
        /// </summary>
        public string ConfirmActionText { get; protected set; }

        public bool CorporateUser { get { return _corporateUser; } }

        /// <summary>
        /// Gets the localized placeholder text for the section list.
        /// </summary>
        public string SelectProgram_Filter_Placeholder => TranslatedText.FromId(TranslationId.SelectProgram_Filter_Placeholder).Text;

        /// <summary>
        /// Gets the localized title text for the select view.
        /// </summary>
        public string SelectProgram_Select_Title => TranslatedText.FromId(TranslationId.SelectProgram_Select_Title).Text;

        /// <summary>
        /// Gets the localized title text for the select all button.
        /// </summary>
        public string SelectProgram_Button_Select_All => TranslatedText.FromId(TranslationId.SelectProgram_Button_Select_All).Text;

        /// <summary>
        /// Gets the localized title text for the deselect all button.
        /// </summary>
        public string SelectProgram_Button_Select_None => TranslatedText.FromId(TranslationId.SelectProgram_Button_Select_None).Text;

        /// <summary>
        /// Gets the command used for the action to deselect all programs.
        /// </summary>
        public ICommand SelectNoneCommand { get; }

        /// <summary>
        /// Gets the command used for the action to select all programs.
        /// </summary>
        public ICommand SelectAllCommand { get; }

        /// <summary>
        /// Gets or sets the filter text that should be used when filtering <seealso cref="FilteredPrograms"/>.
        /// </summary>
        public string FilterText
        {
            get
            {
                return this._filterText;
            }
            set
            {
                if (this._filterText != value)
                {
                    this._filterText = value;
                    this.SafeRaisePropertyChanged(nameof(FilterText));
                    // The view is not refreshed here; the throttled subscription does that.
                    this.FilterChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="ICollectionView"/> that has been appropriately filtered with the <seealso cref="FilterText"/> property.
        /// </summary>
        public ICollectionView FilteredPrograms { get; private set; }

        /// <summary>
        /// Gets the header program view models cache.
        /// </summary>
        public List<SelectProgramMetadataViewModel> ProgramItems => this._items;

        /// <summary>
        /// Method used to populate the corporate user setting.
        /// </summary>
        public async Task PopulateCorporateUserSetting()
        {
            // The flag is reset first, so a missing home service leaves the user treated as
            // non-corporate.
            this._corporateUser = false;

            var service = GetService<Service.Home.IHomeService>();

            if (service != null)
            {
                _corporateUser = await service.GetCorporateUserFlag();
                this.SafeRaisePropertyChanged(nameof(CorporateUser));
            }
        }
        /// <summary>
        /// Only the Add and Remove dialog types write a telemetry event. Every type still clears
        /// the selection.
        /// </summary>
        protected void SelectNone()
        {
            switch (_dialogType)
            {
                case SelectDialogType.Add:
                    this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.NavigationEvents, "Games_Add_AutoDetect_SelectNone").Forget();
                    break;
                case SelectDialogType.Remove:
                    this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.NavigationEvents, "Games_Edit_SelectNone").Forget();
                    break;
            }
            this.SelectNoneInternal();
        }

        /// <summary>
        /// This clears every item, including those hidden by the filter, unlike SelectAllInternal.
        /// </summary>
        protected void SelectNoneInternal()
        {
            // We should be fine enumerating through all of the items in the list because the
            // item collection view is only a filter. To access the filter-free collection of items,
            // we must access them through the items property of the collection view safely referenced
            // in the view model.
            foreach (SelectProgramMetadataViewModel item in this.ProgramItems)
            {
                item.IsSelected = false;
            }
        }

        protected void SelectAll()
        {
            switch (_dialogType)
            {
                case SelectDialogType.Add:
                    this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.NavigationEvents, "Games_Add_AutoDetect_SelectAll").Forget();
                    break;
                case SelectDialogType.Remove:
                    this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.NavigationEvents, "Games_Edit_SelectAll").Forget();
                    break;
            }
            this.SelectAllInternal();
        }

        protected void SelectAllInternal()
        {
            // This walks the filtered view, so only items that currently match are selected and
            // hidden items keep their state. The view reflects the last refresh, so text typed
            // within the last half second is not yet applied.
            foreach (object itemMaybe in this.FilteredPrograms)
            {
                if (itemMaybe is SelectProgramMetadataViewModel item)
                {
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// This runs on the dispatcher through the ObserveOn in the constructor.
        /// </summary>
        private void OnRefreshFilteredView()
        {
            this.GetService<ICollectionViewSourceHelper>().RefreshFilter(this.FilteredPrograms);
        }
    }
}
