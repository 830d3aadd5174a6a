/*
 * Holds three lookup lists of MyItems used for customer notifications: statuses, budget types and
 * competition types. The lists are serialized through BaseDirectories collection helpers in the
 * fixed order Status, TypeBudgetList, CompetitionTypes. The stream constructor reads them back in
 * that same order, so the two sequences must change together.
 */
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;


namespace Velvotra.Messages.Entities
{
    public class CustomerNotificationDirectories : BaseDirectories
    {
        /// <summary>
        /// Статус
        /// </summary>
        public List<MyItems> Status { get; set; }

        /// <summary>
        /// Виды Бюджета
        /// </summary>
        public List<MyItems> TypeBudgetList { get; set; }

        /// <summary>
        /// Типы конкурсов
        /// </summary>
        public List<MyItems> CompetitionTypes { get; set; }

        public CustomerNotificationDirectories()
        {
            Status = new List<MyItems>();
            TypeBudgetList = new List<MyItems>();
            CompetitionTypes = new List<MyItems>();
        }

        public CustomerNotificationDirectories(Stream stream)
        {
            // The inherited reader is created from this stream only when none exists yet, before
            // the three collections are read.
            _reader = _reader ?? new BinaryReader(stream);
            Status = GetCollectionFromStream<MyItems>(stream);
            TypeBudgetList = GetCollectionFromStream<MyItems>(stream);
            CompetitionTypes = GetCollectionFromStream<MyItems>(stream);
        }

        public override void Write(Stream stream)
        {
            // As in the reading constructor, the inherited writer is created only when none exists
            // yet.
            _writer = _writer ?? new BinaryWriter(stream);
            SetCollectionToStream(Status, stream);
            SetCollectionToStream(TypeBudgetList, stream);
            SetCollectionToStream(CompetitionTypes, stream);
        }
    }
}
