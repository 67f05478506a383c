/*
 * Models one setting of a SettingContainer and reads or writes its value in one of two ways.
 * Application_custom settings go through the container's GetValue and SetValue by identifier.
 * Every other type reads and writes, by reflection, the container property named by
 * BindingPropertyName. Writes through Value or TypedValue convert to the target type with the
 * invariant culture and then mark the setting modified. The option lookups find a value's entry in
 * Options, matching display resolutions and refresh rates by Id and everything else by Equals.
 * Subclasses supply options or ranges by overriding the virtual members.
 */
using MIVOVEX.Service.Display;
using ML.CommonLibrary.Logging;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Reflection;

namespace MIVOVEX.Core.Model
{
    /// <summary>
    /// Only Default has an explicit value (0); the others follow in declaration order.
    /// </summary>
    public enum SettingCategory
    {
        Default = 0,
        DisplayGeneral,
        DisplayColor,
        ApplicationGlobal,
        ApplicationAdvanced,
        ApplicationCustom,
        VideoAdvanced,
        Power,
        TitanSDK,
        None
    }

    public interface ISetting
    {
        ISettingContainer Container { get; }
        string Identifier { get; }
        SettingType Type { get; }
        string BindingPropertyName { get; }
        SettingCategory Category { get; }
        bool IsSupported { get; set; }
        bool IsModified { get; set; }

        bool IsReadOnly { get; }

        bool HasOptions { get; }

        bool IsEnabled { get; set; }

        /// <summary>
        /// If the property supports range of values, this returns true
        /// </summary>
        bool HasRange { get; }
        bool IsPassword { get; set; }

        Type ValueType { get; }

        bool IsOptionsDynamic { get; }

        IEnumerable<IOptionValue> Options { get; }

        /// <summary>
        /// If the property supports range of values, this returns the Range definition
        /// </summary>
        IRange Range { get; }
        bool HasGPUUsage { get; set; }

        /// <summary>
        /// Returns true if this setting has dependencies on other settings.
        /// </summary>
        bool HasSettingDependencies { get; }

        /// <summary>
        /// Gets or sets the value of the setting.  If the value is set, the setting will be modified.
        /// </summary>
        object Value { get; set; }

        object OldValue { get; set; }

        bool InverseDependence { get; set; }

        bool ConfirmValueChange { get; set; }

        bool IsAlphaNumericString { get; set; }

        bool IsNumericString { get; set; }

        bool IsStickySlider { get; set; }

        IEnumerable<double> SliderOptions { get; set; }


        /// <summary>
        /// Returns the index of the matching value.
        /// </summary>
        /// <param name="value">The value to find in the option collection</param>
        /// <returns>The index of the matching option value.</returns>
        int GetCurrentIndex(object value);

        IOptionValue GetOptionByValue(object value);

        IEnumerable<ISetting> GetSettingDependencies();
    }
    public interface ISetting<T> : ISetting
    {
        /// <summary>
        /// Gets or sets the value of the setting.  If the value is set, the setting will be modified.
        /// </summary>
        T TypedValue { get; set; }
    }

    /// <summary>
    /// Base implementation; the options and range variants derive from it and override the virtual
    /// members.
    /// </summary>
    public class Setting<T> : ISetting<T>
    {
        /// <summary>
        /// Stays null for Application_custom settings, whose value lives in the container's keyed
        /// storage instead.
        /// </summary>
        private PropertyInfo _propertyInfo;
        private bool _modified = false;
        private bool _inverseDependence = false;

        /// <summary>
        /// Starts as an empty mutable list and is replaced by an immutable copy on each
        /// AddDependency call.
        /// </summary>
        private IList<ISetting> _dependency;

        /// <summary>
        /// InitProperty has to run last because it reads Type, BindingPropertyName and Container,
        /// which are assigned just above.
        /// </summary>
        public Setting(SettingContainer container, string identifier, SettingType type, string propertyName)
        {
            _dependency = new List<ISetting>();
            Container = container;
            BindingPropertyName = propertyName;
            Identifier = identifier;
            Type = type;
            // Supported by default; IsEnabled is left false unless set afterwards.
            IsSupported = true;
            InitProperty();
        }

