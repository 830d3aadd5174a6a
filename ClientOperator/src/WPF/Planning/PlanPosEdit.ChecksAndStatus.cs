/*
 * Validates an edited plan row and drives the toolbar actions for changing its status, viewing its
 * history, managing attached documents and signing it. GetPlanPosErrors collects every warning and
 * error into one list instead of stopping at the first one. The status-change and sign handlers
 * validate pending changes with CheckPlanPosBeforeSave only when PlanData is not in the Original
 * state. They then save in a background worker and hand ChangeStatus or SignPlanPos to RefreshData
 * as the follow-up step. The background worker, PlanData and CurrentPlanPos are shared across
 * these handlers.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using PopupWindows;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.Order;
using Velvotra.Common.WPF.Planning;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Security;
using Velvotra.Client.Operator.WPF.Planning;

#endregion

namespace Velvotra.Client.Operator.WPF.Planning
{
	/// <summary> Класс окна редактирования строки плана</summary>
    public partial class PlanPosEdit : DXWindow, INotifyPropertyChanged
	{
		#region PrivateMethods

		/// <summary> Метод проверки введенных данных </summary>
		/// <returns>Возвращает список ошибок</returns>
		protected virtual List<ErrorMessage> GetPlanPosErrors()
		{
			// Most values are read from PlanData.PlanPos, but the cancel flag comes from
			// CurrentPlanPos.
			var planPos = PlanData.PlanPos;
			var saveErrors = new List<ErrorMessage>();

			#region Условия

			// Cancelling a row whose status is PUBLIC gives only a warning, not an error. The
			// status is compared case-insensitively through ToUpper.
			if (CurrentPlanPos.Canceled && planPos.Status.ToUpper().Equals("PUBLIC"))
			{
				saveErrors.Add(new ErrorMessage("Строка плана будет переведена в статус 'Отменена'", MessageType.Warning));
			}
			// A zero or negative sum is reported as unfilled.
			if (planPos.Summ <= Decimal.Zero)
			{
				saveErrors.Add(new ErrorMessage("Не заполнена сумма", MessageType.Error));
			}
			// Stage checks run only when the checkbox exists, is checked and UseNotRegularly is
			// set.
			if (cbStagesSource != null && cbStagesSource.IsChecked == true)
			{
				if(UseNotRegularly)
				{
					// With structured execution, at least one payment stage or at least one
					// delivery stage is required; either list being non-empty is enough.
					if (StructuredExecution && (PlanPosPayments == null || !PlanPosPayments.Any()) && (PlanPosDelivery == null || !PlanPosDelivery.Any()))
					{
						saveErrors.Add(new ErrorMessage("Указано поэтапное исполнения контракта, но не заданы этапы исполнение контракта", MessageType.Error));
					}

					// Without structured execution, a text description in PlannedExecution is
					// required instead.
					if (!StructuredExecution && String.IsNullOrEmpty(CurrentPlanPos.PlannedExecution))
					{
						saveErrors.Add(new ErrorMessage("Указана отметка \"Планируемый срок (сроки отдельных этапов) поставки товаров (выполнения работ, оказания услуг)\", однако описание отсутствует", MessageType.Error));
					}
				}
			}
			// An unset CompType and an id missing from Info.TradeTypes give the same error.
			if (planPos.CompType == null || Info.TradeTypes.All(p => p.Id != planPos.CompType))
			{
				saveErrors.Add(new ErrorMessage("Не указан способ размещения", MessageType.Error));
			}
			

			if (_allowEditNotPublicData)
			{
				if (_dataNotFromEis.Qualifier && PlanData.OriginalQualifiers != null)
				{
					// The group code is the three characters at positions 33 to 35 of the
					// identification code. A code shorter than 36 characters is treated as group
					// 000. For example, a 36-character code ending in 244 yields group 244 and the
					// comparison by cost type and year.
					var codeGroup = planPos.IdentificationCode.Length >= 36 ? planPos.IdentificationCode.Substring(33, 3) : "000";

					// если код группы данных равен 000, суммы сверяются по годам
					if (codeGroup.Equals("000"))
					{
						// Qualifiers in the Delete state are left out of both the new and the
						// original sums.
						var newSum =
							PlanData.PlanQualifiers.Where(p => p.State != UnitState.Delete).GroupBy(q => new {q.Year}).
									Select(gr => new {gr.Key.Year, Sum = gr.Sum(i => i.Summ)}).ToList();
						var oldSum =
							PlanData.OriginalQualifiers.Where(p => p.State != UnitState.Delete).GroupBy(q => new {q.Year})
									.
									Select(gr => new {gr.Key.Year, Sum = gr.Sum(i => i.Summ)}).ToList();

						// Anonymous types compare by the values of all their properties, so this
						// symmetric difference keeps every year whose sum differs or exists on
						// only one side. For example, old {2020,100},{2021,50} and new
						// {2020,100},{2021,60} leave both 2021 entries.
						var items = oldSum.Except(newSum).Union(newSum.Except(oldSum));

						// Grouping by year merges the old and new entries for the same year, so
						// each changed year gets one message.
						saveErrors.AddRange(items.GroupBy(q => new {q.Year}).Select(
							item => new ErrorMessage(String.Format("Сумма исполнения за {0} год изменена и не совпадает с исходной", item.Key.Year), MessageType.Error)));
					}
					else
					{
						// для остальных групп суммы сверяются по КВР и годам
						var newSum =
							PlanData.PlanQualifiers
									.Where(p => p.State != UnitState.Delete).GroupBy(q => new { q.CostsType, q.Year }).
									Select(gr => new { gr.Key.CostsType, gr.Key.Year, Sum = gr.Sum(i => i.Summ) }).ToList();

						var oldSum =
							PlanData.OriginalQualifiers
									.Where(p => p.State != UnitState.Delete)
									.GroupBy(q => new { q.CostsType, q.Year })
									.
									Select(gr => new { gr.Key.CostsType, gr.Key.Year, Sum = gr.Sum(i => i.Summ) })
									.ToList();

						// Same symmetric difference as above, keyed by cost type and year
						// together.
						var items = oldSum.Except(newSum).Union(newSum.Except(oldSum));

						// One message per changed cost type and year pair.
						saveErrors.AddRange(items.GroupBy(q => new { q.CostsType, q.Year }).Select(
							item =>
							new ErrorMessage(
								String.Format("Сумма исполнения по КВР {0} за {1} год изменена и не совпадает с исходной", item.Key.CostsType,
								              item.Key.Year), MessageType.Error)));
					}
				}
			}

			// All checks on the reason for lack of SMB restrictions depend on this global
			// parameter.
			if (Velvotra.Common.Parameters.Instance["UseReasonForLackOfSMB"])
			{
				// Only Cyrillic letters and digits are kept, so spaces, punctuation and Latin
				// letters do not count toward the length. For example, "ab, 12" becomes "12",
				// which has length 2.
				var reasonText = Regex.Replace(planPos.ReasonForLackOfSMB ?? string.Empty, "[^а-яА-Я0-9]", "");

				// в качестве обоснования отказа выбрана "иная причина", но не указано текстовое описание причины отказа
				if (cbOtherReasonForLackOfSmbSource.IsChecked == true && string.IsNullOrWhiteSpace(reasonText) && Info.LackSmbReasons.Any())
				{
					saveErrors.Add(new ErrorMessage("В качестве причины отказа от СМП выбран пункт “Иное”, " +
					                                "в этом случае требуется заполнить текстовое описание. " +
					                                "Перейдите на вкладку “Причина отказа от СМП” и введите текстовое описание" +
					                                " или выберете один из подложенных вариантов.", MessageType.Error));
				}

				// проверка для Бурятии если она указанна
				if (SystemUUID.IsBuriatRepublic)
				{
					// The Buryatia error needs every one of these at once: not ByEconomy, and no
					// IgnoreReasonForLackOfSMB permission. The reason must be under 5 significant
					// characters, and the sum must lie in the range (0, 20,000,000]. There must be
					// no live preference link with id 1 or 9, and the row's CompType must not be
					// 307. If PlanData is null, the null-conditional yields null, which is not
					// equal to false, so no error is added.
					if (!ByEconomy)
					{
						if (!PermissionSet.LocalPermissions["Planning", "IgnoreReasonForLackOfSMB"])
						{
							if (string.IsNullOrWhiteSpace(reasonText) || reasonText.Length < 5)
							{
								// для проверки условия сумма <= 20 млн
								if (PlanData.PlanPos.Summ <= 20000000M && PlanData.PlanPos.Summ > Decimal.Zero)
								{
									// не указаны преимущества СМП или СОНКО
									if (PlanData?.PlanPreferenceCrossLinks.Any(p => (p.PreferenceId == 1 || p.PreferenceId == 9) && !p.IsDeleted) == false)
									{
										if (CurrentPlanPos.CompType != 307)
										{
											saveErrors.Add(
												new ErrorMessage(
													"Внимание! Указание причины отказа от ограничений по СМП является обязательным. Причина отказа от ограничения по СМП Указана не корректно. Текст должен содержать не менее 5 значимых символов.",
													MessageType.Error));
										}
									}
								}
							}
						}
					}

				}
			}

			// используем раздел обоснования закупки
			if(UseShortSubstantiation)
			{
				// отмеченные строки которые не имеют обоснований
				saveErrors.AddRange(
					PlanData.PlanSubstantiations.Where(
						p => p.IsSelected && String.IsNullOrEmpty(p.FoundationText)).Select(
							planSubstantiation =>
							new ErrorMessage(
								string.Format("В качестве метода определения и обоснования НМЦК указан \"{0}\", но не заполнено обоснование начальной(максимальной) цены контракта, цены контракта, заключаемого единственным поставщиком (подрядчиком, исполнителем)",
											  SubstantiationMethodNotCheck ? "Иной метод" : planSubstantiation.Name), MessageType.Error)));

			}

			// When the restriction section is in use, at least one non-deleted legal act entry is
			// required.
			if (HasRestrictionSection)
			{
				// проверяем что если установлен флаг запреда допуска, то указанн ли НПА?
				if (PlanData.RestrictionSection.Count(p => !p.IsDeleted) == 0)
				{
					saveErrors.Add(
						new ErrorMessage(
							"Установлена отметка о запрете на допуск товаров, услуг при осуществлении закупок, а также ограничениях и условиях допуска" +
							" в соответствии с требованиями, установленными ст. 14 Федерального закона № 44-ФЗ и при этом не указанно ни одного НПА.", MessageType.Error));
				}
			}

			// For years after 2018, any non-deleted entries in the old PlanProhibitions list block
			// the save until they are moved to the new section.
			if (CurrentYear > 2018)
			{
				if (PlanData.PlanProhibitions.Any(p => p.State != UnitState.Delete))
				{
					saveErrors.Add(new ErrorMessage("Для строк плана-графика, начиная с 01.01.2019,  изменилась форма запретов на допуск, ограничений и условий допуска. Пожалуйста, перенесите   запреты на допуск, ограничения и условия допуск в новый раздел, согласно требованиям. Для этого первоначально нужно установить соответствующую отметку о наличии  запретов на допуск, ограничений и условий допуска.", MessageType.Error));
				}
			}

			#endregion

			// The list may hold only warnings, or nothing at all.
			return saveErrors;
		}

		#region Recycle

		/// <summary> Метод смены статуса строки плана</summary>
		protected void bbiChangeStatus_OnItemClick(object sender, ItemClickEventArgs e)
		{
			string message;

			// Unchanged data skips validation and goes straight to saving. A false result from
			// CheckPlanPosBeforeSave stops the whole flow.
			bool next = true;
			if (PlanData.State != UnitState.Original)
				next = CheckPlanPosBeforeSave();

			if (next)
			{
				// SavePlanPos writes message from the worker thread through the closure. The
				// completion callback then passes it to RefreshData together with ChangeStatus as
				// the next step.
				IsDataLoaded = false;
				message = String.Empty;
				_backroundWorker.UseBackgroundWorker((o, args) =>
				{
					args.Result = SavePlanPos(out message);
				},
													 (o, args) =>
													 RefreshData(args.Result as SimplePlanPosData, message, ChangeStatus));
			}
		}

		/// <summary> Метод смены статуса строки плана</summary>
		private bool ChangeStatus()
		{
			// Если строка плана в текущей версии
			if (CurrentPlanPos.Level != 0)
			{
				// Only the current version, Level 0, may have its status changed.
				DXMessageBox.Show("Менять статус можно только у текущей версии плана.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}
			// An empty or null result means the user cancelled the dialog.
			string newStatus =
				ChangeCompeitionStatusDialog.ChangeStatus(null, "PlanPosOn", CurrentPlanPos.Status.ToUpper(), Info.GetItemsFromPlanStatuses(), "Смена статуса закупки");
			if (string.IsNullOrEmpty(newStatus))
			{
				return false;
			}

			if (SystemUUID.IsAltaiRepublic)
			{
				// This applies only in Altai: moving from SENTTOOOS back to NEW needs a Yes
				// answer. A No answer aborts the change.
				if (newStatus.ToUpper().Equals("NEW") &&
					CurrentPlanPos.Status.ToUpper().Equals("SENTTOOOS") &&
					DXMessageBox.Show(
						"Вы действительно хотите сменит статус на новый ? " + Environment.NewLine +
						"Нажмите «да» если удалили проект изменений в реестре планов графиков на zakupki.gov.ru," + Environment.NewLine
						+ "и «нет» если проект изменений уже опубликован.", "Внимание", MessageBoxButton.YesNo,
						MessageBoxImage.Question) == MessageBoxResult.No)
				{
					return false;
				}
			}

			// The server validates the row against the target status. ShowCheckResultsAndAsk shows
			// the findings and returns false when the change must not go ahead.
			var errors = ServerProxyCommon.Instance.CheckPlanPos(CurrentPlanPos.PlanPosId, newStatus, true);
			if (!GeneralMethods.ShowCheckResultsAndAsk(this, errors,
													   "Смена статуса невозможна, так как закупка заполнена с ошибками.",
													   "Некоторые данные внесены некорректно, продолжить?"))
			{
				return false;
			}

			// The server call takes one comment per row id. RETURN and REJECTED need a non-blank
			// reason from RejectOrderForm; any other status sends an empty comment.
			var comments = new List<string>();
			if (newStatus.ToUpper().Equals("RETURN") || newStatus.ToUpper().Equals("REJECTED"))
			{
				var reasonInput = new RejectOrderForm(string.Empty, CurrentPlanPos.Name, true);

				if (reasonInput.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					if (reasonInput.Comment.Trim().Length == 0)
					{
						DXMessageBox.Show(this, "Не заполнена причина отклонения!", "Отклонение планируемой закупки", MessageBoxButton.OK,
										  MessageBoxImage.Error);
						return false;
					}
					comments.Add(reasonInput.Comment);
				}
				else
				{
					return false;
				}
			}
			else
			{
				comments.Add(string.Empty);
			}

			string result = string.Empty;
			try
			{
				// After the call returns, the local status and its display text are updated, the
				// row is marked unchanged and the mode is switched to Edit.
				result = ServerProxyCommon.Instance.ChangePlanPosStatus(new[] { CurrentPlanPos.PlanPosId }, newStatus, comments.ToArray());
				CurrentPlanPos.Status = newStatus;
				// If the new status is not found in Info.Statuses, the old StatusText stays.
				PlanStatus ps = Info.Statuses.FirstOrDefault(p => p.Value.Equals(newStatus));
				if (ps != null)
					CurrentPlanPos.StatusText = ps.Name;

				IsChanged = true;

				CurrentPlanPos.SetUnchanged();

				Mode = PlanPosEdit.EditingType.Edit;
				OnPropertyChanged("CurrentPlanPos");
			}
			catch
			{
				DXMessageBox.Show(this, "Не удалось сменить статус строки плана", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
			}

			// A non-empty result string from the server is shown as an error.
			if (!string.IsNullOrEmpty(result))
			{
				DXMessageBox.Show(this, "Не удалось сменить статус строки плана." + Environment.NewLine + result, "Ошибка!",
								  MessageBoxButton.OK, MessageBoxImage.Error);
			}

			// SetParameters runs and true is returned even after a failed server call.
			SetParameters();
			return true;
		}

		/// <summary> Метод просмотра журнала истории</summary>
		protected void bbiHistory_OnItemClick(object sender, ItemClickEventArgs e)
		{
			// The journal is requested by the row's RootId. A null result opens no window.
			WebJournalHistory docJournal = ServerProxyCommon.Instance.GetWebDocJournalRootData("Plan_Pos", CurrentPlanPos.RootId);

			if (docJournal != null)
			{
				var wnd = new Wnd_History(this, docJournal)
						  {
							  Title = String.Format("История закупки {0}", PlanName()),
							  ShowData = true
						  };
				wnd.ShowDialog();
			}
		}

		/// <summary> Метод открытия формы окна прикреплённых файлов</summary>
		protected void bbiAdditionalDocs_OnItemClick(object sender, ItemClickEventArgs e)
		{
			// A negative PlanPosId means the row has not been saved yet.
			if (CurrentPlanPos.PlanPosId < 0)
			{
				DXMessageBox.Show(this, "Сохраните данные перед прикреплением файлов!", "Документация", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			// Editing is allowed only if AllowEdit holds and the row is not from a template, or
			// the template has no end date, or today is not after that end date. The documents are
			// passed as copies made by GetCopy, so cancelling leaves PlanData untouched.
			var wnd = new Wnd_PlanDocumentsList
					  {
						  AllowEdit = AllowEdit && (!CurrentPlanPos.CreatedFromTemplate || CurrentPlanPos.CoopTemplateEndDate == null || DateTime.Today <= CurrentPlanPos.CoopTemplateEndDate.Value.Date),
						  PlanDocuments = PlanData.PlanDocuments.Select(p => p.GetCopy()).ToList(),
						  PlanDocumentsType = Info.PlanDocumentTypes,
						  PlanPosId = CurrentPlanPos.PlanPosId
					  };

			wnd.ShowDialog();

			// Clear empties the old list object before the dialog's list replaces it.
			if (wnd.DialogResult == true)
			{
				PlanData.PlanDocuments.Clear();
				PlanData.PlanDocuments = wnd.PlanDocuments;
			}
			else
			{
				// On cancel the dialog's copies are dropped.
				wnd.PlanDocuments = null;
			}
		}

		/// <summary> Метод подписи строки плана-графика </summary>
		protected void BbiSign_OnItemClick(object sender, ItemClickEventArgs e)
		{
			string message;
			// Signing needs the SignPlan permission and the current version of the row.
			if (PermissionSet.LocalPermissions["Planning", "SignPlan"])
			{
				if (CurrentPlanPos.Level == 0)
				{
					// Проверяем права на изменение данных в данном статусе
					if (!PermissionSet.LocalPermissions["PlanPosEdit", CurrentPlanPos.Status + "-Edit"])
					{
						// Without edit rights for the current status, the row is signed as it is,
						// unsaved. The exception is a row that has never been saved, which is
						// refused.
						if (CurrentPlanPos.PlanPosId < 0)
						{
							DXMessageBox.Show(this, "Недостаточно прав!", "Для сохранения план. закупки", MessageBoxButton.OK, MessageBoxImage.Error);
							return;
						}
						SignPlanPos();
					}
					else
					{
						// With edit rights, the row follows the same validate, save and refresh
						// sequence as a status change, with SignPlanPos run afterwards.
						bool next = true;
						if (PlanData.State != UnitState.Original)
							next = CheckPlanPosBeforeSave();

						if (next)
						{
							IsDataLoaded = false;
							message = String.Empty;
							_backroundWorker.UseBackgroundWorker((o, args) =>
							{
								args.Result = SavePlanPos(out message);
							},
																 (o, args) =>
																 RefreshData(args.Result as SimplePlanPosData, message, SignPlanPos));
							return;
						}
					}
				}
				else
				{
					DXMessageBox.Show(this, "Ошибка!", "Процедура допустима только для текущей версии строки плана", MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}
			else
			{
				DXMessageBox.Show(this, "Недостаточно прав!", "Подпись план. закупки", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		#endregion

		#endregion
	}
}
