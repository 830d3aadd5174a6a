/*
 * Holds a user's unread notification count and whether an unread immediate notification exists. It
 * has its own binary format: the row state as an int, then the count, then the flag.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class NotificationReestrInfo : BaseDataClass
    {
        /// <summary>
        /// Количество непрочитанных нотификаций пользователя
        /// </summary>
        public int UnreadNotificationCount { get; set; }

        /// <summary>
        /// Есть ли непрочитанные мгновенные уведомления
        /// </summary>
        public bool HasImmediateNotification { get; set; }

        /// <summary>
        /// Unlike the default constructor, this one takes RowState from the stream instead of
        /// setting it to Added.
        /// </summary>
        public NotificationReestrInfo(Stream stream)
        {
            Read(stream);
        }

        public NotificationReestrInfo() : base()
        {
            RowState = System.Data.DataRowState.Added;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(this.UnreadNotificationCount);
            _writer.Write(this.HasImmediateNotification);
        }

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            var dataState = (System.Data.DataRowState)_reader.ReadInt32();
            UnreadNotificationCount = _reader.ReadInt32();
            HasImmediateNotification = _reader.ReadBoolean();
            // The row state read first is assigned only after both fields, so the object ends in
            // the state that was sent.
            this.RowState = dataState;
        }
    }
}