        public bool ConfirmValueChange { get; set; }

        public ISettingContainer Container { get; }
        public string Identifier { get; }
        public SettingType Type { get; }
        public string BindingPropertyName { get; }

        public SettingCategory Category { get; set; }

        public bool IsSupported { get; set; }

        public bool HasGPUUsage { get; set; }

        public virtual bool IsAlphaNumericString { get; set; }
        public virtual bool IsNumericString { get; set; }
        public virtual bool IsStickySlider { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsModified
        {
            get { return _modified; }
            set { _modified = value; }
        }
        /// <summary>
        /// Read-only is decided per container, so every setting in a read-only container reports
        /// true.
        /// </summary>
        public bool IsReadOnly => Container.IsReadOnly;

        /// <summary>
        /// Plain settings have neither range nor options; SettingRange and SettingOptions override
        /// these members.
        /// </summary>
        public virtual bool HasRange => false;

        public virtual bool HasOptions => false;

        public virtual IRange Range => null;

        public virtual IEnumerable<double> SliderOptions { get; set; }

        public virtual bool IsOptionsDynamic => false;

        public virtual IEnumerable<IOptionValue> Options => null;

        public bool HasSettingDependencies => _dependency != null && _dependency.Count > 0;

        public Type ValueType => typeof(T);

        /// <summary>
        /// The getter returns the stored object without converting it to T; TypedValue does the
        /// conversion.
        /// </summary>
        public object Value
        {
            get
            {
                if (this.Type == SettingType.Application_custom)
                {
                    return this.Container.GetValue(Identifier);
                }
                else
                {
                    // Reads the property from the container instance itself, so the property must
                    // belong to the container's runtime type.
                    return _propertyInfo.GetValue(Container);
                }
            }
            set
            {
                if (Type == SettingType.Application_custom)
                {
                    this.Container.SetValue(Identifier, value);
                }
                else
                {
                    // Converts to the property's declared type with the invariant culture before
                    // writing, so "1.5" stored into a double property becomes 1.5 under any
                    // locale. A value that cannot be converted throws here, before the modified
                    // flag is set.
                    _propertyInfo.SetValue(Container, Convert.ChangeType(value, _propertyInfo.PropertyType, CultureInfo.InvariantCulture));
                }
                // Any successful write marks the setting modified, even if the new value equals
                // the old one.
                _modified = true;
            }
        }

        /// <summary>
        /// Plain storage; neither value setter updates it.
        /// </summary>
        public object OldValue { get; set; }

        public T TypedValue
        {
            get
            {
                object rc;
                if (Type == SettingType.Application_custom)
                {
                    rc = Container.GetValue(Identifier);
                }
                else
                {
                    rc = _propertyInfo.GetValue(Container);
                }
                // Converts whatever is stored to T. For example, a stored int 3 read as
                // Setting<double> yields 3.0.
                return (T)Convert.ChangeType(rc, typeof(T), CultureInfo.InvariantCulture);
            }
            set
            {
                if (this.Type == SettingType.Application_custom)
                {
                    // Unlike the property path, the custom path passes the value through
                    // unconverted.
                    this.Container.SetValue(Identifier, value);
                }
                else
                {
                    _propertyInfo.SetValue(Container, Convert.ChangeType(value, _propertyInfo.PropertyType, CultureInfo.InvariantCulture));
                }
                _modified = true;
            }
        }

        public bool InverseDependence
        {
            get { return _inverseDependence; }
            set { _inverseDependence = value; }
        }
        public bool IsPassword { get; set; }

        /// <summary>
        /// Returns the zero-based position of the option matching value. Resolution and
        /// refresh-rate values are matched on their Id, while other values are matched on
        /// Value.Equals.
        /// </summary>
        public virtual int GetCurrentIndex(object value)
        {
            int ret = 0;
            try
            {
                if (value == null)
                {
                    LoggingServices.Instance.WriteLine<Setting<T>>(nameof(GetCurrentIndex) + ". Null value", LogLevel.Error, null);
                    throw new ArgumentNullException("value");
                }
                if (this.Options != null)
                {
                    IBaseDisplaySetting valueToMatch = value as IBaseDisplaySetting;
                    if (valueToMatch != null)
                    {
                        // The test is on the exact runtime type, so a derived display-setting type
                        // skips the Id loops and is matched only by Equals below.
                        if (value.GetType() == typeof(ResolutionSetting))
                        {
                            // The typed foreach casts each option to
                            // IOptionValue<ResolutionSetting>, and an option of another type
                            // throws at that cast.
                            foreach (IOptionValue<ResolutionSetting> option in this.Options)
                            {
                                IBaseDisplaySetting baseSetting = option.Value as IBaseDisplaySetting;
                                int comparison = baseSetting.Id;
                                if (comparison.Equals(valueToMatch.Id))
                                {
                                    return ret;
                                }
                                ++ret;
                            }
                        }
                        else if (value.GetType() == typeof(RefreshRateSetting))
                        {
                            foreach (IOptionValue<RefreshRateSetting> option in this.Options)
                            {
                                IBaseDisplaySetting baseSetting = option.Value as IBaseDisplaySetting;
                                if (baseSetting.Id.Equals(valueToMatch.Id))
                                {
                                    return ret;
                                }
                                ++ret;
                            }
                        }
                    }

                    // Each option is compared with value.Equals. For example, with options valued
                    // 30, 60 and 120 and value 60, the method returns 1.
                    foreach (IOptionValue option in this.Options)
                    {
                        if (option.Value.Equals(value))
                        {
                            return ret;
                        }
                        ++ret;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception raised in the try block is logged here, and the count reached so
                // far is returned as the index.
                LoggingServices.Instance.WriteLine<Setting<T>>(nameof(GetCurrentIndex) + ". Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            return ret;
        }

        /// <summary>
        /// Uses the same matching as GetCurrentIndex but returns the option itself, or null when
        /// nothing matches. Exceptions here are not caught, and a null value throws.
        /// </summary>
        public virtual IOptionValue GetOptionByValue(object value)
        {
            if (value == null)
            {
                LoggingServices.Instance.WriteLine<Setting<T>>(nameof(GetOptionByValue) + ". Null value", LogLevel.Error, null);
                throw new ArgumentNullException("value");
            }
            if (this.Options != null)
            {
                IBaseDisplaySetting valueToMatch = value as IBaseDisplaySetting;
                if (valueToMatch != null)
                {
                    if (value.GetType() == typeof(ResolutionSetting))
                    {
                        foreach (IOptionValue<ResolutionSetting> option in this.Options)
                        {
                            IBaseDisplaySetting baseSetting = option.Value as IBaseDisplaySetting;
                            int comparison = baseSetting.Id;
                            if (comparison.Equals(valueToMatch.Id))
                            {
                                return option;
                            }
                        }
                    }
                    else if (value.GetType() == typeof(RefreshRateSetting))
                    {
                        foreach (IOptionValue<RefreshRateSetting> option in this.Options)
                        {
                            IBaseDisplaySetting baseSetting = option.Value as IBaseDisplaySetting;
                            int comparison = baseSetting.Id;
                            if (comparison.Equals(valueToMatch.Id))
                            {
                                return option;
                            }
                        }
                    }
                }

                foreach (IOptionValue option in this.Options)
                {
                    if (option.Value.Equals(value))
                    {
                        return option;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the current list, appends to it and stores a new immutable list. A sequence
        /// already returned by GetSettingDependencies is therefore never changed. A null dependsOn
        /// throws from AddRange.
        /// </summary>
        public void AddDependency(IEnumerable<ISetting> dependsOn)
        {
            List<ISetting> dep = new List<ISetting>(_dependency);
            dep.AddRange(dependsOn);
            _dependency = dep.ToImmutableList();
        }
    
        public IEnumerable<ISetting> GetSettingDependencies() => _dependency;

        /// <summary>
        /// Looks the property up by name on the container's runtime type. If no public property has
        /// that name, _propertyInfo stays null and every non-custom read or write of the value
        /// fails.
        /// </summary>
        private void InitProperty()
        {
            if (Type != SettingType.Application_custom)
            {
                _propertyInfo = Container.GetType().GetProperty(this.BindingPropertyName);
            }
        }
    }
}
