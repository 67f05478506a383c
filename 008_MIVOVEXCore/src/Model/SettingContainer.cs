/*
 * Holds a profile's settings in a dictionary keyed by setting identifier. Settings register
 * themselves through AddSetting, normally from a builder created with the protected Setting
 * helper. GetSetting looks them up by string, or by SettingType through the type's name. GetValue
 * and SetValue route to the found setting's Value and are virtual, so derived containers can
 * supply their own storage for Application_custom settings.
 */
using MIVOVEX.Service.Display;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Game;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVOVEX.Core.Model
{
    public interface ISettingContainer
    {
        ISettingsOwner Owner { get; }
        int Identifier { get; }
        string Name { get; }

        IEnumerable<ISetting> Properties { get; }

        bool IsReadOnly { get; }

        SettingsProfileType Type { get; }

        bool HasAdvancedSettings { get;  }

        ISettingContainer AdvancedSettings { get; }

        ISetting GetSetting(string identifier);
        ISetting GetSetting(SettingType type);

        object GetValue(string identifier);

        void SetValue(string identifier, object value);
    }

    /// <summary>
    /// Represents the settings for a profile, or for the application.  A container is composed of a list of <see cref="ISetting">ISettings</see>
    /// that are the base building blocks of a profile.  It also can contain a reference to advanced settings which are profiles
    /// that are displayed with a secondary "skin".
    /// </summary>
    public class SettingContainer : ISettingContainer
    {
        /// <summary>
        /// Keys are setting identifiers, which AddSetting keeps unique.
        /// </summary>
        private readonly Dictionary<string, ISetting> _properties;

        public SettingContainer(ISettingsOwner owner, int identifier, string name)
        {
            Owner = owner;
            Identifier = identifier;
            Name = name;
            _properties = new Dictionary<string, ISetting>();
        }

        public ISettingsOwner Owner { get; }
        public int Identifier { get; set; }
        public string Name { get; set; }

        public bool IsReadOnly { get; set; }

        public string OSName { get; set; }

        /// <summary>
        /// True only when an advanced container exists and holds at least one setting.
        /// </summary>
        public bool HasAdvancedSettings => AdvancedSettings != null && AdvancedSettings.Properties.Any();

        public ISettingContainer AdvancedSettings { get; set; }

        /// <summary>
        /// Dictionary values come back in no guaranteed order.
        /// </summary>
        public IEnumerable<ISetting> Properties => _properties.Values;

        public SettingsProfileType Type { get; set; }

        public ISetting AddSetting(ISetting setting)
        {
            if (setting == null)
            {
                LoggingServices.Instance.WriteLine<ISetting>(nameof(AddSetting) + ". Null value", LogLevel.Error, null);
                throw new ArgumentException("setting");
            }
            // Rejects a duplicate identifier instead of overwriting the existing setting.
            if (GetSetting(setting.Identifier) != null)
            {
                throw new ArgumentException("setting identifier is not unique");
            }
            this._properties[setting.Identifier] = setting;
            return setting;
        }

        public ISetting GetSetting(string identifier)
        {
            ISetting rc;
            // Returns null for an unknown identifier rather than throwing; a null identifier
            // throws from the dictionary.
            this._properties.TryGetValue(identifier, out rc);
            return rc;
        }

        /// <summary>
        /// Finds settings whose identifier is the SettingType name, which is the default the
        /// builder gives non-custom settings.
        /// </summary>
        public virtual ISetting GetSetting(SettingType type)
        {
            return GetSetting(type.ToString());
        }

        /// <summary>
        /// An unknown identifier returns null.
        /// </summary>
        public virtual object GetValue(string identifier)
        {
            var property = GetSetting(identifier);
            if (property != null)
            {
                return property.Value;
            }
            return null;
        }

        /// <summary>
        /// Writes to an unknown identifier are silently ignored.
        /// </summary>
        public virtual void SetValue(string identifier, object value)
        {
            var property = GetSetting(identifier);
            if (property != null)
            {
                property.Value = value;
            }
        }

        //Helper method to return a typed SettingBuilder
        protected SettingBuilder<T> Setting<T>(string propertyName, SettingType type)
        {
            // The builder captures this container, and its Create registers the finished setting
            // here.
            return new SettingBuilder<T>(this, propertyName, type);
        }
    }
}
