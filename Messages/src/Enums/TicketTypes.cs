namespace Velvotra.Messages.Enums
{
    /// <summary>
    /// Виды сущностей обращений в службу поддержки (TicketEntity.EntityType); written from its callers (declared nowhere).
    /// Коды в коде не приведены (см. HelpDesk.ServiceTypeEnum): MainForm читает их как TicketEntityType, коды должны совпадать.
    /// </summary>
    public enum TicketTypes
    {
        /// <summary>Предварительная заявка</summary>
        TicketInheritedPreliminaryOrder = 2,
        /// <summary>Закупка</summary>
        Competition = 3
    }
}
