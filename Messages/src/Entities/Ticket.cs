using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// A ticket header. The row state comes first in its binary form, ahead of the fields.
    /// </summary>
    public class Ticket : BaseDataClass
    {
        public int Id { get; set; }
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string ReestrNumber { get; set; }
        public string Status { get; set; }

        public string StatusName { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? CloseDate { get; set; }

        public bool IsDeleted
        {
            get { return RowState == DataRowState.Deleted; }
        }

        public bool IsNew
        {
            // A negative Id marks a ticket not yet saved, even when RowState says otherwise.
            get { return RowState == DataRowState.Added || Id < 0; }
        }

        public Ticket()
        {
            CategoryName = String.Empty;
            ReestrNumber = String.Empty;
            Status = String.Empty;
            Subject = String.Empty;
            Description = String.Empty;
            StatusName = String.Empty;
        }

        public Ticket(Stream stream)
        {
            Read(stream);
        }

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);

            // Held in a local and set after the fields, so property setters cannot override the
            // state that was read.
            var rowState = (DataRowState)_reader.ReadInt32();

            Id = _reader.ReadInt32();
            CategoryId = _reader.ReadInt32();
            CategoryName = _reader.ReadString();
            ReestrNumber = _reader.ReadString();
            Status = _reader.ReadString();
            StatusName = _reader.ReadString();
            Subject = _reader.ReadString();
            Description = _reader.ReadString();
            // Dates travel as raw ticks, so Kind is lost and comes back as Unspecified. For
            // example, a UTC time returns as Unspecified.
            CreateDate = new DateTime(_reader.ReadInt64());
            if (_reader.ReadBoolean())
                CloseDate = new DateTime(_reader.ReadInt64());

            RowState = rowState;
        }
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            _writer.Write(CategoryId);
            _writer.Write(CategoryName);
            _writer.Write(ReestrNumber);
            _writer.Write(Status);
            _writer.Write(StatusName);
            _writer.Write(Subject);
            _writer.Write(Description);
            _writer.Write(CreateDate.Ticks);
            // A flag byte comes before the optional close date; the ticks follow only when the
            // date has a value.
            _writer.Write(CloseDate.HasValue);
            if (CloseDate.HasValue)
                _writer.Write(CloseDate.Value.Ticks);
        }

    }
}
