/*
 * Holds one configurable hotkey row: its action, its text, its modifier choice and key values, and
 * a snapshot of previous values used to undo an edit. Each setter for a modifier or key value
 * stores the old value in the matching Prev property before overwriting it, then raises
 * PropertyChanged for itself and for HotKey. RevertToPreviousHotKey writes the snapshot back into
 * the fields, while SetPreviousKeyValues and SetPreviousModifierValues move the snapshot forward
 * to the current values. The constructor also builds the translated list of selectable modifier
 * combinations and a help view model that refers back to this item.
 */
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.ViewModel.System.HotKey;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.HotKey;
using System;
using System.Linq;

namespace MIVOVEX.Core.ViewModel.System
{
    public class HotKeyItemViewModel : BaseViewModel
    {
        public CustomUISettings CustomSettings;
        private string _hotkey;
        private HotKeyDownEnum _hotKeyDown;
        private HotKeyDownEnum _hotKeyEnum1;
        private HotKeyDownEnum _hotKeyEnum2;
        private int _hotKeyIntValue;
        private string _hotKeyStrValue;
        private bool _selected;
        private bool _isEnabled;

        private AsyncViewModelWrapper<HotKeyHelpViewModel> _helpVM;

        /// <summary>
        /// Setter order matters here. HotKeyDown1, HotKeyDown2 and HotKeyDown are assigned through
        /// their setters, which record the default enum values as previous, so
        /// SetPreviousModifierValues then resets the modifier snapshot to these constructor values.
        /// Any exception is logged and swallowed, which leaves later members such as
        /// HotKeyFirstItems and the help wrapper unset.
        /// </summary>
        public HotKeyItemViewModel(string name, string description, HotKeyActionID actionId, HotKeyDownEnum hotKeyEnum, HotKeyDownEnum hotKeyDown1, HotKeyDownEnum hotKeyDown2, int hotkeyIntValue, string hotkeyStrValue, string hotKeyType, bool header = false) : base()
        {
            try
            {
                ActionId = actionId;
                CustomSettings = CustomUISettings.Instance;
                Name = name;
                Description = description;
                HotKeyDown1 = hotKeyDown1;
                HotKeyDown2 = hotKeyDown2;
                HotKeyIntValue = hotkeyIntValue;
                // Because the field is still null, this first assignment makes PrevHotKeyStrValue
                // equal to the given string. PrevHotKeyIntValue, set the same way just above,
                // records 0 (the field's default) until SetPreviousKeyValues runs.
                HotKeyStrValue = hotkeyStrValue;
                _selected = false;
                IsHeader = header;
                HotKeyDown = hotKeyEnum;
                SetPreviousModifierValues();
                HotKeyType = hotKeyType;

                HotKeyFirstItems = new CustomObservableCollection<string>();

                // The help view model receives this item and is wrapped so that HelpInformation
                // can expose its Value.
                _helpVM = new AsyncViewModelWrapper<HotKeyHelpViewModel>(new HotKeyHelpViewModel(this));
                // Enum.GetValues yields every HotKeyDownEnum value in ascending value order. Only
                // Win_Alt and Win_Ctrl are kept, and each is added as its translated label.
                var temp = new CustomObservableCollection<HotKeyDownEnum>(Enum.GetValues(typeof(HotKeyDownEnum)).Cast<HotKeyDownEnum>());
                foreach (var item in temp)
                {
                    if(item == HotKeyDownEnum.Win_Alt || item == HotKeyDownEnum.Win_Ctrl)
                        HotKeyFirstItems.Add(TranslateHotKey(item));
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<HotKeysViewModel>("HotKeyItemViewModel. ctor. Error:" + ex, LogLevel.Error);
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                SafeRaisePropertyChanged("IsEnabled");
            }
        }

        public bool IsIndented
        {
            get
            {
                // True when the action appears in HotKeyActionConst.IndentedKeys.
                return HotKeyActionConst.IndentedKeys.Contains(ActionId);
            }
        }

        public string HotKeyType { get; }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                SafeRaisePropertyChanged("Selected");
            }
        }

        public bool IsHeader { get; }

        public bool IsDescriptionVisible
        {
            get { return !string.IsNullOrEmpty(Description); }
        }

        public bool IsNameVisible
        {
            get { return !string.IsNullOrEmpty(Name); }
        }

        public string Name { get; }

        public string NarratorName
        {
            // Falls back to Description when Name is null or empty, so a screen reader has some
            // text whenever either one is set.
            get
            {
                if (!IsNameVisible)
                    return Description;
                return Name;
            }
        }

        public HotKeyActionID ActionId { get; }

        public bool IsOpenIGCCHotKey
        {
            get { return ActionId == HotKeyActionID.Open_IGCC; }
        }

        public string Description { get; }

        public string HotKey_Settings_Save
        {
            get { return (string)TranslatedText.FromId(TranslationId.SettingInfo_HotKey_General_Save_Setting); }
        }

        public string HotKey
        {
            get
            {
                return _hotKeyStrValue;
            }
            set
            {
                _hotkey = value;
                SafeRaisePropertyChanged("HotKey");
            }
        }

