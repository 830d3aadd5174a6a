/*
 * Drives two wizards. The first builds a bare Wizard with two pages and clicks its "Далее >"
 * button. It expects a page's Next handler to hold the wizard by setting Cancel, and otherwise the
 * wizard should move to the following page. The second test sets up OrderImportMaster with an
 * empty local permission set and injects a pasted table and a column mapping into its private
 * fields. It then runs FillOrder and expects a null name cell to become an empty name on both the
 * lot and its first position.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Common.Order;
using Velvotra.Controls;
using Velvotra.Security;
using Xunit;

namespace Velvotra.Tests.OrderImport
{
    public class WizardTests
    {
        [Fact]
        public void Next_stays_on_a_page_whose_check_cancels_and_goes_on_in_page_order_otherwise()
        {
            var wizard = new Wizard();
            var options = new WizardPage();
            var data = new WizardPage();
            wizard.Pages.Add(options);
            wizard.Pages.Add(data);
            wizard.CurrentPage = options;
            bool valid = false;
            // The handler reads valid each time it runs, so flipping the variable changes the
            // outcome of the next click.
            options.Next += (s, e) => e.Cancel = !valid;
            var next = FindButton(wizard, "Далее >");

            next.PerformClick();
            Assert.Same(options, wizard.CurrentPage);

            valid = true;
            next.PerformClick();
            Assert.Same(data, wizard.CurrentPage);
            Assert.Equal(1, wizard.SelectedIndex);
        }

        [Fact]
        public void Check_reads_a_cleared_cell_of_the_pasted_table_as_empty()
        {
            PermissionSet.LocalPermissions = new PermissionSet(new KeyValuePair<string, string>[0]);
            using (var master = new OrderImportMaster(1, new List<Pair<string, int>> { new Pair<string, int>("Конкурс", 1) }, true))
            {
                var table = new DataTable();
                table.Columns.Add("Наименование");
                table.Columns.Add("ОКПД");
                table.Rows.Add("Бумага", "17.12");
                table.Rows.Add(null, "17.23");  // the name cleared in the grid
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                typeof(OrderImportMaster).GetField("_importTable", flags).SetValue(master, table);
                var columns = (List<IntegrationColumn>)typeof(OrderImportMaster).GetField("_columns", flags).GetValue(master);
                // Each system column gets a header of the pasted table as its UserType, so
                // FillOrder can find the matching cell.
                columns.Find(c => c.SystemName == "Наименование").UserType = "Наименование";
                columns.Find(c => c.SystemName == "Код ОКДП").UserType = "ОКПД";

                typeof(OrderImportMaster).GetMethod("FillOrder", flags).Invoke(master, null);

                var order = (Velvotra.Messages.Orders.Order)typeof(OrderImportMaster).GetField("_order", flags).GetValue(master);
                Assert.Equal(new[] { "Бумага", "" }, order.Lots.Select(l => l.Positions[0].Name));
                Assert.Equal(new[] { "Бумага", "" }, order.Lots.Select(l => l.Name));
            }
        }

        /// <summary>
        /// Searches nested controls depth-first and returns the first Button with exactly this
        /// text, or null.
        /// </summary>
        private static Button FindButton(Control parent, string text)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is Button button && button.Text == text)
                    return button;
                var inner = FindButton(control, text);
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }
}
