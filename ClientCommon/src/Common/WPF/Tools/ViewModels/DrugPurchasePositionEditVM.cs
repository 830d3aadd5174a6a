/*
 * A view model for editing one drug purchase position. The constructor takes a PositionVM and
 * either an existing DrugPurchasePosition or null, in which case it asks the position for a new
 * one. It takes a working copy with GetCopy, and the property setters write into that copy and
 * raise change notifications. The derived Allow/Visible flags come from the position's edit tools,
 * the copy's manual-MNN flag and global Parameters. Check gathers validation errors, but
 * CommitChanges does not call it. CommitChanges resolves change-reason info ids against the
 * position, copies the edits into the original drug, and adds that drug to the position when it
 * was created here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.MeasureUnits;

namespace Velvotra.Common.WPF.Tools.ViewModels
{
    public class DrugPurchasePositionEditVM : INotifyPropertyChanged
    {
        private PositionVM _position;
        /// <summary>
        /// True when the constructor received no drug; CommitChanges then adds the committed drug
        /// to the position's medications.
        /// </summary>
        private bool _addDrugWithCommitChanges;

        /// <summary>
        /// The drug passed in or newly created; it changes only in CommitChanges, and
        /// GetTradeNameIds uses it to exclude its own trade name id.
        /// </summary>
        private DrugPurchasePosition _drugOriginal;
        /// <summary>
        /// Working copy taken from the original; every setter in this class writes here, and
        /// nothing reaches _drugOriginal until CommitChanges.
        /// </summary>
        private readonly DrugPurchasePosition _drugEditing;
        private readonly IPositionAllowEditTools _allowEditTools;
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Set only when the drug is a manual MNN at construction, otherwise null;
        /// TradeNameChangeInfo is set only when VisibleTradeName was also true at that moment.
        /// </summary>
        public DrugChangeReasonInfoVM ChangeInfo { get; private set; }
        public DrugChangeReasonInfoVM TradeNameChangeInfo { get; private set; }

        public bool AllowEdit => _allowEditTools.AllowEdit;
        public bool AllowEditPositionData => _allowEditTools.Medications;

        /// <summary>
        /// These fields can only be edited for a manually entered MNN, and only when both general
        /// editing and position data editing are allowed.
        /// </summary>
        public bool AllowEditEnumOkeu => AllowEdit && AllowEditPositionData && IsManualMnn;
        public bool AllowEditMedicamentalFormName => AllowEdit && IsManualMnn && AllowEditPositionData;
        public bool AllowEditDosageGrlsValue => AllowEdit && IsManualMnn && AllowEditPositionData;

        /// <summary>
        /// Unlike its neighbours, this flag does not depend on AllowEditPositionData.
        /// </summary>
        public bool AllowEditDosageUserName => AllowEdit && IsManualMnn;
        public bool AllowEditDosageEnum => AllowEdit && AllowEditPositionData && IsManualMnn;
        public bool AllowEditPackaging => AllowEdit && AllowEditPositionData;
        public bool AllowEditQuantity => AllowEdit && _allowEditTools.DrugQuantity;

        /// <summary>
        /// The multiplier is locked whenever the drug belongs to a group element.
        /// </summary>
        public bool AllowEditQuantityMultiplier => AllowEdit && AllowEditPositionData
                                                   && !_drugEditing.GroupElementId.HasValue;

        /// <summary>
        /// The MNN name is editable only for a manually entered combination drug.
        /// </summary>
        public bool AllowEditMnnName => AllowEdit && AllowEditPositionData && IsManualMnn
                                        && _drugEditing.IsCombination;

        public bool VisibleMnnDrugCode => !IsManualMnn;
        public bool VisibleDosageEnum => IsManualMnn;
        /// <summary>
        /// A null position counts as not interchangeable, so only WithQuantity and the global
        /// parameter then decide.
        /// </summary>
        public bool VisibleQuantity => WithQuantity || (_position?.IsDrugInterchange ?? false)
                                       || Parameters.Instance["UseQuantityMultiplierForAllDrug"];

        public bool VisibleQuantityMultiplier => (_position?.IsDrugInterchange ?? false)
                                                 || Parameters.Instance["UseQuantityMultiplierForAllDrug"];

        private bool _visibleTradeName;
        public bool VisibleTradeName
        {
            get => _visibleTradeName;
            set
            {
                // The equality guard keeps the setter from raising a notification when the value
                // has not changed.
                if (_visibleTradeName == value) return;
                _visibleTradeName = value;
                OnPropertyChanged("VisibleTradeName");
            }
        }

        public List<MeasureUnit> MeasureUnits { get; set; }
        /// <summary>
        /// Gives the MeasureUnit property the UI displays; the EnumOkeuId and DosageEnumId setters
        /// store the name from this same property, so the stored name matches the list.
        /// </summary>
        public string MeasureUnitDisplayMemberValue => UseShortOKEU ? "RusName" : "FullName";
        private bool UseShortOKEU => Parameters.Instance["UseShortOKEU"];

        public List<DrugChangeReason> ChangeReasonTypes { get; set; }

        public bool _withQuantity;
        public bool WithQuantity
        {
            get => _withQuantity;
            set
            {
                // No equality guard here, so both notifications fire on every assignment;
                // VisibleQuantity is raised because it depends on this value. WithQuantityByYear
                // gets no notification of its own.
                _withQuantity = value;
                OnPropertyChanged("WithQuantity");
                OnPropertyChanged("VisibleQuantity");
            }
        }
        public bool WithQuantityByYear => WithQuantity;

        public string MnnName
        {
            get => _drugEditing.MnnName;
            set
            {
                // string.Equals treats two nulls as equal but null and "" as different, so
                // switching between them still counts as a change.
                if (string.Equals(_drugEditing.MnnName, value)) return;
                _drugEditing.MnnName = value;
                OnPropertyChanged("MnnName");
            }
        }
        public bool IsManualMnn => _drugEditing.IsManualMnn;
        public string MnnDrugCode => _drugEditing.MnnDrugCode;

        public int? EnumOkeuId
        {
            get => _drugEditing?.EnumOkeuId;
            set
            {
                if (_drugEditing.EnumOkeuId == value) return;
                _drugEditing.EnumOkeuId = value;
                // The unit is looked up by id in MeasureUnits. If nothing matches, for example id
                // 5 missing from the list or a null id, EnumOkeuName becomes null.
                var enumOkeu = MeasureUnits.FirstOrDefault(p => p.Id == _drugEditing.EnumOkeuId);
                _drugEditing.EnumOkeuName = UseShortOKEU ? enumOkeu?.RusName : enumOkeu?.FullName;
                OnPropertyChanged("EnumOkeuId");
            }
        }

        public string MedicamentalFormName
        {
            get => _drugEditing.MedicamentalFormName;
            set
            {
                if (string.Equals(_drugEditing.MedicamentalFormName, value)) return;
                _drugEditing.MedicamentalFormName = value;
                OnPropertyChanged("MedicamentalFormName");
            }
        }

        public string DosageGrlsValue
        {
            get => _drugEditing.DosageGrlsValue;
            set
            {
                if (string.Equals(_drugEditing.DosageGrlsValue, value)) return;
                _drugEditing.DosageGrlsValue = value;
                OnPropertyChanged("DosageGrlsValue");
            }
        }

        public int? DosageEnumId
        {
            get => _drugEditing?.DosageEnumId;
            set
            {
                if (_drugEditing.DosageEnumId == value) return;
                _drugEditing.DosageEnumId = value;
                // The dosage unit is resolved from the same MeasureUnits list as EnumOkeuId; an
                // unmatched id leaves DosageEnumName null.
                var enumOkeu = MeasureUnits.FirstOrDefault(p => p.Id == _drugEditing.DosageEnumId);
                _drugEditing.DosageEnumName = UseShortOKEU ? enumOkeu?.RusName : enumOkeu?.FullName;
                OnPropertyChanged("DosageEnumId");
            }
        }

        public string TradeName
        {
            get => _drugEditing.TradeName;
            set
            {
                if (string.Equals(_drugEditing.TradeName, value)) return;
                _drugEditing.TradeName = value;
                OnPropertyChanged("TradeName");
            }
        }

        /// <summary>
        /// Reads _position without a null check.
        /// </summary>
        public bool TradeNameRequired => _position.SingleSupplier || _position.UseMnnTradeName;
        public bool MustSpecifyDrugPackage => _position.MustSpecifyDrugPackage;

        public decimal? PrimaryPackagingQuantity
        {
            get => _drugEditing.PrimaryPackagingQuantity;
            set
            {
                if (_drugEditing.PrimaryPackagingQuantity == value) return;
                _drugEditing.PrimaryPackagingQuantity = value;
                // All quantity notifications are raised together because the two warning strings
                // are read from the entity and can depend on any of the quantities.
                OnPropertyChangedQuantities();
            }
        }
        public int? PackagingQuantity
        {
            get => _drugEditing.PackagingQuantity;
            set
            {
                if (_drugEditing.PackagingQuantity == value) return;
                _drugEditing.PackagingQuantity = value;
                OnPropertyChangedQuantities();
            }
        }
        public bool EditCatalogMNNPackaging1Quantity => Parameters.Is.EditCatalogMNNPackaging1Quantity;
        public bool UseCatalogMNNPackaging2Quantity => Parameters.Is.UseCatalogMNNPackaging2Quantity;

        public string PackagingSummaryQuantityOnlyCheckWarning => _drugEditing.PackagingSummaryQuantityOnlyCheckWarning;
        public string PackagingSummaryQuantityColumnWithCheckWarning => _drugEditing.PackagingSummaryQuantityColumnWithCheckWarning;


        public decimal? PackagingSummaryQuantity
        {
            get => _drugEditing.PackagingSummaryQuantity;
            set
            {
                if (_drugEditing.PackagingSummaryQuantity == value) return;
                _drugEditing.PackagingSummaryQuantity = value;
                OnPropertyChangedQuantities();
            }
        }
        /// <summary>
        /// Raises every quantity-related notification at once; it is public, so outside code can
        /// also refresh the quantity fields.
        /// </summary>
        public void OnPropertyChangedQuantities()
        {
            OnPropertyChanged("PrimaryPackagingQuantity");
            OnPropertyChanged("PackagingQuantity");
            OnPropertyChanged("PackagingSummaryQuantity");
            OnPropertyChanged("PackagingSummaryQuantityOnlyCheckWarning");
            OnPropertyChanged("PackagingSummaryQuantityColumnWithCheckWarning");
        }

        /// <summary>
        /// Reads and writes go through the entity's display-multiplier helpers rather than a stored
        /// field.
        /// </summary>
        public decimal? QuantityMultiplier
        {
            get => _drugEditing.GetDisplayQuantityMultiplier();
            set
            {
                if (_drugEditing.GetDisplayQuantityMultiplier() == value) return;
                _drugEditing.SetDisplayQuantityMultiplier(value);
                // Setting a new multiplier recomputes Quantity: with a numeric position amount,
                // CalculateQuantity is applied to the position quantity; otherwise the quantity
                // becomes 1. This overwrites any quantity entered before.
                _drugEditing.Quantity = _position.HasNumericAmount ? _drugEditing.CalculateQuantity(_position?.Quantity) : 1;
                OnPropertyChanged("QuantityMultiplier");
                OnPropertyChanged("Quantity");
            }
        }

        public decimal? Quantity
        {
            get => _drugEditing.Quantity;
            set
            {
                if (_drugEditing.Quantity == value) return;
                _drugEditing.Quantity = value;
                OnPropertyChanged("Quantity");
            }
        }

        public int? MnnId => _drugEditing.MnnId;
        public int? MnnTradeNameId
        {
            get => _drugEditing.MnnTradeNameId;
            set
            {
                if (_drugEditing.MnnTradeNameId == value) return;
                _drugEditing.MnnTradeNameId = value;
                OnPropertyChanged("MnnTradeNameId");
                // A different trade name also raises the allow-edit notifications, so bound
                // controls re-read their editability.
                OnAllowEditChanged();
            }
        }

        public bool IsChanged => _drugEditing.IsChanged;

        public DrugPurchasePositionEditVM(PositionVM position,
            DrugPurchasePosition drag,
            string combinationCode)
        {
            _position = position;
            // A null drug means a new medication; this is remembered so CommitChanges knows to add
            // it to the position.
            _addDrugWithCommitChanges = drag == null;
            if (drag == null && _position != null)
                drag = _position.GetNewMedication(combinationCode);

            // Trade-name visibility and quantity mode are read from the position once, here; later
            // changes on the position are not followed.
            VisibleTradeName = position.SingleSupplier;
            WithQuantity = position.VisibilityTools.Quantity;
            _drugOriginal = drag;
            _allowEditTools = position.AllowEditTools;
            _drugEditing = drag.GetCopy();
            _drugEditing.ApplyChanges();

            MeasureUnits = position.AllowableMeasureUnits;
            ChangeReasonTypes = position.ChangeReasonTypes;

            // The position's own reason info is passed to both child view models as the original.
            // The drug's info is looked up by its own id, and when none is found an empty one is
            // created with IsNew set.
            var originalChangeReasonInfo = position.GetDrugChangeReasonInfo(position.ChangeReasonInfoId);
            var changeReasonInfo = position.GetDrugChangeReasonInfo(_drugEditing.ChangeReasonInfoId);
            if (IsManualMnn)
            {
                var isNew = changeReasonInfo == null;
                changeReasonInfo = changeReasonInfo ?? new DrugChangeReasonInfo();
                ChangeInfo = new DrugChangeReasonInfoVM(changeReasonInfo, originalChangeReasonInfo,
                    ChangeReasonTypes, AllowEditPositionData) {IsNew = isNew};
            }

            var tradeNameChangeReasonInfo = position.GetDrugChangeReasonInfo(_drugEditing.TradeNameChangeReasonInfoId);
            if (IsManualMnn && VisibleTradeName)
            {
                var isNew = tradeNameChangeReasonInfo == null;
                tradeNameChangeReasonInfo = tradeNameChangeReasonInfo ?? new DrugChangeReasonInfo();
                TradeNameChangeInfo = new DrugChangeReasonInfoVM(tradeNameChangeReasonInfo, originalChangeReasonInfo,
                    ChangeReasonTypes, AllowEditPositionData) {IsNew = isNew};
            }
        }

        /// <summary>
        /// Owners call this after the manual-MNN state or trade-name visibility changes outside
        /// this class's setters.
        /// </summary>
        public void OnVisibleChanged()
        {
            OnPropertyChanged("IsManualMnn");
            OnPropertyChanged("VisibleMnnDrugCode");
            OnPropertyChanged("VisibleDosageEnum");
            OnPropertyChanged("VisibleTradeName");
        }

        /// <summary>
        /// Raises notifications for the seven flags listed below.
        /// </summary>
        public void OnAllowEditChanged()
        {
            OnPropertyChanged("AllowEdit");
            OnPropertyChanged("AllowEditPositionData");
            OnPropertyChanged("AllowEditEnumOkeu");
            OnPropertyChanged("AllowEditMedicamentalFormName");
            OnPropertyChanged("AllowEditDosageGrlsValue");
            OnPropertyChanged("AllowEditDosageEnum");
            OnPropertyChanged("AllowEditPackaging");
        }

        /// <summary>
        /// Returns the trade name ids used by the position's other medications, leaving out the
        /// copy's and the original's ids; nulls are skipped and duplicates kept.
        /// </summary>
        public List<int> GetTradeNameIds()
        {
            return _position.Medications.Where(p => p.MnnTradeNameId != null
                                                     && p.MnnTradeNameId != _drugEditing.MnnTradeNameId
                                                     && p.MnnTradeNameId != _drugOriginal.MnnTradeNameId)
                .Select(p => p.MnnTradeNameId.Value).ToList();
        }

        public List<ErrorMessage> Check()
        {
            List<ErrorMessage> result = new List<ErrorMessage>();
            // Quantity checks run only in quantity mode. A null nullable compared with 0 is false,
            // so empty quantities pass.
            if (WithQuantity)
            {
                if ((MustSpecifyDrugPackage && AllowEditPackaging) &&
                    (PackagingQuantity < 0 || PrimaryPackagingQuantity < 0))
                    result.Add(new ErrorMessage("Количество лекарственных форм не может быть отрицательным", MessageType.Error));

                if (Quantity < 0)
                    result.Add(new ErrorMessage("Количество не может быть отрицательным", MessageType.Error));
            }

            // Errors from the change-reason view models are appended after the quantity errors.
            if (ChangeInfo != null)
                result.AddRange(ChangeInfo.Check());

            if (TradeNameChangeInfo != null)
                result.AddRange(TradeNameChangeInfo.Check());

            return result;
        }

        public void CommitChanges()
        {
            // For a copy, the drug simply points at the position's reason info. Otherwise a new
            // info, or one whose id differs from the position's, is registered through
            // AddChangeReasonInfo and the returned id is stored. Only when the drug already shares
            // the position's id are the edits committed into that existing info.
            if (IsManualMnn)
            {
                if (ChangeInfo.IsCopy())
                {
                    _drugEditing.ChangeReasonInfoId = _position.ChangeReasonInfoId;
                }
                else
                {
                    if (ChangeInfo.IsNew || _drugEditing.ChangeReasonInfoId != _position.ChangeReasonInfoId)
                        _drugEditing.ChangeReasonInfoId = _position.AddChangeReasonInfo(ChangeInfo.Info);
                    else
                        ChangeInfo.CommitChanges();
                }
            }

            // The trade-name reason info follows the same three-way rule as ChangeInfo above.
            if (IsManualMnn && VisibleTradeName)
            {
                if (TradeNameChangeInfo.IsCopy())
                {
                    _drugEditing.TradeNameChangeReasonInfoId = _position.ChangeReasonInfoId;
                }
                else
                {
                    if (TradeNameChangeInfo.IsNew || _drugEditing.TradeNameChangeReasonInfoId != _position.ChangeReasonInfoId)
                        _drugEditing.TradeNameChangeReasonInfoId = _position.AddChangeReasonInfo(TradeNameChangeInfo.Info);
                    else
                        TradeNameChangeInfo.CommitChanges();
                }
            }

            // The reason ids are written to the copy first, so the original receives them along
            // with the other edits.
            _drugOriginal.CommitChanges(_drugEditing);

            // The drug is added only after the commit, so the medication added to the position
            // already carries the edited values.
            if (_addDrugWithCommitChanges)
                _position.AddMedication(_drugOriginal);
        }
    }
}
