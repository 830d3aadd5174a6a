/*
 * Status lookup entry that pairs a status code with its display text. It loads from a database row
 * and is written to or read from a stream as state, code and text. Equality compares the status
 * code with the string == operator, which is ordinal and case-sensitive.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class CheckListDocumentStatusTable : Velvotra.Serialization.ISerializable, IEquatable<CheckListDocumentStatusTable>
    {
        public CheckListDocumentStatusTable()
        {

        }

        public CheckListDocumentStatusTable(Stream stream)
            : this()
        {
            Read(stream);
        }

        public CheckListDocumentStatusTable(DbDataReader reader)
        {
            Reader(reader);
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }
        
        public static string TableName
        {
            get { return "CheckListDoc_Status"; }
        }

        [DataMember(Name = "CheckListDoc_Status")]
        public string CheckListDoc_Status { get; set; }

        [DataMember(Name = "CheckListDoc_Status_Text")]
        public string CheckListDoc_Status_Text { get; set; }
        
        public virtual void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(Convert.ToInt32(State));
            // Nulls are written as empty strings, so after a round trip a null code or text comes
            // back as empty.
            bw.Write(CheckListDoc_Status ?? string.Empty);
            bw.Write(CheckListDoc_Status_Text ?? string.Empty);

        }

        public virtual void Read(Stream stream)
        {
            var br = new BinaryReader(stream);
            State = (UnitState)br.ReadInt32();
            CheckListDoc_Status = br.ReadString();
            CheckListDoc_Status_Text = br.ReadString();
        }
        /// <summary>
        /// State is not read from the row and keeps its default, and NULL columns become empty
        /// strings.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            CheckListDoc_Status = Convert.IsDBNull(reader["CheckListDoc_Status"]) ? string.Empty : Convert.ToString(reader["CheckListDoc_Status"]);
            CheckListDoc_Status_Text = Convert.IsDBNull(reader["CheckListDoc_Status_Text"]) ? string.Empty : Convert.ToString(reader["CheckListDoc_Status_Text"]);
        }

        public bool Equals(CheckListDocumentStatusTable other)
        {
            if (other == null) return false;
            if (CheckListDoc_Status == other.CheckListDoc_Status)
                return true;

            return false;
        }

    }
}
