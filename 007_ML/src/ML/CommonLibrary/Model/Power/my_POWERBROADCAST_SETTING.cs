using System;

namespace ML.CommonLibrary.Model.Power
{
    /// <summary>
    /// The structure will be provided to client. When power setting is changed, this structure will be filled with latest value.
    /// </summary>
    public struct my_POWERBROADCAST_SETTING
    {
        /// <summary>
        /// Holds the message wParam alongside the decoded setting data.
        /// </summary>
        public IntPtr wParam;
        public Guid PowerSetting;
        /// <summary>
        /// The setting value is read as an int.
        /// </summary>
        public int PowerChangeData;
        public Guid PowerPlanGuid;
    }
}
