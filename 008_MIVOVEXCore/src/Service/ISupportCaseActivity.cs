/*
 * Sends a support case together with its report file, and saves report files. bPromptWindow
 * defaults to false.
 */
using ML.CommonLibrary.Model.Report;
using ML.CommonLibrary.Model.Support;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service
{
	public interface ISupportCaseActivity
	{
		Task<SupportCaseReturnCollection> SendCaseReport(SupportCaseCreateModel caseModel, ReportFileInfo reportInfo);
		Task<bool> SaveReportFileAsync(ReportFileInfo fileInfo, bool bPromptWindow = false);

	}
}
