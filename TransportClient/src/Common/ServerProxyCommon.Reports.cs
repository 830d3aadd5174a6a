/*
 * Queued report generation: lists the report requests and fetches the render result of one request
 * by its id, both through CallMethod with casts to ReportRequestMessage.
 */
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Запросы на формирование отчетов

        public ReportRequestMessage[] FetchReportRequests()
        {
            return (ReportRequestMessage[])CallMethod("FetchReportRequests");
        }

        public ReportRequestMessage FetchReportRenderResultStiServerLocalId(int requestId)
        {
            return (ReportRequestMessage)CallMethod("FetchReportRenderResultStiServerLocalId", new object[] { requestId });
        }

        #endregion
    }
}
