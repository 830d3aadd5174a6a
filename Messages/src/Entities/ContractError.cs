/*
 * Holds one validation error for a contract, with a data-contract form and a binary form. The
 * Stream constructor reads that binary form and Write produces it, in the same field order. A
 * hidden copy of the ignore flag is taken whenever the object is built, so State reports Changed
 * only once IgnoreError differs from that copy. Sorse is derived from FromOOS and is never stored
 * in the binary form.
 */
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractError : ISerializable
    {
        [DataMember(Name = "ContractId")]
        public int ContractId { get; set; }

        [DataMember(Name = "ErrorId")]
        public int ErrorId { get; set; }

        [DataMember(Name = "Text")]
        public string Text { get; set; }

        [DataMember(Name = "Weight")]
        public int Weight { get; set; }

        [DataMember(Name = "Sorse")]
        public string Sorse 
        { 
            // The label is chosen only from FromOOS, and the private setter drops any assigned
            // value, so deserialization cannot override it.
            get { return FromOOS ? "ЕИС" : "АИС"; }
            private set
            {                
            }
        }

        [DataMember(Name = "FromOOS")] 
        public bool FromOOS { get; set; }

        [DataMember(Name = "IgnoreError")]
        public bool IgnoreError { get; set; }

        [DataMember(Name="_ignoreError")]
        private bool _ignoreError;

        [DataMember(Name = "State")]
        public UnitState State
        {
            // Example: an error built with ignoreError false and then given IgnoreError true
            // reports Changed, and setting IgnoreError back to false gives Unchanged again.
            get { return this._ignoreError == this.IgnoreError ? UnitState.Unchanged : UnitState.Changed; }
            private set
            {
            }
        }

        public ContractError() { }

        public ContractError(int contractid, int errorId, string text, int weight, bool ignoreError)
        {
            ContractId      = contractid;
            ErrorId         = errorId;
            Text            = text;
            Weight          = weight;
            IgnoreError     = this._ignoreError = ignoreError;
            FromOOS = false;
        }

        public ContractError(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            ContractId      = reader.ReadInt32();
            ErrorId         = reader.ReadInt32();
            Text            = reader.ReadString();
            Weight          = reader.ReadInt32();
            // Both flags come from the one stored boolean, so an error freshly read from a stream
            // reports Unchanged even if it was Changed when written.
            this._ignoreError   = IgnoreError = reader.ReadBoolean();
            FromOOS            = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(ContractId);
            writer.Write(ErrorId);
            // A null Text is written as an empty string, so it reads back as empty rather than
            // null.
            writer.Write(Text ?? string.Empty);
            writer.Write(Weight);
            writer.Write(IgnoreError);
            writer.Write(FromOOS);
        }
    }
}
