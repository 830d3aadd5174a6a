using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>Типы документов заявки, разрешённые в данном статусе заявки (параметр UseAllowedDocTypesInOrder).</summary>
        public DataTable GetOrderDocTypes(string orderStatus)
        {
            return (DataTable)CallMethod("GetOrderDocTypes", new object[] { orderStatus });
        }
        /// <summary>Строки плана (позиции с КБК: Plan_Pos_Id, Root_Id, QualifierCode, Summ, Year…) для выбора в заявку.</summary>
        public DataTable GetPlanPositionList(int mode, int orderId, int? competitionType, bool isCooperativeCompetiton)
        {
            return (DataTable)CallMethod("GetPlanPositionList", new object[] { mode, orderId, competitionType, isCooperativeCompetiton });
        }
    }
}
