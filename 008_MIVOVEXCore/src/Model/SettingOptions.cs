using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace MIVOVEX.Core.Model
{
    public interface IOptionSetting<T> : ISetting<T>
    {
        IEnumerable<IOptionValue<T>> GetOptions();
    }

    /// <summary>
    /// A setting that has a set of pre-defined values to select from.  Typically, these values are available as a drop-down in the UI
    /// </summary>
    public class SettingOptions<T> : Setting<T>, IOptionSetting<T>
    {
        /// <summary>
        /// Copied into an immutable list at construction, so later changes to the builder's list do
        /// not reach the setting.
        /// </summary>
        private readonly IEnumerable<IOptionValue<T>> _options;


        public SettingOptions(SettingContainer container, string identifier, SettingType type, string propertyName, bool isDynamic, List<IOptionValue<T>> options) : base(container, identifier, type, propertyName)
        {
            IsOptionsDynamic = isDynamic;
            // A null options list throws here.
            _options = options.ToImmutableList();
        }

        // In some cases the list of options for a setting is generated dynamically. For example, the list of refresh rates
        // supported by a display is dependent on many other sttings (YCbCr 422, 444, 601, 709, etc. ). getting the options
        // for these settings requires calling ISettingsOwner.GetSettingOptionsAsync because methods like this have access to
        // the device so they can make the call. IsOptionsDynamic should be set to true if that is the case for this setting.
        public override bool IsOptionsDynamic { get; }

        /// <summary>
        /// True even for dynamic settings whose static list is empty.
        /// </summary>
        public override bool HasOptions => true;

        /// <summary>
        /// If the setting has options, this lists the possible values in untyed format
        /// </summary>
        public override IEnumerable<IOptionValue> Options => GetOptions();

        public IEnumerable<IOptionValue<T>> GetOptions() => _options;
    }
}