        public HotKeyDownEnum HotKeyDown
        {
            get { return _hotKeyDown; }
            set
            {
                // The value being replaced becomes PrevHotKeyDown, so a later
                // RevertToPreviousHotKey restores it. HotKeyEnumString is raised as well because
                // it is derived from this value.
                PrevHotKeyDown = string.IsNullOrEmpty(_hotKeyDown.ToString()) ? value : _hotKeyDown;
                _hotKeyDown = value;
                SafeRaisePropertyChanged("HotKeyDown");
                SafeRaisePropertyChanged("HotKey");
                SafeRaisePropertyChanged("HotKeyEnumString");
            }
        }

        public string HotKeyEnumString
        {
            get { return TranslateHotKey(HotKeyDown); }
        }

        public HotKeyDownEnum HotKeyDown1
        {
            get { return _hotKeyEnum1; }
            set
            {
                PrevHotKeyDown1 = string.IsNullOrEmpty(_hotKeyEnum1.ToString()) ? value : _hotKeyEnum1;
                _hotKeyEnum1 = value;
                SafeRaisePropertyChanged("HotKeyDown1");
                SafeRaisePropertyChanged("HotKey");
            }
        }

        public HotKeyDownEnum HotKeyDown2
        {
            get { return _hotKeyEnum2; }
            set
            {
                PrevHotKeyDown2 = string.IsNullOrEmpty(_hotKeyEnum2.ToString()) ? value : _hotKeyEnum2;
                _hotKeyEnum2 = value;
                SafeRaisePropertyChanged("HotKeyDown2");
                SafeRaisePropertyChanged("HotKey");
            }
        }

        public CustomObservableCollection<string> HotKeyFirstItems { get; }

        public int HotKeyIntValue
        {
            get { return _hotKeyIntValue; }
            set
            {
                // Unlike the string and modifier setters, this one takes the previous int
                // unconditionally, including the initial 0.
                PrevHotKeyIntValue = _hotKeyIntValue;
                _hotKeyIntValue = value;
                SafeRaisePropertyChanged("HotKeyIntValue");
                SafeRaisePropertyChanged("HotKey");
            }
        }

        public string HotKeyStrValue
        {
            get { return _hotKeyStrValue; }
            set
            {
                // The new value also becomes the previous one only while the field is still null
                // or empty; otherwise the replaced value is kept as previous. Example: setting
                // "F5" first gives Prev "F5"; then setting "F6" keeps Prev at "F5".
                PrevHotKeyStrValue = string.IsNullOrEmpty(_hotKeyStrValue) ? value : _hotKeyStrValue;
                _hotKeyStrValue = value;
                SafeRaisePropertyChanged("HotKeyStrValue");
                SafeRaisePropertyChanged("HotKey");
            }
        }

        

        public HotKeyDownEnum PrevHotKeyDown { get; set; }

        public HotKeyDownEnum PrevHotKeyDown1 { get; set; }

        public HotKeyDownEnum PrevHotKeyDown2 { get; set; }

        public string PrevHotKeyStrValue { get; set; }

        public int PrevHotKeyIntValue { get; set; }

        public HotKeyHelpViewModel HelpInformation
        {
            get { return _helpVM.Value; }
        }

        /// <summary>
        /// Writes the fields directly instead of going through the setters, so the Prev snapshot is
        /// not overwritten during the revert. It then raises every affected property so bindings
        /// refresh.
        /// </summary>
        public void RevertToPreviousHotKey()
        {
            _hotKeyDown = PrevHotKeyDown;
            _hotKeyEnum1 = PrevHotKeyDown1;
            _hotKeyEnum2 = PrevHotKeyDown2;
            _hotKeyIntValue = PrevHotKeyIntValue;
            _hotKeyStrValue = PrevHotKeyStrValue;
            SafeRaisePropertyChanged("HotKeyDown");
            SafeRaisePropertyChanged("HotKeyDown1");
            SafeRaisePropertyChanged("HotKeyDown2");
            SafeRaisePropertyChanged("HotKeyIntValue");
            SafeRaisePropertyChanged("HotKeyStrValue");
            SafeRaisePropertyChanged("HotKey");
            SafeRaisePropertyChanged("HotKeyEnumString");
        }

        /// <summary>
        /// Call this after a key edit is accepted, so a later revert returns to these values
        /// instead of older ones.
        /// </summary>
        public void SetPreviousKeyValues()
        {
            PrevHotKeyIntValue = HotKeyIntValue;
            PrevHotKeyStrValue = HotKeyStrValue;
        }

        /// <summary>
        /// Does the same for the three modifier values. The constructor calls this once, which
        /// makes the initial modifiers the first revert target.
        /// </summary>
        public void SetPreviousModifierValues()
        {
            PrevHotKeyDown = HotKeyDown;
            PrevHotKeyDown1 = HotKeyDown1;
            PrevHotKeyDown2 = HotKeyDown2;
        }

        /// <summary>
        /// Returns a translated label for the two combinations offered in HotKeyFirstItems and an
        /// empty string for every other value; HotKeyEnumString shows whatever this returns.
        /// </summary>
        private string TranslateHotKey(HotKeyDownEnum hotkey)
        {
            switch (hotkey)
            {
                case HotKeyDownEnum.Win_Alt:
                    {
                        return TranslatedText.FromId(TranslationId.HotKey_CTRL_ALT).Text;
                    }
                case HotKeyDownEnum.Win_Ctrl:
                    {
                        return TranslatedText.FromId(TranslationId.HotKey_CTRL_Shift).Text;
                    }
                default:
                    return string.Empty;
            }
        }
    }
}
