/*
 * Code-behind for a view whose orders grid clears the focused cell when Delete is released over a
 * column whose AllowEditing is anything other than True.
 */
using System.Windows.Input;
using DevExpress.Xpf.Grid;

namespace Velvotra.Common.WPF.ParticipantsApplications.Views
{
    public partial class QuotationQueryInElectronicFormView
    {
        public QuotationQueryInElectronicFormView()
        {
            InitializeComponent();
        }

        private void dgOrders_OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only acts when a row is current and the column is not explicitly editable
            // (AllowEditing is False or Default).
            if (dgOrders.CurrentItem != null
               && dgOrders.CurrentColumn.AllowEditing != DevExpress.Utils.DefaultBoolean.True
               && e.Key == Key.Delete)
            {
                // Writes null to the focused row's field named by the column.
                dgOrders.SetFocusedRowCellValue(dgOrders.CurrentColumn.FieldName, null);
            }
        }
    }
}
