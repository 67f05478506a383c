/*
 * Plain holder for the power mode and active power plan names.
 */
namespace Igloo.Core.WIN32
{
    public class Power
    {
        public string PowerMode { get; set; }
        public string ActivePowerPlan { get; set; }
    }
}
