// Stand-in for Windows.System.Power.PowerManager and Windows.Devices.Power.Battery (UWP): the
// battery state and report, read from this machine's batteries under /sys/class/power_supply
// (energy in microwatt-hours, power in microwatts, as Linux reports them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Windows.Foundation;
using Windows.System.Power;

namespace Windows.System.Power
{
    public enum BatteryStatus
    {
        NotPresent = 0,
        Discharging = 1,
        Idle = 2,
        Charging = 3
    }

    public static class PowerManager
    {
        /// <summary>Charge left in all batteries together, in percent; 100 without a battery.</summary>
        public static int RemainingChargePercent
        {
            get
            {
                var report = Windows.Devices.Power.Battery.AggregateBattery.GetReport();
                if (report.RemainingCapacityInMilliwattHours == null || !(report.FullChargeCapacityInMilliwattHours > 0))
                    return 100;
                return (int)Math.Round(100.0 * report.RemainingCapacityInMilliwattHours.Value / report.FullChargeCapacityInMilliwattHours.Value);
            }
        }

        /// <summary>Time left on battery at the present draw; TimeSpan.MaxValue unless discharging.</summary>
        public static TimeSpan RemainingDischargeTime
        {
            get
            {
                var report = Windows.Devices.Power.Battery.AggregateBattery.GetReport();
                if (report.Status != BatteryStatus.Discharging || !(report.ChargeRateInMilliwatts < 0) || report.RemainingCapacityInMilliwattHours == null)
                    return TimeSpan.MaxValue;
                return TimeSpan.FromHours((double)report.RemainingCapacityInMilliwattHours.Value / -report.ChargeRateInMilliwatts.Value);
            }
        }

        /// <summary>
        /// Declared but never raised in this stub, while Windows raises it when the remaining
        /// charge percent changes.
        /// </summary>
        public static event EventHandler<object> RemainingChargePercentChanged;

        /// <summary>
        /// Never raised here, unlike Windows, which raises it when the remaining discharge time
        /// changes.
        /// </summary>
        public static event EventHandler<object> RemainingDischargeTimeChanged;
    }
}

namespace Windows.Devices.Power
{
    public sealed class Battery
    {
        internal static string PowerSupplyRoot = "/sys/class/power_supply";

        /// <summary>All of this machine's batteries as one.</summary>
        public static Battery AggregateBattery => new Battery();

        /// <summary>
        /// Never raised in this stub; on Windows it fires when the battery's report changes.
        /// </summary>
        public event TypedEventHandler<Battery, object> ReportUpdated;

        public BatteryReport GetReport()
        {
            var batteries = Directory.Exists(PowerSupplyRoot)
                ? Directory.GetDirectories(PowerSupplyRoot).Where(d => Read(d, "type") == "Battery" && Read(d, "present") != "0").ToList()
                : new List<string>();
            var report = new BatteryReport { Status = BatteryStatus.NotPresent };
            if (batteries.Count == 0)
                return report;

            var states = batteries.Select(d => Read(d, "status")).ToList();
            report.Status = states.Contains("Charging") ? BatteryStatus.Charging
                : states.Contains("Discharging") ? BatteryStatus.Discharging
                : BatteryStatus.Idle;
            report.DesignCapacityInMilliwattHours = Sum(batteries, "energy_full_design");
            report.FullChargeCapacityInMilliwattHours = Sum(batteries, "energy_full");
            report.RemainingCapacityInMilliwattHours = Sum(batteries, "energy_now");
            var rate = Sum(batteries, "power_now");
            // Windows gives the rate negative while discharging.
            report.ChargeRateInMilliwatts = report.Status == BatteryStatus.Discharging ? -rate : rate;
            return report;
        }

        private static int? Sum(IEnumerable<string> batteries, string name)
        {
            var values = batteries.Select(d => long.TryParse(Read(d, name), out var v) ? v : (long?)null).Where(v => v != null).ToList();
            return values.Count == 0 ? null : (int)(values.Sum(v => v.Value) / 1000);
        }

        private static string Read(string directory, string name)
        {
            var file = Path.Combine(directory, name);
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }
    }

    public sealed class BatteryReport
    {
        public int? ChargeRateInMilliwatts { get; internal set; }

        public int? DesignCapacityInMilliwattHours { get; internal set; }

        public int? FullChargeCapacityInMilliwattHours { get; internal set; }

        public int? RemainingCapacityInMilliwattHours { get; internal set; }

        public BatteryStatus Status { get; internal set; }
    }
}
