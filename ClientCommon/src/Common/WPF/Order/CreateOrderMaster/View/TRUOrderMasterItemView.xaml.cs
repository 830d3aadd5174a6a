/*
 * Code-behind for a WPF user control with a DevExpress grid, adding one handler that commits cell
 * edits as they happen.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.View
{
    /// <summary>
    /// Interaction logic for TRUOrderMasterItemView.xaml
    /// </summary>
    public partial class TRUOrderMasterItemView : UserControl
    {
        public TRUOrderMasterItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pushes the active editor's value to the bound data at once; a sender that is not a
        /// TableView is ignored.
        /// </summary>
        private void GridControl_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            (sender as TableView)?.PostEditor();
        }
    };
}
