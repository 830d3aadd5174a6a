/*
 * Handles the plan-row editor window's toolbar actions on positions: edit, delete and copy, plus
 * adding new positions. Each action checks CurrentPlanPos.DrugPurchase to pick either the drug
 * branch or the Tru branch, opens the matching modal editor, and on confirmation passes the result
 * to AddPositionToPlan. AddPositionToPlan places the position in PlanData.Positions, refreshes
 * extended substantiation when it is enabled, then calls PlanData.UpdateData and PositionChanged.
 * New positions come from CreatePositions: either one blank position, or several built from
 * cooperative template rows the user picks in a dialog. PlanData holds the state these methods
 * share: the positions list, its substantiation data and the position id generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Controls;

using System.Windows;
using System.Data;



using System.Windows.Input;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Messages.Entities.CommonData;
using Velvotra.Messages.Entities;
using Velvotra.Common.WPF.Planning;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using Velvotra.Client.Operator.WPF.CoopCompTemplate;
using DevExpress.Xpf.Grid;

using System.ComponentModel;
using Velvotra.Common;
using Velvotra.Messages;
namespace Velvotra.Client.Operator.WPF.Planning
{
    public partial class PlanPosEdit : DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Does nothing when no grid row is selected. The index is taken before editing so that a
        /// confirmed edit replaces the same slot in PlanData.Positions.
        /// </summary>
        protected void BbiPositionEdit_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (!(gcPositionSource.SelectedItem is PlanningPosition position)) return;
            int index = PlanData.Positions.IndexOf(position);
            if (CurrentPlanPos.DrugPurchase)
                DrugPositionEdit(position, index);
            else
                TruPositionEdit(position, index);
        }

        /// <summary>
        /// Removes the selected position after the user confirms; does nothing when no row is
        /// selected.
        /// </summary>
        protected void BbiPositionDelete_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (!(gcPositionSource.SelectedItem is PlanningPosition position)) return;

            // The prompt wording depends on whether substantiation already holds an entry for this
            // position, so the user is told that entry will go too.
            var substitutionPositionMessage = PlanData.Substantiation.AnyPositionSubstantiation(position.Id)
                ? @"Вы действительно хотите удалить позицию строки плана и позицию обоснования НМЦ?"
                : @"Вы действительно хотите удалить позицию строки плана?";

            // Any answer other than Yes, including closing the box, leaves the plan unchanged.
            if (DXMessageBox.Show(this, substitutionPositionMessage, "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;

            if (UseExtendedSubstantiation)
            {
                PlanData.Substantiation.DeletePlanPosition(position.Id);
                // Tells bindings to re-read SubstantiationMethods, since the set of substantiated
                // positions has just changed.
                OnPropertyChanged("SubstantiationMethods");

            }

            // The plan is marked changed, and the position's substantiation entries are dropped
            // before the position leaves the list. The totals are then recomputed and the view
            // refreshed, as in AddPositionToPlan.
            PlanData.SetChanged();
            PlanData.Substantiation.DeletePlanPosition(position.Id);
            PlanData.Positions.Remove(position);
            position.Delete();
            PlanData.UpdateData();
            PositionChanged();
        }

        /// <summary>
        /// Copy handler. Both copy branches append the copy at the end of the list, so the captured
        /// index does not change where it lands.
        /// </summary>
        protected void BbiPositionCopy_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (!(gcPositionSource.SelectedItem is PlanningPosition position)) return;
            int index = PlanData.Positions.IndexOf(position);
            if (CurrentPlanPos.DrugPurchase)
                DrugPositionCopy(position, index);
            else
                TruPositionCopy(position, index);

        }
        /// <summary>
        /// Builds new positions and fills in their defaults. A single position goes through the
        /// editor first; several template positions are appended directly. When CreatePositions
        /// returns an empty list, for example because the template dialog was cancelled, nothing is
        /// added.
        /// </summary>
        private void TruPositionAdd()
        {
            var positions = CreatePositions();
            foreach (var p in positions)
            {
                p.StartYear = CurrentPlanPos.CurrentYear;
                p.EndYear = CurrentPlanPos.EndContract?.Year ?? CurrentPlanPos.CurrentYear;
                // Quantity starts at 0 when HasNumericAmount is set and at 1 otherwise. The end
                // year falls back to the current year when the plan row has no contract end date.
                p.Quantity = HasNumericAmount ? 0 : 1;
                p.StartYear = CurrentPlanPos.CurrentYear;
                p.EndYear = CurrentPlanPos.EndContract?.Year ?? CurrentPlanPos.CurrentYear;
                // Spreads the price over the planning years; a null price is treated as 0.
                p.PlanningByYears.SetPrice(p.Price ?? 0, -1); 
            }
            // The editor opens with AllowEdit forced to true, because a new position must always
            // be fillable. The position is added only if the user confirms.
            if (positions.Count == 1)
            {
                var position = positions[0];
                var window = new Wnd_TruPlanPositionEdit(position, PlanData)
                {
                    OwnerAny = this,
                    AllowEdit = true,
                    Dictionaries = Info,
                    LocalPublicDiscussion = LocalPublicDiscussion,
                    LockByTemplate = CurrentPlanPos.CreatedFromTemplate,
                    ReadOnlyFields = _readOnlyDataList
                };

                window.ShowDialog();

                if (window.DialogResult == true)
                {
                    // Index -1 makes AddPositionToPlan append the editor's resulting position.
                    AddPositionToPlan(-1, window.Position);
                }

            }
            if (positions.Count > 1)
            {
                AddPositionsListToPlan(positions);
            }
        }

        /// <summary>
        /// Opens the Tru editor on the position itself. Editing is allowed only when this window
        /// allows it, so a read-only plan opens the position just for viewing. On OK the editor's
        /// Position replaces the entry at index.
        /// </summary>
        private void TruPositionEdit(PlanningPosition position, int index)
        {
            var editable = AllowEdit;

            var window = new Wnd_TruPlanPositionEdit(position, PlanData)
            {
                OwnerAny = this,
                AllowEdit = editable,
                Dictionaries = Info,
                LocalPublicDiscussion = LocalPublicDiscussion,
                LockByTemplate = CurrentPlanPos.CreatedFromTemplate,
                ReadOnlyFields = _readOnlyDataList
            };

            window.ShowDialog();
            if (window.DialogResult != true) return;
            AddPositionToPlan(index, window.Position);
        }

        /// <summary>
        /// Makes a copy through PlanData.CopyPosition, then either adds it at once or opens it in
        /// the editor. The default button is No, so pressing Enter adds the copy without opening
        /// it.
        /// </summary>
        private void TruPositionCopy(PlanningPosition position, int index)
        {
            var newPos = PlanData.CopyPosition(position);

            if (DXMessageBox.Show(this, "Открыть скопированную позицию для редактирования?", "копирование позиции строки плана-графика", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
            {
                // Substantiation is copied from the source only when the copy is actually added,
                // both here and after OK below. Cancelling the editor discards the copy and leaves
                // no substantiation behind.
                PlanData.Substantiation.CopyPosition(position, newPos);
                AddPositionToPlan(-1, newPos);
                return;
            }

            var window = new Wnd_TruPlanPositionEdit(newPos, PlanData)
            {
                OwnerAny = this,
                AllowEdit = true,
                Dictionaries = Info,
                LocalPublicDiscussion = LocalPublicDiscussion,
                LockByTemplate = CurrentPlanPos.CreatedFromTemplate,
                ReadOnlyFields = _readOnlyDataList
            };

            window.ShowDialog();
            if (window.DialogResult == true)
            {
                PlanData.Substantiation.CopyPosition(position, newPos);
                AddPositionToPlan(-1, newPos);
            }
            window.PlanData = null;
        }

        /// <summary>
        /// Drug variant of adding. Every created position is flagged as a drug purchase. Unlike the
        /// Tru branch, Quantity is not set here: a blank position keeps 0 and template positions
        /// keep 1.
        /// </summary>
        private void DrugPositionAdd()
        {
            var positions = CreatePositions();

            foreach (var p in positions)
            {
                p.DrugPurchase = true;
                // Under the IsValdarixRepublic setting, IsJnvlp is recomputed as true exactly when
                // JnvlpId is set. Otherwise the existing flag is kept.
                p.IsJnvlp = Velvotra.Common.SystemUUID.IsValdarixRepublic ? p.JnvlpId != null : p.IsJnvlp;
                p.StartYear = CurrentPlanPos.CurrentYear;
                p.EndYear = CurrentPlanPos.EndContract?.Year ?? CurrentPlanPos.CurrentYear;
                p.PlanningByYears.SetPrice(p.Price ?? 0, -1);
            }

            if (positions.Count == 1)
            {
                // Positions built from a template are opened with LockByTemplate set.
                var lockEnumOkei = CurrentPlanPos.CreatedFromTemplate;
                var window = new Wnd_DrugPlanPositionEdit(positions[0], Info)
                {
                    Title = "Добавление позиции",
                    Data = PlanData,
                    LocalPublicDiscussion = LocalPublicDiscussion,
                    LockByTemplate = lockEnumOkei
                };

                window.ShowDialog();
                if (window.DialogResult == true)
                {
                    var position = window.Position;
                    AddPositionToPlan(-1, position);
                }

                window.Data = null;
                // Returning here keeps the single-position path out of the list path below. An
                // empty list still reaches AddPositionsListToPlan, which then only recomputes the
                // data and raises its notifications.
                return;
            }

            AddPositionsListToPlan(positions);
        }

        /// <summary>
        /// The editor receives a copy of the position, and the original in PlanData.Positions is
        /// untouched until OK. Cancelling therefore leaves the plan exactly as it was.
        /// </summary>
        private void DrugPositionEdit(PlanningPosition position, int index)
        {
            // для возможности отката в случае нажатия кнопки "Отмена"
            var editing = position.CreateEditingCopy();
            editing.SaveState();
            editing.ApplyChanges();
            var window = new Wnd_DrugPlanPositionEdit(editing, Info)
            {
                Title = "Редактирование позиции",
                Data = PlanData,
                AllowEdit = AllowEdit,
                LocalPublicDiscussion = LocalPublicDiscussion,
                LockByTemplate = CurrentPlanPos.CreatedFromTemplate

            };

            window.ShowDialog();
            if (window.DialogResult != true) return;

            editing.CheckAndSate();

            // The copy's Okpd link is marked modified only when the classifier id differs from the
            // original's.
            if (position.OkpdId != editing.OkpdId)
                editing.Okpd.Modified();
           
            // The edited copy replaces the original object at the original index.
            AddPositionToPlan(index, editing);
        }

        /// <summary>
        /// Drug variant of copying. isCopy is true, so AddPositionToPlan skips UpdateSubstantiation
        /// and the substantiation copied from the source stays as it is. UpdateData and
        /// PositionChanged run at the end even when the editor was cancelled.
        /// </summary>
        private void DrugPositionCopy(PlanningPosition position, int index)
        {
            PlanningPosition newPos = PlanData.CopyPosition(position);
            if (DXMessageBox.Show(this, "Открыть скопированную позицию для редактирования?", "копирование позиции строки плана-графика", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
            {
                PlanData.Substantiation.CopyPosition(position, newPos);
                AddPositionToPlan(-1, newPos, true);
            }
            else
            {
                var window = new Wnd_DrugPlanPositionEdit(newPos, Info)
                {
                    Title = "Добавление позиции",
                    Data = PlanData,
                    LocalPublicDiscussion = LocalPublicDiscussion,
                    LockByTemplate = false
                };
                window.ShowDialog();
                if (window.DialogResult == true)
                {
                    PlanData.Substantiation.CopyPosition(position, newPos);
                    AddPositionToPlan(-1, newPos, true);
                }
            }
            PlanData.UpdateData();
            PositionChanged();
        }

        /// <summary>
        /// When the plan row comes from a template, the result holds as many positions as the user
        /// picked, possibly none. Otherwise it holds exactly one blank position with the next id
        /// and quantity 0.
        /// </summary>
        protected List<PlanningPosition> CreatePositions()
        {
            var result = new List<PlanningPosition>();
            if (CurrentPlanPos.CreatedFromTemplate)
            {
                result.AddRange(FillPositionFromPlanTemplate());
            }
            else
            {
                result.Add(new PlanningPosition(PlanData.NextPositionId(), CurrentPlanPos.PlanPosId,
                    CurrentPlanPos.PBSId, 0) { Quantity = 0 });
            }
            return result;
        }

        /// <summary>
        /// Returns an empty list when the plan row has no template id, or when the dialog is not
        /// confirmed or nothing is selected. The dialog gets the template position ids already used
        /// by positions that are not deleted.
        /// </summary>
        private List<PlanningPosition> FillPositionFromPlanTemplate()
        {
            const int defaultQuantity = 1;
            var result = new List<PlanningPosition>();
            if (CurrentPlanPos.CoopTemplateId is null) return result;

            var positionsWindow = new Wnd_CoopCompTemplatePositionsList(
                CurrentPlanPos.CoopTemplateId.Value,
                PlanData.Positions
                    .Where(p => p.State != UnitState.Deleted && p.CoopTemplatePosId is not null)
                    .Select(p => p.CoopTemplatePosId.Value).ToList())
            {
                AllowWithoutPos = false
            };

            positionsWindow.ShowDialog();

            var selectedPositions = positionsWindow.SelectedItems;
            var selectedCatalogItems = positionsWindow.CatalogItems;
            if (positionsWindow.DialogResult == true && selectedPositions is not null && selectedPositions.Any())
            {
                // Ids are counted down from one NextPositionId call, so the batch never repeats an
                // id. For example, a start of -5 with three selections gives -5, -6 and -7.
                var positionId = PlanData.NextPositionId();
                foreach (var selectedPosition in selectedPositions)
                {
                    var position = new PlanningPosition
                    {
                        Id = positionId--,
                        PlanPosId = CurrentPlanPos.PlanPosId,
                        PBS_Id = CurrentPlanPos.PBSId,
                        CoopTemplatePosId = selectedPosition.Id,

                        Price = selectedPosition.Price ?? 0,
                        Quantity = defaultQuantity,
                        Summ = selectedPosition.Price ?? 0,

                        Name = selectedPosition.Name ?? string.Empty,
                        MnnId = selectedPosition.MnnId,
                        MnnName = selectedPosition.MnnName,
                        EnumId = selectedPosition.EnumOkeuId ?? 0,
                        EnumName = selectedPosition.EnumOkeuName,
                        Multiplicity = selectedPosition.Multiplicity,
                        DrugPurchase = selectedPosition.DrugPurchase,
                        IsJnvlp = selectedPosition.IsJnvlp,
                        MustSpecifyDrugPackage = selectedPosition.MustSpecifyDrugPackage,
                        SpecifyDrugPackageReason = selectedPosition.SpecifyDrugPackageReason,
                        IsManualMnn = selectedPosition.IsManualMnn,
                        AddCharacteristicInfoReason = selectedPosition.AddCharacteristicInfoReason
                    };

                    // The OKPD classifier link is copied only when the template position has one.
                    if (selectedPosition.OkpdId != null)
                        position.ReplaseOkpd(selectedPosition.Okpd);

                    if (selectedPosition.Properties != null)
                    {
                        // The measure-units property is dropped. The characteristics property goes
                        // into RequestProperties rather than the property list.
                        foreach (var selectedProp in selectedPosition.Properties.Where(selectedProp => selectedProp.PropertyId != PositionProperty.MEASURE_UNITS_PROPERTY_ID))
                        {
                            if (selectedProp.PropertyId == PositionProperty.CHARACTERISTICS_PROPERTY_ID)
                            {
                                position.RequestProperties = selectedProp.Value;
                                continue;
                            }

                            position.Properties.Add(new PositionProperty
                            {
                                PositionId = position.Id,
                                PropertyId = selectedProp.PropertyId,
                                Value = selectedProp.Value,
                                Name = selectedProp.Name
                            });
                        }
                    }

                    if (selectedPosition.Medications?.Any() ?? false)
                    {
                        position.Medications = position.Medications ?? new List<PlanPositionDrug>();
                        foreach (var selectedMedication in selectedPosition.Medications)
                        {
                            // Medication ids start at -1 and each new one is one below the current
                            // minimum, capped at -1. Existing ids {5} give min(5,-1)-1 = -2, and
                            // then -3 follows.
                            var id = position.Medications.Any() ? Math.Min(position.Medications.Min(drug => drug.Id), -1) - 1 : -1;
                            var medication = new PlanPositionDrug
                            {
                                Id = id,
                                MnnTradeNameId = selectedMedication.MnnTradeNameId,
                                MnnId = selectedMedication.MnnId,
                                MnnName = selectedMedication.MnnName,
                                TradeName = selectedMedication.TradeName,
                                EnumOkeuId = selectedMedication.EnumOkeuId,
                                ParentId = position.Id,
                                PrimaryPackagingQuantity = selectedMedication.PrimaryPackagingQuantity,
                                PackagingQuantity = selectedMedication.PackagingQuantity,
                                BasicUnit = selectedMedication.BasicUnit,
                                DosageGrlsValue = selectedMedication.DosageGrlsValue,
                                EnumOkeuName = selectedMedication.EnumOkeuName,
                                MedicamentalFormName = selectedMedication.MedicamentalFormName,
                                DosageEnumId = selectedMedication.DosageEnumId,
                                DosageEnumName = selectedMedication.DosageEnumName,
                                MnnDrugCode = selectedMedication.MnnDrugCode,
                                Okpd = selectedMedication.Okpd,
                                RowState = DataRowState.Added
                            };
                            // Each medication row is marked DataRowState.Added and linked to the
                            // position through ParentId.
                            position.Medications.Add(medication);
                        }
                    }

                    if (selectedPosition.Characteristics?.Any() ?? false)
                    {
                        position.Characteristics = position.Characteristics ?? new List<TruCharacteristic>();
                        foreach (var selectedCharacteristic in selectedPosition.Characteristics)
                        {
                            var characteristicItem = new TruCharacteristic();
                            characteristicItem.Fill(selectedCharacteristic);
                            // Same numbering as medications. A null minimum Id counts as 0, so ids
                            // {null} give min(-1,0)-1 = -2, and a first item gets -1.
                            characteristicItem.Id = position.Characteristics.Any()
                                ? Math.Min(-1, position.Characteristics.Min(p => p.Id) ?? 0) - 1
                                : -1;
                            characteristicItem.New();
                            position.Characteristics.Add(characteristicItem);
                        }
                    }

                    result.Add(position);
                }
            }

            // Any position whose OKPD node is not yet in Info.Classifiers gets the matching
            // catalog item from the dialog, so its classifier can be shown. With an empty result
            // this loop does nothing.
            foreach (var position in result.Where(position => Info.Classifiers.All(p => p.NodeId != position.OkpdId)))
            {
                Info.AddClassifier(selectedCatalogItems.FirstOrDefault(p => p.NodeId == position.OkpdId));
            }

            return result;
        }

        /// <summary>
        /// Builds at most one position from the row chosen among the cooperative positions of the
        /// plan row's PBS. It returns an empty list when there is no PBS id or no row was chosen.
        /// </summary>
        private List<PlanningPosition> FillPositionFromPositionTemplate()
        {
            const int defaultQuantity = 1;
            DataRow dataRow = null;
            Dictionary<int, string> dicProps = null;
            var result = new List<PlanningPosition>();
            if (CurrentPlanPos.PBSId != null)
            {
                var positionsWindow = new Wnd_CooperativeCompPositions((int)CurrentPlanPos.PBSId, true)
                {
                    OwnerAny = this
                };

                positionsWindow.ShowDialog();

                dataRow = positionsWindow.SelectedRow;
                dicProps = positionsWindow.SelectedProperties;
            }

            if (dataRow != null)
            {
                var position = new PlanningPosition(PlanData.NextPositionId(), CurrentPlanPos.PlanPosId, CurrentPlanPos.PBSId, decimal.Zero);
                // The position joins the result before its fields are read. A failed column cast
                // then reaches the catch, which clears the list, so a half-filled position is
                // never returned.
                result.Add(position);
                try
                {
                    position.CoopCompPosId = (int)dataRow["CooperativeCompPositions_Id"];
                    // Null columns map to defaults: price 0, empty names, unit id 0.
                    position.Price = dataRow.IsNull("Price") ? 0 : (decimal)dataRow["Price"];
                    position.Quantity = defaultQuantity;
                    // With quantity 1 the sum equals the price, for example 250 × 1 = 250.
                    position.Summ = position.Price.GetValueOrDefault() * position.Quantity.GetValueOrDefault();

                    position.Name = dataRow.IsNull("Name") ? string.Empty : dataRow["Name"].ToString();

                    position.MnnId = dataRow.IsNull("CatalogMNN_Id") ? null : dataRow["CatalogMNN_Id"] as int?;
                    position.MnnName = dataRow.IsNull("CatalogMNNNode_Name") ? string.Empty : dataRow["CatalogMNNNode_Name"].ToString();

                    position.EnumId = dataRow.IsNull("EnumOKEU_Id") ? 0 : (int)dataRow["EnumOKEU_Id"];
                    position.EnumName = dataRow.IsNull("EnumOKEU_Name") ? string.Empty : dataRow["EnumOKEU_Name"].ToString();

                    position.ReplaseOkpd(new CatalogCrossLink
                    {
                        NodeId = dataRow.IsNull("Node_Id") ? -1 : dataRow["Node_Id"] as int? ?? -1,
                        Name = dataRow.IsNull("CatalogOKPDNode_Name") ? string.Empty : dataRow["CatalogOKPDNode_Name"].ToString(),
                        Code = dataRow.IsNull("CatalogOKPDNode_Code") ? string.Empty : dataRow["CatalogOKPDNode_Code"].ToString(),
                        MetaType = CatalogMetaType.OKPD
                    });

                    if (dicProps != null)
                    {
                        foreach (var selectedProp in dicProps)
                        {
                            // Property names come from Info.Properties, and ids not found there
                            // are skipped. Measure units and characteristics are handled as in
                            // FillPositionFromPlanTemplate.
                            var propInfo = Info.Properties.FirstOrDefault(p => p.Id == selectedProp.Key);
                            if (propInfo is null ||
                                propInfo.Id == PositionProperty.MEASURE_UNITS_PROPERTY_ID) continue;
                            if (propInfo.Id == PositionProperty.CHARACTERISTICS_PROPERTY_ID)
                            {
                                position.RequestProperties = selectedProp.Value;
                                continue;
                            }

                            position.Properties.Add(new PositionProperty
                            {
                                PositionId = position.Id,
                                PropertyId = selectedProp.Key,
                                Value = selectedProp.Value,
                                Name = propInfo.Value
                            });
                        }
                    }
                }
                catch
                {
                    result.Clear();
                }
            }
            return result;
        }

        /// <summary>
        /// An index within range replaces that slot; -1 or any out-of-range value appends. For
        /// example, with Count 3, index 3 appends. Extended substantiation is refreshed unless the
        /// caller marks the position as a copy.
        /// </summary>
        private void AddPositionToPlan(int index, PlanningPosition newPosition, bool isCopy = false)
        {
            if (index > -1 && index < PlanData.Positions.Count)
            {
                PlanData.Positions[index] = newPosition;
            }
            else
            {
                PlanData.Positions.Add(newPosition);
            }

            if (UseExtendedSubstantiation &&!isCopy)
            {
                UpdateSubstantiation(newPosition);
            }

            PlanData.UpdateData();
            PositionChanged();
        }

        private void AddPositionsListToPlan(List<PlanningPosition> positions)
        {
            // IsNotPurchaseOkpd is true only when the purchase-code filter is non-empty and the
            // position's OKPD code starts with none of its prefixes. With prefixes ["21."], a code
            // of "21.20.10" gives false and "32.50" gives true. With an empty filter every
            // position gets false.
            var filterOkpdCodes = Info.PurchaseOkpdCodes.Any();
            foreach (var position in positions)
            {
                position.IsNotPurchaseOkpd = filterOkpdCodes && !Info.PurchaseOkpdCodes.Any(p => position.OkpdCode.StartsWith(p));
                PlanData.Positions.Add(position);
            }

            // Substantiation is updated only after every position has been added to the list.
            if (UseExtendedSubstantiation)
            {
                foreach (var position in positions)
                {
                    UpdateSubstantiation(position);

                }
            }
            
            PlanData.UpdateData();

            // Added positions can bring new OKPD and OKVED classifiers, so the bound catalog
            // properties are refreshed.
            OnPropertyChanged("CatalogOKPD");
            OnPropertyChanged("CatalogOKVED");
            PositionChanged();
        }

        /// <summary>
        /// Substantiation entries are replaced through ReplaceMedicalDevice for positions that are
        /// not drug purchases, and through ReplaceJnvlp for drug purchases.
        /// </summary>
        private void UpdateSubstantiation(PlanningPosition position)
        {
            if (!position.DrugPurchase)
            {
                PlanData.Substantiation.ReplaceMedicalDevice(position);
            }
            else
            {
                PlanData.Substantiation.ReplaceJnvlp(position);
            }

        }
    }
}
