using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Список товарных позиций плана-графика; в режиме выбора возвращает Id отмеченных позиций
    /// </summary>
    public partial class Wnd_PlanPositions : DXWindow
    {
        /// <summary>
        /// Id выбранных позиций (после "Выбрать")
        /// </summary>
        public List<int> SelectedItemsIDs { get; private set; } = new List<int>();

        public Wnd_PlanPositions(bool toSelection, List<ISubstantiationPosition> positions)
        {
            InitializeComponent();
            btnSelect.Visibility = toSelection ? Visibility.Visible : Visibility.Collapsed;
            gcPositions.ItemsSource = positions;
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            SelectedItemsIDs = gcPositions.SelectedItems.Cast<ISubstantiationPosition>().Select(p => p.Id).ToList();
            DialogResult = true;
        }
    }
}
