using System;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Интерфейс для записей Подтверждения обоснования цены
    /// </summary>
    public  interface ISubsecYearAct
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Дата
        /// </summary>
        DateTime? Date { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Номер
        /// </summary>
        string Number { get; set; }

        /// <summary>
        /// Тип сведения (Документ, СОП, Акт, ...)
        /// </summary>
        string Type { get; set; }

        /// <summary>
        /// CurrentYear is a plain int with no null state, unlike Date. EqualTo takes object, so
        /// implementations have to check the argument's type.
        /// </summary>
        int CurrentYear { get; set; }

        /// <summary>
        ///  Сравнение с целевым объектом (сервер, клиент)
        /// </summary>
        bool EqualTo(object planPosSubsecYearAct);
    }
}
