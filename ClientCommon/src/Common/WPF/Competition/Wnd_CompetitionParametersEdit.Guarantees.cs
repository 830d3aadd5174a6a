/*
 * Loads a competition's provision data set, adds the relations and keys it lacks, shows each lot's
 * guarantee summary in grid text blocks, and lets the user edit guarantees in a dialog whose
 * result is written back into the set. LoadCompProvision_ForThread fetches the data set and the
 * customer accounts; LoadCompProvision must run afterwards, because Rows.Find and GetParentRow
 * below depend on the keys and relations it adds. Loaded handlers call FillGuarantyTextBlock,
 * which formats text through GetGuaranteeText. Click handlers call SetAllGuarantee, which builds a
 * LotGuaranteesDataClass, shows Wnd_GuaranteeEdit and, when asked, applies the result through
 * SetProvisionData. GetCompProvisionChangedData and GetLotCardsChangedData return the pending
 * changes of dsProvision and of each lot card's qualifier table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using Velvotra.Security;
using Velvotra.Common.WPF.Provision;
using System.ComponentModel;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Provision;
using Velvotra.Messages.Lots;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Docking;

namespace Velvotra.Common.WPF.Competition
{
	/// <summary>
	/// Окно параметров торгов на странице предметов и условий.
	/// </summary>
	public partial class Wnd_CompetitionParametersEdit : DevExpress.Xpf.Core.DXWindow, INotifyPropertyChanged, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
	{
		/// <summary>
		/// The three account lists are cleared first, so a repeated call replaces their contents
		/// instead of appending. Accounts are split by their Type string, and an account whose Type
		/// is none of the three values is dropped.
		/// </summary>
		public void LoadCompProvision_ForThread()
		{
			CustAccontList_Offer.Clear();
			CustAccontList_Contract.Clear();
			CustAccontList_Warranty.Clear();

			// Because dsProvision is cleared before the fetch, a failing GetProvisionData call
			// leaves the field null rather than holding the previous set.
			dsProvision = null;
			dsProvision = ServerProxyCommon.Instance.GetProvisionData(_competition, _authorizedAgency);

			var accountList = ServerProxyCommon.Instance.GetCustomerAccountsAllTypes(_competition);
			CustAccontList_Offer.AddRange(accountList.Where(x => x.Type == "Offer"));
			CustAccontList_Contract.AddRange(accountList.Where(x => x.Type == "Contract"));
			CustAccontList_Warranty.AddRange(accountList.Where(x => x.Type == "Warranty"));
		}


		#region специфичные методы

		/// <summary>
		/// An exception from relation or key setup, such as a table missing from the fetched set,
		/// is shown in a message box and not rethrown. The window then keeps working with a set
		/// that is only partly prepared.
		/// </summary>
		public void LoadCompProvision()
		{
			try
			{
				InitializeDataSet();
				RefreshProvision();
			}
			catch (Exception ex)
			{
				DXMessageBox.Show(this, "Ошибка инициализации. " + ex.Message, "Ошибка инициализации");
			}
		}

		/// <summary>
		/// Returns null when guarantees are disabled or DataSetHasRealyChanges finds nothing.
		/// Otherwise it returns only the changed rows, which include any deletions that
		/// GetGuaranteeText made.
		/// </summary>
		public DataSet GetCompProvisionChangedData()
		{
			if (GuaranteeIsEnabled && DataSetHasRealyChanges(dsProvision))
			{
				return dsProvision.GetChanges();
			}

			return null;
		}

		/// <summary>
		/// Each block first checks Relations.Contains or PrimaryKey.Length, so a second call on the
		/// same set changes nothing and does not fail on a duplicate relation or key.
		/// </summary>
		private void InitializeDataSet()
		{
			//Создаю связи здесь, так как они не доступны из веб-службы.

			if (!dsProvision.Relations.Contains("Lot_WarrantyGuarantee"))
			{
				// Guarantee is the parent and Lot.WarrantyGuarantee the child. The final true
				// creates constraints, so adding the relation fails if a lot refers to a
				// Guarantee_Id that does not exist.
				var lotWarrantyGuaranteeRelation = new DataRelation("Lot_WarrantyGuarantee", dsProvision.Tables["Guarantee"].Columns["Guarantee_Id"],
					dsProvision.Tables["Lot"].Columns["WarrantyGuarantee"], true);
				dsProvision.Relations.Add(lotWarrantyGuaranteeRelation);

				// With Cascade, a changed Guarantee_Id is copied into the lots that refer to it.
				// With SetNull, deleting a guarantee clears the lot's reference and keeps the lot
				// row.
				lotWarrantyGuaranteeRelation.ChildKeyConstraint.UpdateRule = Rule.Cascade;
				lotWarrantyGuaranteeRelation.ChildKeyConstraint.DeleteRule = Rule.SetNull;
			}

			if (!dsProvision.Relations.Contains("LotGuarantee_Guarantee"))
			{
				// This relation links LotGuarantee.GuaranteeId to Guarantee_Id.
				// GetParentRow("LotGuarantee_Guarantee") in SetAllGuarantee and SetProvisionData
				// depends on it.
				var lotGuaranteeRelation = new DataRelation("LotGuarantee_Guarantee", dsProvision.Tables["Guarantee"].Columns["Guarantee_Id"],
					dsProvision.Tables["LotGuarantee"].Columns["GuaranteeId"], true);
				dsProvision.Relations.Add(lotGuaranteeRelation);

				// Deleting a guarantee sets the link row's GuaranteeId to DBNull and keeps the
				// link row. GetGuaranteeText treats such a row as absent, and the last branch of
				// SetProvisionData attaches a new guarantee to it.
				lotGuaranteeRelation.ChildKeyConstraint.UpdateRule = Rule.Cascade;
				lotGuaranteeRelation.ChildKeyConstraint.DeleteRule = Rule.SetNull;
			}

			if (dsProvision.Tables["Guarantee"].PrimaryKey.Length == 0)
			{
				// This key lets GetGuaranteeSum, GetGuaranteePercent and GetGuaranteeText look up
				// a guarantee by its id with Rows.Find.
				dsProvision.Tables["Guarantee"].PrimaryKey = new DataColumn[1] { dsProvision.Tables["Guarantee"].Columns["Guarantee_Id"] };

				// New guarantee rows are numbered -1, -2, -3 and so on. They cannot collide with
				// loaded ids as long as those ids are non-negative.
				dsProvision.Tables["Guarantee"].Columns["Guarantee_Id"].AutoIncrement = true;
				dsProvision.Tables["Guarantee"].Columns["Guarantee_Id"].AutoIncrementSeed = -1;
				dsProvision.Tables["Guarantee"].Columns["Guarantee_Id"].AutoIncrementStep = -1;
			}

			if (dsProvision.Tables["LotGuarantee"].PrimaryKey.Length == 0)
			{
				// The key columns are Lot_Id, CustomerId, GuaranteeTypeId, in that order. Every
				// Rows.Find on LotGuarantee passes its values in this order, and a duplicate
				// triple in the loaded rows would make this assignment throw.
				dsProvision.Tables["LotGuarantee"].PrimaryKey =
					new DataColumn[3]
					{
						dsProvision.Tables["LotGuarantee"].Columns["Lot_Id"],
						dsProvision.Tables["LotGuarantee"].Columns["CustomerId"],
						dsProvision.Tables["LotGuarantee"].Columns["GuaranteeTypeId"]
					};
			}

			if (dsProvision.Tables["CustomerLotPos"].PrimaryKey.Length == 0)
			{
				// With this key, each customer has at most one position row per lot.
				dsProvision.Tables["CustomerLotPos"].PrimaryKey =
					new DataColumn[2]
					{
						dsProvision.Tables["CustomerLotPos"].Columns["Lot_Id"],
						dsProvision.Tables["CustomerLotPos"].Columns["Cust_Id"]
					};
			}

			if (dsProvision.Tables["Customers"].PrimaryKey.Length == 0)
			{
				dsProvision.Tables["Customers"].PrimaryKey = new DataColumn[1] { dsProvision.Tables["Customers"].Columns["Cust_Id"] };
			}

			if (dsProvision.Tables["Lot"].PrimaryKey.Length == 0)
			{
				dsProvision.Tables["Lot"].PrimaryKey = new DataColumn[1] { dsProvision.Tables["Lot"].Columns["Lot_Id"] };
			}
		}

		private void RefreshProvision()
		{
			// The provision view is bound to the table only when the user has the EditPayment
			// permission. Otherwise dvProvision keeps whatever table it already had.
			if (PermissionSet.LocalPermissions["Provision", "EditPayment"])
			{
				dvProvision.Table = dsProvision.Tables["Provision"];
			}
		}
		private decimal GetGuaranteeSum(int id)
		{
			// A missing guarantee and a DBNull sum both return zero, so a caller cannot tell an
			// absent guarantee from a zero sum.
			var row = dsProvision.Tables["Guarantee"].Rows.Find(id);

			if (row == null || row.IsNull("Sum"))
			{
				return decimal.Zero;
			}

			return (decimal)row["Sum"];
		}
		/// <summary>
		/// Uses the same lookup as GetGuaranteeSum: a missing row or a DBNull percent returns zero.
		/// </summary>
		private decimal GetGuaranteePercent(int id)
		{
			var row = dsProvision.Tables["Guarantee"].Rows.Find(id);

			if (row == null || row.IsNull("Percent"))
			{
				return decimal.Zero;
			}

			return (decimal)row["Percent"];
		}
		/// <summary>
		/// A null result means nothing is set, and the caller then shows the add prompt. Other
		/// results are a short diagnostic string, a single percentage for Prepayment, or one line
		/// per customer. A lot with several customers gets a line for each, with a placeholder for
		/// any customer without a guarantee. A lot with one customer returns null as soon as any
		/// part is missing.
		/// </summary>
		private string GetGuaranteeText(GuaranteeTypes guaranteeType, int lotId)
		{
			string text = null;

			if (dsProvision == null)
			{
				return "dsProvision==null";
			}

			if (!dsProvision.Tables.Contains("Lot"))
			{
				return "dsProvision.Tables.Contains(\"Lot\")";
			}

			DataRow lotRow = null;

			try
			{
				// Find throws when the Lot table has no primary key. The message box reports this,
				// lotRow stays null, and the method returns "error" below.
				lotRow = dsProvision.Tables["Lot"].Rows.Find(lotId);
			}
			catch (System.Exception exc)
			{
				DXMessageBox.Show(this, "Не удалсоь найти строку лота для обеспечения. " + exc.Message,
					"Не удалсоь найти строку лота для обеспечения. ");
			}

			if (lotRow == null)
			{
				return "error";
			}

			// As a side effect of rendering the text, the provision view is narrowed to this lot.
			dvProvision.RowFilter = "Lot_Id = " + lotRow["Lot_Id"].ToString();

			var lotPosRows = dsProvision.Tables["CustomerLotPos"].Select("Lot_Id = " + lotId);

			if (lotPosRows.Length == 0)
			{
				return null;
			}

			try
			{
				// Count() on the array equals its Length, so names are prefixed only when the lot
				// has two or more customer positions.
				var appendCustomerName = lotPosRows.Count() > 1;

				// For Prepayment with several customers, the cell shows a fixed link text in place
				// of per-customer percentages.
				if (appendCustomerName && guaranteeType == GuaranteeTypes.Prepayment)
				{
					return "Открыть";
				}

				foreach (var lotPos in lotPosRows)
				{
					var lotGuaranteeRow = dsProvision.Tables["LotGuarantee"].Rows.Find(new object[]
                    {
                        lotId,
                        lotPos["Cust_Id"],
                        guaranteeType
                    });

					// Scans Customers for a matching Cust_Id. When no customer matches, the name
					// is null and the unknown-name placeholder is used.
					var customerName = dsProvision.Tables["Customers"].Rows.Cast<DataRow>()
						.Where(x => (int)x["Cust_Id"] == (int)lotPos["Cust_Id"])
						.Select(x => x["FullName"] as String).FirstOrDefault();

					if (appendCustomerName)
					{
						text += (customerName ?? "(неизвестно)") + "\t";
					}

					if (lotGuaranteeRow == null || lotGuaranteeRow["GuaranteeId"] == DBNull.Value)
					{
						if (appendCustomerName)
						{
							text += "\t <отсутствует>\r\n";
						}
						else
						{
							return null;
						}

						continue;
					}

					// Covers a GuaranteeId that points at no Guarantee row, for example one
					// already deleted in this set.
					if (dsProvision.Tables["Guarantee"].Rows.Find((int)lotGuaranteeRow["GuaranteeId"]) == null)
					{
						if (appendCustomerName)
						{
							text += "\t <отсутствует>\r\n";
						}
						else
						{
							return null;
						}

						continue;
					}

					var guaranteePercent = GetGuaranteePercent((int)lotGuaranteeRow["GuaranteeId"]);
					var guaranteeSum = GetGuaranteeSum((int)lotGuaranteeRow["GuaranteeId"]);
					// A guarantee with a zero or empty percent and a zero or empty sum is deleted
					// from the set while the text is being built. GetChanges will then report this deletion.
					if (guaranteePercent == decimal.Zero && guaranteeSum == decimal.Zero)
					{
						dsProvision.Tables["Guarantee"].Rows.Find(lotGuaranteeRow["GuaranteeId"]).Delete();
					}

					// Percent and sum were read before the Delete above, so this second check sees
					// the same values and skips the deleted guarantee.
					if (guaranteePercent == decimal.Zero && guaranteeSum == decimal.Zero)
					{
						if (appendCustomerName)
						{
							text += "\t <отсутствует>\r\n";
						}
						else
						{
							return null;
						}

						continue;
					}

					// A DBNull lot sum counts as zero. The sum text is then replaced by a notice,
					// and the percent cannot be derived below.
					var lotSum = (lotRow.IsNull("Lot_Sum")) ? decimal.Zero : (decimal)lotRow["Lot_Sum"];

					text += (lotSum == decimal.Zero) ? "Сумма лота равна 0" : guaranteeSum.ToString("C");
					if (guaranteePercent == decimal.Zero && lotSum != decimal.Zero)
					{
						// When no percent is stored, it is derived from the sum. For example, a
						// sum of 5000 on a lot of 200000 gives 100*5000/200000 = 2.50, which is
						// then divided by 100 and shown with "P" as 2.50%.
						guaranteePercent = decimal.Round((100 * guaranteeSum) / lotSum, 2);
					}

					if (guaranteeType == GuaranteeTypes.Prepayment)
					{
						// For a Prepayment lot with one customer, only the percentage is returned,
						// and the sum text appended above is dropped.
						return ((guaranteePercent / 100M).ToString("P"));
					}

					text += " (" + (guaranteePercent / 100M).ToString("P") + ")\r\n";
				}
			}
			catch
			{
				// Any exception in the loop, such as a cast from an unexpected column type, gives
				// this fixed text in place of a partial result.
				return "error exc";
			}

			// Trimming removes the line break after the last customer line.
			return text.Trim('\r', '\n', ' ');
		}
		/// <summary>
		/// The text block's DataContext is either a grid cell whose row is a LotInfo, or a DataSet
		/// whose first Lot row gives the id. For any other context, lotId stays -1 and is looked up
		/// like any other id.
		/// </summary>
		private void FillGuarantyTextBlock(object sender, GuaranteeTypes guaranteeType)
		{
			var tb = (TextBlock)sender;
			var lotId = -1;

			if (tb.DataContext is EditGridCellData)
			{
				lotId = ((LotInfo)((EditGridCellData)tb.DataContext).RowData.Row).Id;
			}

			if (tb.DataContext is DataSet)
			{
				lotId = (int)((DataSet)tb.DataContext).Tables["Lot"].Rows[0]["Lot_Id"];
			}

			var lotGuaranteeText = GetGuaranteeText(guaranteeType, lotId);
			// A null text from GetGuaranteeText becomes the add prompt.
			tb.Text = lotGuaranteeText ?? "Добавить";
		}
		/// <summary>
		/// Builds the editing model with one CustomerGuaranteeDataClass per customer position on
		/// the lot. Each entry is filled from that customer's guarantee row, if one exists, and
		/// given the accounts that match the guarantee type.
		/// </summary>
		private void SetAllGuarantee(object sender, int guaranteeTypeId)
		{
			var lotInfoTb = (sender as TextBlock);
			var lotInfoCell = (sender as TextBlock)?.DataContext as EditGridCellData;
			var lotInfoDataSet = lotInfoTb?.DataContext as DataSet;
			var lotInfo = lotInfoCell?.RowData.Row as LotInfo;
			var lotGuaranteesData = new LotGuaranteesDataClass
			{
				LotId = lotInfo?.Id ?? Convert.ToInt32(lotInfoDataSet?.Tables["Lot"].Rows[0]["Lot_Id"]),
				CompId = _competition,
				GuaranteeTypeId = guaranteeTypeId,
				ForJointTrades = cbForJointTrades.IsChecked.GetValueOrDefault(),
				HasNumericAmount = cbHasNumericAmount.IsChecked.GetValueOrDefault()
			};

			// The check is false for DBNull, so the treasury fields stay at their defaults when
			// the competition has no banking support.
			if (_competitionRow["BankingSupport_Id"] is int)
			{
				var bankSupport = _data.Tables["BankingSupport"]
					.Select("PlanBankingSupport_Id = " + _competitionRow["BankingSupport_Id"])
					.FirstOrDefault()?["EisCode"].ToString();
				lotGuaranteesData.IsTreasureSupport = bankSupport == "TREASURE_SUPPORT";
				if (_competitionRow["TreasurySupportType_Id"] is int)
				{
					lotGuaranteesData.TreasurySupportType = _data.Tables["TreasurySupportType"]
						.Select("TreasurySupportType_Id = " + _competitionRow["TreasurySupportType_Id"])
						.FirstOrDefault()?["EisCode"].ToString();
				}
			}

			// This is the default description for the guarantee type, used when a guarantee row
			// has none. The null-conditional chain gives null when the table or a matching row is
			// missing.
			var additionalGuaranteeInformation = dsProvision.Tables["GuaranteeDescriptionByCompType"]?
					.Select("GuaranteeType = " + guaranteeTypeId)?
					.FirstOrDefault()?
					.Field<String>("GuaranteeDescription");

			foreach (var lotPos in dsProvision.Tables["CustomerLotPos"].Select("Lot_Id = " + lotGuaranteesData.LotId))
			{
				// LotNumber and LotSumm are overwritten for each position, so the last position's
				// values are the ones kept.
				lotGuaranteesData.LotNumber = Convert.ToInt32(lotPos["Lot_Numer"]);
				lotGuaranteesData.LotSumm = Convert.ToDecimal(lotPos["Lot_Sum"]);

				var lotGuaranteeRow = dsProvision.Tables["LotGuarantee"].Rows.Find(new object[]
				{
					lotPos["Lot_Id"],
					lotPos["Cust_Id"],
					lotGuaranteesData.GuaranteeTypeId
				});
				var customerRow = dsProvision.Tables["Customers"].Rows.Find(new object[]
				{
					lotPos["Cust_Id"]
				});

				var customerGuaranteeData = new CustomerGuaranteeDataClass
				{
					ParentObject = lotGuaranteesData,
					CustomerPositionsSumm = Convert.ToDecimal(lotPos["Lot_Pos_Sum"]),
					CustomerQualifiersSumm = GetCustomerQualifiersSumm(lotGuaranteesData.LotId, Convert.ToInt32(lotPos["Cust_Id"])),
					CustomerFullName = customerRow["FullName"].ToString(),
					CustomerShortName = customerRow["FullName"].ToString(),
					CustomerId = Convert.ToInt32(lotPos["Cust_Id"]),
					AccountsInformation = new List<AccountInformationDataClass>(),
					AdditionalGuaranteeInformation = additionalGuaranteeInformation
				};

				// The guarantee fields are filled only when the link row exists and has a
				// GuaranteeId. Otherwise the entry keeps only the position data and the default
				// description.
				if (lotGuaranteeRow != null && !lotGuaranteeRow.IsNull("GuaranteeId") && customerRow != null)
				{
					var guaranteeRow = lotGuaranteeRow.GetParentRow("LotGuarantee_Guarantee");
					if (guaranteeRow != null)
					{
						// The guarantee's own description takes precedence over the type default,
						// and an empty string is used when both are missing.
						customerGuaranteeData.AdditionalGuaranteeInformation = !String.IsNullOrEmpty(guaranteeRow["Description"].ToString())
								? guaranteeRow["Description"].ToString()
								: additionalGuaranteeInformation ?? String.Empty;
						customerGuaranteeData.PersonalAccount = guaranteeRow["PersonalAccount"].ToString();
						customerGuaranteeData.SettlementAccount = guaranteeRow["CurrentAccount"].ToString();
						customerGuaranteeData.BIC = guaranteeRow["BIK"].ToString();
						customerGuaranteeData.BankName = guaranteeRow["BankName"].ToString();
						customerGuaranteeData.CorrespondentAccount = guaranteeRow["CorrespondentAccount"].ToString();
						customerGuaranteeData.GuaranteeId = Convert.ToInt32(guaranteeRow["Guarantee_Id"]);
						customerGuaranteeData.GuaranteeSumm = Convert.ToDecimal(guaranteeRow["Sum"]);
						customerGuaranteeData.OtherInformation = guaranteeRow["OtherInformation"].ToString();
						customerGuaranteeData.Percent = Convert.ToDecimal(guaranteeRow["Percent"]);
						// Nullable columns map DBNull to null. SetGuaranteeData maps them back
						// through SetBbNullable.
						customerGuaranteeData.DeliveryGuaranteeSum = guaranteeRow["DeliveryGuaranteeSum"] == DBNull.Value
								? (decimal?)null
								: (decimal)guaranteeRow["DeliveryGuaranteeSum"];
						customerGuaranteeData.DeliveryGuaranteePercent = guaranteeRow["DeliveryGuaranteePercent"] == DBNull.Value
								? (decimal?)null
								: (decimal)guaranteeRow["DeliveryGuaranteePercent"];
						customerGuaranteeData.ServiceGuaranteeSum = guaranteeRow["ServiceGuaranteeSum"] == DBNull.Value
								? (decimal?)null
								: (decimal)guaranteeRow["ServiceGuaranteeSum"];
						customerGuaranteeData.ServiceGuaranteePercent = guaranteeRow["ServiceGuaranteePercent"] == DBNull.Value
								? (decimal?)null
								: (decimal)guaranteeRow["ServiceGuaranteePercent"];

						// Life-cycle sums come from the first condition row for this customer, and
						// DBNull becomes 0 here, not null.
						if ((bool)_competitionRow["ContractLifeCycle"])
						{
							var lifeCycleRow = _data.Tables["ContractLifeCycleConditions"].Rows.Cast<DataRow>().ToList()
								.FirstOrDefault(x => (int)x["Cust_Id"] == (int)lotPos["Cust_Id"]);
							if (lifeCycleRow != null)
							{
								customerGuaranteeData.DeliverySum = lifeCycleRow["DeliverySum"] == DBNull.Value
										? (decimal?)0
										: (decimal?)lifeCycleRow["DeliverySum"];
								customerGuaranteeData.ServiceSum = lifeCycleRow["ServiceSum"] == DBNull.Value
										? (decimal?)0
										: (decimal?)lifeCycleRow["ServiceSum"];
							}
						}
					}
				}

				// Contract guarantees use the contract accounts and offer guarantees use the offer
				// accounts. Every other type, Warranty and Prepayment included, uses the warranty
				// list.
				foreach (var account in guaranteeTypeId == (int)GuaranteeTypes.ContractGuarantee ? CustAccontList_Contract :
                guaranteeTypeId == (int)GuaranteeTypes.OfferGuarantee ? CustAccontList_Offer : CustAccontList_Warranty)
				{
					// Accounts flagged IsAuthorizedAgency are offered to every customer, in
					// addition to the customer's own accounts.
					if (account.CustomerId == Convert.ToInt32(lotPos["Cust_Id"]) || account.IsAuthorizedAgency)
					{
						var acc = new AccountInformationDataClass(account);
						customerGuaranteeData.AccountsInformation.Add(acc);
					}
				}

				lotGuaranteesData.CustomersGuaranteeCollection.Add(customerGuaranteeData);
			}

			lotGuaranteesData.ApplyChanges();

			// A lot with no customer positions opens no dialog, and its text block is not
			// refreshed.
			if (lotGuaranteesData.CustomersGuaranteeCollection.Any())
			{
				// The dialog is opened on the first customer's id and receives the whole
				// collection through LotCustomerGuarantiesList.
				var guaranteeEditWindow = new Wnd_GuaranteeEdit(lotGuaranteesData.LotId, lotGuaranteesData.CustomersGuaranteeCollection[0].CustomerId, guaranteeTypeId, true)
				{
					ReadOnly = false,
					AllowEditGuaranteeSumm = true,
					LotCustomerGuarantiesList = lotGuaranteesData,
					ForLifeCycle = (bool)_competitionRow["ContractLifeCycle"] && guaranteeTypeId == (int)GuaranteeTypes.ContractGuarantee
				};
				guaranteeEditWindow.UpdateWindowLayout();
				guaranteeEditWindow.ShowDialog();

				// The data set is updated only when the dialog asks for it. The cell text and
				// guarantee visibility are refreshed in every case.
				if (guaranteeEditWindow.NeedParentWindowUpdateData)
				{
					SetProvisionData(lotGuaranteesData);
				}

				FillGuarantyTextBlock(sender, (GuaranteeTypes)guaranteeTypeId);
				UpdateGuaranteeVisible();
			}
		}
		private decimal GetCustomerQualifiersSumm(int lotId, int customerId)
		{
			// Sums Summ over the qualifier rows that are not deleted and belong to this lot and
			// customer, counting a DBNull Summ as zero. The trailing ?? 0 returns zero when the
			// lot card or its table is null.
			return LotCard_DataSetHashes[lotId]?.Tables["Competition_Qualifiers_Year"]?.Rows.Cast<DataRow>().Where(olp => olp.RowState != DataRowState.Deleted
			&& (int)olp["Lot_Id"] == lotId
			&& !olp.IsNull("Customer_Id")
			&& (int)olp["Customer_Id"] == customerId)
			.Sum(o => (!o.IsNull("Summ")) ? (decimal)o["Summ"] : decimal.Zero) ?? default(decimal?) ?? 0;
		}
		/// <summary>
		/// Four cases: entries marked deleted remove both rows; entries with no link row create a
		/// guarantee and a link; entries with an existing guarantee are overwritten in place;
		/// entries whose link row has no guarantee get a new guarantee attached to that link.
		/// </summary>
		private void SetProvisionData(LotGuaranteesDataClass lotGuaranteesData)
		{
			foreach (var customerGuaranteeData in lotGuaranteesData.CustomersGuaranteeCollection)
			{
				// The key array follows the same Lot_Id, CustomerId, GuaranteeTypeId order as the
				// LotGuarantee primary key.
				var lotGuaranteeRow = dsProvision.Tables["LotGuarantee"].Rows.Find(new object[]
				{
					lotGuaranteesData.LotId,
					customerGuaranteeData.CustomerId,
					lotGuaranteesData.GuaranteeTypeId
				});
				// guaranteeRow is null when the link row is missing or its GuaranteeId is DBNull.
				var guaranteeRow = lotGuaranteeRow?.GetParentRow("LotGuarantee_Guarantee");

				if (customerGuaranteeData.RowState == DataRowState.Deleted)
				{
					// The guarantee is deleted first. Under the SetNull rule this clears the
					// link's GuaranteeId, and then the link row itself is deleted.
					guaranteeRow?.Delete();
					lotGuaranteeRow?.Delete();
				}
				else if (lotGuaranteeRow == null)
				{
					var newGuaranteeRow= dsProvision.Tables["Guarantee"].NewRow();
					var newLotGuaranteeRow = dsProvision.Tables["LotGuarantee"].NewRow();

					newLotGuaranteeRow["Lot_Id"] = lotGuaranteesData.LotId;
					newLotGuaranteeRow["CustomerId"] = customerGuaranteeData.CustomerId;
					newLotGuaranteeRow["GuaranteeTypeId"] = lotGuaranteesData.GuaranteeTypeId;
					// SetParentRow copies the new guarantee's Guarantee_Id into the link row's
					// GuaranteeId.
					newLotGuaranteeRow.SetParentRow(newGuaranteeRow, dsProvision.Relations["LotGuarantee_Guarantee"]);

					SetGuaranteeData(newGuaranteeRow, customerGuaranteeData);

					// The guarantee row is added before the link row, so the relation's constraint
					// finds the parent when the link is added.
					dsProvision.Tables["Guarantee"].Rows.Add(newGuaranteeRow);
					dsProvision.Tables["LotGuarantee"].Rows.Add(newLotGuaranteeRow);
				}
				else if (!lotGuaranteeRow.IsNull("GuaranteeId") && guaranteeRow != null)
				{
					SetGuaranteeData(guaranteeRow, customerGuaranteeData);
				}
				else
				{
					var newGuaranteeRow = dsProvision.Tables["Guarantee"].NewRow();
					SetGuaranteeData(newGuaranteeRow, customerGuaranteeData);
					dsProvision.Tables["Guarantee"].Rows.Add(newGuaranteeRow);
					// Here too the guarantee is added before it is attached, so the link's new
					// GuaranteeId refers to a row that is already in the table.
					lotGuaranteeRow.SetParentRow(newGuaranteeRow, dsProvision.Relations["LotGuarantee_Guarantee"]);
				}
			}
		}
		/// <summary>
		/// Maps a null nullable value to DBNull, so an empty optional value is stored as a DBNull
		/// column value. SetAllGuarantee reads such values back as null.
		/// </summary>
		public object SetBbNullable(object a) => a ?? DBNull.Value;
		private void SetGuaranteeData(DataRow guaranteeRow, CustomerGuaranteeDataClass customerGuaranteeData)
		{
			// Sum and Percent are always written as decimals, while the four optional amounts go
			// through SetBbNullable.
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
		#endregion
		private void OfferGuarantee_LinkLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
			FillGuarantyTextBlock(sender, GuaranteeTypes.OfferGuarantee);
		}
		/// <summary>
		/// Each click handler checks the developer block first and then GuaranteeIsEnabled, and
		/// opens the editor only if both pass.
		/// </summary>
		private void OfferGuarantee_LinkClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (GuaranteeIsDevelopersBlock)
			{
				DXMessageBox.Show("Обеспечения временно отключены");
				return;
			}

			if (!GuaranteeIsEnabled)
			{
				DXMessageBox.Show("Обеспечения для запроса котировок нельзя изменять");
				return;
			}

			SetAllGuarantee(sender, (int)GuaranteeTypes.OfferGuarantee);
		}
		private void ContractGuarantee_LinkLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
			FillGuarantyTextBlock(sender, GuaranteeTypes.ContractGuarantee);
		}
		private void ContractGuarantee_LinkClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (GuaranteeIsDevelopersBlock)
			{
				DXMessageBox.Show("Обеспечения временно отключены");
				return;
			}

			if (!GuaranteeIsEnabled)
			{
				DXMessageBox.Show("Обеспечения недоступны для запроса котировок");
				return;
			}

			SetAllGuarantee(sender, (int)GuaranteeTypes.ContractGuarantee);
		}
		private void WarrantyGuarantee_LinkLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
			FillGuarantyTextBlock(sender, GuaranteeTypes.WarrantyGuarantee);
		}
		private void WarrantyGuarantee_LinkClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (GuaranteeIsDevelopersBlock)
			{
				DXMessageBox.Show("Обеспечения временно отключены");
				return;
			}

			if (!GuaranteeIsEnabled)
			{
				DXMessageBox.Show("Обеспечения недоступны для запроса котировок");
				return;
			}

			SetAllGuarantee(sender, (int)GuaranteeTypes.WarrantyGuarantee);
		}
		private void PrepaymentGuarantee_LinkLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
			FillGuarantyTextBlock(sender, GuaranteeTypes.Prepayment);
		}
		private void PrepaymentGuarantee_LinkClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (GuaranteeIsDevelopersBlock)
			{
				DXMessageBox.Show("Авансы временно отключены");
				return;
			}

			if (!GuaranteeIsEnabled)
			{
				DXMessageBox.Show("Авансы недоступны для запроса котировок");
				return;
			}

			SetAllGuarantee(sender, (int)GuaranteeTypes.Prepayment);
		}
		/// <summary>
		/// Merges the qualifier-table changes of every cached lot card that has changes. The result
		/// is null when no cards are cached or no card has changes.
		/// </summary>
		public DataSet GetLotCardsChangedData()
		{
			if (LotCard_DataSetHashes == null)
			{
				return null;
			}

			var ds = new DataSet();

			foreach (var hash in LotCard_DataSetHashes.Where(hash => DataSetHasRealyChanges(hash.Value) && hash.Value.Tables["Competition_Qualifiers_Year"].GetChanges() != null))
			{
				ds.Merge(hash.Value.Tables["Competition_Qualifiers_Year"].GetChanges());
			}

			// The merged set has tables only if at least one card contributed changes.
			return ds.Tables.Count > 0 ? ds : null;
		}

		public DataSet LotCard_RefreshData(int lot_id) => LotCard_DataSetHashes[lot_id];
		public LotCriteria[] LotCriteria_RefreshData(int lot_id) => LotCriteria_Hashes[lot_id];
		public LotCriteria[] DefaultLotCriteria_RefreshData(int lot_id) => DefaultLotCriteria_Hashes[lot_id];

		/// <summary>
		/// The expand command is executed only for a lot whose card is not yet cached. For a lot
		/// with a cached card, the press goes on without the command being run here.
		/// </summary>
		private void GridDetailExpandButton_PreviewMouseDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			GridDetailExpandButton expandButton = (GridDetailExpandButton)sender;
			LotInfo lot = (LotInfo)((EditGridCellData)expandButton.DataContext).RowData.Row;
			if (!LotCard_DataSetHashes.ContainsKey(lot.Id))
			{
				LotCard_RefreshData(lot.Id).ToString();
				expandButton.Command.Execute(expandButton.CommandParameter);
			}

		}

	}
}
