/*
 * Three support request kinds numbered 0 to 2.
 */
namespace ML.CommonLibrary.Model.Support
{
    public enum SupportCaseRequestType
    {
        CreateCase = 0,
        UploadDiagnostic,
        UploadLogs
    }
}
