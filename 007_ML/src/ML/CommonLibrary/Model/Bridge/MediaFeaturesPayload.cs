/*
 * Serializable reply that pairs a success flag with the media features it carries.
 */
using ML.CommonLibrary.Model.System;

namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public class MediaFeaturesPayload
    {
        public bool Status { get; set; }

        public MediaFeatures MediaFeatures { get; set; }
    }
}
