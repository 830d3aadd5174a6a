/*
 * Builds reports on the server and brings the output back. GetReport and RenderReport return the
 * rendered result in one call. SendReportCreationRequest queues a request, and the parameter
 * helpers fill in report parameter choices and defaults. A queued result is fetched in parts:
 * StartReportDownloading returns a ReportDownloading handle that DownloadReportChunk and
 * FinishReportDownloading take back. Those later calls therefore need the handle from the same
 * start.
 */
using System.Collections.Generic;
using System.Data;
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Отчеты: формирование и скачивание по частям

        public byte[] GetReport(Report report, string format)
        {
            return (byte[])CallMethod("GetReport", new object[] { report, format });
        }

        public ReportRenderResult RenderReport(Report report, string format, int timeout)
        {
            return (ReportRenderResult)CallMethod("RenderReport", new object[] { report, format, timeout });
        }

        /// <summary>
        /// The int? cast lets a null reply value through as null instead of throwing.
        /// </summary>
        public int? SendReportCreationRequest(Report report, string format, bool separateInteractionPanel)
        {
            return (int?)CallMethod("SendReportCreationRequest", new object[] { report, format, separateInteractionPanel });
        }

        public DataTable GetReportMultiValues(Report report, string parameterName)
        {
            return (DataTable)CallMethod("GetReportMultiValues", new object[] { report, parameterName });
        }

        public ReportIntValuePair[] GetReportIntValuePairs(Report report, string parameterName)
        {
            return (ReportIntValuePair[])CallMethod("GetReportIntValuePairs", new object[] { report, parameterName });
        }

        public ReportStringValuePair[] GetReportStringValuePairs(Report report, string parameterName)
        {
            return (ReportStringValuePair[])CallMethod("GetReportStringValuePairs", new object[] { report, parameterName });
        }

        public object GetReportParametrDefaultValue(Report report, string parameterName)
        {
            // The raw reply value is returned uncast, so the caller converts it to the parameter's
            // type.
            return CallMethod("GetReportParametrDefaultValue", new object[] { report, parameterName });
        }

        public List<Report> GetReportsList()
        {
            return (List<Report>)CallMethod("GetReportsList");
        }

        public ReportDownloading StartReportDownloading(int requestId)
        {
            return (ReportDownloading)CallMethod("StartReportDownloading", new object[] { requestId });
        }

        public byte[] DownloadReportChunk(ReportDownloading downloading, int chunkNumber)
        {
            return (byte[])CallMethod("DownloadReportChunk", new object[] { downloading, chunkNumber });
        }

        public void FinishReportDownloading(ReportDownloading downloading, bool deleteRequest)
        {
            CallMethod("FinishReportDownloading", new object[] { downloading, deleteRequest });
        }

        #endregion
    }
}
