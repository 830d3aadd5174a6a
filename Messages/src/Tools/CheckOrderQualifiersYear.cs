using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Tools
{
    /// <summary>
    /// Проверки финансирования заявки по годам (КБК).
    /// </summary>
    public static class CheckOrderQualifiersYear
    {
        /// <summary>
        /// Сумма финансирования по годам (без удалённых строк) должна совпадать с суммой заявки.
        /// </summary>
        public static List<ErrorMessage> CheckSum(FullOrderData order, FullOrderDictionaries orderDirectories = null)
        {
            var output = new List<ErrorMessage>();
            decimal qualifiersSum = order.Qualifiers.Where(x => x.RowState != DataRowState.Deleted).Sum(x => x.Sum);
            if (qualifiersSum != order.OrderSum)
                output.Add(new ErrorMessage($"Сумма финансирования по годам ({qualifiersSum:N2}) не совпадает с суммой заявки ({order.OrderSum:N2})", MessageType.Error));
            return output;
        }
    }
}
