using System.Collections.Generic;
using Velvotra.Common.WPF.PreliminaryOrders.ViewModel;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.PreliminaryOrders;
using Velvotra.Security;
using Xunit;

namespace Velvotra.Tests.PreliminaryOrders
{
    /// <summary>
    /// Карточка предварительной заявки (Wnd_PreliminaryOrderEdit): поля правятся по флагам PreliminaryOrderAllowEditTools
    /// над справочниками GetPreliminaryOrderDirectories.
    /// </summary>
    public class PreliminaryOrderEditTests
    {
        [Fact]
        public void Purchase_method_is_editable_only_when_the_order_directories_bring_purchase_methods()
        {
            PermissionSet previous = PermissionSet.LocalPermissions;
            PermissionSet.LocalPermissions = new PermissionSet(new[] { new KeyValuePair<string, string>("PreliminaryOrderEdit", "Draft-Edit") });
            try
            {
                var data = new PreliminaryOrderData { Order = new PreliminaryOrder { PreliminaryOrderId = 5, Status = "Draft" }, StatusByCustomerRoles = new List<string> { "draft" } };
                var directories = new PreliminaryOrderDirectories();
                var tools = new PreliminaryOrderAllowEditTools { EditObjectData = data, Dictionaries = directories };
                Assert.True(tools.AllowEdit);
                Assert.False(tools.PurchaseMethod);

                directories.PurchaseMethods.Add(new PurchaseMethod { Code = 10 });
                Assert.True(tools.PurchaseMethod);
            }
            finally
            {
                PermissionSet.LocalPermissions = previous;
            }
        }
    }
}
