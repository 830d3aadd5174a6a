namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Служба поддержки (HelpDesk): виды сущностей, к которым привязывается обращение (TicketEntity.EntityType).
    /// </summary>
    public static class HelpDesk
    {
        public static class ServiceTypeEnum
        {
            /// <summary>
            /// Заявка. Код в коде не приведён: первый вид сущности обращений в MainForm (TicketEntityType.Order),
            /// коды видов больше 0 (договор - 4, строка плана-графика - 6).
            /// </summary>
            public const int OrdersTicket = 1;
        }
    }
}
