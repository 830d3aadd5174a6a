/*
 * Code-behind for a WPF window that edits a plan position. It covers the plan-head attribute grid,
 * the template choice that rebuilds those attributes from server defaults, a read-only import
 * comment, the reason for lack of small-business participation (picked from a list or typed
 * freely), and the save and check commands. The handlers share PlanData, CurrentPlanPos, Info and
 * the IsDataLoaded flag. That flag is cleared while attributes are rebuilt or a save runs, so
 * change handlers that test it ignore those intermediate edits. A save validates locally, saves on
 * a background worker, then calls RefreshData, optionally chaining the server check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Velvotra.Messages.Entities.Plan.Plan2014;

namespace Velvotra.Client.Operator.WPF.Planning {
  /// <summary>
  /// Interaction logic for PlanPosEdit.xaml
  /// </summary>
  public partial class PlanPosEdit : DXWindow, INotifyPropertyChanged {

    #region Заголовок

    protected void btnEditOrderAttrib_OnClick(object sender, RoutedEventArgs e) {
      PlanHeadAttrib currentAttrib = dgPlanHeadSource.SelectedItem as PlanHeadAttrib;
      // Boolean attributes have no text to edit, so the dialog opens only for a selected attribute
      // of another type.
      if (currentAttrib == null || currentAttrib.Type == (int)AttribType.AttribTypeBool)
        return;

      // The dialog is editable only when both AllowEdit and AllowEditPlanHead are set. Otherwise
      // it just shows the value, with the length limit taken from the TextEditFormTextAmount
      // parameter.
      var winEdit = new Wnd_TextEdit {
        WindowStartupLocation = WindowStartupLocation.CenterOwner,
        SavedTextValue = currentAttrib.AttribTextValue,
        Title = currentAttrib.Name,
        AllowEdit = AllowEdit && AllowEditPlanHead,
        TextAmount = Convert.ToInt32(Parameters.Instance.GetValue("TextEditFormTextAmount"))
      };
      bool? dialogResult = winEdit.ShowDialog();
      // Only an explicit true result commits. Cancel or closing the window leaves the attribute
      // untouched.
      if (dialogResult == null || dialogResult != true)
        return;

      currentAttrib.AttribTextValue = winEdit.SavedTextValue ?? String.Empty;
      dgPlanHeadSource.RefreshData();
    }

    protected void btnDeleteOrderAtrib_OnClick(object sender, RoutedEventArgs e) {
      PlanHeadAttrib currentAttrib = dgPlanHeadSource.SelectedItem as PlanHeadAttrib;
      if (currentAttrib == null || !AllowEdit || !AllowEditPlanHead)
        return;

      // Clearing resets the value for the attribute's type (empty text or false). The row itself
      // stays in the grid.
      if (currentAttrib.Type != (int)AttribType.AttribTypeBool)
        currentAttrib.AttribTextValue = String.Empty;
      else
        currentAttrib.AttribBoolValue = false;
      dgPlanHeadSource.RefreshData();
    }

    protected void gvPlanHead_OnCellValueChanging(object sender, CellValueChangedEventArgs e) {
      TableView tableView = sender as TableView;
      if (tableView == null)
        return;

      // Posting the editor pushes the value being typed or toggled into the bound item at once,
      // instead of waiting for the cell to lose focus.
      tableView.PostEditor();
    }

    protected void CbTemplate_OnSelectedIndexChanged(object sender, RoutedEventArgs e) {
      // Skipped while data is loading, when the plan head is unused, or when EditValue is not an
      // int, for example after the combo is cleared.
      if (!(cbTemplateSource.EditValue is int) || !IsDataLoaded || !UsePlanHead)
        return;
      int templateId = (int)cbTemplateSource.EditValue;
      TemplateChanged(templateId);
    }

    /// <summary>
    /// With null, unsaved new attributes are dropped and the remaining ones are marked deleted.
    /// With an id, the template's default attributes are fetched from the server and merged with
    /// the current list.
    /// </summary>
    protected void TemplateChanged(int? templateId) {
      if (templateId == null) {
        PlanData.HeadAttribs.RemoveAll(p => p.State == UnitState.New);
        foreach (var h in PlanData.HeadAttribs) {
          h.Delete();
        }
      } else {
        // Cleared for the rebuild so handlers that test IsDataLoaded ignore it. It is restored at
        // the end of this branch.
        IsDataLoaded = false;
        PlanHeadAttrib[] defaults = ServerProxyCommon.Instance.GetPlanHeadDefault((int)templateId);
        foreach (PlanHeadAttrib defaultAttrib in defaults) {
          defaultAttrib.PlanPosId = CurrentPlanPos.PlanPosId;
          PlanHeadAttrib currentAttrib = PlanData.HeadAttribs.FirstOrDefault(p => (p.State != UnitState.Deleted && p.DocumentAttribId == defaultAttrib.DocumentAttribId));
          if (currentAttrib != null) {
            // A matching live attribute that holds text, or is boolean, is taken out of the list
            // so it escapes the deletion below. Its default is then Copy'd with it and marked
            // changed rather than new. Example: attribute 5 with text "abc" gives a changed
            // default 5, while attribute 6 with empty text is deleted and a new default 6 is
            // added.
            if (!String.IsNullOrEmpty(currentAttrib.AttribTextValue) ||
              currentAttrib.Type == (int)AttribType.AttribTypeBool) {
              PlanData.HeadAttribs.Remove(currentAttrib);
              defaultAttrib.Copy(currentAttrib);
              defaultAttrib.SetChanged();
              continue;
            }
          }
          defaultAttrib.State = UnitState.New;
        }
        // Never-saved entries are dropped and the rest stay in the list in Deleted state. The
        // defaults are then appended.
        PlanData.HeadAttribs.RemoveAll(p => p.State == UnitState.New);
        foreach (var h in PlanData.HeadAttribs) {
          h.Delete();
        }
        PlanData.HeadAttribs.AddRange(defaults);
        IsDataLoaded = true;
      }
      OnPropertyChanged("HeadAttribs");
      OnPropertyChanged("HasHeadAttribs");
    }

    #endregion

    #region Методы закупок

    /// <summary>
    /// Runs only for the Valdarix Republic system once data is loaded. It cancels the change when
    /// the substantiation rejects the new work type. If there is no substantiation the test yields
    /// null, not false, and the change is allowed.
    /// </summary>
    protected void CdeDeliveryWorks_OnEditValueChanging(object sender, EditValueChangingEventArgs e) {
      if (IsDataLoaded && SystemUUID.IsValdarixRepublic
        && PlanData?.Substantiation?.TestDeliveryWorkType(e.NewValue as int?) == false) {
          DXMessageBox.Show(this,
                            "Вид работ указанный в обоснование НМЦК в проектно-сметном методе, не может быть указан для выбранного типа закупки.  Измените, вид работ в обосновании или измените метод обоснования.",
                            "Внимание",
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
        e.IsCancel = true;
        e.Handled = true;
      }
    }

    protected void cdeDeliveryWorksTypes_OnEditValueChanged(object sender, EditValueChangedEventArgs e) {
    }

    #endregion

    #region Шаблоны

    /// <summary>
    /// Before loading, this starts from the saved TemplateId. When none is saved, or once data is
    /// loaded, the first template whose CompetitionType equals the position's CompType wins.
    /// Example: saved id 7 before load stays 7, but after load the type match overrides it.
    /// </summary>
    private int? TemplateSelection() {
      int? result = null;
      OnPropertyChanged("Templates");
      if (!IsDataLoaded) {
        result = PlanData.TemplateId;
      }

      // запрошены шаблоны и не было посчитанного ранее шаблон или данные обновлялись
      if (result == null || IsDataLoaded) {
        PlanHeadTemplate template = Info.Templates.FirstOrDefault(p => p.CompetitionType.Equals(CurrentPlanPos.CompType));
        if (template != null)
          result = template.Id;
      }
      cbTemplateSource.EditValue = result;
      // Attributes are rebuilt only when the choice differs from the stored template and editing
      // is allowed.
      if (PlanData.TemplateId != result && AllowEdit)
        TemplateChanged(result);
      return result;
    }
    #endregion

    #region Комментарии импорта

    protected void bComment_OnClick(object sender, RoutedEventArgs e) {
      var winEdit = new Wnd_TextEdit {
        SavedTextValue = CurrentPlanPos.Comment,
        Title = "Комментарий",
        AllowEdit = false,
      };
      // The dialog is read-only, so its result is ignored.
      winEdit.ShowDialog();
    }

    protected void BCommentClear_OnClick(object sender, RoutedEventArgs e) {
      // The default button is No, so only an explicit Yes clears the comment.
      if (DXMessageBox.Show(this, "Вы уверенны, что хотите удалить информацию о данных, которые не удалось автоматически разобрать при интеграции строки плана с ЕИС?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) !=
        MessageBoxResult.Yes)
        return;

      CurrentPlanPos.Comment = String.Empty;
      // Both notifications are raised so the bound fields refresh and the comment area's
      // visibility is recomputed.
      OnPropertyChanged("CurrentPlanPos");
      OnPropertyChanged("CommentVisibility");
    }
    #endregion

    #region Другое обоснование

    protected void FillLackSmbReason() {
      lvReasonForLackOfSmbSource.UnSelectAll();
      // Free-text mode is used when there are no predefined reasons, or when the stored reason is
      // non-empty and matches none. Example: with reasons A and B, stored "C" gives text mode, "A"
      // selects item A, and empty gives list mode with nothing selected.
      TextReasonForLackOfSmb = !Info.LackSmbReasons.Any()
        || !String.IsNullOrEmpty(CurrentPlanPos.ReasonForLackOfSMB) && Info.LackSmbReasons.All(p => p.Value != CurrentPlanPos.ReasonForLackOfSMB);
      cbOtherReasonForLackOfSmbSource.IsChecked = TextReasonForLackOfSmb;
      if (TextReasonForLackOfSmb)
        return;

      foreach (var r in Info.LackSmbReasons.Where(p => p.Value == CurrentPlanPos.ReasonForLackOfSMB)) {
        lvReasonForLackOfSmbSource.SelectedItems.Add(r);
      }
    }

    protected void CbReasonForLackOfSmb_OnClick(object sender, RoutedEventArgs e) {
      var checkBox = sender as CheckBox;
      if (checkBox != null) {
        MyItems reason = checkBox.DataContext as MyItems;
        // Checking a list reason stores its Value and unchecks the "other" box. Unchecking clears
        // the reason.
        if (checkBox.IsChecked == true) {
          CurrentPlanPos.ReasonForLackOfSMB = reason?.Value;
          cbOtherReasonForLackOfSmbSource.IsChecked = false;
        } else {
          CurrentPlanPos.ReasonForLackOfSMB = String.Empty;
        }
      }
    }

    protected void CbcbOtherReasonForLackOfSmb_OnClick(object sender, RoutedEventArgs e) {
      if (!(sender is CheckBox))
        return;

      // Runs on every click of the "other" box, whether it is checked or unchecked.
      ResetReasonForLackOfSmb();
    }

    private void ResetReasonForLackOfSmb() {
      // The property notification is raised only when a value was actually cleared. The list
      // selection is cleared in every case.
      if (!String.IsNullOrEmpty(CurrentPlanPos.ReasonForLackOfSMB)) {
        CurrentPlanPos.ReasonForLackOfSMB = String.Empty;
        OnPropertyChanged("CurrentPlanPos");
      }
      lvReasonForLackOfSmbSource.UnSelectAll();
    }

    #endregion
    #region Команды планирующего

    protected void bbiSavePlanPos_OnItemClick(object sender, ItemClickEventArgs e) {
      // Runs before the change test, so it applies even when nothing ends up saved.
      TestAndSetCentralizedPurchase();
      if (PlanData.State != UnitState.Unchanged && CheckPlanPosBeforeSave()) {
        if (TestAndSetSb() != null) {
          IsDataLoaded = false;
          String message = String.Empty;
          // message is filled on the worker through the out parameter and read by the completion
          // callback.
          _backroundWorker.UseBackgroundWorker((o, args) => {
            args.Result = SavePlanPos(out message);

          },
            (o, args) => {
              RefreshData(args.Result as SimplePlanPosData, message, null);
            });
        }
      }
    }

    private bool CloseEdit() {
      // Setting DialogResult closes the modal window, so it is closed only when the last save had
      // no error.
      if (!HasSaveError) {
        DialogResult = true;
      }
      return true;
    }

    protected void bbiCheckPlanPos_OnItemClick(object sender, ItemClickEventArgs e) {
      // Unlike CheckPlanPos, this call passes true as the last argument and shows results owned by
      // this window.
      List<ErrorMessage> errors = ServerProxyCommon.Instance.CheckPlanPos(CurrentPlanPos.PlanPosId, String.Empty, true);
      GeneralMethods.ShowCheckResults(this, errors, "Строка заполнена без ошибок.", "Проверка");
    }

    protected void bbiSaveCheckPlanPos_OnItemClick(object sender, ItemClickEventArgs e) {
      TestAndSetCentralizedPurchase();
      // An unchanged position skips saving and is checked directly. A failed validation or a null
      // TestAndSetSb result shows the "not saved" message.
      if (PlanData.State != UnitState.Unchanged) {
        if (CheckPlanPosBeforeSave()) {
          if (TestAndSetSb() != null) {
            IsDataLoaded = false;
            String message = String.Empty;
            _backroundWorker.UseBackgroundWorker((o, args) => {
              args.Result = SavePlanPos(out message);
            },
              (o, args) => {
                // After the save, CheckPlanPos is passed to RefreshData as the follow-up step.
                RefreshData(args.Result as SimplePlanPosData, message, CheckPlanPos);
              });
            return;
          } 
        }
        DXMessageBox.Show(this, "Закупка не сохранена.", "Проверка и сохранение строки плана", MessageBoxButton.OK, MessageBoxImage.Hand);
      } else {
        CheckPlanPos();
      }
    }

    protected bool CheckPlanPos() {
      List<ErrorMessage> errors = ServerProxyCommon.Instance.CheckPlanPos(CurrentPlanPos.PlanPosId, String.Empty, false);
      GeneralMethods.ShowCheckResults(errors, "Строка заполнена без ошибок.", "Проверка");
      // Returns true regardless of the errors found.
      return true;
    }

    protected bool CheckPlanPosBeforeSave() {
      List<ErrorMessage> errors = GetPlanPosErrors();
      // The user is told the data was not saved, or asked whether to save despite remarks. The
      // boolean answer decides whether saving proceeds.
      return GeneralMethods.ShowCheckResultsAndAsk(this, errors, "Строка плана-графика заполнена с ошибками, данные не сохранены.",
                                                   "Внимание, имеются замечание, всё равно сохранить внесённые изменения?");
    }

    #endregion
  }
}
