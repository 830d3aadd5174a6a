/*
 * Window listing often-used order remarks, driven by a view model it creates itself. In selection
 * mode a row double-click chooses a remark, otherwise it opens the remark for editing. The view
 * model calls Apply to close with a positive result, after which the caller reads SelectedRemark.
 */
using Velvotra.Common;
using Velvotra.Common.WPF.OftenUsedOrderRemarks.ViewModels;
using Velvotra.Messages.Entities;
using System.Windows;
using DevExpress.Xpf.Grid;

namespace Velvotra.Common.WPF
{
	/// <summary>
	/// Interaction logic for Wnd_OftenUsedOrderRemarkList.xaml
	/// </summary>
	public partial class Wnd_OftenUsedOrderRemarkList : Window
	{
		/// <summary>
		/// Null when there is no view model or no highlighted row.
		/// </summary>
		public OftenUsedOrderRemark SelectedRemark => (DataContext as OftenUsedOrderRemarkListVM)?.SelectedOftenRemark?.Source;

		public Wnd_OftenUsedOrderRemarkList(bool isSelection = false)
		{
			// The view model is assigned before InitializeComponent, so XAML bindings resolve
			// against it from the start.
			DataContext = new OftenUsedOrderRemarkListVM(isSelection) { ApplyAction = Apply };

			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			((OftenUsedOrderRemarkListVM)DataContext).WindowLoadedCommand.Execute(null);
		}

		/// <summary>
		/// Двойной щелчок при выборе выбирает замечание, иначе открывает его на изменение
		/// </summary>
		private void TableView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			var vm = (OftenUsedOrderRemarkListVM)DataContext;
			var command = vm.IsSelection ? vm.ChooseCommand : vm.EditOftenRemarkCommand;
			// A double-click runs nothing when the chosen command refuses the current row.
			if (command.CanExecute(vm.SelectedOftenRemark))
				command.Execute(vm.SelectedOftenRemark);
		}

		private void Apply()
		{
			// A true result lets the ShowDialog caller know a remark was confirmed.
			DialogResult = true;
			Close();
		}
	}
}
