// Written from its callers: the base editing rights of a position card,
// subclassed by MultiPositionEditTools and PreliminaryOrderPositionEditTools, which only hand it their position.
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Tools.ViewModels
{
    /// <summary>
    /// Права на редактирование позиции: всё закрыто, пока позиция не передана или только для чтения;
    /// поля данных, цены и количества дополнительно закрываются полями шаблона (PlanReadOnlyFields)
    /// </summary>
    public class PositionAllowEditTools : IPositionAllowEditTools
    {
        private PlanReadOnlyFields _readOnlyFields;

        public IPositionVM EditObjectData
        {
            get;
            protected set;
        }

        public bool IsReadOnly { get; set; }

        public bool AllowEdit => !IsReadOnly && EditObjectData != null && EditObjectData.EditByPermissions;

        public bool AllowSave => AllowEdit;

        public bool AllowSaveToDataBase => AllowSave && EditObjectData.SaveToDataBase;

        public bool AllowSaveToObject => AllowSave && !EditObjectData.SaveToDataBase;

        // the rules per field are shown nowhere: the plainest reading is the template lock of the field's group
        private bool PositionData => AllowEdit && _readOnlyFields?.PositionData != true;

        public bool ClassificationByCode => PositionData && !EditObjectData.DrugPurchase;

        public bool ClassificationByMnn => PositionData && EditObjectData.DrugPurchase;

        public bool Name => PositionData;

        public bool MnnName => PositionData;

        public bool Medications => PositionData;

        public bool AddMedications => PositionData;

        public bool ChangeReason => PositionData;

        public bool ChangeReasonText => PositionData;

        public bool DrugMeasureUnit => PositionData;

        public bool MedicamentalFormName => PositionData;

        public bool DosageGrlsValue => PositionData;

        public bool LegalProhibition => PositionData;

        public bool Quantity => AllowEdit && _readOnlyFields?.PositionQuantity != true;

        public bool DrugQuantity => Quantity;

        public bool Price => AllowEdit && _readOnlyFields?.PositionPrice != true;

        public bool Sum => Price;

        public bool Comment => AllowEdit;

        public bool CharacteristicProp => AllowEdit && _readOnlyFields?.PositionMimRequest != true;

        public bool Characteristic => PositionData;

        public bool IsJnvlp => PositionData;

        public bool IsNarcotic => PositionData;

        public bool Jnvlp => PositionData;

        public bool MeasureUnit => PositionData;

        public bool Indicators => CharacteristicProp;

        public bool SelectRecipient => AllowEdit;

        public bool MedicalProduct => PositionData;

        public bool UseMnnTradeName => PositionData;

        public bool MnnTradeName => PositionData;

        public void AddEditObjectData(IPositionVM position)
        {
            EditObjectData = position;
        }

        public void AddReadOnlyFields(PlanReadOnlyFields readOnlyField)
        {
            _readOnlyFields = readOnlyField;
        }

        public void UpdateAllProperties()
        {
        }
    }
}
