using System;
using System.Data;
using Velvotra.Messages;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// Заказчики для справочника заказчиков (дерево: Cust_Id, Parent_Id).
        /// mode - режим окна справочника (CustomerDirWindowMode клиента), передается числом.
        /// </summary>
        public DataSet GetCustomerListWPF(int? authorizedAgencyId, Enum mode, bool onlyActive, int? municipalType, string agencyId, int? custId)
        {
            return (DataSet)CallMethod("GetCustomerListWPF", new object[] { authorizedAgencyId, Convert.ToInt32(mode), onlyActive, municipalType, agencyId, custId });
        }

        /// <summary>
        /// Узлы справочника вида metaType (Node_Id, Node_Parent_Id, Code, Node_Name) на год year (null - текущая редакция)
        /// </summary>
        public DataSet GetCatalog(CatalogMetaType metaType, int? year)
        {
            return (DataSet)CallMethod("GetCatalog", new object[] { metaType, year });
        }
    }
}
