using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// Возвращает информацию о комиссии заявки (как LoadCheckListComissionInfo для КЛ)
        /// </summary>
        public DataSet LoadOrderComissionInfo(int orderId, int? authorizedAgency, int competitionType)
        {
            return (DataSet)CallMethod(nameof(LoadOrderComissionInfo), new object[] { orderId, authorizedAgency, competitionType });
        }

        /// <summary>
        /// Сохраняет изменения комиссии заявки; возвращает DataSet сервера
        /// </summary>
        public DataSet SaveOrderComissionInfo(DataSet changes, int orderId, int? authorizedAgency)
        {
            return (DataSet)CallMethod(nameof(SaveOrderComissionInfo), new object[] { changes, orderId, authorizedAgency });
        }
    }
}
