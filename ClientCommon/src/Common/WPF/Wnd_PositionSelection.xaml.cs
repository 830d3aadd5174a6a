/*
 * Position selection dialog. The list's selection mode is set from multiSelect after
 * InitializeComponent. OK copies the selected Position items into SelectedPositions and closes
 * with a true result; any other way of closing leaves SelectedPositions null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для Wnd_PositionSelection.xaml: выбор позиций (Position)
    /// </summary>
    public partial class Wnd_PositionSelection : DXWindow
    {
        public List<Position> Positions { get; private set; }

        /// <summary>
        /// Выбранные позиции (List&lt;Position&gt;)
        /// </summary>
        public object SelectedPositions { get; private set; }

        public Wnd_PositionSelection(List<Position> positions, bool multiSelect)
        {
            Positions = positions;
            InitializeComponent();
            // Must follow InitializeComponent, because lvPositions exists only after it; Extended
            // allows Shift and Ctrl multi-selection.
            lvPositions.SelectionMode = multiSelect ? SelectionMode.Extended : SelectionMode.Single;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Typed object but holds a List<Position>, which is empty when nothing is selected.
            SelectedPositions = lvPositions.SelectedItems.OfType<Position>().ToList();
            DialogResult = true;
            Close();
        }
    }
}
