using System;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Support
{
    /// <summary>
    /// What the user fills in to open a support case.
    /// </summary>
    [Serializable]
    public class SupportCaseCreationDetails
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Subject { get; set; }

        public string Message { get; set; }

        public bool IncludeDiagnosticReport { get; set; }
    }

    /// <summary>
    /// The answer to one part of a support case request.
    /// </summary>
    [Serializable]
    public class SupportCaseReturnModel
    {
        public bool IsSuccess { get; set; }

        public string SuccessMessage { get; set; }

        public string ErrorMessage { get; set; }

        public int ErrorCode { get; set; }

        public int GetErrorCode()
        {
            return ErrorCode;
        }
    }

    [Serializable]
    public class SupportCaseReturnCollection
    {
        public List<SupportCaseReturnModel> SupportCaseReturnModels { get; set; }
    }
}
