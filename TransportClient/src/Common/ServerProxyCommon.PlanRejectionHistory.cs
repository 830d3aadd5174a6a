using Velvotra.Messages;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// История отклонений строки плана-графика (по Root_Id строки)
        /// </summary>
        public OrderRejectionHistory GetPlanRejectionHistory(int planRootId)
        {
            return (OrderRejectionHistory)CallMethod("GetPlanRejectionHistory", planRootId);
        }
    }
}
