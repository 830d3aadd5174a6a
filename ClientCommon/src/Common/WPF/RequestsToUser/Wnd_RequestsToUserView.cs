// Written from its callers: the requests to the user ("Запросы исполнителю") and the requests the user
// sent ("Отправленные запросы"), one window of each kind at a time; each request is shown as
// ReqestToUserListDisplayTemplateConverter draws it, the search box keeps the requests holding its text and marks it;
// a double click on a request opens its order in the orders register. The server has no operation to answer a request.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;

namespace Velvotra.Common.WPF.RequestsToUser
{
    /// <summary>
    /// Shows request rows fetched from the server for one user, either those addressed to the user
    /// or those the user sent, keeping one window per kind in a static dictionary until that window
    /// closes. The table is fetched on Loaded and on RefreshData, and every change of the search
    /// text rebuilds the list from the cached view without a new fetch. For each row the converter
    /// is asked twice, first whether the row matches the search text and then for its display
    /// content. A double click hands the row's order id to the caller's handler as a filter.
    /// </summary>
    public class Wnd_RequestsToUserView : Window
    {
        /// <summary>
        /// Keyed by window kind only, so a second request for the same kind returns the existing
        /// window and ignores the new handler, user id and user name.
        /// </summary>
        private static readonly Dictionary<TypeWindow, Wnd_RequestsToUserView> _instances = new Dictionary<TypeWindow, Wnd_RequestsToUserView>();

        private readonly ReqestToUserListDisplayTemplateConverter _converter = new ReqestToUserListDisplayTemplateConverter();
        private readonly TextBox tbSearch = new TextBox();
        private readonly ListBox lbRequests = new ListBox { HorizontalContentAlignment = HorizontalAlignment.Stretch };
        private readonly EventHandler _orderCellClick;
        private readonly Func<DataTable> _fetch;
        private DataView _requests;

        private Wnd_RequestsToUserView(TypeWindow type, EventHandler orderCellClick, string userId, string userName)
        {
            Title = (type == TypeWindow.ForPerformer ? "Запросы исполнителю: " : "Отправленные запросы: ") + userName;
            Width = 600;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ScrollViewer.SetHorizontalScrollBarVisibility(lbRequests, ScrollBarVisibility.Disabled);
            var search = new DockPanel();
            search.Children.Add(new Label { Content = "Поиск:" });
            search.Children.Add(tbSearch);
            var panel = new DockPanel();
            DockPanel.SetDock(search, Dock.Top);
            panel.Children.Add(search);
            panel.Children.Add(lbRequests);
            Content = panel;

            _orderCellClick = orderCellClick;
            // The flag is true only for the sent-requests window. The fetch is deferred, so the
            // server is first called when the window loads.
            _fetch = () => ServerProxyCommon.Instance.GetRequestsToUser(userId, type == TypeWindow.ForCustomer);
            tbSearch.TextChanged += (s, e) => ShowRequests();
            lbRequests.MouseDoubleClick += lbRequests_MouseDoubleClick;
            Loaded += (s, e) => RefreshData();
            // Removing the entry lets the next call build a fresh window, since a closed window
            // cannot be shown again.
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
            // For example, calling getInstance twice returns the same window, while
            // getInstanceForCustomer still creates a separate one.
            if (!_instances.ContainsKey(type))
                _instances[type] = new Wnd_RequestsToUserView(type, orderCellClick, userId, userName);
            return _instances[type];
        }

        public void RefreshData()
        {
            // Replaces the cached view, so later search changes filter the new data.
            _requests = _fetch().DefaultView;
            ShowRequests();
        }

        /// <summary>
        /// Запросы, в тексте которых есть строка поиска (пустая - все), с найденным текстом, выделенным цветом.
        /// </summary>
        private void ShowRequests()
        {
            lbRequests.Items.Clear();
            // Before the first load there is no view, so text typed early leaves the list empty.
            if (_requests == null)
                return;
            foreach (DataRowView row in _requests)
            {
                var value = new object[] { row, tbSearch.Text };
                // Equals against a boxed true treats null or any non-bool result as no match.
                if (Equals(_converter.Convert(value, typeof(bool), "contains", CultureInfo.CurrentCulture), true))
                    lbRequests.Items.Add(new ListBoxItem { Content = _converter.Convert(value, typeof(object), null, CultureInfo.CurrentCulture), Tag = row });
            }
        }

        private void lbRequests_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = lbRequests.SelectedItem as ListBoxItem;
            // Tag holds the row stored when the list was built.
            var row = item == null ? null : (DataRowView)item.Tag;
            // Nothing happens without a selection, without a handler, or when the table has no
            // Order_Id column.
            if (row != null && _orderCellClick != null && row.Row.Table.Columns.Contains("Order_Id"))
                _orderCellClick(this, new CellClickEventArgs { FilterData = new FilterData { FieldName = "Order_Id", TextValue = row["Order_Id"].ToString() } });
        }
    }
}
