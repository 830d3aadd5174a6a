/*
 * Lets the purchase position window pick, edit and delete subsection-year acts for the position's
 * customer. GetNewPurchaseSubsecYearAct loads the customer's acts from the server into a shared
 * cache, merges in the acts already attached to this position, shows a list dialog and keeps that
 * dialog's list as the new cache. The edit and delete handlers act on the selected row of
 * lvPurchaseSubsecYearActs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.PurchasePlan;
using DevExpress.Xpf.Core;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
	public partial class Wnd_PurchasePositionEdit : DXWindow, INotifyPropertyChanged
	{
		public static readonly DependencyProperty IsDataLoadedProperty =
			DependencyProperty.Register("IsDataLoaded", typeof(bool), typeof(Wnd_PurchasePositionEdit), new PropertyMetadata(false));

		public static readonly DependencyProperty AllowEditProperty =
			DependencyProperty.Register("AllowEdit", typeof(bool), typeof(Wnd_PurchasePositionEdit), new PropertyMetadata(false));

		public static readonly DependencyProperty AllowSaveProperty =
			DependencyProperty.Register("AllowSave", typeof(bool), typeof(Wnd_PurchasePositionEdit), new PropertyMetadata(false));

		private PurchaseSubsecYearAct GetNewPurchaseSubsecYearAct()
		{
			ISubsecYearAct selected = null;
			// The server is queried only while the cache is empty, so an empty result is fetched
			// again on the next call.
			if (!_purchaseSubsecYearActCache.Any())
			{
				_purchaseSubsecYearActCache = ServerProxyCommon.Instance.GetPurchaseSubsecYearActForCustomer(
					Data.CustomerId.GetValueOrDefault());
			}
			// Acts on this position that no cached act matches via EqualTo are added, so the
			// dialog also offers them.
			var newPurchaseSubsecYearActs = PurchaseSubsecYearActs
				.Select(s => s.Act)
				.Where(p =>
					_purchaseSubsecYearActCache.All(a => !a.EqualTo(p)));
			_purchaseSubsecYearActCache.AddRange(newPurchaseSubsecYearActs);

			if (_purchaseSubsecYearActCache.Any())
			{
				var window = new Wnd_PurchaseSubsecYearActList(_purchaseSubsecYearActCache, Data.CustomerId.GetValueOrDefault(),
					Velvotra.Common.Constants.EntityType.PurchasePosition);
				window.ShowDialog();
				// The cache is replaced even when the dialog is cancelled, keeping changes made in
				// the list.
				_purchaseSubsecYearActCache = window.PurchaseSubsecYearActs;
				if (window.DialogResult == true)
				{
					selected = window.SelectedItem;
				}
			}
			// When the cache is empty or nothing is chosen, the act is built from null.
			return new PurchaseSubsecYearAct(selected);
		}

		private void BSubsecYearActEdit_OnClick(object sender, RoutedEventArgs e)
		{
			var subsecYearAct =  lvPurchaseSubsecYearActs.SelectedItem as PurchaseSubsecYearActVM;
			if(subsecYearAct == null)
				return;
			try
			{
				// The edit window inherits this window's AllowEdit, and any exception it throws is
				// discarded.
				var window = new Wnd_PurchaseSubsecYearActEdit(subsecYearAct, CustomerCodes) {AllowEdit = AllowEdit};
				window.ShowDialog();
			}
			catch { }
		}

		private void BSubsecYearActDelete_OnClick(object sender, RoutedEventArgs e)
		{
			var subsecYearAct = lvPurchaseSubsecYearActs.SelectedItem as PurchaseSubsecYearActVM;
			if (subsecYearAct == null)
				return;
			subsecYearAct.Delete();
			PurchaseSubsecYearActs.Remove(subsecYearAct);
		}
	}
}
