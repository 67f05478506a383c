/*
 * Presents one program's metadata as an item in a home-screen list. Most values are read straight
 * from the metadata on every get. The tile image and the commands come from a ProgamItemViewModel
 * that the constructor builds once from the same metadata. Localized labels are looked up each
 * time they are read. None of these properties raise change notifications here, so a refresh
 * depends on the list rebuilding or rebinding the item.
 */
using System;
using System.Windows.Input;
using MIVOVEX.Core.Service.Common;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Menu;
using MIVOVEX.Core.Service.Resource;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.ViewModel.Common;

namespace MIVOVEX.Core.ViewModel.Home
{
    public class ProgamMetadataViewModel : BaseListItemViewModel
    {
        private readonly IProgramMetadata _programMetadata;
        private readonly ProgamItemViewModel _programItemVM;
        private readonly CustomUISettings _customUISettings = CustomUISettings.Instance;

        public ProgamMetadataViewModel(IProgramMetadata meta)
        {
            _programMetadata = meta;
            _customUISettings = CustomUISettings.Instance;
            // The item view model shares this metadata instance; LargeTileImage, FlatImagePath and
            // all three commands below come from this one object.
            _programItemVM = new ProgamItemViewModel(_programMetadata);
        }

        #region BaseListItemViewModel properties

        public CustomUISettings CustomSettings { get { return _customUISettings; } }

        public IProgramMetadata Model { get { return _programMetadata; } }

        public int Identifier { get { return _programMetadata.Identifier; } }

        public override string Title { get { return _programMetadata.Name; } }

        public override FeatureImageViewModel LargeTileImage { get { return _programItemVM.LargeTileImage; } }

        /// <summary>
        /// Goes through LargeTileImage.Image on each read, so it depends on the item view model
        /// exposing a tile image with a source path.
        /// </summary>
        public string FlatImagePath { get { return _programItemVM.LargeTileImage.Image.SourcePath; } }

        public DateTime RecentTimeStamp { get { return _programMetadata.RecentTimeStamp; } }

        public string ActiveOptimizationName { get { return _programMetadata.ActiveOptimizationName; } }

        public bool IsOptimizable { get { return _programMetadata.IsOptimizable; } }
        #endregion

        #region Group properties

        public string ProgramSettingLastOpened
        {
            get
            {
                // Worked out again on each read from the stored timestamp, so the relative text
                // only moves forward when the binding reads it again.
                return DateUtil.TimeAgo(_programMetadata.RecentTimeStamp);
            }
        }

        public bool IsIntelOptimzationActive { get { return _programMetadata.IsIntelOptimizationActive; } }
        public bool IsOptimizableVisible 
        { 
            get 
            {
                // True only for an optimizable program without the Intel optimization active; for
                // example IsOptimizable true with IsIntelOptimzationActive true gives false.
                if (_programMetadata.IsOptimizable == true && IsIntelOptimzationActive == false)
                    return true;
                else
                    return false;
            }
        }

        #endregion

        #region Dependent ViewModel objects

        public ProgamItemViewModel ProgramItem { get { return _programItemVM; } }

        #endregion

        #region BaseListeItemVM Commands

        public ICommand OpenDetailsCommand { get { return _programItemVM.OpenDetailsCommand; } }

        public ICommand RemoveProgramCommand { get { return _programItemVM.RemoveProgramCommand; } }

        public ICommand ChangeLocationCommand { get { return _programItemVM.ChangeLocationCommand; } }

        /// <summary>
        /// Running the list item's main action opens details through the same command object
        /// exposed as OpenDetailsCommand.
        /// </summary>
        public override ICommand PerformActionCommand { get { return OpenDetailsCommand; } }

        #endregion

        #region Resource
        /// <summary>
        /// Each label performs a fresh TranslatedText lookup by id rather than caching the text.
        /// </summary>
        public string Home_Menu_EditSettings { get { return TranslatedText.FromId(TranslationId.Home_Menu_EditSettings).Text; } }
        public string Home_Menu_Remove { get { return TranslatedText.FromId(TranslationId.Home_Menu_Remove).Text; } }
        public string Home_SelectedItem_ActiveOptimization_Title { get { return TranslatedText.FromId(TranslationId.Home_SelectedItem_ActiveOptimization_Title).Text; } }
        public string Home_SelectedItem_LastOpened_Title { get { return TranslatedText.FromId(TranslationId.Home_SelectedItem_LastOpened_Title).Text; } }
        #endregion
    }
}
