using System.Collections.Generic;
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
