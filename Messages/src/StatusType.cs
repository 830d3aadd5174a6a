namespace Velvotra.Messages
{
    /// <summary>
    /// Перечисление, описывающее типы объектов, используемых в справочнике статусов
    /// </summary>
    public enum StatusType
    {
        /// <summary>
        /// Не определён
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// Позиция плана-графика
        /// </summary>
        PurchasePlanPos = 1,

        /// <summary>
        /// Позиция плана
        /// </summary>
        PlanPos = 2,

        /// <summary>
        /// Позиция закупки
        /// </summary>
        Order = 3,

        /// <summary>
        /// Лот
        /// </summary>
        Competition = 4,

        /// <summary>
        /// План-график
        /// </summary>
        PurchasePlan = 5
    }
}
