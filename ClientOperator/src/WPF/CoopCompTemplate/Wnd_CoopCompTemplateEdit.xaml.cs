/*
 * Backs the template edit window's buttons, menus and combo boxes, and writes each change into the
 * shared Data model. The handlers edit, copy, delete and flag positions in the gcPosition grid,
 * manage the OKVED codes, and bind the template to a GRBS and an organizer through customer
 * directory dialogs. Changes to the competition type, placing way or delivery work set off a chain
 * of updates. PlacingWaySelection, HeadTemplateSelection and
 * Refresh_PlacementFeature_IsPermitForThatPlacingWayCode refresh the template lists and pick
 * template IDs, and ToggleCheCh19St48 keeps the article 48 flag in line with its checkbox state.
 * Most handlers check IsDataLoaded or AllowEdit first, change Data, then raise OnPropertyChanged
 * so the bound controls read the new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{
    public partial class Wnd_CoopCompTemplateEdit
    {
        #region Управление позициями

        /// <summary>
        /// Открытие окна добавления и редактирования позиции
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BbiPositionEdit_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // SelectedItems may be null, and that counts as an empty selection, so with nothing
            // selected the handler does nothing.
            var selectedItemsCount = gcPosition.SelectedItems?.Count ?? 0;
            if (selectedItemsCount <= 0)
            {
                return;
            }

            // Only a single selection opens the editor; with two or more rows selected this
            // handler does nothing.
            if (gcPosition.SelectedItems.Count == 1)
            {
                // A selected row that is not a Position also ends the handler.
                var currentPosition = gcPosition.SelectedItem as Position;
                if (currentPosition == null)
                {
                    return;
                }
                // Any exception thrown while the dialog is built, shown or handled is swallowed by
                // the empty catch, and every step after the failing one is skipped.
                try
                {
                    // The refresh below runs only when the dialog returns true; cancelling or
                    // closing it leaves the grid and the bindings untouched.
                    var positionEditWindow = new Velvotra.Common.WPF.CommonForms.Wnd_PositionEdit(currentPosition, _positionHolder);
                    if (positionEditWindow.ShowDialog() == true)
                    {
                        // The grid re-reads its rows so edited values show without reselecting.
                        gcPosition.RefreshData();
                        OnPropertyChanged("Data");
                        OnPropertyChanged("PositionsView");
                        OnPropertyChanged("PositionCount");
                        //Перепривязка позиции к календарю
                        Data.UpdateDeliaryCalendarByPosition(currentPosition);
                        // The calendar is redrawn only after the position has been rebound to it,
                        // so it shows the new binding.
                        RefreshDeliveryCalendar();
                        // Selection and focus return to the edited position after the refresh,
                        // because delete and copy read CurrentItem.
                        gcPosition.SelectedItem = gcPosition.CurrentItem = currentPosition;
                        // Runs last so it sees the positions as they are after the edit.
                        RefreshIsOKPDForRuPreference();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Множественное редактирование позиций
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BbiPositionMultipleEdit_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // The list is null only when the grid itself is null; an empty selection gives an
            // empty list, and the dialog still opens.
            List<Position> currentPositions = gcPosition?.SelectedItems.Cast<Position>().ToList();
            if (currentPositions != null)
            {
                var positionEditWindow = new Velvotra.Common.WPF.CommonForms.Wnd_PositionEdit(currentPositions, _positionHolder);
                // The dialog result is ignored, so the refresh and the calendar rebinding below
                // run whether the user saved or cancelled.
                positionEditWindow.ShowDialog();
                gcPosition.RefreshData();
                OnPropertyChanged("Data");
                OnPropertyChanged("PositionsView");
                OnPropertyChanged("PositionCount");
                // The calendar is rebound and redrawn once per position: with three positions
                // selected, RefreshDeliveryCalendar runs three times.
                foreach(var pos in currentPositions)
                {
                    //Перепривязка позиции к календарю
                    Data.UpdateDeliaryCalendarByPosition(pos);
                    RefreshDeliveryCalendar();
                }
                // Called once, after every selected position has been processed.
                RefreshIsOKPDForRuPreference();
            }
        }

        /// <summary>
        /// Удаление позиции
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BbiPositionDelete_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Delete acts on the focused row (CurrentItem), not on the selection, so with several
            // rows highlighted only the focused one is removed, and no confirmation is asked.
            var currentPosition = gcPosition.CurrentItem as Position;
            if (currentPosition == null)
            {
                return;
            }

            // The model removes the position; the notifications below make the grid, the count and
            // the calendar drop it.
            Data.DeletePosition(currentPosition);

            OnPropertyChanged("Data");
            OnPropertyChanged("PositionsView");
            OnPropertyChanged("PositionCount");
            RefreshDeliveryCalendar();

            // Clearing selection and focus keeps later commands from acting on the deleted object.
            gcPosition.SelectedItem = gcPosition.CurrentItem = null;
            RefreshIsOKPDForRuPreference();
        }

        /// <summary>
        /// Копирование позиции
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BbiPositionCopy_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Like delete, copy works on the focused row only.
            var sourcePosition = gcPosition.CurrentItem as Position;
            if (sourcePosition == null)
            {
                return;
            }

            // Once true, the copy is added to the template; it stays false only when the user
            // chose to edit and then cancelled the editor.
            bool needToExit = false;

            // The copy is made from the source Id before the question is asked, but it joins the
            // template only at the AddPosition call further down.
            var copiedPos = Data.GetCopyPosition(sourcePosition.Id);

            //Открыть для редактирования?
            if (DevExpress.Xpf.Core.DXMessageBox.Show(
                this,
                "Открыть скопированную позицию для редактирования?",
                "Копирование позиции",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                //Открываем окно редактирования
                var positionEditWindow = new Velvotra.Common.WPF.CommonForms.Wnd_PositionEdit(copiedPos
                , _positionHolder);
                // After a Yes, only a saved editor (true result) keeps the copy; a cancelled
                // editor drops it.
                if (positionEditWindow.ShowDialog() == true)
                {
                    needToExit = true;
                }
            }
            else
            {//Продолжаем
                // A No, which is also the dialog default, adds the copy without editing it.
                needToExit = true;
            }
            
            if (needToExit)
            {
                // The position that AddPosition returns is the one selected and focused, so the
                // grid moves to the new row.
                var addedPos = Data.AddPosition(copiedPos);
                
                gcPosition.SelectedItem = gcPosition.CurrentItem = addedPos;

                RefreshIsOKPDForRuPreference();
            }
            // PositionsView is raised in every case, including when the copy was dropped.
            OnPropertyChanged("PositionsView");
        }

        /// <summary>
        /// Вывод информации о позиции в отдельном окне
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CharacteristicCell_OnClick(object sender, MouseButtonEventArgs e)
        {
            // Only TextBlock cells open the viewer; clicks from any other sender are ignored.
            if (sender is TextBlock t)
            {
                // The text window is read-only (AllowEdit false) and topmost, and it shows the
                // cell's full text.
                var wnd = new Velvotra.Common.WPF.Tools.Wnd_TextEdit(true)
                {
                    SavedTextValue = t.Text,
                    Topmost = true,
                    AllowEdit = false
                };
                // Show, not ShowDialog, so the window is modeless: the editor stays usable and
                // several viewers can be open at once.
                wnd.Show();
            }
        }

		/// <summary>
		/// Снятие отметки ЛП, с отметки, установленных на позиции
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void miUncheckAct_OnClick(object sender, RoutedEventArgs e)
        {
            // В sender содержится пункт меню, вызвавший метод.
            MenuItem mi = sender as MenuItem;

            // По Tag'у определяем надо ли взводить или сбрасывать устанавливаемую отметку в зависимости от ее типа.
            Planning.PlanStaticMethod.Act act = Planning.PlanStaticMethod.GetActByName((mi?.Parent as MenuItem)?.Tag as string);

            // false clears the flag on every selected position; the flag is named by the Tag of
            // the clicked item's parent menu.
            SetPosDdecreeValue(act, false);
        }

		/// <summary>
		/// Установка отметки ЛП на выбранные позиции
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void miCheckAct_OnClick(object sender, RoutedEventArgs e)
        {
            // В sender содержится пункт меню, вызвавший метод.
            MenuItem mi = sender as MenuItem;

            // По Tag'у определяем надо ли взводить или сбрасывать устанавливаемую отметку в зависимости от ее типа.
            Planning.PlanStaticMethod.Act act = Planning.PlanStaticMethod.GetActByName((mi?.Parent as MenuItem)?.Tag as string);

            // true sets the flag on every selected position; the flag is resolved the same way as
            // in miUncheckAct_OnClick.
            SetPosDdecreeValue(act, true);
        }

        /// <summary>
        /// Writes value into the one boolean property of each selected Position that matches act,
        /// and only when AllowEdit is true. If editing is not allowed nothing changes and no
        /// message is shown. An act with no branch leaves every position unchanged. Example:
        /// LightIndustry with value true and two rows selected sets LightIndustry on both rows and
        /// touches no other flag.
        /// </summary>
        private void SetPosDdecreeValue(Planning.PlanStaticMethod.Act act, bool value)
        {
            if (this.AllowEdit)
            {
                // Goes through all highlighted rows, not just the focused one.
                foreach (var position in this.gcPosition.SelectedItems)
                {
                    // Selected items that are not Position are skipped.
                    if (position is Position p)
                    {
                        // Each branch compares act once, and the first match sets exactly one
                        // property.
                        if (act == Planning.PlanStaticMethod.Act.EssentialMedicines)
                        {
                            p.EssentialMedicines = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.BanSoftware)
                        {
                            p.BanSoftware = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.N19ContractPriceFormula)
                        {
                            p.N19ContractPriceFormula = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.MedicalDevices)
                        {
                            p.MedicalDevices = value;
						}
						else if (act == Planning.PlanStaticMethod.Act.PVCMedicalDevices)
						{
							p.PvcMedicalDevices = value;
						}
						else if (act == Planning.PlanStaticMethod.Act.LightIndustry)
                        {
                            p.LightIndustry = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.CriminalExecution)
                        {
                            p.CriminalExecution = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.FoodIndustry)
                        {
                            p.FoodIndustry = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.ElectronicProducts)
                        {
                            p.ElectronicProducts = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.EngineeringProducts)
                        {
                            p.EngineeringProducts = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.WoodEconomy)
                        {
                            p.WoodEconomy = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.SportsGuns)
                        {
                            p.SportsGuns = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.StorageSystems)
                        {
                            p.StorageSystems = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.IndustrialGoodsBan)
                        {
                            p.IndustrialGoodsBan = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.IndustrialGoodsRestriction)
                        {
                            p.IndustrialGoodsRestriction = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.RuPreference)
                        {
                            p.RuPreference = value;
                        }
                        else if (act == Planning.PlanStaticMethod.Act.ForRuPreference2List)
                        {
                            p.ForRuPreference2List = value;
                        }
                        else if (act == Velvotra.Client.Operator.WPF.Planning.PlanStaticMethod.Act.DisabledsUnions)
                        {
                            p.DisabledsUnions = value;
                        }
                        else if (act == Velvotra.Client.Operator.WPF.Planning.PlanStaticMethod.Act.RussianPurchaseRequired)
                        {
                            p.RussianPurchaseRequired = value;
                        }
                    }
                }

                // The grid is told to refresh once, after all positions are updated, not once per
                // position.
                OnPropertyChanged("PositionsView");
            }
        }

        #endregion

        #region Панель кодов ОКВЭД

        /// <summary>
        /// Добавление кода ОКВЭД в шаблон
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BbiAddCodeOKVED_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                // Opens the OKVED catalog for the template's CurrentYear. OpenForFilter is set to
                // false before the dialog is shown.
                var catalogWindow = new Wnd_Catalog(CatalogMetaType.OKVED, Data.CurrentYear, true);
                catalogWindow.OpenForFilter = false;
                // A code is added only when the catalog returns true. Exceptions from the catalog
                // or from AddOkved are swallowed by the empty catch below.
                if (catalogWindow.ShowDialog() == true)
                {
                    // The value, code, text and catalog name the catalog returns are all passed to
                    // the model.
                    Data.AddOkved(catalogWindow.SavedValue, catalogWindow.SavedCode, catalogWindow.SavedTextValue,
                        catalogWindow.CatalogName);
                    OnPropertyChanged("CatalogOkvedView");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Удаления кода ОКВЭД из шаблона
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BbiDeleteCodeOKVED_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // If nothing is selected, or the selection is not a CatalogCrossLink, the handler
            // returns without deleting.
            if (!(gcCodeOKVED.SelectedItem is CatalogCrossLink selectedCatalogCrossLink))
            {
                return;
            }

            // The code is removed by its NodeId, with no confirmation.
            Data.DeleteOkved(selectedCatalogCrossLink.NodeId);
            OnPropertyChanged("CatalogOkvedView");
        }

        #endregion

        #region Панель ГРБС

        /// <summary>
        /// Кнопка редактирования ГРБС
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCustomerEdit_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the customer card of the bound GRBS; BtnOrganizerEdit_OnClick reuses
            // CustomerEdit for the organizer.
            CustomerEdit(Data.GrbsId);
        }

        /// <summary>
        /// A null id (nothing bound) does nothing.
        /// </summary>
        private void CustomerEdit(int? customerId)
        {
            if (customerId == null)
            {
                return;
            }

            // The owner is set on a static member before the dialog is shown, so the customer
            // dialog opens owned by this window.
            Velvotra.Common.WPF.Customer.Wnd_CustomerEdit.ShowDialog_Owner = this;
            // The current user's Customer/Edit permission decides whether the card can be edited;
            // the second argument is passed as null.
            Velvotra.Common.WPF.Customer.Wnd_CustomerEdit.ShowDialogWithAllowEdit(
                customerId.Value,
                null,
                Security.PermissionSet.LocalPermissions["Customer", "Edit"]);
        }

        /// <summary>
        /// Удаление данных об ГРБС
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCustomerCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Users without AllowChangeGrbs get an error message and nothing is cleared.
            if (AllowChangeGrbs)
            {
                if (DevExpress.Xpf.Core.DXMessageBox.Show(this, "Вы уверенны, что хотите удалить  привязку шаблона к ГРБС?",
                    "Выбор ГРБС",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // All four GRBS-related fields are cleared together, so no name, department
                    // code or default agency is left over from the old binding.
                    Data.GrbsId = null;
                    Data.GrbsName = string.Empty;
                    Data.CodeDepartment = string.Empty;
                    // With DefaultAuthorizedAgency null, the template list filters fall back to
                    // nothing unless AuthorizedAgencyId is set.
                    Data.DefaultAuthorizedAgency = null;
                    OnPropertyChanged("Data");
                    // Template lists are rebuilt for the cleared binding, and the current plan and
                    // order template IDs are read again.
                    this.HeadTemplateSelection();
                }
            }
            else
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Не достаточно прав для изменения ГРБС шаблона.", "Ошибка", MessageBoxButton.OK,
                      MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Заполнение данных об ГРБС
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCustomerSelect_OnClick(object sender, RoutedEventArgs e)
        {
            // Same permission gate as in BtnCustomerCancel_OnClick: without AllowChangeGrbs only
            // an error message is shown.
            if (AllowChangeGrbs)
            {
                if (DevExpress.Xpf.Core.DXMessageBox.Show(this, "Вы уверенны, что хотите изменить ведомство, к которому относится шаблон?",
                    "Выбор ГРБС",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Departments only, with no sub-departments. The current GrbsId is
                    // preselected, or an empty string when none is bound. Adding customers is
                    // allowed only to users without the AssociateWithCustomer permission.
                    var selectCustomerWindow = new Velvotra.Common.WPF.Customer.Wnd_CustomerDir
                    {
                        Title = "Выбор ведомства",
                        AllowSelect = true,
                        AllowEdit = AllowEditCustomers,
                        AllowAdd = !Security.PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"],
                        WithSubDepartments = false,
                        Mode = Velvotra.Common.WPF.Tools.CustomerDirWindowMode.OnlyDepartment,
                        SelectedItemsIDs = Data.GrbsId?.ToString() ?? string.Empty
                    };
                    if (selectCustomerWindow.ShowDialog() == true)
                    {
                        // Confirming with no customer chosen returns quietly and leaves the old
                        // binding in place.
                        if (selectCustomerWindow.SelectedCustomer == null)
                        {
                            return;
                        }

                        // An empty ID string after a confirmed choice is reported as a selection
                        // error instead of being applied.
                        if (!string.IsNullOrEmpty(selectCustomerWindow.SelectedItemsIDs))
                        {
                            // SelectedItemsIDs must hold one integer; anything else makes
                            // Convert.ToInt32 throw, and this handler does not catch it.
                            Data.GrbsId = Convert.ToInt32(selectCustomerWindow.SelectedItemsIDs);
                            Data.GrbsName = selectCustomerWindow.SelectedItemsText;
                            // A null code list is stored as an empty string.
                            Data.CodeDepartment = selectCustomerWindow.SelectedItemsCodes ?? string.Empty;

                            OnPropertyChanged("Data");
                            // Rebuilds the authorized agency list after the GRBS changes.
                            this.ReplaceAuthorizedAgencyList();
                        }
                        else
                        {
                            DevExpress.Xpf.Core.DXMessageBox.Show("Ошибка при выборе", "Внимание", MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                        }
                    }
                }
            }
            else
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Не достаточно прав для изменения ГРБС шаблона.", "Ошибка", MessageBoxButton.OK,
                      MessageBoxImage.Error);
            }
        }

        #endregion


        #region Панель организатора

        /// <summary>
        /// Кнопка редактирования организатора
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrganizerEdit_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the bound organizer's card through the same CustomerEdit path as the GRBS; a
            // null OrganizerId does nothing.
            CustomerEdit(Data.OrganizerId);
        }

        /// <summary>
        /// Удаление данных об организаторе
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrganizerCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // The && short-circuits, so without AllowEdit no question is asked and nothing is
            // cleared.
            if (AllowEdit && DevExpress.Xpf.Core.DXMessageBox.Show(this, "Вы уверенны, что хотите удалить данные об организаторе совместных торгов?",
                    "Выбор организатора",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Id and name are cleared together; the GRBS fields are left as they are.
                Data.OrganizerId = null;
                Data.OrganizerName = string.Empty;
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Заполнение данных об организаторе
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrganizerSelect_OnClick(object sender, RoutedEventArgs e)
        {
            // No AllowChangeGrbs or AllowEdit check comes before this confirmation, unlike the
            // GRBS handlers.
            if (DevExpress.Xpf.Core.DXMessageBox.Show(this, "Вы уверенны, что хотите изменить данные об организаторе совместных торгов?",
                    "Выбор организатора",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Same directory window as for the GRBS, but limited to customers (OnlyCustomer)
                // instead of departments.
                var selectCustomerWindow = new Velvotra.Common.WPF.Customer.Wnd_CustomerDir
                {
                    Title = "Выбор организатора",
                    AllowSelect = true,
                    AllowEdit = AllowEditCustomers == true,
                    AllowAdd = !Security.PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"],
                    WithSubDepartments = false,
                    Mode = Velvotra.Common.WPF.Tools.CustomerDirWindowMode.OnlyCustomer,
                    SelectedItemsIDs = Data.GrbsId?.ToString() ?? string.Empty
                };
                // Confirming with no customer returns quietly; an empty ID string shows the same
                // warning as the GRBS selection.
                if (selectCustomerWindow.ShowDialog() == true)
                {
                    if (selectCustomerWindow.SelectedCustomer == null)
                    {
                        return;
                    }

                    if (!string.IsNullOrEmpty(selectCustomerWindow.SelectedItemsIDs))
                    {
                        // Same Convert.ToInt32 rule as for the GRBS: the ID string must hold one
                        // integer.
                        Data.OrganizerId = Convert.ToInt32(selectCustomerWindow.SelectedItemsIDs);
                        Data.OrganizerName = selectCustomerWindow.SelectedItemsText;

                        OnPropertyChanged("Data");
                        // The agency list is rebuilt after the organizer changes too.
                        this.ReplaceAuthorizedAgencyList();
                    }
                    else
                    {
                        DevExpress.Xpf.Core.DXMessageBox.Show("Ошибка при выборе", "Внимание", MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Выбор кода для закупки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BeSelectGroup_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the competition group directory in select mode, with withPassword set to true.
            var competitionGroupDirWindow = new Velvotra.Common.Wnd_CompetitionGroupDir(withPassword: true) { SelectMode = true };
            if (competitionGroupDirWindow.ShowDialog() == true)
            {
                // The chosen row is read by column name; a missing row after a confirmed dialog
                // gives a warning instead.
                var selectedRowValue = competitionGroupDirWindow.SelectedGroup;
                if (selectedRowValue != null)
                {
                    // Group id, name and code are copied together, then Data is raised once for
                    // all three.
                    Data.GroupId = Convert.ToInt32(selectedRowValue["Competition_Group_Id"]);
                    Data.GroupName = selectedRowValue["Group_Name"].ToString();
                    Data.GroupCode = selectedRowValue["Group_Code"].ToString();
                    OnPropertyChanged("Data");
                }
                else
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("Ошибка при выборе", "Внимание", MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Runs only after data is loaded, so values set while the window fills do not start the
        /// update chain. The != check on e.NewValue compares boxed objects by reference, so the
        /// int? comparison below is what stops an unchanged value (old 3, new 3) from starting the
        /// updates.
        /// </summary>
        private void CbCompetitionType_OnEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (e.NewValue != null && e.NewValue != e.OldValue && IsDataLoaded)
            {
                var oldValue = Data.CompType;
                int? newValue = e.NewValue as int?;
                if (!(oldValue == newValue))
                {
                    // CompType is written first because every step below reads it.
                    Data.CompType = (int)e.NewValue;
                    // The placing way is chosen for the new type before template selection, so the
                    // template lists are filtered by the new placing way.
                    PlacingWaySelection();
                    HeadTemplateSelection();
                    // When the trade platform field is hidden for the new type, its stored id is
                    // cleared so a hidden value is not kept.
                    if (!VisibilityTradePlatform) Data.TradePlatformId = null;
                    OnPropertyChanged("Data");
                    OnPropertyChanged("VisibilityTradePlatform");
                    OnPropertyChanged("VisibilityCoopCompTemplateCriteria");
                    OnPropertyChanged("VisibilityCompetitionCh19St48");
                    // Runs after the visibility notifications so the article 48 flag follows the
                    // new visibility.
                    this.ToggleCheCh19St48();
                    // PlacingWaySelection and HeadTemplateSelection have already refreshed; this
                    // call repeats the refresh with the final Data.
                    Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();
                }
            }
        }

        private void cbPlacingWay_OnEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Refreshes placement features and template lists for the new placing way before the
            // article 48 flag is adjusted.
            Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();
            OnPropertyChanged("IsEnabledCompetitionCh19St48");
            this.ToggleCheCh19St48();
        }
        
        /// <summary>
        /// Keeps CompetitionCh19St48 in line with its checkbox: hidden forces false, shown but
        /// disabled forces true, and shown and enabled keeps the user's choice. Example: if the
        /// checkbox is visible and IsEnabledCompetitionCh19St48 is false, the flag becomes true
        /// whatever it was before.
        /// </summary>
        private void ToggleCheCh19St48()
        {
            if (this.VisibilityCompetitionCh19St48 == Visibility.Collapsed)
            {
                this.Data.CompetitionCh19St48 = false;
                OnPropertyChanged("Data");
            }
            else
            {
                if (!this.IsEnabledCompetitionCh19St48)
                {
                    this.Data.CompetitionCh19St48 = true;
                    OnPropertyChanged("Data");
                }
            }
        }

        /// <summary>
        /// Uses the same boxed-value check as the competition type handler. HeadTemplateSelection
        /// runs only for a real change after load.
        /// </summary>
        private void CbDeliveryWork_OnEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (e.NewValue != null && e.NewValue != e.OldValue && IsDataLoaded)
            {
                var oldValue = Data.DeliveryWorksId;
                int? newValue = e.NewValue as int?;
                if (!(oldValue == newValue))
                {
                    HeadTemplateSelection();
                }
            }
            // Runs on every edit event; it returns early while data is not loaded.
            Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();
        }

        #region Кнола отмены текста запрета

        /// <summary>
        /// Clears the prohibition text only when there is data, editing is allowed and the text is
        /// not empty, so no needless Data notification is raised.
        /// </summary>
        private void btnProhibitionTextDelete_OnClick(object sender, RoutedEventArgs e)
        {
            if (Data != null && AllowEdit
                 && !string.IsNullOrEmpty(Data.ProhibitionText))
            {
                Data.ProhibitionText = string.Empty;
                OnPropertyChanged("Data");
            }
        }

        #endregion

        /// <summary>
        /// When checked, every visible layout item is collapsed to free the screen. Items that were
        /// already collapsed get Tag false, so a later restore leaves them hidden. When unchecked,
        /// the layout is restored through RefreshWidowsLayout.
        /// </summary>
        private void BasePanelSizeChange_OnClick(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton toggleButton)
            {
                if (toggleButton.IsChecked == true)
                {
                    toggleButton.Tag = "normalscreen";
                    foreach (DevExpress.Xpf.Docking.BaseLayoutItem layoutItem in layoutRoot.Items)
                    {
                        if (layoutItem.Visibility != Visibility.Collapsed)
                        {
                            layoutItem.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            layoutItem.Tag = false;
                        }
                    }
                }
                else
                {
                    toggleButton.Tag = "fullscreen";
                    RefreshWidowsLayout();
                }
            }
        }

        private void RefreshWidowsLayout()
        {
            // Items whose Tag is null or true become visible, and items tagged false stay hidden.
            // Example: a panel collapsed before the toggle keeps Tag false and is not shown again.
            // A Tag of any other type makes the (bool?) cast throw.
            foreach (var layoutItem in layoutRoot.Items.Where(layoutItem => (bool?)layoutItem.Tag != false))
            {
                layoutItem.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Does nothing until data is loaded, and only when a competition type is set and
        /// UsePlacingWay is true.
        /// </summary>
        private void PlacingWaySelection()
        {
            if (!IsDataLoaded)
            {
                return;
            }

            if (Data?.CompType != null && UsePlacingWay)
            {
                // Takes the first catalog placing way for the current type; if none matches,
                // PlacingWayId becomes null.
                var newPlacingWay = Velvotra.Common.Catalogs.PlacingWays.FirstOrDefault(p => p.CompetitionType == Data.CompType);
                Data.PlacingWayId = newPlacingWay?.Id;
                OnPropertyChanged("PlacingWays");
                OnPropertyChanged("ShowPlacingWay");
                // Passes the new placing way on to the placement features and the template lists.
                Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();
            }
        }

        private void Refresh_PlacementFeature_IsPermitForThatPlacingWayCode()
        {
            if (!IsDataLoaded) return;
            // Looks up the placing way entry for the current PlacingWayId; when no entry matches,
            // null is passed to the controls below.
            var placingWay = Velvotra.Common.Catalogs.PlacingWays.FirstOrDefault(x => x.Id == this.Data?.PlacingWayId);
            // Both requirement and preference panels recheck which placement features are allowed
            // for this placing way.
            this.uniform_CustomerRequirement.Refresh_PlacementFeature_IsPermitForThatPlacingWayCode(placingWay);
            this.uniform_Preference.Refresh_PlacementFeature_IsPermitForThatPlacingWayCode(placingWay);
            // The order template list is filtered by agency (AuthorizedAgencyId, or
            // DefaultAuthorizedAgency when it is null), competition type, placing way, delivery
            // works, drug and medical product flags, and trade platform.
            this.uniform_Head.Refresh_TemplateList
            (
                this.Data.AuthorizedAgencyId ?? this.Data.DefaultAuthorizedAgency,
                this.Data.CompType,
                placingWay,
                this.Data.DeliveryWorksId,
                this.Data.DrugPurchase,
                this.Data.MedicalProduct,
                this.Data.TradePlatformId
            );
            // The contract project (plan) template list gets the same filter arguments as the
            // order list.
            this.uniform_HeadContractProject.Refresh_TemplateList
            (
                this.Data.AuthorizedAgencyId ?? this.Data.DefaultAuthorizedAgency,
                this.Data.CompType,
                placingWay,
                this.Data.DeliveryWorksId,
                this.Data.DrugPurchase,
                this.Data.MedicalProduct,
                this.Data.TradePlatformId
            );
        }

        #region Обработчики, связанны с возможностью выбрать шаблоны

        /// <summary>
        /// Rebuilds both template lists first, then reads each list's current choice. When a list
        /// has no current template, the stored ID is kept instead of being cleared.
        /// </summary>
        private void HeadTemplateSelection()
        {
            this.Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();
            // The plan template ID comes from uniform_HeadContractProject and the order template
            // ID from uniform_Head.
            this.Data.PlanTemplateId = this.uniform_HeadContractProject.CurrentTemplate?.TemplateId ?? this.Data.PlanTemplateId;
            this.Data.OrderTemplateId = this.uniform_Head.CurrentTemplate?.TemplateId ?? this.Data.OrderTemplateId;
        }

        protected void HeadTemplateChanged(bool planTemplateChanged, bool orderTemplateChanged)
        {
        }

        /// <summary>
        /// A plan template change also re-reads the order template ID, in case the order list
        /// changed too.
        /// </summary>
        private void CbPlanTemplate_OnSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (this.IsDataLoaded)
            {
                this.Data.PlanTemplateId = this.uniform_HeadContractProject.CurrentTemplate?.TemplateId ?? this.Data.PlanTemplateId;
                this.Data.OrderTemplateId = this.uniform_Head.CurrentTemplate?.TemplateId ?? this.Data.OrderTemplateId;
                this.HeadTemplateChanged(true, false);
            }
        }

        /// <summary>
        /// Only the order template ID is re-read here; the plan ID is left as it is.
        /// </summary>
        private void CbOrderTemplate_OnSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (this.IsDataLoaded)
            {
                this.Data.OrderTemplateId = this.uniform_Head.CurrentTemplate?.TemplateId ?? this.Data.OrderTemplateId;
                this.HeadTemplateChanged(false, true);
            }
        }

        #endregion

        /// <summary>
        /// PostEditor pushes the edited cell value to the data source on every change, so bound
        /// data sees it before the cell loses focus.
        /// </summary>
        private void BgHead_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            (sender as TableView)?.PostEditor();
        }

        /// <summary>
        /// Нажатие кнопки обновления шаблона плана
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshPlanTemplate_OnClick(object sender, RoutedEventArgs e)
        {
            HeadTemplateChanged(true, false);
        }

        /// <summary>
        /// Нажатие кнопки обновления шаблона заявки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshOrderTemplate_OnClick(object sender, RoutedEventArgs e)
        {
            HeadTemplateChanged(false, true);
        }
    }
}
