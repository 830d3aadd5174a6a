/*
 * Reads a customer's document list and saves an edited array back through CallMethod; wrapping the
 * array in a one-element object[] keeps params from spreading its items into separate arguments.
 */
using Velvotra.CustomerDocuments;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Документы заказчика

        public CustomerDocumentInfo[] GetCustomerDocumentsList(int? customerId)
        {
            return (CustomerDocumentInfo[])CallMethod("GetCustomerDocumentsList", new object[] { customerId });
        }

        public void SaveCustomerDocuments(CustomerDocumentInfo[] documents)
        {
            CallMethod("SaveCustomerDocuments", new object[] { documents });
        }

        #endregion
    }
}
