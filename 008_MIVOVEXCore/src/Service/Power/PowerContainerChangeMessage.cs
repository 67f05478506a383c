using ML.CommonLibrary.Model.Power;

namespace MIVOVEX.Core.Service.Power.PowerContainerChangeMessage
{
    /// <summary>
    /// The active power plan on battery changed to _current.
    /// </summary>
    public class OnBatteryContainerChangedMessage
    {
        public PowerPlanTypes _current;

        public OnBatteryContainerChangedMessage(PowerPlanTypes current)
        {
            _current = current;
        }
    }

    /// <summary>
    /// The active power plan when plugged in changed to _current.
    /// </summary>
    public class PluggedInContainerChangedMessage
    {
        public PowerPlanTypes _current;

        public PluggedInContainerChangedMessage(PowerPlanTypes current)
        {
            _current = current;
        }
    }
}
