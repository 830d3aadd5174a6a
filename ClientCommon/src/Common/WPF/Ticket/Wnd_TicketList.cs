using System;
using System.Windows;
using Velvotra.Common.WPF.Tools.InternalControls;

namespace Velvotra.Common.WPF.Ticket
{
    /// <summary>
    /// Окно обращений в техподдержку: реестр UC_Ticket; переход к сущности обращения передается
    /// наружу событием TicketEntityClick.
    /// </summary>
    public class Wnd_TicketList : Window
    {
        public Wnd_TicketList()
        {
            Title = "Обращения";
            Width = 1000;
            Height = 600;
            var ucTicket = new UC_Ticket();
            ucTicket.TicketEntityClick += (sender, e) => TicketEntityClick?.Invoke(this, e);
            Content = ucTicket;
        }

        public event EventHandler<TicketEntityEventArgs> TicketEntityClick;
    }
}
