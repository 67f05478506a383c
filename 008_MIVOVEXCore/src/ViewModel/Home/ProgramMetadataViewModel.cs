namespace MIVOVEX.Core.ViewModel.Home
{
    using MIVOVEX.Core.Service.Common;
    using MIVOVEX.Core.Service.Localization;
    using MIVOVEX.Core.Service.Program;
    using MIVOVEX.Core.ViewModel.Common;
    using ML.CommonLibrary.Logging;
    using GalaSoft.MvvmLight.Ioc;
    using global::System;
    using global::System.Windows.Input;

    /// <summary>
    /// A workaround to wrap IProgramMetadata service.
    /// Because data binding cannot bind to interface with indexer WINRT support.
    /// </summary>
    public class ProgramMetadataViewModel : BaseListItemViewModel
    {
        /// <summary>
        /// The underlying program metadata.
        /// </summary>
        private readonly IProgramMetadata _programMetadata;

        /// <summary>
        /// The wrapped program item view model.
        /// </summary>
        private readonly ProgramItemViewModel _programItemVM;

        /// <summary>
        /// Bound to the shared singleton instance; the constructor assigns the same instance again,
        /// so both paths yield one object.
        /// </summary>
        public CustomUISettings CustomSettings { get; } = CustomUISettings.Instance;

        /// <summary>
        /// Any given metadata is wrapped, not copied; the item view model built here serves as the
        /// source for tile images and every command exposed below.
        /// </summary>
        public ProgramMetadataViewModel(IProgramMetadata meta)
        {
            _programMetadata = meta;
            CustomSettings = CustomUISettings.Instance;
            _programItemVM = new ProgramItemViewModel(_programMetadata);
        }

        public IProgramMetadata Model => _programMetadata;
        public int Identifier => _programMetadata.Identifier;

        public override string Title => _programMetadata.Name;

        /// <summary>
        /// Reads the tile image from the wrapped item view model, so this view and the item view
        /// model always show the same image.
        /// </summary>
        public override FeatureImageViewModel LargeTileImage => _programItemVM.LargeTileImage;
        /// <summary>
        /// Accessor for Flat view image path provided as URI.
        /// </summary>
        public Uri FlatImageUri => new Uri(FlatImagePath);

        /// <summary>
        /// Accessor for Flat view image path provided as string.
        /// </summary>
        public string FlatImagePath => _programItemVM.LargeTileImage.Image.SourcePath;

        /// <summary>
        /// Accessor for the last time game was played or game file was loaded.
        /// </summary>
        public DateTime RecentTimeStamp => _programMetadata.RecentTimeStamp;

        /// <summary>
        /// Accessor for the active optimization name.
        /// </summary>
        public string ActiveOptimizationName => _programMetadata.ActiveOptimizationName;

        /// <summary>
        /// Accessor for the IsOptimizable indicator.
        /// </summary>
        public bool IsOptimizable => _programMetadata.IsOptimizable;

        /// <summary>
        /// Accessor for the last time game settings was opened.
        /// </summary>
        public string ProgramSettingLastOpened => DateUtil.TimeAgo(_programMetadata.RecentTimeStamp);

        /// <summary>
        /// Accessor for the IsIntelOptimizationActive indicator.
        /// </summary>
        public bool IsIntelOptimzationActive => _programMetadata.IsIntelOptimizationActive;

        /// <summary>
        /// Accessor for the IsOptimizable indicator
        /// Will return false if an Intel Optimization is active
        /// </summary>
        public bool IsOptimizableVisible
        {
            get
            {
                // Visible only when the program can be optimized and no Intel optimization is
                // active yet; either condition failing hides it.
                if (IsOptimizable && !IsIntelOptimzationActive)
                    return true;               
                return false;
            }
        }

        /// <summary>
        /// Accessor for the wrapped program item view model.
        /// </summary>
        public ProgramItemViewModel ProgramItem => _programItemVM;

        #region Program Command Wrappers.

        /// <summary>
        /// Wrapper for program item open game details command.
        /// </summary>
        public ICommand OpenGameDetailsCommand => _programItemVM.OpenGameDetailsCommand;

        /// <summary>
        /// Wrapper for program item open details command.
        /// </summary>
        public ICommand OpenDetailsCommand => _programItemVM.OpenDetailsCommand;

        /// <summary>
        /// Wrapper for program item remove command.
        /// </summary>
        public ICommand RemoveProgramCommand => _programItemVM.RemoveProgramCommand;

        /// <summary>
        /// Wrapper for program item change location command.
        /// </summary>
        public ICommand ChangeLocationCommand => _programItemVM.ChangeLocationCommand;


        /// <summary>
        /// The default list action opens the details view, the same command as OpenDetailsCommand.
        /// </summary>
        public override ICommand PerformActionCommand => OpenDetailsCommand;
        #endregion

        #region Resources

        public string Home_Menu_EditGameDetails =>
          TranslatedText.FromId(TranslationId.EditGameDetails_Title).Text;
        
        /// <summary>
        /// A game counts as manual when it has no TELVIRIX game identifier; any non-null identifier,
        /// even an empty one, makes this false.
        /// </summary>
        public Boolean IsManualGame => (_programMetadata.TELVIRIXGameId == null) ? true : false;

        public string Home_Menu_EditSettings =>
            TranslatedText.FromId(TranslationId.Home_Menu_EditSettings).Text;

        public string Home_Menu_Remove =>
            TranslatedText.FromId(TranslationId.Home_Menu_Remove).Text;

        public string Home_SelectedItem_ActiveOptimization_Title =>
            TranslatedText.FromId(TranslationId.Home_SelectedItem_ActiveOptimization_Title).Text;

        public string Home_SelectedItem_LastOpened_Title =>
            TranslatedText.FromId(TranslationId.Home_SelectedItem_LastOpened_Title).Text;

        public string ProgramExtraOptions => TranslatedText.FromId(TranslationId.Home_Extra_Options).Text;

        /// <summary>
        /// Narrator text joins the title and the localized label with one space, for example a
        /// title and label giving "Title Extra options".
        /// </summary>
        public string NarratorProgramExtraOptions => Title + " " + ProgramExtraOptions;
        #endregion
    }
}
