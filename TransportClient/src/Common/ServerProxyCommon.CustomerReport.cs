using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// Получить отчет заказчика (с его частью: единственный подрядчик, СМП или исполнение контракта) по идентификатору
        /// </summary>
        public CustomerReport GetCustomerReport(int customerReportId)
        {
            return (CustomerReport)CallMethod("GetCustomerReport", new object[] { customerReportId });
        }
    }
}
