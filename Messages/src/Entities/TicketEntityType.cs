namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Виды сущностей обращений (TicketEntity.EntityType), по которым главное окно открывает вкладку; written from its callers (declared nowhere).
    /// Коды те же, с которыми обращения создаются: заявка (HelpDesk), предварительная заявка и закупка (TicketTypes), договор - 4, строка плана - 6.
    /// </summary>
    public enum TicketEntityType
    {
        Order = HelpDesk.ServiceTypeEnum.OrdersTicket,
        PreliminaryOrder = Enums.TicketTypes.TicketInheritedPreliminaryOrder,
        ZMOCompetition = Enums.TicketTypes.Competition,
        Dogovor = 4,
        Plan = 6
    }
}
