using MIVOVEX.Core.Model;
using System.Collections.Generic;
using System.Linq;

namespace MIVOVEX.Core.ViewModel.Display
{
    /// <summary>
    /// The panel setting has no options and depends on no other setting.
    /// </summary>
    internal partial class DisplayPanelSetting
    {
        public int GetCurrentIndex(object value) => 0;

        public IOptionValue GetOptionByValue(object value) => null;

        public IEnumerable<ISetting> GetSettingDependencies() => Enumerable.Empty<ISetting>();
    }
}
