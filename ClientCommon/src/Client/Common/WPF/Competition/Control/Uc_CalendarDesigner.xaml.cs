/*
 * Code-behind for a XAML user control that reacts to date edits.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace Velvotra.Client.Common.WPF.Competition.Control
{
    public partial class Uc_CalendarDesigner : UserControl
    {
        public Uc_CalendarDesigner()
        {
            InitializeComponent();
        }

        private void DateTime_ValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Any date edit drops the grid's current row selection.
            grid.SelectedItem = null;
        }
    }
}
