/*
 * Groups hotkey rows under a named, optionally described section for display. Visibility is
 * decided once in the constructor by comparing the name with the translated general shortcut
 * title, and the section with that title is hidden.
 */
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.ViewModel.Common;
using ML.CommonLibrary.Model.HotKey;
using System.Collections.Generic;

namespace MIVOVEX.Core.ViewModel.System
{
    public class HotKeysSettingContainer : BaseViewModel
    {
        public CustomUISettings CustomSettings;
        private IList<HotKeyItemViewModel> _items;
        private readonly bool _visible = true;
        

        public HotKeysSettingContainer(string name, string description, IList<HotKeyItemViewModel> items) : base()
        {
            Name = name;
            _items = new List<HotKeyItemViewModel>();
            Description = description;
            CustomSettings = CustomUISettings.Instance;
            // The empty list created above is replaced here by the caller's list, and
            // PropertyChanged is raised during construction.
            Items = items;
            // Compares against the text for the language active at construction time. Visible does
            // not change if Name is set later.
            if (Name == TranslatedText.FromId(TranslationId.SettingInfo_HotKey_General_Shortcut_Title).Text)
                _visible = false;
        }

        public IList<HotKeyItemViewModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                SafeRaisePropertyChanged("Items");
            }
        }

        public bool Visible
        {
            get { return _visible; }
        }

        public string Name { get; set; }

        public bool NameAvailable
        {
            get { return !string.IsNullOrEmpty(Name); }
        }

        public string Description { get; }

        public bool DescriptionAvailable
        {
            get { return !string.IsNullOrEmpty(Description); }
        }
    }
}
