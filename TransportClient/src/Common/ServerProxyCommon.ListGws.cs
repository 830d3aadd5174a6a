/*
 * Proxy calls for a customer's register of goods, works and services: fetching its rows, linked
 * customers and catalogs, and the status list, and changing the status of several rows at once.
 * Each call passes its arguments in an explicit object[] and casts the server value to the array
 * type it expects. A reply that is not OK becomes a ClientTransportException inside CallMethod
 * before any cast runs.
 */
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Реестр МСП (перечень ТРУ)

        public ListGWSTable[] ListGWSFetch(int customerId)
        {
            return (ListGWSTable[])CallMethod("ListGWSFetch", new object[] { customerId });
        }

        public Velvotra.Messages.Customer[] ListGWSCrossCustomersFetch(int customerId)
        {
            return (Velvotra.Messages.Customer[])CallMethod("ListGWSCrossCustomersFetch", new object[] { customerId });
        }

        public CatalogCrossLink[] ListGWSCrossCatalogsFetch(int customerId)
        {
            return (CatalogCrossLink[])CallMethod("ListGWSCrossCatalogsFetch", new object[] { customerId });
        }

        public ListGWSStatusesTable[] ListGWSStatusesFetch()
        {
            return (ListGWSStatusesTable[])CallMethod("ListGWSStatusesFetch");
        }

        public ErrorMessage[] ListGWSRowsChangeStatus(int[] rowIds, string newStatus)
        {
            return (ErrorMessage[])CallMethod("ListGWSRowsChangeStatus", new object[] { rowIds, newStatus });
        }

        #endregion
    }
}
