using System;
using Velvotra.Messages.Entities;
using static Velvotra.Common.Constants;

namespace Velvotra.Common.CustomEventArgs
{
    /// <summary>
    /// Переход по ссылке: сущность-источник и сущность, на которую переходить (может не быть)
    /// </summary>
    public class SourceLinkEventArgs : EventArgs
    {
        public EntitySource Source { get; }

        public EntitySource Navigation { get; }

        public int SourceId => Source.SourceId;

        public EntityTypes EntityType => Source.EntitySourceTypeId;

        public SourceLinkEventArgs(EntitySource source, EntitySource navigation)
        {
            Source = source;
            Navigation = navigation;
        }
    }
}
