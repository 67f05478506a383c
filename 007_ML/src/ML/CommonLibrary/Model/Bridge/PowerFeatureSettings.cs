/*
 * Holds power features split into DC and AC sides. Each side has a string-keyed map of supported
 * features and a map of enabled ones, plus its own active plan. A connected-standby flag and the
 * platform type complete the record.
 */
using ML.CommonLibrary.Model.Power;
using System;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class PowerFeatureSettings
    {
        //don't make it property, json api will not return this object
        public Dictionary<string, Power_Features> enabledDCFeatures;
        public Dictionary<string, Power_Features> supportedDCFeatures;
        public Dictionary<string, Power_Features> enabledACFeatures;
        public Dictionary<string, Power_Features> supportedACFeatures;
        public PowerPlanTypes dcActivePlan;
        public PowerPlanTypes acActivePlan;
        public bool _isConnectedStandby;
        public PlatformType _platformType;
    }
}
