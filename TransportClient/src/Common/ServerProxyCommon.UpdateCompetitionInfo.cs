/*
 * Sends changed competition data with its id and the optional agency, and returns the DataSet the
 * server replies with.
 */
using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        public DataSet UpdateCompetitionInfo(int id, int? authorizedAgencyId, DataSet data)
        {
            return (DataSet)CallMethod("UpdateCompetitionInfo", new object[] { id, authorizedAgencyId, data });
        }
    }
}
