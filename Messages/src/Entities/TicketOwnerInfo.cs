/*
 * Holds the contact and organisation details of the user who owns a ticket, and reads or writes
 * them as a fixed sequence of strings after the row state, using BaseDataClass's reader and
 * writer.
 */
using System.Data;
using System.IO;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Entities
{
    public class TicketOwnerInfo : BaseDataClass
    {
        /// <summary>
        /// Идентификатор текущего пользователя
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// ФИО
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Адрес электронной почты
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// Телефон для связи (мобильный)
        /// </summary>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// ИНН организации
        /// </summary>
        public string INN { get; set; }
        /// <summary>
        /// Название организации
        /// </summary>
        public string OrganizationName { get; set; }

        public TicketOwnerInfo()
            : base()
        {
            // UserId is left null here; it must be set before Write, because BinaryWriter throws
            // on null strings.
            UserName = string.Empty;
            Email = string.Empty;
            PhoneNumber = string.Empty;
            INN = string.Empty;
            OrganizationName = string.Empty;
        }

        public TicketOwnerInfo(Stream stream)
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
            // The state is read first but assigned only after every field, matching the order
            // Write emits: state, UserId, UserName, Email, PhoneNumber, INN, OrganizationName.
            var state = (DataRowState)_reader.ReadInt32();
            UserId = _reader.ReadString();
            UserName = _reader.ReadString();
            Email = _reader.ReadString();
            PhoneNumber = _reader.ReadString();
            INN = _reader.ReadString();
            OrganizationName = _reader.ReadString();
            RowState = state;
        }

        /// <summary>
        /// записать в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            // Same field order as Read; changing the order on one side breaks records written by
            // the other.
            _writer.Write((int)_rowState);
            _writer.Write(UserId);
            _writer.Write(UserName);
            _writer.Write(Email);
            _writer.Write(PhoneNumber);
            _writer.Write(INN);
            _writer.Write(OrganizationName);
        }
    }
}
