using System;

namespace ML.CommonLibrary.Model.Report
{
    /// <summary>
    /// The outcome of writing a system report file.
    /// </summary>
    [Serializable]
    public class ReportFileInfo
    {
        public bool FileCreated { get; set; }
    }

    [Serializable]
    public class SupportCaseCreateModel
    {
    }
}
