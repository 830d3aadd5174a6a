/*
 * Carries a short summary of a candidate as a data contract and as a binary record. The stream
 * constructor and Write share the field order: int, string, string, tick count, boolean.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.ForAuxiliaryMethods
{
    [DataContract]
    public class CandidatesShort : ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "ShortName")]
        public string ShortName { get; set; }

        [DataMember(Name = "FullName")]
        public string FullName { get; set; }

        [DataMember(Name = "CreationTime")]
        public DateTime CreationTime { get; set; }

        [DataMember(Name = "Visible")]
        public bool Visible { get; set; }

        public CandidatesShort() { }

        /// <summary>
        /// No argument is checked, and a null name later makes Write throw because BinaryWriter
        /// rejects null strings.
        /// </summary>
        public CandidatesShort(int id, string shortName, string fullName, DateTime creationTime, bool visible) : this()
        {
            this.Id = id;
            this.ShortName = shortName;
            this.FullName = fullName;
            this.CreationTime = creationTime;
            this.Visible = visible;
        }

        public CandidatesShort(Stream stream) : this()
        {
            var reader = new BinaryReader(stream);

            this.Id = reader.ReadInt32();
            this.ShortName = reader.ReadString();
            this.FullName = reader.ReadString();
            // Only the tick count is stored, so the value read back has Kind Unspecified.
            this.CreationTime = new DateTime(reader.ReadInt64());
            this.Visible = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(this.Id);
            writer.Write(this.ShortName);
            writer.Write(this.FullName);
            writer.Write(this.CreationTime.Ticks);
            writer.Write(this.Visible);
        }
    }
}
