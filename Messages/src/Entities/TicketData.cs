using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    public class TicketData : BaseDataClass
    {
        public bool IsDeleted
        {
            get { return RowState == DataRowState.Deleted; }
        }

        /// <summary>
        /// A negative id also counts as new, whatever the row state.
        /// </summary>
        public bool IsNew
        {
            get { return RowState == DataRowState.Added || Ticket.Id < 0; }
        }

        public override bool IsChanged
        {
            get
            {
                // Entities and documents are not checked here. Only the base state, the ticket and
                // the messages decide whether the ticket is changed.
                if (!base.IsChanged && !Ticket.IsChanged)
                {
                    return TicketMessages.Any(p => p.IsChanged);
                }
                return true;
            }
        }

        /// <summary>
        /// Resets change tracking on the whole tree. Ticket must be non-null; the default
        /// constructor leaves it null.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            Ticket.ApplyChanges();
            foreach (var ticketEntity in TicketEntities)
            {
                ticketEntity.ApplyChanges();
            }

            foreach (var d in TicketMessages)
            {
                d.ApplyChanges();
            }

            foreach (var d in TicketDocuments)
            {
                d.ApplyChanges();
            }
        }

        public Ticket Ticket { get; set; }
        public List<TicketMessage> TicketMessages { get; set; }
        public List<TicketEntity> TicketEntities { get; set; }
        public TicketOwnerInfo TicketOwnerInfo { get; set; }
        public List<TicketDocument> TicketDocuments { get; set; }

        public TicketData()
            : base()
        {
            TicketEntities = new List<TicketEntity>();
            TicketMessages = new List<TicketMessage>();
            TicketOwnerInfo = new TicketOwnerInfo();
            TicketDocuments = new List<TicketDocument>();
        }

        /// <summary>
        /// Builds the object only from the stream; the collections are set by Read.
        /// </summary>
        public TicketData(Stream stream)
        {
            Read(stream);
        }
        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);

            // The row state is read first but set last. The setters that run during reading could
            // otherwise change it.
            var rowState = (DataRowState)_reader.ReadInt32();
            Ticket = new Ticket(stream);
            TicketEntities = GetCollectionFromStream<TicketEntity>(stream);
            TicketOwnerInfo = new TicketOwnerInfo(stream);
            TicketDocuments = GetCollectionFromStream<TicketDocument>(stream);
            TicketMessages = GetCollectionFromStream<TicketMessage>(stream);
            RowState = rowState;
        }

        /// <summary>
        /// The section order (state, ticket, entities, owner info, documents, messages) must match
        /// Read.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            Ticket.Write(stream);
            SetCollectionToStream(TicketEntities, stream);
            TicketOwnerInfo.Write(stream);
            SetCollectionToStream(TicketDocuments, stream);
            SetCollectionToStream(TicketMessages, stream);

        }

        /// <summary>
        /// Carries a new ticket id to every child record, including documents nested in messages,
        /// so all foreign keys stay the same.
        /// </summary>
        public void ChangeId(int newId)
        {
            Ticket.Id = newId;
            TicketDocuments.ForEach(x => x.TicketId = newId);
            TicketMessages.ForEach(x =>
            {
                x.TicketId = newId;
                x.TicketMessageDocuments.ForEach(d => d.TicketId = newId);
            });
            TicketEntities.ForEach(x => x.TicketId = newId);
        }
    }
}
