using MIVOVEX.Core.Service.Localization;
using System;

namespace MIVOVEX.Core.ViewModel.Display
{
    /// <summary>
    /// This is one title and value row in the display information list.
    /// </summary>
    public class DisplayInfoItemViewModel : AsyncBaseViewModel
    {
        private string _title;
        private string _details;
        private DisplayInfoType _type;
        private Boolean _showValue;

        public CustomUISettings CustomSettings;
        public DisplayInfoItemViewModel(string title, string detail, DisplayInfoType type)
        {
            _title = title;
            _details = detail;
            _type = type;
            // The three-argument constructor shows the value by default.
            _showValue = true;
            CustomSettings = CustomUISettings.Instance;
        }

        public DisplayInfoItemViewModel(string title, string detail, DisplayInfoType type, Boolean showValue)
        {
            _title = title;
            _details = detail;
            _type = type;
            _showValue = showValue;
            CustomSettings = CustomUISettings.Instance;
        }

        public string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Detail property represents the string value displayed for a given system info item
        /// </summary>
        public string Detail
        {
            // A null or empty detail is displayed as "-".
            get { return !string.IsNullOrEmpty(_details) ? _details : "-"; }
        }
        /// <summary>
        /// Type property represents the DisplayInfoType value. This value is used to specify default content
        /// resource selection that results in an object switch for the data template type
        /// </summary>
        public DisplayInfoType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// ShowValue property represents the boolean value displayed for a given system info item
        /// </summary>
        public Boolean ShowValue
        {
            get { return _showValue; }
            // This raises no change notification, so bindings see only the value present when they
            // read it.
            set { _showValue = value; }
        }
    }
}
