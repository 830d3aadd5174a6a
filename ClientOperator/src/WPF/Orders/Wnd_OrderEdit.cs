/*
 * Part of the order-edit window that edits a lot's guarantees (offer, contract, warranty,
 * prepayment) held in the AdditionalDS dataset, and handles a few grid and toolbar events.
 * SetAllGuarantee builds a LotGuaranteesDataClass for the selected lot, with one entry per
 * distinct recipient of the lot's positions. Each entry gets that recipient's existing guarantee
 * row and bank accounts fetched from the server. It then opens Wnd_GuaranteeEdit modally, and if
 * the dialog reports changes, SetProvisionData writes them back into the Guarantee and
 * OrderLotGuarantee tables through SetGuaranteeData. GetGuaranteeText reads the same tables to
 * produce the text shown in a lot's guarantee cell. The remaining handlers style grid cell
 * editors, attach help, and open the lot criteria dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF.Lot;
using Velvotra.Common;
using Velvotra.Common.WPF.Criteria;
using Velvotra.Common.WPF.Provision;
using Velvotra.Config;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Provision;
using Velvotra.Security;
using LotGuarantee = Velvotra.Common.LotGuarantee;

namespace Velvotra.Client.Operator.WPF.Orders
{
	public partial class Wnd_OrderEdit : Window, INotifyPropertyChanged
	{
		/// <summary>
		/// Type ids 1 to 4 select the Offer, Contract, Warranty and Prepayment account kinds and
		/// permissions. Any other id gets no accounts, an empty permission name, and AllowEdit as
		/// its edit flag. The guard on CompetitionValue continues when the value is null, is
		/// neither 0 nor 4, the lot sum is positive, or the type is 3. For example, competition 4
		/// with lot sum 0 and type 1 returns silently.
		/// </summary>
		private void SetAllGuarantee(int guaranteeTypeId)
		{
			var row = dgLots.SelectedItem as DataRowView;
			if (row == null) return;
			if (cbCompetitionType.EditValue == null) return;
			// A null lot sum is treated as 0, so lots without a sum still reach the guard below.
			var lotSum = row.Row.IsNull("Order_Lot_Sum") ? 0 : (decimal)row.Row["Order_Lot_Sum"];
			if (!(CompetitionValue == null || ((int)CompetitionValue != 0 && (int)CompetitionValue != 4) || (lotSum > 0 || guaranteeTypeId == 3))) return;
			var result = new LotGuaranteesDataClass();
			result.LotSumm = lotSum;
			result.GuaranteeTypeId = guaranteeTypeId;
			result.LotId = Convert.ToInt32(row["Order_Lot_Id"]);
			result.LotNumber = Convert.ToInt32(row["Order_Lot_Numer"]);
			result.ForJointTrades = SavedCooperativeCompetition;
			result.HasNumericAmount = SavedOrderData.HasNumericAmount;
			// CoopOrder is true only when the CoopOrders table exists and holds at least one row.
			result.CoopOrder = _additionalDS.Tables.Contains("CoopOrders") && _additionalDS.Tables["CoopOrders"].Rows.Count > 0;

            // The type pattern skips DBNull and any non-int value, so banking support is filled
            // only when an id is actually set.
            if (this.SavedOrderData["BankingSupport_Id"] is int)
            {
                // Получение признака казначейского сопровождения
                SetBankingSupport(result);
            }

            // Distinct recipients are collected in first-seen order; this order decides which
            // customer the dialog opens on. Rows marked deleted are skipped.
            var customers = new List<int>();
			foreach (
				var rowPos in
				AdditionalDS.Tables["Order_Pos"].Select("Order_Lot_Id = " + row["Order_Lot_Id"]))
			{
				if (rowPos.RowState == DataRowState.Deleted) continue;
				// The direct cast requires every position of the lot to have a non-null integer
				// Recipient_Id.
				var customerId = (int)rowPos["Recipient_Id"];
				if (!customers.Contains(customerId))
					customers.Add(customerId);
			}
			// The check comes before any server call, because the accounts below are requested by
			// OrderId, which an unsaved order does not yet have.
			if (OrderId <= 0)
			{
				DXMessageBox.Show(this, "Необходимо предварительно сохранить заявку", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}
			var customerAccounts = new List<CustomerAccount>();
			string permission = string.Empty;
			string guarantyType;
			if (guaranteeTypeId == 1)
			{
				customerAccounts.AddRange(ServerProxyCommon.Instance.GetCustomerAccounts(customers, 0, OrderId, "Offer"));
				permission = "EditOfferGuaranteeInOrder";
			}
			else if (guaranteeTypeId == 2)
			{
				customerAccounts.AddRange(ServerProxyCommon.Instance.GetCustomerAccounts(customers, 0, OrderId, "Contract"));
				permission = "EditContractGuaranteeInOrder";
			}
			else if (guaranteeTypeId == 3)
			{
				customerAccounts.AddRange(ServerProxyCommon.Instance.GetCustomerAccounts(customers, 0, OrderId, "Warranty"));
				permission = "EditWarrantyGuaranteeInOrder";
			}
			else if (guaranteeTypeId == 4)
			{
				customerAccounts.AddRange(ServerProxyCommon.Instance.GetCustomerAccounts(customers, 0, OrderId, "Prepayment"));
				permission = "EditPrepaymentInOrder";
			}

			// This is the default description for the guarantee type. It is null when the table is
			// absent (the indexer then returns null) or when no row matches.
			guarantyType = AdditionalDS.Tables["GuaranteeDescriptionByCompType"]
				?.Select("GuaranteeType = " + guaranteeTypeId)
				?.FirstOrDefault()
				?.Field<string>("GuaranteeDescription");
			foreach (var customerId in customers)
			{
				// Find uses the composite key (lot, customer, type), so each customer has at most
				// one link row per guarantee type.
				var guaranteeRow = AdditionalDS.Tables["OrderLotGuarantee"].Rows.Find(new object[] { result.LotId, customerId, guaranteeTypeId });
				var customerRow = AdditionalDS.Tables["Customer"]?.Rows.Find(new object[] { customerId });
				var customerGuaranteeData = new CustomerGuaranteeDataClass
				{
					ParentObject = result,
					CustomerPositionsSumm = GetOrderPosSumByCustomer((int)row["Order_Lot_Id"], customerId),
					CustomerQualifiersSumm = GetOrderQualifiersSumByCustomer((int)row["Order_Lot_Id"], customerId),
					CustomerFullName = customerRow?["FullName"].ToString(),
					CustomerShortName = customerRow?["Cust_Name"].ToString(),
					CustomerId = customerId,
					AdditionalGuaranteeInformation = guarantyType,
					AccountsInformation = new List<AccountInformationDataClass>(),
					PrepaymentGuaranteePercent = AdditionalDS.Tables["Guarantee"]?.Select("Type = 4" + "and Customer = " + customerId)?.FirstOrDefault()?.Field<decimal>("Percent")
				};
				// Stored values override the defaults only when a link row exists and points to a
				// guarantee. The description falls back to the type default, then to an empty
				// string.
				if (!(guaranteeRow == null || guaranteeRow.IsNull("GuaranteeId")))
				{
					var guaranteeRecord = guaranteeRow.GetParentRow("OrderLotGuarantee_Guarantee");
					if (guaranteeRecord != null)
					{
						customerGuaranteeData.AdditionalGuaranteeInformation = !string.IsNullOrEmpty(guaranteeRecord["Description"].ToString()) ? guaranteeRecord["Description"].ToString() : guarantyType ?? string.Empty;
						customerGuaranteeData.PersonalAccount = guaranteeRecord["PersonalAccount"].ToString();
						customerGuaranteeData.SettlementAccount = guaranteeRecord["CurrentAccount"].ToString();
						customerGuaranteeData.BIC = guaranteeRecord["BIK"].ToString();
						customerGuaranteeData.BankName = guaranteeRecord["BankName"].ToString();
						customerGuaranteeData.CorrespondentAccount = guaranteeRecord["CorrespondentAccount"].ToString();
						customerGuaranteeData.GuaranteeId = Convert.ToInt32(guaranteeRecord["Guarantee_Id"]);
						customerGuaranteeData.GuaranteeSumm = Convert.ToDecimal(guaranteeRecord["Sum"]);
						customerGuaranteeData.OtherInformation = guaranteeRecord["OtherInformation"].ToString();
						customerGuaranteeData.Percent = Convert.ToDecimal(guaranteeRecord["Percent"]);
						// The optional delivery and service values map DBNull to null, so an empty
						// database value stays distinct from zero.
						customerGuaranteeData.DeliveryGuaranteeSum = (decimal?)(guaranteeRecord["DeliveryGuaranteeSum"] == DBNull.Value ? null : guaranteeRecord["DeliveryGuaranteeSum"]);
						customerGuaranteeData.DeliveryGuaranteePercent = (decimal?)(guaranteeRecord["DeliveryGuaranteePercent"] == DBNull.Value ? null : guaranteeRecord["DeliveryGuaranteePercent"]);
						customerGuaranteeData.ServiceGuaranteeSum = (decimal?)(guaranteeRecord["ServiceGuaranteeSum"] == DBNull.Value ? null : guaranteeRecord["ServiceGuaranteeSum"]);
						customerGuaranteeData.ServiceGuaranteePercent = (decimal?)(guaranteeRecord["ServiceGuaranteePercent"] == DBNull.Value ? null : guaranteeRecord["ServiceGuaranteePercent"]);
					}
				}
				// ContractLifeCycle is cast directly to bool and must not be DBNull. Delivery and
				// service sums come from the first condition row for this customer, with DBNull
				// read as 0.
				if ((bool)this.SavedOrderData["ContractLifeCycle"] && this.AdditionalDS.Tables["ContractLifeCycleConditions"] != null)
				{
					DataRow sumRow = this.AdditionalDS.Tables["ContractLifeCycleConditions"].Rows.Cast<DataRow>()
						.ToList().FirstOrDefault(x => (int)x["Cust_Id"] == customerId);
					if (sumRow != null)
					{
						customerGuaranteeData.DeliverySum = sumRow["DeliverySum"] == DBNull.Value ? 0 : (decimal)sumRow["DeliverySum"];
						customerGuaranteeData.ServiceSum = sumRow["ServiceSum"] == DBNull.Value ? 0 : (decimal)sumRow["ServiceSum"];
					}
				}
				// Accounts flagged IsAuthorizedAgency match every customer, so they appear in each
				// customer's account list alongside that customer's own accounts.
				foreach (var account in customerAccounts
					.Where(account => account.Cust_Id == customerId || account.IsAuthorizedAgency))
				{
					var accountInformation = new AccountInformationDataClass(account);
					customerGuaranteeData.AccountsInformation.Add(accountInformation);
				}
				result.CustomersGuaranteeCollection.Add(customerGuaranteeData);
			}
			result.ApplyChanges();
			// The collection is empty when the lot has no non-deleted positions, and then only the
			// message at the end is shown.
			if (result.CustomersGuaranteeCollection.Any())
			{
				bool accessEnable;
				if (guaranteeTypeId == 1)
				{
					accessEnable = !_readOnlyData.OfferGuarantee;
				}
				else if (guaranteeTypeId == 2)
				{
					accessEnable = !_readOnlyData.ContractGuarantee;
				}
				else if (guaranteeTypeId == 3)
				{
					accessEnable = !_readOnlyData.WarrantyGuarantee;
				}
				else if (guaranteeTypeId == 4)
				{
					accessEnable = !_readOnlyData.Prepayment;
				}
				else
				{
					accessEnable = AllowEdit;
				}
				// The dialog opens on the first collected customer. It is read-only when editing
				// is off or guarantees are locked. Percent recalculation needs the EnergyService
				// column to exist and be false. ForLifeCycle applies only to contract guarantees
				// (type 2).
				var wndGuaranteeEdit = new Wnd_GuaranteeEdit(result.LotId, result.CustomersGuaranteeCollection[0].CustomerId, guaranteeTypeId, true)
				{
					ReadOnly = !AllowEdit || _readOnlyData.Guarantee,
					AllowEditGuaranteeSumm = accessEnable,
					LotCustomerGuarantiesList = result,
					AllowRecalculatePercent = SavedOrderData.Table.Columns.Contains("EnergyService") &&
											  !Convert.ToBoolean(this.SavedOrderData["EnergyService"]) && accessEnable,
					CustomAccountInformationEditEnabled = PermissionSet.LocalPermissions["Provision", permission],
					AllowDelete = accessEnable,
					ForLifeCycle = (bool)this.SavedOrderData["ContractLifeCycle"] && guaranteeTypeId == 2
				};

				if (guaranteeTypeId == 1)
				{
					// Only offer guarantees set account editing here.
					wndGuaranteeEdit.AllowEditGuaranteeAccount = PermissionSet.LocalPermissions["Provision", "EditOfferGuaranteeAccountsInOrder"];
				}

				wndGuaranteeEdit.UpdateWindowLayout();
				wndGuaranteeEdit.ShowDialog();
				// Data is written back only when the dialog asks for it. The Order_Lot expressions
				// are then recalculated so that derived lot columns pick up the new guarantee
				// values.
				if (wndGuaranteeEdit.NeedParentWindowUpdateData)
				{
					SetProvisionData(result);
					Utils.UpdateExpressions(AdditionalDS.Tables["Order_Lot"]);
				}
			}
			else
			{
				DXMessageBox.Show(this, "Отсутствуют сохранённые позиции, заказчики или у заказчиков нет банковских реквизитов");
			}
		}

        /// <summary>
        /// IsTreasureSupport is true only when the matching BankingSupports row has the EisCode
        /// TREASURE_SUPPORT; a missing row yields a null code and therefore false.
        /// TreasurySupportType is set only when the order has a treasury support type id.
        /// </summary>
        private void SetBankingSupport(LotGuaranteesDataClass lotGuaranteesData)
        {
            // Получение вида казначейского сопровождения                    
            string bankingSupportCode = this.AdditionalDS.Tables["BankingSupports"]
                .Select("PlanBankingSupport_Id = " + this.SavedOrderData["BankingSupport_Id"])
                .FirstOrDefault()?["EisCode"]?.ToString();
            lotGuaranteesData.IsTreasureSupport = bankingSupportCode == "TREASURE_SUPPORT";
            if (this.SavedOrderData["TreasurySupportType_Id"] != null &&
                this.SavedOrderData["TreasurySupportType_Id"] != DBNull.Value)
            {
                lotGuaranteesData.TreasurySupportType = this.AdditionalDS.Tables["TreasurySupportType"].Select("TreasurySupportType_Id = " + (int)this.SavedOrderData["TreasurySupportType_Id"]).FirstOrDefault()?["EisCode"]?.ToString();
            }
        }

        /// <summary>
        /// Mirrors each customer entry back into the dataset. A deleted entry removes both its link
        /// row and its guarantee row. Any other entry either creates a new guarantee and link pair
        /// or updates the existing guarantee. A link row whose GuaranteeId is null is left
        /// untouched.
        /// </summary>
        private void SetProvisionData(LotGuaranteesDataClass lotGuaranteesData)
		{
			foreach (var customerGuarantee in lotGuaranteesData.CustomersGuaranteeCollection)
			{
				var orderLotGuaranteeRecord = AdditionalDS.Tables["OrderLotGuarantee"].Rows.Find(new object[] { lotGuaranteesData.LotId, customerGuarantee.CustomerId, lotGuaranteesData.GuaranteeTypeId });
				var guaranteeRecord = orderLotGuaranteeRecord?.GetParentRow("OrderLotGuarantee_Guarantee");
				switch (customerGuarantee.RowState)
				{
					case DataRowState.Deleted:
						orderLotGuaranteeRecord?.Delete();
						guaranteeRecord?.Delete();
						break;
					case DataRowState.Added:
					case DataRowState.Detached:
					case DataRowState.Modified:
					case DataRowState.Unchanged:
						if (orderLotGuaranteeRecord == null)
						{
							// The new guarantee is bound through the OrderLotGuarantee_Guarantee
							// relation before either row is added. The guarantee row is added
							// first, so the link row's parent already exists in its table when the
							// link is added.
							guaranteeRecord = AdditionalDS.Tables["Guarantee"].NewRow();
							var newOrderLotGuaranteeRecord = AdditionalDS.Tables["OrderLotGuarantee"].NewRow();
							newOrderLotGuaranteeRecord["Order_Lot_Id"] = lotGuaranteesData.LotId;
							newOrderLotGuaranteeRecord["CustomerId"] = customerGuarantee.CustomerId;
							newOrderLotGuaranteeRecord["GuaranteeTypeId"] = lotGuaranteesData.GuaranteeTypeId;
							newOrderLotGuaranteeRecord.SetParentRow(guaranteeRecord, AdditionalDS.Relations["OrderLotGuarantee_Guarantee"]);
							SetGuaranteeData(guaranteeRecord, customerGuarantee);
							AdditionalDS.Tables["Guarantee"].Rows.Add(guaranteeRecord);
							AdditionalDS.Tables["OrderLotGuarantee"].Rows.Add(newOrderLotGuaranteeRecord);
						}
						else if (!orderLotGuaranteeRecord.IsNull("GuaranteeId") && guaranteeRecord != null)
						{
							SetGuaranteeData(guaranteeRecord, customerGuarantee);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Turns null into DBNull.Value and passes every other value through unchanged. For
		/// example, a null decimal? boxes to null and is stored as DBNull.
		/// </summary>
		public object SetBbNullable(object a)
		{
			return a ?? DBNull.Value;
		}

		/// <summary>
		/// Copies the editable fields into a Guarantee row. Only the four delivery and service
		/// values go through SetBbNullable; Sum and Percent are always written as plain values.
		/// </summary>
		private void SetGuaranteeData(DataRow guaranteeRow, CustomerGuaranteeDataClass customerGuaranteeData)
		{
			guaranteeRow["Description"] = customerGuaranteeData.AdditionalGuaranteeInformation;
			guaranteeRow["PersonalAccount"] = customerGuaranteeData.PersonalAccount;
			guaranteeRow["CurrentAccount"] = customerGuaranteeData.SettlementAccount;
			guaranteeRow["BIK"] = customerGuaranteeData.BIC;
			guaranteeRow["BankName"] = customerGuaranteeData.BankName;
			guaranteeRow["CorrespondentAccount"] = customerGuaranteeData.CorrespondentAccount;
			guaranteeRow["Sum"] = customerGuaranteeData.GuaranteeSumm;
			guaranteeRow["OtherInformation"] = customerGuaranteeData.OtherInformation;
			guaranteeRow["Percent"] = customerGuaranteeData.Percent;
			guaranteeRow["DeliveryGuaranteeSum"] = SetBbNullable(customerGuaranteeData.DeliveryGuaranteeSum);
			guaranteeRow["DeliveryGuaranteePercent"] = SetBbNullable(customerGuaranteeData.DeliveryGuaranteePercent);
			guaranteeRow["ServiceGuaranteeSum"] = SetBbNullable(customerGuaranteeData.ServiceGuaranteeSum);
			guaranteeRow["ServiceGuaranteePercent"] = SetBbNullable(customerGuaranteeData.ServiceGuaranteePercent);
		}

		/// <summary>
		/// Returns "error" when the lot is missing and null when it has no positions. For a lot
		/// with several recipients, it returns the total of their guarantees as currency, or the
		/// open prompt when the total is zero or the type is prepayment. For a single recipient, it
		/// returns "sum(percent)", or only the percent for prepayment.
		/// </summary>
		private string GetGuaranteeText(GuaranteeTypes guaranteeType, int orderLotId)
		{
			string result = null;
			var orderLot = AdditionalDS.Tables["Order_Lot"].Rows.Find(orderLotId);
			if (orderLot == null) return "error";
			var orderPositions = AdditionalDS.Tables["Order_Pos"].Select("Order_Lot_Id = " + orderLotId);
			if (orderPositions.Length == 0) return null;
			// A lot counts as multi-recipient when any of its positions has a Recipient_Id
			// different from the first position's.
			if (AdditionalDS.Tables["Order_Pos"]
				.Select(string.Format("Order_Lot_Id = {0} AND Recipient_Id <> {1}", orderLotId, orderPositions[0]["Recipient_Id"]))
				.Any())
			{
				if (guaranteeType == GuaranteeTypes.Prepayment)
					return "Открыть";
				var customers = new List<int>();
				foreach (
					var rowPos in
					AdditionalDS.Tables["Order_Pos"].Select("Order_Lot_Id = " + orderLot["Order_Lot_Id"]))
				{
					if (rowPos.RowState == DataRowState.Deleted) continue;
					var customerId = (int)rowPos["Recipient_Id"];
					if (!customers.Contains(customerId))
						customers.Add(customerId);
				}
				var lotGuaranteeList = new List<LotGuarantee>();
				foreach (var customerId in customers)
				{
					var orderData = new LotGuarantee
					{
						ItemId = (int)orderLot["Order_Lot_Id"],
						LotNumber = (int)orderLot["Order_Lot_Numer"],
						LotSum = (decimal)orderLot["Order_Lot_Sum"],
						LotPosSum = SavedOrderData.HasNumericAmount ? GetOrderPosSumByCustomer((int)orderLot["Order_Lot_Id"], customerId) : (decimal)orderLot["Order_Lot_Sum"],
						QualifiersSumm = GetOrderQualifiersSumByCustomer((int)orderLot["Order_Lot_Id"], customerId),
						CustomerId = customerId,
						GuaranteeType = guaranteeType
					};
					var guaranteeLinkRow = AdditionalDS.Tables["OrderLotGuarantee"].Rows.Find(new object[] { orderData.ItemId, customerId, (int)guaranteeType });
					if (guaranteeLinkRow != null && !guaranteeLinkRow.IsNull("GuaranteeId"))
					{
						var guaranteeRow = guaranteeLinkRow.GetParentRow("OrderLotGuarantee_Guarantee");
						if (guaranteeRow != null)
						{
							orderData.Guarantee = new Velvotra.Common.Guarantee(guaranteeRow);
						}
					}
					lotGuaranteeList.Add(orderData);
				}
				// Guarantees with no stored row are excluded. Summing the nullable amounts skips
				// nulls, so a null or zero total means no amount was entered.
				var sumAllcustomerGurantee = lotGuaranteeList.Where(lg => lg.Guarantee != null).Sum(lg => lg.Guarantee.Sum);
				if (sumAllcustomerGurantee != null && sumAllcustomerGurantee != 0)
					return sumAllcustomerGurantee.Value.ToString("C");
				return "Открыть";
			}
			// With a single recipient, the first position's recipient identifies the link row.
			var guaranteeRecord = AdditionalDS.Tables["OrderLotGuarantee"].Rows.Find(new object[] { orderLotId, orderPositions[0]["Recipient_Id"], guaranteeType });
			if (guaranteeRecord == null) return null;
			if (guaranteeRecord.IsNull("GuaranteeId") || AdditionalDS.Tables["Guarantee"].Rows.Find((int)guaranteeRecord["GuaranteeId"]) == null) return null;
			var guaranteePercent = GetGuaranteePercent((int)guaranteeRecord["GuaranteeId"]);
			var guaranteeSum = GetGuaranteeSum((int)guaranteeRecord["GuaranteeId"]);
			var lotSum = orderLot.IsNull("Order_Lot_Sum") ? 0 : (decimal)orderLot["Order_Lot_Sum"];
			var guaranteeParent = AdditionalDS.Tables["Guarantee"].Rows.Find((int)guaranteeRecord["GuaranteeId"]);
			// A zero stored percent is derived from the sum. For example, a sum of 5000 on a lot
			// of 200000 gives round(2.5, 2) = 2.50.
			if (guaranteePercent == 0 && lotSum != 0)
				guaranteePercent = decimal.Round((100 * guaranteeSum / lotSum), 2);
			if (guaranteeType == GuaranteeTypes.Prepayment)
				return (guaranteePercent / 100).ToString("P");
			var guaranteeDeliverySum = guaranteeParent["DeliveryGuaranteeSum"] == DBNull.Value ? 0 : (decimal)guaranteeParent["DeliveryGuaranteeSum"];
			var guaranteeDeliveryPercent = guaranteeParent["DeliveryGuaranteePercent"] == DBNull.Value ? 0 : (decimal)guaranteeParent["DeliveryGuaranteePercent"];
			// A fresh NumberFormatInfo keeps its invariant defaults except for the space group
			// separator. So 1234567.5 with "n" becomes "1 234 567.50". The following {0:f} has no
			// effect on a string.
			var nfi = new NumberFormatInfo { NumberGroupSeparator = " " };
			var valueString = guaranteeSum.ToString("n", nfi);
			var valueDeliveryString = guaranteeDeliverySum.ToString("n", nfi);
			// When contract life-cycle values exist, the delivery sum and delivery percent are
			// shown instead of the overall ones.
			if(this.ContractLifeCycleValue.Count == 0)
				result = string.Format("{0:f}", valueString) + "(" + (guaranteePercent / 100).ToString("P") + ")";
			else 
            result = string.Format("{0:f}", valueDeliveryString) + "(" + (guaranteeDeliveryPercent / 100).ToString("P") + ")";

			return result;
		}

		/// <summary>
		/// Returns 0 when the guarantee row is missing or its Sum is null.
		/// </summary>
		private decimal GetGuaranteeSum(int guaranteeId)
		{
			var guaranteeRow = AdditionalDS.Tables["Guarantee"].Rows.Find(guaranteeId);
			return guaranteeRow == null || guaranteeRow.IsNull("Sum") ? 0 : (decimal)guaranteeRow["Sum"];
		}

		/// <summary>
		/// Returns 0 when the guarantee row is missing or its Percent is null. Callers then treat 0
		/// as "derive from the sum".
		/// </summary>
		private decimal GetGuaranteePercent(int guaranteeId)
		{
			var guaranteeRow = AdditionalDS.Tables["Guarantee"].Rows.Find(guaranteeId);
			return guaranteeRow == null || guaranteeRow.IsNull("Percent") ? 0 : (decimal)guaranteeRow["Percent"];
		}

		/// <summary>
		/// Only the editors of the four guarantee sum columns get the grid's CellDefValue style, a
		/// placeholder for empty cells and a minimum width of 140. Other cells keep their defaults.
		/// </summary>
		private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
		{
			var cellText = sender as GridCellContentPresenter;
			if (cellText?.Element is CellEditor)
			{
				var textEdit = (cellText.Element as CellEditor).Content as TextEdit;
				if (textEdit != null)
				{
					if ((cellText.Element as CellEditor).Column.FieldName == "OfferGuaranteeSum"
				|| (cellText.Element as CellEditor).Column.FieldName == "ContractGuaranteeSum"
				|| (cellText.Element as CellEditor).Column.FieldName == "WarrantyGuaranteeSum"
				|| (cellText.Element as CellEditor).Column.FieldName == "PrepaymentSum")
					{
						textEdit.Style = dgLots.Resources["CellDefValue"] as Style;
						textEdit.NullText = " Добавить значение ";
						textEdit.MinWidth = 140;
					}


				}
			}
		}

		/// <summary>
		/// Same styling for the PlanOkvedCode column, with its own placeholder and a minimum width
		/// of 100.
		/// </summary>
		private void ElementOkved_OnLoaded(object sender, RoutedEventArgs e)
		{
			var cellText = (sender as GridCellContentPresenter)?.Element as CellEditor;
			var textEdit = (cellText)?.Content as TextEdit;
			if (textEdit != null)
			{
				if (cellText?.Column.FieldName == "PlanOkvedCode")
				{
					textEdit.Style = dgLots.Resources["CellDefValue"] as Style;
					textEdit.NullText = " Нет ";
					textEdit.MinWidth = 100;
				}


			}
		}

		/// <summary>
		/// Attaches the help topic key for the lot positions area to the element that raised the
		/// event.
		/// </summary>
		private void LotPosLoaded(object sender, RoutedEventArgs e)
		{
			VelvotraHelpProvider.AddHelpProvider((FrameworkElement)sender, "Wnd_OrderEdit_LotPos");
		}

		/// <summary>
		/// Opens the criteria editor for the selected lot. The uniform window is used when the
		/// parameter enables it; otherwise the older editor receives the ids of every other lot in
		/// the grid's table. Any exception is shown in a message box instead of propagating.
		/// </summary>
		private void bbiLotCriteria_OnItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				if (dgLots.SelectedItem is DataRowView row)
				{
					var orderLotId = (int)row["Order_Lot_Id"];
					if (Parameters.Is.UseWnd_UniformLotCriteria)
					{
						new Wnd_UniformLotCriteria(orderLotId, UniformLotCriteria.TypeEnum.ForOrder, _orderData.Data.CompetitionFirstPublicDate)
						{ OwnerAny = this }
						.ShowDialog();
					}
					else
					{
						var lotIdList = row.DataView.Table.Rows.Cast<DataRow>()
						.Where(dr => (int)dr["Order_Lot_Id"] != orderLotId)
						.Select(dr => (int)dr["Order_Lot_Id"]).ToList();
						// A null lot sum is written back into the row as 0 before the cast, which
						// changes the row's data and marks it modified.
						if (row["Order_Lot_Sum"] == DBNull.Value)
							row["Order_Lot_Sum"] = 0;
						var wnd = new Wnd_LotCriteriaEdit(orderLotId, (string)row["Order_Lot_Name"], (decimal)row["Order_Lot_Sum"], lotIdList, AllowEdit);
						wnd.fillInitialData();
						wnd.ShowDialog();
					}
				}
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show(ex.Message);
			}
		}
	}
}
