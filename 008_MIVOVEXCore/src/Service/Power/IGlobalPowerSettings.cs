/*
 * Declares a read-only container for power settings that apply globally, including a list of
 * integer options and the selected one.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Settings;
using System.Collections.Generic;

namespace MIVOVEX.Core.Service.Power
{
    public interface IGlobalPowerSettings : ISettingContainer
    {
        bool ExtendedBatteryLifeForGaming { get; }
        bool DRRS { get; }
        List<OptionValue<int>> DRRSOptions { get; }
        int DRRSOptionSelected { get; }
    }
}
