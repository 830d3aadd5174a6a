/*
 * Sends the competition documents requests to the server by method name through CallMethod and
 * casts each untyped reply to the declared return type.
 */
using Velvotra.CompetitionDocuments;
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Документы торгов (окно документации торгов)

        public CompetitionDocumentsData GetCompetitionDocumentsAndPatterns(int competitionId, int? authorizedAgencyId)
        {
            // The nullable agency id goes into the argument array as is, null included.
            return (CompetitionDocumentsData)CallMethod("GetCompetitionDocumentsAndPatterns", new object[] { competitionId, authorizedAgencyId });
        }

        public OosReports[] GetOosReports()
        {
            return (OosReports[])CallMethod("GetOosReports", new object[] { });
        }

        #endregion
    }
}
