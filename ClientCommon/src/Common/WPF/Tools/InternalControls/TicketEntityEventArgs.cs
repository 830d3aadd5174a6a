using System;
using System.Collections.Generic;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    /// <summary>
    /// Объекты, по которым создается обращение в техподдержку или открывается обращение.
    /// </summary>
    public class TicketEntityEventArgs : EventArgs
    {
        public TicketEntityEventArgs(TicketEntity entity)
            : this(new List<TicketEntity> { entity })
        {
        }

        public TicketEntityEventArgs(List<TicketEntity> entities)
        {
            TicketEntities = entities;
        }

        public List<TicketEntity> TicketEntities { get; }
    }
}
