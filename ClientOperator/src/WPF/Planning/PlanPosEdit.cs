/*
 * Edits one plan position in a window and keeps its dependent fields consistent. Received data
 * goes through UpdateDataAfterReceiving, which snapshots qualifiers, derives per-position and
 * per-qualifier flags and applies pending changes to PlanData. A change of competition type is
 * first vetted in the Changing handler, which may cancel it. The Changed handler then cascades new
 * defaults: guarantees, single-supplier state, dates, special-group fields and centralized
 * purchase. All handlers share CurrentPlanPos, PlanData, Info and IsDataLoaded, and report updates
 * to bindings through PropertyChanged with literal property names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Messages.Entities.PurchasePlan;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Security;
using System.ComponentModel;

namespace Velvotra.Client.Operator.WPF.Planning
{
    public partial class PlanPosEdit : DevExpress.Xpf.Core.DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Write-only property: assigning it passes this window and the value to
        /// GlobalOperatorInfo.Owner, and nothing is stored here.
        /// </summary>
        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name is a plain string, so it must match the bound property exactly; a misspelt name
        /// compiles but refreshes nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Работа с методами для обновления значений
        /// <summary>
        /// Called with freshly received data before editing starts. The qualifier snapshot is taken
        /// first, so later comparisons see the qualifiers exactly as received, before any of the
        /// flags below are set.
        /// </summary>
        protected void UpdateDataAfterReceiving(SimplePlanPosData data)
        {
            //Клонирует элементы планирования для того, что бы потом сравнивать и определять изменения
            data.OriginalQualifiers = data.PlanQualifiers.Select(p => p.GetCopy(UnitState.PropertiesChanged)).ToList();

            // A null PlanPos counts as not a drug purchase, so positions are then not cached.
            if (data.PlanPos?.DrugPurchase == true)
            {
                //Отмечает лекарственные препараты, как исходные данные, которые могут быть изменены
                foreach (var position in data.Positions)
                {
                    position.InternalCache(true, data);
                }
            }


            // Only records whether any purchase OKPD codes exist. With none, every position gets
            // IsNotPurchaseOkpd false.
            var lastUsePurchaseOkpd = Info.PurchaseOkpdCodes.Any();
            foreach (var position in data.Positions)
            {
                foreach (var medication in position.Medications)
                {
                    // The UseShortOKEU parameter picks RusName over FullName. A DosageEnumId with
                    // no matching measure unit leaves the name null.
                    medication.DosageEnumName = Parameters.Instance["UseShortOKEU"]
                        ? Info.MeasureUnits.FirstOrDefault(p => p.Id == medication.DosageEnumId)?.RusName
                        : Info.MeasureUnits.FirstOrDefault(p => p.Id == medication.DosageEnumId)?.FullName;
                }

                // Matching is by prefix. With code "21.20", a position coded "21.20.10" gets false
                // and one coded "32.50" gets true.
                position.IsNotPurchaseOkpd = lastUsePurchaseOkpd && !Info.PurchaseOkpdCodes.Any(p => position.OkpdCode.StartsWith(p));

            }

            // When Info has no purchase qualifiers, NotFromPurchase is left as received on every
            // qualifier.
            if (Info.PurchasePositionQualifiers.Any())
            {
                foreach (var qualifier in data.PlanQualifiers)
                {
                    qualifier.NotFromPurchase = !Info.PurchasePositionQualifiers.Any(p => CompareQualifier(p, qualifier));
                }
            }

            // Only a saved position (id above zero) updates PlanData and then applies changes. A
            // null PlanPos or id 0 skips both.
            if (data.PlanPos?.PlanPosId > 0)
            {
                PlanData.UpdateData(true);
                data.ApplyChanges();
            }

            // Deleted restriction sections do not count, so a list holding only deleted items
            // gives false.
            HasRestrictionSection = PlanData.RestrictionSection.Any(p => !p.IsDeleted);

            // The substantiation is filled from Info first, and only then is its method set to the
            // not-checked value.
            if (UseShortSubstantiation)
            {
                PlanData.FillSubstantiation(Info);
                PlanData.SetSubstantiationMethod(PlanData.SubstantiationMethodNotCheck);
            }

            // Candidate requirements are dropped on every receive, and bindings are told so the
            // list redraws empty.
            CandidateRequirements.Clear();
            OnPropertyChanged("CandidateRequirements");
        }

        /// <summary>
        /// Overload with swapped arguments, so it can serve directly as the predicate over purchase
        /// qualifiers; it delegates to the comparison below.
        /// </summary>
        bool CompareQualifier(PurchasePositionQualifier b, PlanQualifier a)
        {
            return CompareQualifier(a, b);
        }

        /// <summary>
        /// Returns false if either side is null. If either code is shorter than 20 characters, the
        /// whole codes must be equal; otherwise only their first 20 characters are compared. The
        /// years must match too. Two 25-character codes that differ only after character 20 match;
        /// "ABC" and "ABCD" do not.
        /// </summary>
        bool CompareQualifier(PlanQualifier codeA, PurchasePositionQualifier codeB)
        {
            if (codeA == null || codeB == null)
                return false;

            return (codeA.Code.Length < 20 || codeB.Code.Length < 20 ? string.Equals(codeA.Code, codeB.Code) : string.Equals(codeA.Code.Substring(0, 20), codeB.Code.Substring(0, 20))) && codeA.Year == codeB.Year;
        }
        #endregion

        #region Метод для входа на клик по кноке для выбора заказчика
        /// <summary>
        /// Opens the customer directory for selection with the current PBSId preselected (empty
        /// string when none). Adding is allowed only when the AssociateWithCustomer operator
        /// permission is absent.
        /// </summary>
        protected void bePBSCustomer_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new Wnd_CustomerDir
            {
                Title = WndCustomerDirTitle,
                AllowSelect = true,
                AllowEdit = PermissionSet.LocalPermissions["Customer", "Edit"],
                AllowAdd = !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"],
                WithSubDepartments = false,
                Mode = CustomerDirWindowMode.Normal,
                SelectedItemsIDs = CurrentPlanPos.PBSId?.ToString() ?? string.Empty
            };
            // A cancelled dialog, or one with no SelectedCustomer, leaves the position unchanged.
            if (dialog.ShowDialog() == true && dialog.SelectedCustomer != null)
            {
                if (!string.IsNullOrEmpty(dialog.SelectedItemsIDs))
                {
                    // SelectedItemsIDs must hold a single numeric id here, because it is parsed
                    // directly as an int.
                    CurrentPlanPos.PBSId = Convert.ToInt32(dialog.SelectedItemsIDs);
                    CurrentPlanPos.PBS = dialog.SelectedItemsText;

                    OnPropertyChanged("CustomerList");
                    OnPropertyChanged("CurrentPlanPos");
                }
                else
                {
                    // A customer was reported but no id came back, so the user is warned and PBS
                    // stays as it was.
                    DevExpress.Xpf.Core.DXMessageBox.Show("Ошибка при выборе", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        #region метод для открытия клиента заказчика для редактирования
        /// <summary>
        /// Does nothing when the position has no PBSId. ShowDialog_Owner is set before the call so
        /// the editor opens owned by this window.
        /// </summary>
        protected void btnPBSEdit_OnClick(object sender, RoutedEventArgs e)
        {
            if (PlanData.PlanPos.PBSId.HasValue)
            {
                Wnd_CustomerEdit.ShowDialog_Owner = this;
                Wnd_CustomerEdit.ShowDialogWithAllowEdit((int)PlanData.PlanPos.PBSId, null,
                    PermissionSet.LocalPermissions["Customer", "Edit"]);
            }
        }
        #endregion

        #region Методы для клик по кноке с выбором типа закупки
        /// <summary>
        /// Runs before the new value is committed. Checks apply only when both old and new values
        /// are non-null, so the first assignment and clearing are never blocked. The second check
        /// skips its prompt when the first has already cancelled.
        /// </summary>
        protected void CbCompetitionType_OnEditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            if (e.NewValue != null && e.OldValue != null)
            {
                if (UseCompTypeConstraint)
                {
                    // Skipped only for an AddPropose edit whose CountRezume is zero or less.
                    if (Mode != EditingType.AddPropose || CurrentPlanPos.CountRezume > 0)
                    {
                        // A temporary position carrying only the new CompTypeFullId stands for the
                        // proposed state.
                        if (!AllowChangesCompType(CurrentPlanPos, new SimplePlanPos { CompTypeFullId = e.NewValue as string }))
                        {
                            DXMessageBox.Show(this,
                                "Запрещено изменять тип размещения с (на) 'Закупки у единственного \r\nпоставщика (подрядчика, исполнителя) п.4, 5, 23, 26, 33, 43 ч.1 ст.93 №44-ФЗэ'",
                                "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                            // Besides cancelling, the old id is written back and bindings are
                            // notified, so the editor shows the previous type again.
                            e.IsCancel = true;
                            e.Handled = true;
                            CurrentPlanPos.CompTypeFullId = e.OldValue.ToString();
                            OnPropertyChanged("CurrentPlanPos");
                        }
                    }
                }
                if (UseSingleSupplierMode)
                {
                    // Conditions short-circuit, so the Yes/No prompt appears only when the new
                    // type is single supplier, positions exist and nothing has cancelled yet. The
                    // default is No, and answering No cancels the change.
                    if (PlanStaticMethod.IsSingleSupplier(new SimplePlanPos
                    {
                        CompTypeFullId = e.NewValue as string
                    }) && Positions.Count > 0
                        && e.IsCancel == false
                   && DXMessageBox.Show(this,
                       "Внимание, всё данные о товарных позициях будут удалены. \r\nВы уверенны, что хотите изменять тип размещения на 'Закупки у единственного \r\nпоставщика (подрядчика, исполнителя) п.4, 5, 23, 26, 33, 43 ч.1 ст.93 №44-ФЗ'? ",
                       "Ошибка",
                       MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.No) ==
                   MessageBoxResult.No)
                    {
                        e.IsCancel = true;
                        e.Handled = true;
                        CurrentPlanPos.CompTypeFullId = e.OldValue.ToString();
                        OnPropertyChanged("CurrentPlanPos");
                    }
                }
            }
        }


        /// <summary>
        /// Allows the change when both types are non-single-supplier, or both are single supplier
        /// with equal CompSubType. A switch between single-supplier and other types always returns
        /// false.
        /// </summary>
        private bool AllowChangesCompType(SimplePlanPos firstPlanPos, SimplePlanPos secondPlanPos)
        {
            if (PlanStaticMethod.IsSingleSupplier(firstPlanPos) == PlanStaticMethod.IsSingleSupplier(secondPlanPos))
            {
                if (!PlanStaticMethod.IsSingleSupplier(firstPlanPos) || !PlanStaticMethod.IsSingleSupplier(secondPlanPos)
                    || firstPlanPos.CompSubType == secondPlanPos.CompSubType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Acts only after loading, so values set while data loads cause no cascade. Type texts and
        /// EisCode are copied first, because the later steps read them from CurrentPlanPos.
        /// </summary>
        protected void CbCompetitionType_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (e.NewValue != null && e.NewValue != e.OldValue && IsDataLoaded)
            {
                var tempPos = new SimplePlanPos { CompTypeFullId = e.NewValue as string };

                // An id missing from TradeTypes yields empty type, subtype and EIS code strings.
                var type = Info.TradeTypes.FirstOrDefault(p => p.Type == e.NewValue as string);
                tempPos.CompTypeText =CurrentPlanPos.CompTypeText= type?.Name ?? string.Empty;
                tempPos.CompSubTypeText =CurrentPlanPos.CompSubTypeText= type?.SubTypeName ?? string.Empty;
                CurrentPlanPos.CompTypeFullId = e.NewValue as string;
                CurrentPlanPos.EisCode = type?.EisCode ?? string.Empty;
                // Runs after the new type id and texts are stored on CurrentPlanPos, which this
                // method reads.
                SetGuaranteeDefaultValues();
                if (UseSingleSupplierMode)
                {
                    // Entering single supplier calls SetToSingleSupplier, and leaving it resets
                    // the unfunded sum; both then call PlanPosChanged. A move between two
                    // non-single types goes to the else branch.
                    if (PlanStaticMethod.IsSingleSupplier(tempPos) || PlanStaticMethod.IsSingleSupplier(e.OldValue as string))
                    {
                        if (PlanStaticMethod.IsSingleSupplier(tempPos))
                        {
                            SetToSingleSupplier();
                        }
                        else
                        {
                            PlanData.ResetUnFundingSumm();
                        }
                        PlanPosChanged();
                    }
                    else
                    {
                        // While the order guarantee is hidden, its amount and percentage are
                        // zeroed, overriding anything SetGuaranteeDefaultValues just set.
                        if (!ShowOrderGuarantee)
                        {
                            CurrentPlanPos.OrderGuarantee = 0;
                            CurrentPlanPos.OrderGuaranteePercentage = 0;
                            OnPropertyChanged("CurrentPlanPos");
                        }
                    }
                }
                else
                {
                    if (!ShowOrderGuarantee)
                    {
                        CurrentPlanPos.OrderGuarantee = 0;
                        CurrentPlanPos.OrderGuaranteePercentage = 0;
                        OnPropertyChanged("CurrentPlanPos");
                    }
                }

                // Runs after the single-supplier handling, since it depends on the new type being
                // single supplier.
                SetDateForSingleSupplier();
                
                if (CurrentPlanPos.SpecialPurchase)
                {
                    // The special group is matched by EisCode ignoring case; with no match, the
                    // three copied fields stay as they were.
                    var specialGroup = Info.SpecialGroups.FirstOrDefault(p => p.EisCode.Equals(CurrentPlanPos.EisCode, StringComparison.InvariantCultureIgnoreCase));
                    if (specialGroup != null)
                    {
                        CurrentPlanPos.EditRezumeId = specialGroup.EditRezumeId;
                        CurrentPlanPos.QualifierCodeDetailed = specialGroup.QualifierCodeDetailed;
                        CurrentPlanPos.ChangeDescription = specialGroup.ChangeDescription;
                    }
                }

                if (UsePlanHead)
                {
                    TemplateSelection();
                }
                if (PlanStaticMethod.IsAltaiKrai)
                    OnPropertyChanged("LocalPublicDiscussion");

                SetBuriatAuthorizedAgency();
                PlacingWaySelection();
                VisibilityChanged();
                AllowChanged();

                OnPropertyChanged("CurrentPlanPos");
                OnPropertyChanged("SpecialPurchase");
                OnPropertyChanged("VisibilityCansel");

                // The chosen justification is cleared because the new type makes the old one
                // stale, and its list is refreshed.
                if (UseCompTypeJustificationAsData)
                {
                    CurrentPlanPos.CompTypeJustificationId = null;
                    CurrentPlanPos.CompTypeJustificationText = null;
                    OnPropertyChanged("CompetitionTypeJustifications");
                }
            }
        }

        /// <summary>
        /// Only for IsBuriatRepublic: centralized purchase is recomputed, then either the default
        /// agency is set or the agency is cleared to null and an empty name.
        /// </summary>
        protected void SetBuriatAuthorizedAgency()
        {
            if (SystemUUID.IsBuriatRepublic)
            {
                CurrentPlanPos.CentralizedPurchase = CentralizedPurchaseValue();

                if (CurrentPlanPos.CentralizedPurchase)
                {
                    SetDefaultAuthorizedAgency();
                }
                else
                    SetAuthorizedAgency(null, "");

                OnPropertyChanged("AllowEditAuthorizedAgency");
                OnPropertyChanged("AllowEditCentralizedPurchase");

                OnPropertyChanged("CurrentPlanPos");
            }
        }

        /// <summary>
        /// For IsBuriatRepublic, the type check decides the result only when PublicDate is on or
        /// before _date2018112 or Summ exceeds 200000; otherwise it is false. A later date with
        /// Summ 150000 gives false whatever the type. Elsewhere the current flag is kept, or false
        /// when there is no position.
        /// </summary>
        bool CentralizedPurchaseValue()
        {
            if (SystemUUID.IsBuriatRepublic)
            {
                if (CurrentPlanPos.PublicDate <= _date2018112 || CurrentPlanPos.Summ > 200000)
                {
                    return IsIndividualBuriatCompType();
                }

                return false;
            }

            return CurrentPlanPos?.CentralizedPurchase ?? false;
        }

        /// <summary>
        /// True when CompType is in _individualBuriatCompType, or when the pair is 306/312 or
        /// 321/370. A null CompType gives false.
        /// </summary>
        bool IsIndividualBuriatCompType()
        {
            if (CurrentPlanPos?.CompType != null)
            {
                if (_individualBuriatCompType.Contains((int)CurrentPlanPos.CompType))
                {
                    return true;
                }

                if (CurrentPlanPos.CompType == 306 && CurrentPlanPos.CompSubType == 312)
                {
                    return true;
                }

                if (CurrentPlanPos.CompType == 321 && CurrentPlanPos.CompSubType == 370)
                {
                    return true;
                }

                return false;
            }

            return false;
        }
        #endregion

        #region Методы для способа размещения заказа
        protected void CbPlacingWay_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (e.NewValue != null && e.NewValue != e.OldValue && IsDataLoaded)
            {
                // The new value is cast to long, so the editor must supply a boxed long id. An
                // unknown id makes the position non-energy-service.
                var placingWay = PlacingWays.FirstOrDefault(p => p.Id == (long)e.NewValue);
                CurrentPlanPos.IsEnergyService = placingWay?.EnergyService ?? false;
                if (!CurrentPlanPos.IsEnergyService)
                {
                    // A non-energy-service position recounts its guarantees. AllowEditGuaranteeSum
                    // is refreshed in either case.
                    ReCountGuarantes(null);
                }
                OnPropertyChanged("AllowEditGuaranteeSum");
            }
        }
        #endregion

        #region метод для установки даты
        /// <summary>
        /// Устанавливает даты определения поставщика и окончания контракта для зиказчиков,
        /// которые нуждаются в автоматическом заполнении данных полей.
        /// </summary>
        /// <param name="up">Нужно ли вызывать событие OnPropertyChanged("CurrentPlanPos");</param>
        protected void SetDateForSingleSupplier(bool up = true)
        {
            // Applies only when _isKemerovo and AllowEditDate are set and the position is single
            // supplier; a CurrentYear of zero also skips it.
            if (_isKemerovo && AllowEditDate && PlanStaticMethod.IsSingleSupplier(CurrentPlanPos))
            {
                if (CurrentYear > 0)
                {
                    // Uses the latest year among qualifiers not ForAdding, or CurrentYear when
                    // there are none. With CurrentYear N and qualifier years N and N+2, TradeDate
                    // becomes 1 January N and EndContract 31 December N+2.
                    var lasYear = !PlanData.PlanQualifiers.Any(p => p.State != UnitState.ForAdding) ? CurrentYear : PlanData.PlanQualifiers.Where(p => p.State != UnitState.ForAdding).Max(p => p.Year);

                    CurrentPlanPos.TradeDate = new DateTime(CurrentYear, 1, 1);
                    CurrentPlanPos.EndContract = new DateTime(lasYear, 12, 31);

                    if (up)
                    {
                        OnPropertyChanged("CurrentPlanPos");
                    }
                }
            }
        }
        #endregion

        #region метод доступа к гарантиям
        /// <summary>
        /// Автоматически устанавливает значения процентов для гарантий, если их таковые имеются, при активных преференциях и типах размещения
        /// Происходит перезапись значений гарантий (если есть совпадения по типу размещения, преференции и сумме)
        /// </summary>
        protected virtual void SetGuaranteeDefaultValues()
        {
            // Before data is loaded nothing is overwritten.
            if (!IsDataLoaded)
                return;

            // Needs a CompType, at least one default row for that type or for any type (-1), and
            // AllowEdit. The rows kept are those whose preference is 0 or linked and not
            // ForAdding, with MimSum < Summ <= MaxSum; Summ 100 fits 0..100 but not 100..200.
            if ((CurrentPlanPos?.CompType.HasValue ?? false) && Info.GuaranteeDefaultValues.Count(p => p.CompetitionType == CurrentPlanPos.CompType || p.CompetitionType == -1) > 0 && AllowEdit)
            {
                //Получает список из списка GuaranteeDefaultValues отфильтровываит неактивные значения гарантий и попадающие под условия CurrentPlanPos.CompType и CurrentPlanPos.Summ
                List<GuaranteeDefaultValue> defaultGuaranteeValues = Info.GuaranteeDefaultValues.Where(p => (((p.CompetitionType == CurrentPlanPos.CompType) || p.CompetitionType == -1) && ((p.PreferenceId == 0 || PlanData.PlanPreferenceCrossLinks.Any(pref => pref.PreferenceId == p.PreferenceId && pref.State != UnitState.ForAdding)) && p.MimSum < CurrentPlanPos.Summ && CurrentPlanPos.Summ <= p.MaxSum))).ToList();
                // Определяет какие типы гарантий попали ил-за преференциии.
                for (int i = 1; i <= 3; i++)
                {
                    // For each guarantee type 1 to 3 and each active preference, a row specific to
                    // that preference removes the generic rows (PreferenceId 0) of the same type.
                    // A type-specific row for the preference also removes that preference's rows
                    // with CompetitionType -1.
                    foreach (PlanPreferenceCrossLink pref in PlanData.PlanPreferenceCrossLinks.Where(p => p.State != UnitState.ForAdding))
                    {
                        if (defaultGuaranteeValues.Exists(p => p.GuaranteeType == i && p.PreferenceId == pref.PreferenceId))
                        {
                            defaultGuaranteeValues.RemoveAll(p => p.GuaranteeType == i && p.PreferenceId == 0);
                        }
                        if (defaultGuaranteeValues.Exists(p => p.GuaranteeType == i && p.CompetitionType != -1 && p.PreferenceId == pref.PreferenceId))
                        {
                            defaultGuaranteeValues.RemoveAll(p => p.GuaranteeType == i && p.CompetitionType == -1 && p.PreferenceId == pref.PreferenceId);
                        }
                    }
                }
                // Each guarantee type takes the smallest remaining percent, and the amount is
                // recomputed from Summ; type-1 rows of 5 and 10 give 5%. Contract (1) and order
                // (2) guarantees are skipped for energy service, while prepayment (3) always
                // applies. With no rows left, nothing changes and no notification is raised.
                if (defaultGuaranteeValues.Count > 0)
                {
                    if (!IsEnergyService)
                    {
                        if (defaultGuaranteeValues.Count(p => p.GuaranteeType == 1) > 0)
                        {
                            CurrentPlanPos.ContractGuaranteePercentage = defaultGuaranteeValues.Where(p => p.GuaranteeType == 1).Min(p => p.Percent);
                            CurrentPlanPos.ContractGuarantee = GetSummByPercentage(CurrentPlanPos.Summ, CurrentPlanPos.ContractGuaranteePercentage);
                        }
                        if (defaultGuaranteeValues.Count(p => p.GuaranteeType == 2) > 0)
                        {
                            CurrentPlanPos.OrderGuaranteePercentage = defaultGuaranteeValues.Where(p => p.GuaranteeType == 2).Min(p => p.Percent);
                            CurrentPlanPos.OrderGuarantee = GetSummByPercentage(CurrentPlanPos.Summ, CurrentPlanPos.OrderGuaranteePercentage);
                        }
                    }

                    if (defaultGuaranteeValues.Count(p => p.GuaranteeType == 3) > 0)
                    {
                        CurrentPlanPos.PrepaymentPercentage = defaultGuaranteeValues.Where(p => p.GuaranteeType == 3).Min(p => p.Percent);
                        CurrentPlanPos.Prepayment = GetSummByPercentage(CurrentPlanPos.Summ, CurrentPlanPos.PrepaymentPercentage);
                    }

                    OnPropertyChanged("CurrentPlanPos");
                }
            }
        }
        #endregion
        #endregion
    }
}
