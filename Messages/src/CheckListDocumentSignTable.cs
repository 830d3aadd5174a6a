/*
 * Signature record for a checklist document, loaded from a database row or carried in the binary
 * layout that Write produces and Read consumes. Each nullable text or date field is written as a
 * flag followed by a value, with an empty string or 0 standing in when the field is unset, so the
 * field always occupies its slot in the stream. Equality compares the signature id only.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class CheckListDocumentSignTable : Velvotra.Serialization.ISerializable, IEquatable<CheckListDocumentSignTable>
    {
        public CheckListDocumentSignTable()
        {

        }

        public CheckListDocumentSignTable(Stream stream)
            : this()
        {
            Read(stream);
        }

        public CheckListDocumentSignTable(DbDataReader reader)
        {
            Reader(reader);
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }
        
        public static string TableName
        {
            get { return "CheckListDocSign"; }
        }

        [DataMember(Name = "CheckListDocSign_Id")]
        public int CheckListDocSign_Id { get; set; }

        [DataMember(Name = "SignedBy")]
        public string SignedBy { get; set; }

        [DataMember(Name = "SignedDate")]
        public DateTime SignedDate { get; set; }

        [DataMember(Name = "UnsignedBy")]
        public string UnsignedBy { get; set; }

        [DataMember(Name = "UnsignedDate")]
        public DateTime? UnsignedDate { get; set; }

        [DataMember(Name = "Actual")]
        public bool Actual { get; set; }

        [DataMember(Name = "Certificate_Id")]
        public string Certificate_Id { get; set; }

        [DataMember(Name = "FileName")]
        public string FileName { get; set; }

        [DataMember(Name = "CheckListDoc_Id")]
        public int CheckListDoc_Id { get; set; }
        
        public virtual void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(Convert.ToInt32(State));
            bw.Write(CheckListDocSign_Id);
            // SignedDate is a non-nullable DateTime and is written as its raw tick count with no
            // flag.
            bw.Write(SignedBy);
            bw.Write(SignedDate.Ticks);
            // The flag is true when UnsignedBy is null, and it is followed by the value or an
            // empty string.
            bw.Write(UnsignedBy == null);
            bw.Write(UnsignedBy ?? string.Empty);
            // This flag marks absence, the reverse of a presence flag. Both branches of the next
            // write emit a long, either the ticks or 0, so the date always takes eight bytes.
            bw.Write(!UnsignedDate.HasValue);
            bw.Write(UnsignedDate.HasValue ? UnsignedDate.Value.Ticks : 0);
            bw.Write(Actual);
            bw.Write(Certificate_Id);
            bw.Write(FileName == null);
            bw.Write(FileName ?? string.Empty);
            bw.Write(CheckListDoc_Id);

        }

        public virtual void Read(Stream stream)
        {
            var br = new BinaryReader(stream);
            State = (UnitState)br.ReadInt32();
            CheckListDocSign_Id = br.ReadInt32();
            SignedBy = br.ReadString();
            SignedDate = new DateTime(br.ReadInt64());
            // When the flag is true the string is still read so the stream stays aligned, and the
            // property is set to null; when the flag is false the stored string is used.
            UnsignedBy = br.ReadBoolean() ? (br.ReadString() == null ? (string)null : null) : br.ReadString();
            // Same pattern for the date: a true flag consumes the eight placeholder bytes and
            // gives null, while a false flag turns those bytes into a DateTime by ticks.
            UnsignedDate = br.ReadBoolean() ? (new DateTime(br.ReadInt64()) == DateTime.MinValue ? (DateTime?)null : (DateTime?)null) : new DateTime(br.ReadInt64());
            Actual = br.ReadBoolean();
            Certificate_Id = br.ReadString();
            FileName = br.ReadBoolean() ? (br.ReadString() == null ? (string)null : null) : br.ReadString();
            CheckListDoc_Id = br.ReadInt32();
        }
        public void Reader(DbDataReader reader)
        {
            // State is not set from the row and keeps its default.
            CheckListDocSign_Id = Convert.IsDBNull(reader["CheckListDocSign_Id"]) ? 0 : Convert.ToInt32(reader["CheckListDocSign_Id"]);
            SignedBy = Convert.IsDBNull(reader["SignedBy"]) ? string.Empty : Convert.ToString(reader["SignedBy"]);
            SignedDate = Convert.IsDBNull(reader["SignedDate"]) ? default(DateTime) : Convert.ToDateTime(reader["SignedDate"]);
            // A NULL UnsignedBy or FileName becomes an empty string here, whereas Read gives null
            // when its flag marks absence; a NULL UnsignedDate becomes null on both paths.
            UnsignedBy = Convert.IsDBNull(reader["UnsignedBy"]) ? string.Empty : Convert.ToString(reader["UnsignedBy"]);
            UnsignedDate = Convert.IsDBNull(reader["UnsignedDate"]) ? (DateTime?)null : Convert.ToDateTime(reader["UnsignedDate"]);
            Actual = Convert.IsDBNull(reader["Actual"]) ? false : Convert.ToBoolean(reader["Actual"]);
            Certificate_Id = Convert.IsDBNull(reader["Certificate_Id"]) ? string.Empty : Convert.ToString(reader["Certificate_Id"]);
            FileName = Convert.IsDBNull(reader["FileName"]) ? string.Empty : Convert.ToString(reader["FileName"]);
            CheckListDoc_Id = Convert.IsDBNull(reader["CheckListDoc_Id"]) ? 0 : Convert.ToInt32(reader["CheckListDoc_Id"]);
        }

        public bool Equals(CheckListDocumentSignTable other)
        {
            if (other == null) return false;
            if (CheckListDocSign_Id == other.CheckListDocSign_Id)
                return true;

            return false;
        }

    }
}
