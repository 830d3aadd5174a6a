/*
 * Holds one dated value tied to a parent through Id and ParentId, tracking edits in the inherited
 * row state and serializing its fields after the base class's own.
 */
using Velvotra.Common;
using System;
using System.Data;

namespace Velvotra.Messages.Entities
{
  public  class DateTimeItem : BaseDataClass
    {

        public int Id { get; set; }
        public int ParentId { get; set; }



        private DateTime _date;
        public DateTime Date
        {
            get { return _date; }
            set
            {
                // Only an Unchanged row becomes Modified. An Added or Deleted row keeps its state,
                // and assigning an equal date changes nothing.
                if (_date != value && RowState == DataRowState.Unchanged)
                    RowState = DataRowState.Modified;
                _date = value;
            }
        }



        public DateTimeItem(System.IO.Stream stream)
        {
            Read(stream);
        }
        public DateTimeItem()
        {
        }

        public override void Write(System.IO.Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(ParentId);
            IOUtils.Write(_writer, _date);
        }

        public override void Read(System.IO.Stream stream)
        {
            // Fields are read in the order Write emits them. Setting _date directly skips the
            // setter, so loading never marks the row Modified.
            base.Read(stream);
            Id = _reader.ReadInt32();
            ParentId = _reader.ReadInt32();
            _date = IOUtils.ReadDateTime(_reader);
        }

        public DateTimeItem GetCopy()
        {
            return new DateTimeItem
            {
                Id = Id,
                ParentId = ParentId,
                Date = Date,
                RowState = RowState
            };
        }


    }
}
