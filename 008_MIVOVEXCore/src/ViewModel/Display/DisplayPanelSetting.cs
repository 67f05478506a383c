/*
 * Describes the display panel as an ISetting entry: its type and string identifier are fixed to
 * SettingType.Display_Panel, while the other members are plain auto-properties whose values come
 * from elsewhere.
 */
using MIVOVEX.Core.Model;
using System;
using System.Collections.Generic;

namespace MIVOVEX.Core.ViewModel.Display
{
    internal partial class DisplayPanelSetting : ISetting
    {
        /// <summary>
        /// Callers holding the class type see this number, while callers going through ISetting get
        /// the explicit string Identifier below instead, because the two members differ in type.
        /// </summary>
        public int Identifier => 2;

        public ISettingContainer Container { get; }

        public SettingType Type => SettingType.Display_Panel;

        public string BindingPropertyName { get; }

        public SettingCategory Category { get; }

        public bool IsSupported { get; set; }

        public bool IsModified { get; set; }

        public bool IsPassword { get; set; }

        /// <summary>
        /// Get-only auto-properties like this one keep their default value (false or null) unless a
        /// constructor assigns them.
        /// </summary>
        public bool IsReadOnly { get; }

        public bool HasOptions { get; }

        public bool IsEnabled { get; set; }

        public bool HasRange { get; }

        public Type ValueType { get; }

        public bool IsOptionsDynamic { get; }

        public IEnumerable<IOptionValue> Options { get; }

        public IRange Range { get; }

        public bool HasGPUUsage { get; set; }

        public bool HasSettingDependencies { get; }

        public object Value { get; set; }

        public object OldValue { get; set; }

        public bool InverseDependence { get; set; }

        public bool ConfirmValueChange { get; set; }

        public bool IsAlphaNumericString { get; set; }

        public bool IsNumericString { get; set; }

        public bool IsStickySlider { get; set; }

        public IEnumerable<double> SliderOptions { get; set; }

        string ISetting.Identifier => SettingType.Display_Panel.ToString();
    }
}
