// Written from its callers: a medicine line of a position as the position
// card shows it (IPositionVM.Medications, the basic-unit cell template).
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Tools.ViewModels
{
    /// <summary>
    /// Строка лекарственного препарата позиции
    /// </summary>
    public class DrugPurchasePositionVM
    {
        private readonly DrugPurchasePosition _drug;

        public DrugPurchasePositionVM(DrugPurchasePosition drug)
        {
            _drug = drug;
        }

        /// <summary>
        /// Базовая единица
        /// </summary>
        public bool BasicUnit => _drug.BasicUnit;

        /// <summary>
        /// Причина изменения данных препарата (null - причина не указана)
        /// </summary>
        public int? ChangeReasonId => _drug.ChangeReasonInfoId;

        public bool IsCombination => _drug.IsCombination;

        public int? MnnTradeNameId => _drug.MnnTradeNameId;
    }
}
