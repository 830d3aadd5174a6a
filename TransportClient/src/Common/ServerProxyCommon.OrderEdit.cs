using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// Данные существующей заявки для окна заявки (таблицы набора OrderDS: заявка, лоты, позиции и справочники).
        /// </summary>
        /// <param name="orderId">Заявка.</param>
        /// <param name="authorizedAgencyId">Выбранный уполномоченный орган (null - не выбран).</param>
        public DataSet GetOrderData(int orderId, int? authorizedAgencyId)
        {
            return (DataSet)CallMethod("GetOrderData", new object[] { orderId, authorizedAgencyId });
        }
    }
}
