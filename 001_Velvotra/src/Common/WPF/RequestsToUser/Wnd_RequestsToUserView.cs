// Written from its callers (declared nowhere in the first commit): the requests to the user ("Запросы исполнителю") and the requests the user
// sent ("Отправленные запросы"), one window of each kind at a time; a double click on a request opens its order in the orders register.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Input;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;

namespace Velvotra.Common.WPF.RequestsToUser
{
    public class Wnd_RequestsToUserView : DirectoryWindow
    {
        private static readonly Dictionary<TypeWindow, Wnd_RequestsToUserView> _instances = new Dictionary<TypeWindow, Wnd_RequestsToUserView>();

        private readonly EventHandler _orderCellClick;

        private Wnd_RequestsToUserView(TypeWindow type, EventHandler orderCellClick, string userId, string userName)
            : base((type == TypeWindow.ForPerformer ? "Запросы исполнителю: " : "Отправленные запросы: ") + userName, false,
                   () => ServerProxyCommon.Instance.GetRequestsToUser(userId, type == TypeWindow.ForCustomer))
        {
            _orderCellClick = orderCellClick;
            dgMain.MouseDoubleClick += dgMain_MouseDoubleClick;
            Closed += (s, e) => _instances.Remove(type);
        }

        public static Wnd_RequestsToUserView getInstance(EventHandler orderCellClick, string userId, string userName)
        {
            return GetInstance(TypeWindow.ForPerformer, orderCellClick, userId, userName);
        }

        public static Wnd_RequestsToUserView getInstanceForCustomer(EventHandler orderCellClick, string userId, string userName)
        {
            return GetInstance(TypeWindow.ForCustomer, orderCellClick, userId, userName);
        }

        private static Wnd_RequestsToUserView GetInstance(TypeWindow type, EventHandler orderCellClick, string userId, string userName)
        {
            if (!_instances.ContainsKey(type))
                _instances[type] = new Wnd_RequestsToUserView(type, orderCellClick, userId, userName);
            return _instances[type];
        }

        private void dgMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var row = dgMain.SelectedItem as DataRowView;
            if (row != null && _orderCellClick != null && row.Row.Table.Columns.Contains("Order_Id"))
                _orderCellClick(this, new CellClickEventArgs { FilterData = new FilterData { FieldName = "Order_Id", TextValue = row["Order_Id"].ToString() } });
        }
    }
}
