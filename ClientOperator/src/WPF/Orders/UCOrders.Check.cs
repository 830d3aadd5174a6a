using System.Collections.Generic;
using System.Windows;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;

namespace Velvotra.Client.Operator.WPF.Orders
{
    public partial class UCOrders
    {
        /// <summary>
        /// Проверяет заявки перед сменой статуса (CheckOrderBeforeSend): ошибки запрещают смену,
        /// при предупреждениях спрашивает, продолжать ли.
        /// </summary>
        public static bool CheckOrderBeforeSendOrAccept(FrameworkElement owner, int[] orderIds, string newStatus)
        {
            var messages = new List<ErrorMessage>();
            foreach (var orderId in orderIds)
                messages.AddRange(ServerProxyCommon.Instance.CheckOrderBeforeSend(orderId, newStatus, true, false));
            return GeneralMethods.ShowCheckResultsAndAsk(owner, messages,
                "Смена статуса невозможна, так как заявка заполнена с ошибками",
                "Внимание, некоторые данные внесенны некоректно, продолжить?");
        }
    }
}
