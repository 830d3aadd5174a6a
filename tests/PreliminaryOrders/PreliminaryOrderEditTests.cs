/*
 * Tests the preliminary order card in two ways. The first test checks the
 * PreliminaryOrderAllowEditTools flags under a replaced PermissionSet.LocalPermissions holding
 * only PreliminaryOrderEdit "Draft-Edit", and restores the previous set in finally. The second
 * writes a PreliminaryOrder to a MemoryStream and reads it back through the stream constructor.
 */
using System.Collections.Generic;
using System.IO;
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
                // A Draft order whose customer-role statuses include "draft", matching the granted
                // permission.
                var data = new PreliminaryOrderData { Order = new PreliminaryOrder { PreliminaryOrderId = 5, Status = "Draft" }, StatusByCustomerRoles = new List<string> { "draft" } };
                var directories = new PreliminaryOrderDirectories();
                var tools = new PreliminaryOrderAllowEditTools { EditObjectData = data, Dictionaries = directories };
                Assert.True(tools.AllowEdit);
                // Editing is allowed, but with empty directories the purchase method stays locked.
                Assert.False(tools.PurchaseMethod);

                directories.PurchaseMethods.Add(new PurchaseMethod { Code = 10 });
                // Adding one method to the same directories object turns the flag on, with no new
                // tools object needed.
                Assert.True(tools.PurchaseMethod);
            }
            finally
            {
                PermissionSet.LocalPermissions = previous;
            }
        }

        [Fact]
        public void An_order_with_a_national_project_but_no_project_names_goes_through_the_stream()
        {
            var stream = new MemoryStream();
            new PreliminaryOrder { PreliminaryOrderId = 5, NationalProjectId = 3 }.Write(stream);
            // Rewinds the stream so the constructor reads from the start.
            stream.Position = 0;

            var copy = new PreliminaryOrder(stream);
            // A national project code and name that were never set are expected back as empty
            // strings, not null.
            Assert.Equal(new object[] { 5, 3, "", "" }, new object[] { copy.PreliminaryOrderId, copy.NationalProjectId, copy.NationalProjectCode, copy.NationalProject });
        }
    }
}
