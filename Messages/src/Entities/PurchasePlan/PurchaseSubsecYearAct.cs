using System.IO;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    /// <summary>
    /// Сведение подтверждения обоснования цены, выбранное для позиции плана закупки (копия выбранного сведения;
    /// Id — свой, в позиции). Поток — как у PlanPosSubsecYearAct.
    /// </summary>
    public class PurchaseSubsecYearAct : PlanPosSubsecYearAct
    {
        public PurchaseSubsecYearAct()
        {
        }

        public PurchaseSubsecYearAct(Stream stream) : base(stream)
        {
        }

        /// <summary>
        /// Новое сведение по выбранному (null — пустое)
        /// </summary>
        public PurchaseSubsecYearAct(ISubsecYearAct act)
        {
            if (act == null)
                return;
            Date = act.Date;
            Name = act.Name;
            Number = act.Number;
            Type = act.Type;
            CurrentYear = act.CurrentYear;
        }

        /// <summary>
        /// Сведение, на котором основана запись
        /// </summary>
        public ISubsecYearAct Act => this;

        /// <summary>
        /// Подчинённых коллекций у записи нет
        /// </summary>
        public bool AnyCollectionChanged => false;
    }
}
