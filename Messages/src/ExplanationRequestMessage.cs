/*
 * Models a request for an explanation, with its request and answer texts and dates, an ignore flag
 * and a list of file attachments, each marked as belonging to the answer or not. Both classes can
 * be filled from a database row by column name or from a binary stream, and both write the same
 * stream layout back out. The request tracks its own edit state: a row load starts it as
 * Unchanged, and changing Ignored marks it Changed. Attachments are nested in the request's stream
 * after a count, but a row load leaves the list empty.
 */
namespace Velvotra.Messages
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using Velvotra.Common;
    using Velvotra.Serialization;

    [DataContract]
    public class ExplanationRequestAttachmentMessage : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Columns are looked up by name, so their position in the row does not matter; Answer is
        /// read as a boolean telling whether the file belongs to the answer.
        /// </summary>
        public ExplanationRequestAttachmentMessage(DbDataReader reader)
        {
            this.Id = reader.GetInt32(reader.GetOrdinal("Attachment_Id"));
            this.UserFileName = reader.GetString(reader.GetOrdinal("UserFileName"));
            this.ServerFileName = reader.GetString(reader.GetOrdinal("ServerFileName"));
            this.IsAnswer = reader.GetBoolean(reader.GetOrdinal("Answer"));
        }

        /// <summary>
        /// Reads the four fields in the order Write emits them: id, user file name, server file
        /// name, answer flag.
        /// </summary>
        public ExplanationRequestAttachmentMessage(Stream stream)
        {
            var reader = new BinaryReader(stream);

            this.Id = reader.ReadInt32();
            this.UserFileName = reader.ReadString();
            this.ServerFileName = reader.ReadString();
            this.IsAnswer = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(this.Id);
            // Both file names are written without a presence marker, so the layout assumes they
            // are set.
            writer.Write(this.UserFileName);
            writer.Write(this.ServerFileName);
            writer.Write(this.IsAnswer);
        }
 
        [DataMember(Name = "Id")]
        public int Id { get; private set; }

        [DataMember(Name = "UserFileName")]
        public string UserFileName { get; private set; }

        [DataMember(Name = "ServerFileName")]
        public string ServerFileName { get; private set; }

        [DataMember(Name = "IsAnswer")]
        public bool IsAnswer { get; private set; }
    }

    [DataContract]
    public class ExplanationRequestMessage : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Backing field for Ignored, letting the constructors set it without going through the
        /// setter that marks the request as changed.
        /// </summary>
        [DataMember(Name = "_ignored")]
        private bool _ignored = new bool();

        [DataMember(Name = "_attachments")]
        private List<ExplanationRequestAttachmentMessage> _attachments = new List<ExplanationRequestAttachmentMessage>();

        /// <summary>
        /// Text and date columns may be DBNull and then stay null, while the Ignore column must
        /// hold a value; State starts as Unchanged and the attachment list stays empty.
        /// </summary>
        public ExplanationRequestMessage(DbDataReader reader)
        {
            this.State = UnitState.Unchanged;
            this.Id = reader.GetInt32(reader.GetOrdinal("ExplanationRequest_Id"));
            var requestTextOdnl = reader.GetOrdinal("Request");
            this.RequestText = reader.IsDBNull(requestTextOdnl) ? null : reader.GetString(requestTextOdnl);
            requestTextOdnl = reader.GetOrdinal("RequestDate");
            this.RequestDate = !reader.IsDBNull(requestTextOdnl) ? reader.GetDateTime(requestTextOdnl) : (DateTime?)null;
            requestTextOdnl = reader.GetOrdinal("Answer");
            this.AnswerText = reader.IsDBNull(requestTextOdnl) ? null : reader.GetString(requestTextOdnl);
            requestTextOdnl = reader.GetOrdinal("AnswerDate");
            this.AnswerDate = !reader.IsDBNull(requestTextOdnl) ? reader.GetDateTime(requestTextOdnl) : (DateTime?)null;
            this._ignored = reader.GetBoolean(reader.GetOrdinal("Ignore"));
        }

        public ExplanationRequestMessage(Stream stream)
        {
            var reader = new BinaryReader(stream);

            // The layout is: state, id, then for each of the four optional values a boolean marker
            // followed by the value only when the marker is true, then the ignore flag, an
            // attachment count and that many attachments.
            this.State = (UnitState)reader.ReadInt32();
            this.Id = reader.ReadInt32();
            this.RequestText = reader.ReadBoolean() ? reader.ReadString() : null;        
            // Dates travel as text: Write uses DateTime.ToString and this reads it back with
            // DateTime.Parse, both under the current culture, so writer and reader must format
            // dates the same way.
            this.RequestDate = !reader.ReadBoolean() ? (DateTime?)null : DateTime.Parse(reader.ReadString());
            this.AnswerText = reader.ReadBoolean() ? reader.ReadString() : null;
            this.AnswerDate = !reader.ReadBoolean() ? (DateTime?)null : DateTime.Parse(reader.ReadString());
            this._ignored = reader.ReadBoolean();
            var cnt = reader.ReadInt32();
            // Each attachment reads its own fields from the same stream, continuing right after
            // the count.
            for (var i = 0; i < cnt; i++)
            {
                this._attachments.Add(new ExplanationRequestAttachmentMessage(stream));
            }
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write((int)this.State);
            writer.Write(this.Id);

            // A true marker precedes a present value and a lone false stands for null; a request
            // with no answer yet writes false for both the answer text and the answer date.
            if (this.RequestText != null)
            {
                writer.Write(true);
                writer.Write(this.RequestText);
            }
            else
            {
                writer.Write(false);
            }

            if (this.RequestDate.HasValue)
            {
                writer.Write(true);
                writer.Write(this.RequestDate.Value.ToString());
            }
            else
            {
                writer.Write(false);
            }

            if (this.AnswerText != null)
            {
                writer.Write(true);
                writer.Write(this.AnswerText);
            }
            else
            {
                writer.Write(false);
            }

            if (this.AnswerDate.HasValue)
            {
                writer.Write(true);
                writer.Write(this.AnswerDate.Value.ToString());
            }
            else
            {
                writer.Write(false);
            }

            writer.Write(this._ignored);
            // The count goes first so the reader knows how many attachments follow.
            writer.Write(this._attachments.Count);
            for (var i = 0; i < this._attachments.Count; i++)
            {
                this._attachments[i].Write(stream);
            }

        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        [DataMember(Name = "Id")]
        public int Id { get; private set; }

        [DataMember(Name = "RequestText")]
        public string RequestText { get; private set; }

        [DataMember(Name = "RequestDate")]
        public DateTime? RequestDate { get; private set; }

        [DataMember(Name = "AnswerText")]
        public string AnswerText { get; private set; }

        [DataMember(Name = "AnswerDate")]
        public DateTime? AnswerDate { get; private set; }

        /// <summary>
        /// Setting this marks the request as changed, unlike the other properties.
        /// </summary>
        [DataMember(Name = "Ignored")]
        public bool Ignored
        {
            get
            {
                return this._ignored;
            }

            set
            {
                this._ignored = value;
                this.Modifed();
            }
        }

        [DataMember(Name = "Attachments")]
        public List<ExplanationRequestAttachmentMessage> Attachments
        {
            get
            {
                return this._attachments;
            }

            private set
            {
            }
        }

        /// <summary>
        /// Moves Unchanged to Changed and leaves any other state as it is.
        /// </summary>
        private void Modifed()
        {
            if (this.State == UnitState.Unchanged)
            {
                this.State = UnitState.Changed;
            }
        }
    }
}
