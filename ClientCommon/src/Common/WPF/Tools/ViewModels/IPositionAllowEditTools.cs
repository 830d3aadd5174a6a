/*
 * Edit permissions for a position: IsReadOnly is the one settable member, AllowEdit and the save
 * flags cover the whole object and its save targets, and each remaining bool is named after one
 * position field and gates that field.
 */
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Tools.ViewModels
{
    public interface IPositionAllowEditTools : IAllowEditTools
    {
        #region Доступно ли редактировать на основе переданных значений
        bool IsReadOnly { set; get; }

        bool AllowEdit { get; }

        bool AllowSave { get; }

        bool AllowSaveToDataBase { get; }

        bool AllowSaveToObject { get; }

        bool ClassificationByCode { get; }

        bool ClassificationByMnn { get; }

        /// <summary>
        /// These flags share names with position fields, so Name here is a permission, not a text
        /// value.
        /// </summary>
        bool Name { get; }

        bool MnnName { get; }

        bool Medications { get; }

        bool AddMedications { get; }

        bool ChangeReason { get; }

        bool ChangeReasonText { get; }

        bool DrugMeasureUnit { get; }

        bool MedicamentalFormName { get; }

        bool DosageGrlsValue { get; }

        bool LegalProhibition { get; }

        bool Quantity { get; }

        bool DrugQuantity { get; }

        bool Price { get; }

        bool Sum { get; }

        bool Comment { get; }

        bool CharacteristicProp { get; }

        bool Characteristic { get; }

        bool IsJnvlp { get; }

        bool IsNarcotic { get; }

        bool Jnvlp { get; }

        bool MeasureUnit { get; }

        bool Indicators { get; }

        bool SelectRecipient { get; }

        bool MedicalProduct { get; }

        bool UseMnnTradeName { get; }

        bool MnnTradeName { get; }

        #endregion
        #region Добавить данные в переданный объект

        /// <summary>
        /// These calls take a position view model and a PlanReadOnlyFields respectively, and both
        /// return nothing.
        /// </summary>
        void AddEditObjectData(IPositionVM position);

        void AddReadOnlyFields(PlanReadOnlyFields readOnlyField);
        
        #endregion
    }
}
