/*
 * Holds one entity linked to a ticket (its type, type name, id, registry number and name) and
 * reads or writes it in a fixed binary order through BaseDataClass's reader and writer. The row
 * state comes first in the record but is applied last on read.
 */
using System.Data;
using System.IO;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Entities
{
    public class TicketEntity : BaseDataClass
    {
        public int EntityInfoId { get; set; }

        /// <summary>
        /// Тип сущности
        /// </summary>
        public int EntityType { get; set; }
        /// <summary>
        /// Описание типа сущности
        /// </summary>
        public string EntityTypeName { get; set; }
        /// <summary>
        /// Идентификатор сущности
        /// </summary>
        public int EntityId { get; set; }
        /// <summary>
        /// Реестровый "номер"
        /// </summary>
        public string ReestrNumber { get; set; }

        public string EntityName { get; set; }

        public int TicketId { get; set; }

        public TicketEntity()
        {
            // TicketId starts at -1 until a ticket is given, as the (entityTypeId, ticketId)
            // constructor does.
            TicketId = -1;
            EntityTypeName = string.Empty;
            ReestrNumber = string.Empty;
            EntityName = string.Empty;
        }

        public TicketEntity(int entityId, int entityTypeId, string reestrNumber)
            : this()
        {
            EntityId = entityId;
            EntityType = entityTypeId;
            ReestrNumber = reestrNumber;
        }

        /// <summary>
        /// Does not chain to the default constructor; every field, including the row state, comes
        /// from the stream.
        /// </summary>
        public TicketEntity(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// This constructor calls the default one, so the string properties start empty.
        /// </summary>
        public TicketEntity(int entityTypeId, int ticketId)
            : this()
        {
            EntityType = entityTypeId;
            TicketId = ticketId;
        }

        /// <summary>
        /// прочитать из потока
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The fields follow in the order Write emits them: state, EntityInfoId, EntityType,
            // EntityTypeName, EntityId, ReestrNumber, TicketId, EntityName.
            var state = (DataRowState)_reader.ReadInt32();
            EntityInfoId = _reader.ReadInt32();
            EntityType = _reader.ReadInt32();
            EntityTypeName = _reader.ReadString();
            EntityId = _reader.ReadInt32();
            ReestrNumber = _reader.ReadString();
            TicketId = _reader.ReadInt32();
            EntityName = _reader.ReadString();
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
            _writer.Write(EntityInfoId);
            _writer.Write(EntityType);
            // BinaryWriter throws on null strings, so the string properties must be non-null here;
            // the default constructor starts them empty, but the three-argument constructor takes
            // reestrNumber as given.
            _writer.Write(EntityTypeName);
            _writer.Write(EntityId);
            _writer.Write(ReestrNumber);
            _writer.Write(TicketId);
            _writer.Write(EntityName);
        }
    }
}
