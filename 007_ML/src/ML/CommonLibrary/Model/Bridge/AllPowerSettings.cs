/*
 * Holds one snapshot of power-related settings, each wrapped in its own small serializable class
 * around a single value. Every wrapper takes that value in its only constructor, so it has to be
 * built with a value and has no parameterless constructor. The outer class exposes one property
 * per setting. A property left null carries no value for that setting, which is different from a
 * wrapper whose Enabled is false.
 */
using System;
using ML.CommonLibrary.Model.Power;

namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class AllPowerSettings
    {
        #region inner classes
        [Serializable]
        public class PowerPanelSelfRefresh
        {
            public PowerPanelSelfRefresh(bool en)
            {
                Enabled = en;
            }
            public bool Enabled { get; set; }
        }

        [Serializable]
        public class PowerLace
        {
            public PowerLace(bool e)
            {
                Enabled = e;
            }
            public bool Enabled { get; set; }
        }
        /// <summary>
        /// Level here is an unsigned int, unlike PowerDPSTLevel.Level, which is signed, so moving a
        /// value between the two needs care with negatives.
        /// </summary>
        [Serializable]
        public class PowerDRRSLevel
        {
            public PowerDRRSLevel(uint e)
            {
                Level = e;
            }
            public uint Level { get; set; }
        }

        [Serializable]
        public class PowerDisplayPowerSaving
        {
            public PowerDisplayPowerSaving(bool e)
            {
                Enabled = e;
            }
            public bool Enabled { get; set; }
        }

        [Serializable]
        public class PowerDRRS
        {
            public PowerDRRS(bool e)
            {
                Enabled = e;
            }
            public bool Enabled { get; set; }
        }

        [Serializable]
        public class PowerAdaptiveBrightness
        {
            public PowerAdaptiveBrightness(bool e)
            {
                Enabled = e;
            }
            public bool Enabled { get; set; }
        }

        /// <summary>
        /// Wraps a PowerCharge enum value rather than an on/off flag.
        /// </summary>
        [Serializable]
        public class BatteryType
        {
            public BatteryType(PowerCharge type)
            {
                ChargeType = type;
            }
            public PowerCharge ChargeType { get; set; }
        }

        /// <summary>
        /// PowerPlans and ActivePowerPlans have the same shape: one PowerPlanTypes value held in
        /// planType.
        /// </summary>
        [Serializable]
        public class PowerPlans
        {
            public PowerPlans(PowerPlanTypes powerType)
            {
                planType = powerType;
            }
            public PowerPlanTypes planType { get; set; }
        }

        [Serializable]
        public class ActivePowerPlans
        {
            public ActivePowerPlans(PowerPlanTypes powerType)
            {
                planType = powerType;
            }
            public PowerPlanTypes planType { get; set; }
        }

        [Serializable]
        public class PowerDPSTLevel
        {
            public PowerDPSTLevel(int l)
            {
                Level = l;
            }
            public int Level { get; set; }
        }

        #region epsm

        [Serializable]
        public class PowerEPSM
        {
            public PowerEPSM(bool e)
            {
                Enabled = e;
            }
            public bool Enabled { get; set; }
        }
        #endregion

        #region eblg
        [Serializable]
        public class PowerEBLG
        {
            public PowerEBLG(bool e)
            {
                Enabled = e;
            }
            public bool Enabled { get; set; }

        }
        #endregion
        #endregion

        public PowerPanelSelfRefresh PSR { get; set; }
        /// <summary>
        /// PowerDPST holds only the on/off wrapper, and DPSTLevel holds the level in a separate
        /// object; nothing in this class keeps the two consistent.
        /// </summary>
        public PowerDisplayPowerSaving PowerDPST { get; set; }
        /// <summary>
        /// PowerPlan and ActivePowerPlan both use the PowerPlans wrapper, each with its own
        /// instance, so setting one leaves the other unchanged.
        /// </summary>
        public PowerPlans PowerPlan { get; set; }
        public PowerPlans ActivePowerPlan { get; set; }
        public PowerDPSTLevel DPSTLevel { get; set; }
        public PowerEPSM EPSM { get; set; }
        
        public BatteryType BatteryCharge { get; set; }
        public PowerEBLG EBLG { get; set; }
        /// <summary>
        /// DRRS and DRRSLevel are independent objects in the same way as PowerDPST and DPSTLevel.
        /// </summary>
        public PowerDRRS DRRS { get; set; }
        public PowerDRRSLevel DRRSLevel { get; set; }
        public PowerAdaptiveBrightness AdaptiveBrightness { get; set; }
        public PowerLace Lace { get; set; }
    }
}
