/*
 * Event handlers for the plan position editing window that work on its qualifier (KBK) grid,
 * national project, edit rezume, cancellation flag and its payment and delivery stage lists. Most
 * handlers change PlanData or CurrentPlanPos first and then call a notifier such as
 * UpdateAfterKBKChanged, KBKChanged, PlanExecutionChanged or OnPropertyChanged, so bound controls
 * see the new state. Handlers for editor value changes return early until IsDataLoaded is true, so
 * loading a position does not reset its fields. The two grid events forward to protected virtual
 * methods, so a subclass can replace the sum columns or the merge rule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Messages.Entities.PurchasePlan;

// ReSharper disable once CheckNamespace
namespace Velvotra.Client.Operator.WPF.Planning
{
	#pragma warning disable 1591
	public partial class PlanPosEdit: DXWindow, INotifyPropertyChanged
	{
		 /// <summary>
		 /// Does nothing without a selected qualifier or when the user answers No; the qualifier is
		 /// removed from PlanData before the two refresh calls so they see the shortened list.
		 /// </summary>
		 protected void BbiKBKDelete_OnItemClick(object sender, ItemClickEventArgs e)
		{
			var qualifier = (gcKBKSource.SelectedItem as PlanQualifier);
			if (qualifier == null)
				return;

			if (DXMessageBox.Show(this, @"Вы действительно хотите удалить источник финансирования?", "Удаление КБК",
				                      MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				PlanData.DeleteQualifier(qualifier, _byGroup);

				UpdateAfterKBKChanged();
				KBKChanged();
			}
		}

		/// <summary>
		/// Unlike delete, copying asks for no confirmation; _byGroup is passed to PlanData as it
		/// stands.
		/// </summary>
		protected void BbiKBKCopy_OnItemClick(object sender, ItemClickEventArgs e)
		{
			var qualifier = (gcKBKSource.SelectedItem as PlanQualifier);
			if (qualifier == null)
				return;

			PlanData.CopyQualifier(qualifier, _byGroup);

			UpdateAfterKBKChanged();
			KBKChanged();
		}

		protected void GcKBK_OnCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			GcKBKOnCustomUnboundColumnData(sender, e);
		}

		protected void TvKBK_OnCellMerge(object sender, CellMergeEventArgs e)
		{
			TvKBKOnCellMerge(sender, e);
		}

		/// <summary>
		/// Fills three unbound sum columns with totals over every qualifier of the same year whose
		/// code matches by EqualsKBK, not over the row alone, so all rows of one group show the
		/// same figure; TvKBKOnCellMerge merges these columns on the same key.
		/// </summary>
		protected virtual void GcKBKOnCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			var gc = sender as GridControl;
			if (gc != null)
			{
				if (e.Column.FieldName.Equals("PlanSum") || e.Column.FieldName.Equals("PurchaseSum") || e.Column.FieldName.Equals("PurchaseBalanceSum"))
				{
					if (e.IsGetData)
					{
						var year = e.GetListSourceFieldValue("Year") as int?;
						var code = e.GetListSourceFieldValue("Code") as string;
						// A row without a year or code gets no value.
						if (year.HasValue && code != null)
						{
							// With ByEconomy each qualifier counts its Economy, falling back to
							// Summ: Summ 100/Economy 80 and Summ 50/Economy null give 130, while
							// without ByEconomy they give 150.
							var purchaseDataSum = ByEconomy ? PlanQualifiers.Where(p => p.Year == year && SimplePlanPosData.EqualsKBK(p.Code, code)).Sum(p => p.Economy ?? p.Summ) : PlanQualifiers.Where(p => p.Year == year && SimplePlanPosData.EqualsKBK(p.Code, code)).Sum(p => p.Summ);
							var kbkItems = Info.PurchasePositionQualifiers.Where(p => p.Year == year && SimplePlanPosData.EqualsKBK(p.Code, code));
							if (e.Column.FieldName.Equals("PlanSum"))
							{
								// PlanSum adds the purchase position qualifier sums to the plan
								// qualifier total, e.g. 200 + 130 = 330.
								e.Value = kbkItems.Sum(p => p.Sum) + purchaseDataSum;
							}
							else
							{
								if (e.Column.FieldName.Equals("PurchaseSum"))
								{
									e.Value = kbkItems.Sum(p => p.LimitSum);
								}
								else
								{
									if (e.Column.FieldName.Equals("PurchaseBalanceSum"))
									{
										e.Value = kbkItems.Sum(p => p.LimitBalance);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Merges neighbouring cells of the three sum columns when both rows have the same year and
		/// matching code; a row that is not a PlanQualifier counts as year 0 and an empty code.
		/// Handled is set so the grid does not apply its own merge rule.
		/// </summary>
		protected virtual void TvKBKOnCellMerge(object sender, CellMergeEventArgs e)
		{
			var view = sender as TableView;
			var dataControl = view?.DataControl;
			if (dataControl != null)
			{
				if (e.Column.FieldName.Equals("PlanSum") || e.Column.FieldName.Equals("PurchaseSum") || e.Column.FieldName.Equals("PurchaseBalanceSum"))
				{
					var pque1 = dataControl.GetRow(e.RowHandle1) as PlanQualifier;
					var pque2 = dataControl.GetRow(e.RowHandle2) as PlanQualifier;
					e.Merge = ((pque1?.Year ?? 0) == (pque2?.Year ?? 0) && SimplePlanPosData.EqualsKBK(pque1?.Code ?? string.Empty, pque2?.Code ?? string.Empty));
					e.Handled = true;
				}
			}
		}

		protected void CancelNationalProject_OnClick(object sender, RoutedEventArgs e)
		{
			// Clears both the id and the shown name, then refreshes the whole CurrentPlanPos
			// binding.
			if (DXMessageBox.Show(this, "Вы уверенны, что хотите удалить данные об национальном/региональном проекте?", "Внимание", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				CurrentPlanPos.NationalProjectId = null;
				CurrentPlanPos.NationalProject = string.Empty;
				OnPropertyChanged(nameof(CurrentPlanPos));
			}
		}
		
		protected void NationalProjectSelect_OnClick(object sender, RoutedEventArgs e)
		{
			// If the dialog is cancelled or nothing is selected, the position keeps its current
			// project.
			var wnd = new Wnd_NationalProjects(AllowEditNationalProject, false);
			if (wnd.ShowDialog() == true && wnd.SelectedNationalProject != null)
			{
				CurrentPlanPos.NationalProjectId = wnd.SelectedNationalProject.NationalProjectId;
				CurrentPlanPos.NationalProject = wnd.SelectedNationalProject.DisplayName;
				OnPropertyChanged(nameof(CurrentPlanPos));
			}
		}

		protected void EditRezumeId_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (!IsDataLoaded)
				return;

			// If the new rezume is unknown or not a failed-competition one, FailedConsequenceType
			// is cleared; ByFailedCompetition is refreshed in every case.
			if (Info.Rezumes.FirstOrDefault(re => re.Id == e.NewValue as int?)?.FailedCompetition != true)
			{
				CurrentPlanPos.FailedConsequenceType = false;
			}

			OnPropertyChanged(nameof(ByFailedCompetition));
		}

		/// <summary>
		/// Each checkbox carries a PlanEditRezume as DataContext; unchecking clears EditRezumeId.
		/// </summary>
		protected void CbEditRezume_OnClick(object sender, RoutedEventArgs e)
		{
			var cb = sender as CheckBox;
			if (cb != null)
			{
				var rezume = cb.DataContext as PlanEditRezume;
				CurrentPlanPos.EditRezumeId = cb.IsChecked == true ? rezume?.Id : null;

				var byEconomyOld = CurrentPlanPos.ByEconomy;
				// ByEconomy is true only for a checked rezume whose Economy is true; AllowChanged
				// and the refresh run only when that value flips.
				CurrentPlanPos.ByEconomy = rezume?.Economy == true && cb.IsChecked == true;
				if (byEconomyOld != CurrentPlanPos.ByEconomy)
				{
					AllowChanged();
					OnPropertyChanged(nameof(CurrentPlanPos));
				}
			}
		}

		protected void CeCanceled_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (!IsDataLoaded)
				return;

			// selectedRezume is read before any change below, so the else branch tests the rezume
			// chosen before this click.
			var cancellationApprovalRezume = Info.Rezumes.FirstOrDefault(p => p.Type == PlanEditRezume.RezumeType.CancellationApprovalRezume);
			var selectedRezume = Info.Rezumes.FirstOrDefault(p => p.Id == CurrentPlanPos.EditRezumeId);
			// For the Altai Republic a cancelled position is switched to the cancellation-approval
			// rezume when one exists; otherwise a selected rezume of any type other than
			// ModifyingRezume is cleared, e.g. unchecking Canceled drops a cancellation-approval
			// selection.
			if (SystemUUID.IsAltaiRepublic && CurrentPlanPos.Canceled && cancellationApprovalRezume != null &&
				(CurrentPlanPos.EditRezumeId == null || CurrentPlanPos.EditRezumeId != cancellationApprovalRezume?.Id))
			{
				SetPlanEditRezume(cancellationApprovalRezume);
			}
			else if (selectedRezume != null && selectedRezume.Type != PlanEditRezume.RezumeType.ModifyingRezume)
			{
				ResetPlanEditRezume();
			}

			// Marking the position as cancelled clears FailedConsequenceType.
			if (e.NewValue as bool? == true)
				CurrentPlanPos.FailedConsequenceType = false;

			OnPropertyChanged(nameof(EditRezumes));
			OnPropertyChanged(nameof(CurrentPlanPos));
			OnPropertyChanged(nameof(ByFailedCompetition));
		}

		private void SetPlanEditRezume(PlanEditRezume rezume)
		{
			CurrentPlanPos.EditRezumeId = rezume.Id;
		}

		private void ResetPlanEditRezume()
		{
			CurrentPlanPos.EditRezumeId = null;
		}

		protected void BbiAddPayment_OnItemClick(object sender, ItemClickEventArgs e)
		{
			AddPlanExecution(0);
		}

		protected void BbiAddDelivery_OnItemClick(object sender, ItemClickEventArgs e)
		{
			AddPlanExecution(1);
		}

		/// <summary>
		/// Type 0 adds to the payment list and type 1 to the delivery list; larger values are
		/// ignored.
		/// </summary>
		private void AddPlanExecution(int type)
		{
			if (type > 1)
				return;

			var list = type == 0 ? PlanData.PlanPosPayments : PlanData.PlanPosDelivery;
			DateTime? dateStart = null;
			DateTime? dateEnd = null;
			decimal sum = decimal.Zero;
			// The new stage is numbered one past the highest existing StagesNumber, counting every
			// item regardless of state: stages 1 and 2 give 3, an empty list gives 1.
			var stageNumber = list.Any(p => p.StagesNumber.HasValue) ? list.Where(p => p.StagesNumber.HasValue).Max(p => p.StagesNumber) + 1 : 1;
			// Dates and sum are prefilled only when the list is not kept as text.
			if ((type == 0 && !UsePlanPosPaymentsAsText ||
				 (type == 1 && !UsePlanPosDeliveryAsText)))
			{
				// The start date is the trade date for the first dated stage, otherwise the day
				// after the latest end date of the non-deleted stages, capped at EndContract.
				if (!list.Any(p => p.State != UnitState.Deleted && p.EndDate != null))
					dateStart = CurrentPlanPos.TradeDate;
				else
				{
					dateStart = list.Where(p => p.State != UnitState.Deleted && p.EndDate != null).Max(p => p.EndDate).Value.AddDays(1);
					if (CurrentPlanPos.EndContract.HasValue && dateStart >= CurrentPlanPos.EndContract.Value)
						dateStart = CurrentPlanPos.EndContract;
				}
				dateEnd = CurrentPlanPos.EndContract;
				// A payment gets the amount still unassigned: Summ 1000 with non-deleted payments
				// of 300 and 200 gives 500; deliveries start at zero.
				sum = type == 0 ? (CurrentPlanPos.Summ - PlanData.PlanPosPayments.Where(p => p.State != UnitState.Deleted).Sum(p => p.Summ)) : decimal.Zero;
			}
			// For the Buriat Republic, with the contract-date box checked, the first stage gets no
			// start date.
			if (SystemUUID.IsBuriatRepublic && cbFromContractDateSource != null && cbFromContractDateSource.IsChecked == true && stageNumber == 1)
			{
				dateStart = null;
			}
			list.Add(new PlanPosExecution(CurrentPlanPos.PlanPosId) { StartDate = dateStart, EndDate = dateEnd, ExecutionType = type, Summ = sum, StagesNumber = stageNumber });

			// SotrStage runs after the new item is added, with the same text-mode flag as the
			// list.
			PlanData.SotrStage(type, type == 0 ? UsePlanPosPaymentsAsText : UsePlanPosDeliveryAsText);

			PlanExecutionChanged();
		}

		protected void BbiDeletePayment_OnItemClick(object sender, ItemClickEventArgs e)
		{
			var payment = gcPaymentsSource.SelectedItem as PlanPosExecution;
			if (payment != null)
			{
				// SetChanged is called before the removal, then the list goes through SotrStage;
				// with the Buriat contract-date option the non-deleted stage numbered 1 afterwards
				// loses its start date.
				PlanData.SetChanged();
				PlanData.PlanPosPayments.Remove(payment);
				PlanData.SotrStage(0, UsePlanPosPaymentsAsText);
				if (SystemUUID.IsBuriatRepublic && cbFromContractDateSource != null && cbFromContractDateSource.IsChecked == true)
				{
					var firstStage = PlanData?.PlanPosPayments?.FirstOrDefault(p => p.State != UnitState.Deleted && p.StagesNumber == 1);
					if (firstStage != null)
					{
						firstStage.StartDate = null;
					}
				}

				PlanExecutionChanged();
			}
		}

		protected void BbiDeleteDelivery_OnItemClick(object sender, ItemClickEventArgs e)
		{
			var delivery = gcDeliverySource.SelectedItem as PlanPosExecution;
			if (delivery != null)
			{
				// Same steps as payment deletion, applied to the delivery list.
				PlanData.SetChanged();
				PlanData.PlanPosDelivery.Remove(delivery);
				PlanData.SotrStage(1, UsePlanPosDeliveryAsText);
				if (SystemUUID.IsBuriatRepublic && cbFromContractDateSource != null && cbFromContractDateSource.IsChecked == true)
				{
					var firstStage = PlanData?.PlanPosDelivery?.FirstOrDefault(p => p.State != UnitState.Deleted && p.StagesNumber == 1);
					if (firstStage != null)
					{
						firstStage.StartDate = null;
					}
				}

				PlanExecutionChanged();
			}
		}

		/// <summary>
		/// cbNotRegularlySource excludes the other two, while regular and stage boxes may both be
		/// checked; checking the regular box sets the default period type, or 1 when none is marked
		/// default.
		/// </summary>
		protected void cbRegularlyAndStagesDetails_OnClick(object sender, RoutedEventArgs e)
		{
			var cb = sender as CheckBox;
			if (cb != null)
			{
				if (cb.IsChecked == true)
				{
					if (Equals(sender, cbNotRegularlySource))
					{
						cbRegularlySource.IsChecked = false;
						cbStagesSource.IsChecked = false;
					}
					else if (Equals(sender, cbRegularlySource))
					{
						cbNotRegularlySource.IsChecked = false;
						CurrentPlanPos.PeriodTypeId = Info.PeriodTypes.FirstOrDefault(p => p.Default)?.Value ?? 1; // Устанавливаем значение по умолчанию
						OnPropertyChanged(nameof(CurrentPlanPos));
					}
					else if (Equals(sender, cbStagesSource))
					{
						cbNotRegularlySource.IsChecked = false;
						CurrentPlanPos.SetChanged();
					}
				}

				// The property refresh runs only while the period editor still shows a value.
				if (cbRegularlySource.IsChecked != true)
				{
					CurrentPlanPos.PeriodTypeId = null;
					CurrentPlanPos.PeriodTypeName = string.Empty;
					if (cbeRegularlyDetailsSource.EditValue != null)
					{
						OnPropertyChanged(nameof(CurrentPlanPos));
					}
				}
				// Every click on any of the three boxes ends here, so whenever stages are off both
				// stage lists and the planned execution text are cleared.
				if (cbStagesSource.IsChecked != true)
				{
					PlanData.PlanPosPayments.Clear();
					PlanData.PlanPosDelivery.Clear();

					CurrentPlanPos.PlannedExecution = string.Empty;
					CurrentPlanPos.SetChanged();

					PlanExecutionChanged();
				}

				// The not-regular box ends up checked exactly when neither other box is.
				cbNotRegularlySource.IsChecked = cbRegularlySource.IsChecked != true && cbStagesSource.IsChecked != true;
			}
		}

		/// <summary>
		/// Edits to any column except Text count as a stage change; Text is committed by the
		/// changing handler below.
		/// </summary>
		protected void GridViewBase_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Column.FieldName) && e.Column.FieldName != "Text")
			{
				PlanExecutionChanged();
			}
		}

		protected void GridViewBase_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			// PostEditor commits the Text value while it is typed instead of waiting for the cell
			// to lose focus.
			if (!string.IsNullOrEmpty(e.Column.FieldName) && e.Column.FieldName == "Text")
			{
				(sender as TableView)?.PostEditor();
			}
		}

		protected void BbiPositionAdd_OnItemClick(object sender, ItemClickEventArgs e)
		{
			// Drug purchases and other positions use different add routines.
			if (CurrentPlanPos.DrugPurchase)
			{
				DrugPositionAdd();
			}
			else
			{
				TruPositionAdd();
			}
		}
	}
	#pragma warning restore 1591
}
