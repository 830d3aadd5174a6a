using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Orders
{
    /// <summary>
    /// OrderStatus
    /// </summary>
    [DataContract]
    public class OrderStatus : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatus" /> class.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="description">The description.</param>
        public OrderStatus(string status, string description)
        {
            _status = status;
            _description = description;
        }

        /// <summary>
        /// The backing fields are contract members themselves, because the public setters below
        /// discard their value.
        /// </summary>
        [DataMember(Name = "_status")]
        private string _status;
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        [DataMember(Name = "Status")]
        public string Status
        {
            get { return _status; }
            // The setter is empty, so deserializing "Status" has no effect. The value comes only
            // from _status.
            private set { }
        }

        [DataMember(Name = "_description")]
        private string _description;
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [DataMember(Name = "Description")]
        public string Description
        {
            get { return _description; }
            // As with Status, assigning Description here does nothing. Only _description holds the
            // value.
            private set { }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return _status;
        }

        #region ISerializable Members
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatus" /> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public OrderStatus(Stream stream)
        {
            // The reader is not disposed, so the stream stays open for the next item. Strings must
            // be read in the order Write writes them: status, then description.
            var reader = new BinaryReader(stream);
            _status = reader.ReadString();
            _description = reader.ReadString();

        }

        /// <summary>
        /// Writes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // BinaryWriter.Write(string) throws on null, so both status and description must be
            // non-null before writing.
            writer.Write(_status);
            writer.Write(_description);
        }
        #endregion
    }
}
