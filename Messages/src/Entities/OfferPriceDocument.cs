/*
 * Describes a document attached to an offer price and tracks whether it was added, changed,
 * deleted or left unchanged. State can be set only by the constructors and by Delete, SetChanged
 * and SetUnchanged. Write and the stream constructor share one field order: two ints, three
 * strings, then State as an int.
 */
using System.IO;
using Velvotra.Serialization;
using System.Runtime.Serialization;
namespace Velvotra.Messages.Entities
{
    public class OfferPriceDocument : ISerializable
    {
        [DataMember(Name = "DocumentId")]
        public int DocumentId { get; set; }

        [DataMember(Name = "OfferPriceId")]
        public int OfferPriceId { get; set; }

        [DataMember(Name = "DocName")]
        public string DocName { get; set; }

        [DataMember(Name = "FileName")]
        public string FileName { get; set; }

        [DataMember(Name = "ServerFileName")]
        public string ServerFileName { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public void Delete()
        {
            State = UnitState.Deleted; 
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        /// <summary>
        /// The parameterless constructor leaves State at the enum's default value, while the
        /// three-argument one marks the document as added.
        /// </summary>
        public OfferPriceDocument() { }

        public OfferPriceDocument(int offerPriceId, string docName, string fileName)
        {
            OfferPriceId = offerPriceId;
            DocName = docName;
            FileName = fileName;
            State = UnitState.Added;
        }

        public OfferPriceDocument(Stream stream)
        {
            var reader = new BinaryReader(stream);
            DocumentId = reader.ReadInt32();
            OfferPriceId = reader.ReadInt32();
            DocName = reader.ReadString();
            FileName = reader.ReadString();
            ServerFileName = reader.ReadString();
            // State travels as its int value, so renumbering UnitState members changes what
            // streams written earlier mean.
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(DocumentId);
            writer.Write(OfferPriceId);
            // BinaryWriter cannot write a null string, so nulls go out as empty strings and come
            // back from the stream as empty, not null.
            writer.Write(DocName ?? string.Empty);
            writer.Write(FileName ?? string.Empty);
            writer.Write(ServerFileName ?? string.Empty);
            writer.Write((int)State);
        }
    }
}
