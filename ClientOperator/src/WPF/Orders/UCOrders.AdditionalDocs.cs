/*
 * Decides whether the current operator may edit an order's additional documents. GetEditPermission
 * grants edit through a status-specific permission, a creator match or ownership.
 * CheckAllowEditAditionalDocs then narrows that result by signatures, customer-role statuses and,
 * on one system, cooperative orders.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.DataSets;
using Velvotra.Security;
using OrderCategory = Velvotra.Entities.OrderCategory;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using System.Windows.Markup;

namespace Velvotra.Client.Operator.WPF.Orders
{
    /// <summary>
    /// Interaction logic for UCOrders.xaml
    /// </summary>
    public partial class UCOrders : CustomUserControl, ITools
    {
        /// <summary>
        /// Проверка доступности кнопки 'Доп.документы'
        /// </summary>
        /// <returns></returns>
        bool CheckAllowEditAditionalDocs(DataRowView order, OrderDS additionalDS)
        {
            // The base permission comes first; each later step can only turn it off.
            bool allowEdit = this.GetEditPermission(order, additionalDS);

            // A signed order (SignsCount above zero) stays editable only with EditSignedOrder. A
            // missing column or a null count passes, so SignsCount 2 without that permission gives
            // false.
            allowEdit = allowEdit && ((order.DataView.Table.Columns.Contains("SignsCount") == false) ||
                                       (order["SignsCount"] == null) || (order["SignsCount"] is DBNull) || ((int)order["SignsCount"] <= 0) ||
                                       (PermissionSet.LocalPermissions["Order", "EditSignedOrder"]));

            // Without IgnoreCustomerRoles, the order's status must be listed in
            // OrderStatusByCustomerRoles when that table exists.
            allowEdit = allowEdit && (PermissionSet.LocalPermissions["Order", "IgnoreCustomerRoles"] ||
                                      !additionalDS.Tables.Contains("OrderStatusByCustomerRoles") ||
                                      (additionalDS.Tables["OrderStatusByCustomerRoles"].Select("Order_Status = '" + Convert.ToString(order["Order_Status"]) + "' ").Length > 0));

            if (SystemUUID.IsAltaiKrai)
            {
                // Any CoopOrder row blocks editing here.
                allowEdit = allowEdit && (!additionalDS.Tables.Contains("CoopOrder") || (additionalDS.Tables["CoopOrder"].Rows.Count <= 0));
            }

            // Raised on every call, whether or not the result changed.
            OnPropertyChanged("AllowEdit");

            return allowEdit;
        }
        private bool GetEditPermission(DataRowView order, OrderDS additionalDS)
        {
            var status = Convert.ToString(order["Order_Status"]);

            // Creator is null when the column is absent or holds DBNull.
            var creatorId = order.DataView.Table.Columns.Contains("Creator") && !(order["Creator"] is DBNull) ? (int?)order["Creator"] : null;

            var isMyOrder = additionalDS.Tables.Contains("OrderOwners") &&
                additionalDS.Tables["OrderOwners"].Select("User_Id = '" + OperatorConfig.Instance.Common.Transport.UserId + "'").Length != 0;

            // Keys are built from the status, so status "New" checks "New-Edit". Because && binds
            // tighter than ||, the owner test is ANDed with EditByOwner. Ownership comes from
            // OrderOwners when UseMultipleOwnersForOrder is set, otherwise from the Owner column.
            return PermissionSet.LocalPermissions["Order", status + "-Edit"]
                || (PermissionSet.LocalPermissions["Order", status + "-EditByCreator"] && Equals(order["Cust_Id"], creatorId))
                || ((Parameters.Instance["UseMultipleOwnersForOrder"] && isMyOrder)
                    || (!Parameters.Instance["UseMultipleOwnersForOrder"] && order["Owner"].ToString() == OperatorConfig.Instance.Common.Transport.UserId))
                        && PermissionSet.LocalPermissions["Order", status + "-EditByOwner"];
        }
    }
}
