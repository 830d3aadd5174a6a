/*
 * Holds one message of a ticket together with its attached documents and treats them as one unit.
 * IsChanged is true when the message or any document changed, ApplyChanges cascades to every
 * document, and ChangeId keeps the documents' TicketMessageId in step with the message's Id. The
 * binary record holds the message fields followed by the document collection, and they are read
 * back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Сообщение обращения.
    /// </summary>
    public class TicketMessage : BaseDataClass
    {

        public int Id { set; get; }

        public int TicketId { set; get; }

        public string Text { set; get; }

        public string UserId { set; get; }

        public string UserName { set; get; }

        public DateTime CreateDate { set; get; }

        public bool IsDeleted => this.RowState == System.Data.DataRowState.Deleted;

        /// <summary>
        /// A negative Id marks a message that is not yet saved, even when RowState is not Added.
        /// </summary>
        public bool IsNew => this.RowState == System.Data.DataRowState.Added || this.Id < 0;

        public override bool IsChanged => base.IsChanged || this.TicketMessageDocuments.Any(p => p.IsChanged);

        public override void ApplyChanges()
        {
            // Applies the message's own changes first and then each document's, so the documents'
            // pending changes are accepted together with the message's.
            base.ApplyChanges();

            foreach (var doc in this.TicketMessageDocuments)
            {
                doc.ApplyChanges();
            }
        }

        /// <summary>
        /// Документы сообщения
        /// </summary>
        public List<TicketDocument> TicketMessageDocuments { set; get; }

        public TicketMessage()
            : base()
        {
            TicketMessageDocuments = new List<TicketDocument>();
        }

        /// <summary>
        /// Does not run the default constructor; the document list comes from the stream.
        /// </summary>
        public TicketMessage(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// прочитать из потока
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            var state = (DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            TicketId = _reader.ReadInt32();
            Text = _reader.ReadString();
            UserId = _reader.ReadString();
            UserName = _reader.ReadString();
            // Stored as ticks, so the DateTime Kind comes back as Unspecified.
            CreateDate = new DateTime(_reader.ReadInt64());

            TicketMessageDocuments = GetCollectionFromStream<TicketDocument>(stream);

            RowState = state;
        }

        /// <summary>
        /// записать в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            _writer.Write(TicketId);
            // Text, UserId and UserName must be non-null, since BinaryWriter throws on null
            // strings and the constructor does not set them.
            _writer.Write(Text);
            _writer.Write(UserId);
            _writer.Write(UserName);
            _writer.Write(CreateDate.Ticks);
            SetCollectionToStream(this.TicketMessageDocuments, stream);
        }

        public void ChangeId(int newId)
        {
            this.Id = newId;
            // Example: after ChangeId(42), every attached document has TicketMessageId 42, so the
            // links follow the message when its id changes.
            TicketMessageDocuments.ForEach(x => x.TicketMessageId = newId);
        }
    }
}
