/*
 * Edits the standard text and the actual flag of order remark types. A background load fills a
 * dictionary from remark type to text, and the combo is filled from its keys. Saving can start two
 * independent requests: one for a changed flag, which replaces the type's key, and one for changed
 * text, gated by the EditRemarkStandardText permission. IsDataChanged is recomputed from the
 * controls on each edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Orders;
using Velvotra.Security;

namespace Velvotra.Common.WPF.Order
{
	public partial class Wnd_StandardOrderRemark
	{
		/// <summary>
		/// Registered as dependency properties so XAML can bind to them; both default to false.
		/// </summary>
		public static readonly DependencyProperty IsDataChangedProperty =
			DependencyProperty.Register("IsDataChanged", typeof (bool), typeof (Wnd_StandardOrderRemark), new PropertyMetadata(false));

		public static readonly DependencyProperty IsDataLoadingProperty =
			DependencyProperty.Register("IsDataLoading", typeof (bool), typeof (Wnd_StandardOrderRemark), new PropertyMetadata(false));

		/// <summary>
		/// One worker runs the load and both kinds of save.
		/// </summary>
		private readonly MyBackgroundWorker _myBackgroundWorker;

		public Wnd_StandardOrderRemark()
		{
			_myBackgroundWorker = new MyBackgroundWorker();

			InitializeComponent();
			// Called after InitializeComponent because the completion callback fills
			// cbRemarkTypes.
			LoadData();
		}

		private List<OrderRemarksType> RemarkTypes { get; set; }
		/// <summary>
		/// Values may be null; every reader treats null as no text. RemarkTypes is rebuilt from
		/// these keys whenever they change.
		/// </summary>
		private Dictionary<OrderRemarksType, string> StandardRemarksDictionary { get; set; }

		public bool IsDataChanged
		{
			get { return (bool) GetValue(IsDataChangedProperty); }
			set { SetValue(IsDataChangedProperty, value); }
		}

		public bool IsDataLoading
		{
			get { return (bool) GetValue(IsDataLoadingProperty); }
			set { SetValue(IsDataLoadingProperty, value); }
		}

		private void LoadData()
		{
			IsDataLoading = true;

			_myBackgroundWorker.UseBackgroundWorker(
				(o, args) =>
				{
					args.Result = ServerProxyCommon.Instance.GetOrderRemarksStandard();
				},
				(o, args) =>
				{
					// Any other result, including null, counts as a load failure and leaves the
					// combo empty.
					if(args.Result is Dictionary<OrderRemarksType, string>)
					{
						StandardRemarksDictionary = (Dictionary<OrderRemarksType, string>) args.Result;
						RemarkTypes = StandardRemarksDictionary.Keys.ToList();
						cbRemarkTypes.ItemsSource = RemarkTypes;
						// Selecting the first type raises SelectionChanged, which copies its text
						// and flag into the controls.
						cbRemarkTypes.SelectedIndex = 0;
					}
					else
						DXMessageBox.Show(this, "Ошибка загрузки данных", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);

					IsDataLoading = false;
				});
		}

		private void SaveData()
		{
			// Never null here, because btSaveRemarkText_Click returns early when nothing is
			// selected.
			var rt = cbRemarkTypes.SelectedItem as OrderRemarksType;
			// Built from the original type and the trimmed text before any flag change replaces
			// the key.
			var orderRemarkStandard = new OrderRemarksStandard {RemarkType = rt, StandardText = tbStandardText.Text.Trim()};
			if(!(ceActual.IsChecked == rt.Actual))
			{
				// Picks the text to keep under the replaced key. With stored "A" and box "B", the
				// result is "B". With an empty box, "A" is kept. With box "A " (trailing space),
				// the untrimmed comparison differs, so the trimmed "A" is used.
				var temp = (StandardRemarksDictionary[rt] == null || (StandardRemarksDictionary[rt] != null && StandardRemarksDictionary[rt] != tbStandardText.Text)) &&
							tbStandardText.Text != ""
							? tbStandardText.Text.Trim()
							: StandardRemarksDictionary[rt];
				// A null checkbox state is saved as false.
				var nrt = new OrderRemarksType(rt.Id, rt.Text, ceActual.IsChecked.GetValueOrDefault());
				IsDataLoading = true;

				// Runs asynchronously, so the permission check and text save below start without
				// waiting for it.
				_myBackgroundWorker.UseBackgroundWorker(
					(o, args) =>
					{
						args.Result = ServerProxyCommon.Instance.SaveOrderRemarkTypesActual(nrt);
					},
					(o, args) =>
					{
						if(args.Result as bool? == true)
						{
							// The flag is part of the key, so the entry is re-keyed under nrt, and
							// the combo is rebuilt and reselected.
							StandardRemarksDictionary.Remove(rt);
							StandardRemarksDictionary[nrt] = temp;
							RemarkTypes = StandardRemarksDictionary.Keys.ToList();
							cbRemarkTypes.ItemsSource = RemarkTypes;
							cbRemarkTypes.SelectedItem = nrt;
						}
						IsDataLoading = false;
					});
			}

			// The flag request above has already been sent whether or not this permission is held.
			if(!PermissionSet.LocalPermissions["Order", "EditRemarkStandardText"])
			{
				DXMessageBox.Show(this, "Недостаточно прав!", "Сохранение", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			// Text is saved only when it is non-empty and differs from the stored value. An empty
			// box never clears stored text.
			if(StandardRemarksDictionary[rt] == null || (StandardRemarksDictionary[rt] != null && StandardRemarksDictionary[rt] != tbStandardText.Text))
			{
				if(tbStandardText.Text != "")
				{
					IsDataLoading = true;

					_myBackgroundWorker.UseBackgroundWorker(
						(o, args) =>
						{
							args.Result = ServerProxyCommon.Instance.SaveOrderRemarksStandard(orderRemarkStandard);
						},
						(o, args) =>
						{
							if(args.Result as bool? == true)
							{
								DXMessageBox.Show(this, "Формулировка успешно сохранена.", "Сохранение", MessageBoxButton.OK, MessageBoxImage.Information);
								// Stored under whichever type is selected when this completes,
								// which may already be nrt.
								StandardRemarksDictionary[(OrderRemarksType) cbRemarkTypes.SelectedItem] = orderRemarkStandard.StandardText;
							}

							IsDataLoading = false;
						});
				}
			}
		}

		private void cbRemarkTypes_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			var orderRemarksType = (OrderRemarksType) cbRemarkTypes.SelectedItem;
			if(orderRemarksType != null && StandardRemarksDictionary != null && StandardRemarksDictionary.ContainsKey(orderRemarksType))
			{
				tbStandardText.Text = StandardRemarksDictionary[orderRemarksType] ?? "";
				ceActual.IsChecked = orderRemarksType.Actual;
				// The controls were just loaded from the stored values, so this comes out false
				// and clears any change state left by the previous type.
				IsDataChanged = !(ceActual.IsChecked == orderRemarksType.Actual) ||
				                (StandardRemarksDictionary[orderRemarksType] == null && tbStandardText.Text != "") ||
				                (StandardRemarksDictionary[orderRemarksType] != null && tbStandardText.Text != "" &&
				                 StandardRemarksDictionary[orderRemarksType] != tbStandardText.Text);
			}
			else
			{
				tbStandardText.Text = "";
				// A null state marks that no type is selected.
				ceActual.IsChecked = null;
			}
		}

		private void btSaveRemarkText_Click(object sender, RoutedEventArgs e)
		{
			if(cbRemarkTypes.SelectedItem == null)
			{
				DXMessageBox.Show(this, "Не выбран тип замечания по заявке.", "Сохранение", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			SaveData();
		}

		private void btClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void ceActual_Checked(object sender, RoutedEventArgs e)
		{
			var orderRemarksType = cbRemarkTypes.SelectedItem as OrderRemarksType;
			if(orderRemarksType != null)
			{
				// Changed when the flag differs, or when non-empty text differs from the stored
				// value. Stored "A" with an empty box counts as unchanged.
				IsDataChanged = ceActual.IsChecked != orderRemarksType.Actual ||
				                ((StandardRemarksDictionary[orderRemarksType] == null ||
				                  StandardRemarksDictionary[orderRemarksType] != tbStandardText.Text) && tbStandardText.Text != "");
			}
		}

		private void tbStandardText_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			var orderRemarksType = cbRemarkTypes.SelectedItem as OrderRemarksType;
			if(orderRemarksType != null)
			{
				// Same rule as ceActual_Checked.
				IsDataChanged = ceActual.IsChecked != orderRemarksType.Actual ||
				                ((StandardRemarksDictionary[orderRemarksType] == null ||
				                  StandardRemarksDictionary[orderRemarksType] != tbStandardText.Text) && tbStandardText.Text != "");
			}
        }
    }
}
