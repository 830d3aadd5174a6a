/*
 * Holds one TenderPlanDocument row and converts it between a DbDataReader row, a binary stream and
 * a data contract. It has no base class; it implements the list item and serialization interfaces
 * itself and writes its own State as the first 4 bytes. The binary layout is State, three int ids,
 * TS ticks, DocumentDesc with a null flag, DocumentName without one, EditDate ticks, then FileName
 * with a null flag, and Read must follow that order exactly. OutRead builds a fresh instance from
 * the stream, so a caller holding one item can read the next.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;

using Velvotra.Serialization;
using static Velvotra.Serialization.ISerializable;

using Velvotra.Messages.Entities;


namespace Velvotra.Messages
{
    /// <summary>
    /// Equality is by TenderPlanDocument_Id alone.
    /// </summary>
    [DataContract]
    public class TenderPlanDocumentTable : ISerializableListItem, Velvotra.Serialization.ISerializable, IEquatable<TenderPlanDocumentTable>
    {
        #region Constructors
        public TenderPlanDocumentTable() { }

        public TenderPlanDocumentTable(Stream stream)
            : this()
        {
            Read(stream);
        }

        /// <summary>
        /// Does not chain to this(); Reader does not assign State, so it keeps the enum's default.
        /// </summary>
        public TenderPlanDocumentTable(DbDataReader reader)
        {
            Reader(reader);
        }

        /// <summary>
        /// Состояние.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; set; }
        #endregion

        #region Attributes
        public static string TableName { get { return "TenderPlanDocument"; } }


		#region TenderPlanDocument_Id
		/// <summary>
		/// Уникальный идентификатор.
		/// </summary>
		[DataMember(Name = "TenderPlanDocument_Id")]
        public int TenderPlanDocument_Id { get; set; }
        #endregion

		#region Plan_DocType_Id
		[DataMember(Name = "Plan_DocType_Id")]
        public int Plan_DocType_Id { get; set; }
        #endregion

		#region TenderPlan_Id
		[DataMember(Name = "TenderPlan_Id")]
        public int TenderPlan_Id { get; set; }
        #endregion

		#region TS
		/// <summary>
		/// Временная метка.
		/// </summary>
		[DataMember(Name = "TS")]
        public DateTime TS { get; set; }
        #endregion

		#region DocumentDesc
		/// <summary>
		/// Описание документа.
		/// </summary>
		[DataMember(Name = "DocumentDesc")]
        public string DocumentDesc { get; set; }
        #endregion

		#region DocumentName
		/// <summary>
		/// Имя документа.
		/// </summary>
		[DataMember(Name = "DocumentName")]
        public string DocumentName { get; set; }
        #endregion

		#region EditDate
		/// <summary>
		/// Дата изменения.
		/// </summary>
		[DataMember(Name = "EditDate")]
        public DateTime EditDate { get; set; }
        #endregion

		#region FileName
		/// <summary>
		/// Имя файла.
		/// </summary>
		[DataMember(Name = "FileName")]
        public string FileName { get; set; }
        #endregion

        #endregion

        #region Methods
        public virtual void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // State goes out as its int value and Read casts it back, so the enum members must
            // keep their numbers for stored data to read correctly.
            writer.Write(System.Convert.ToInt32(State));
            writer.Write(TenderPlanDocument_Id);
            writer.Write(Plan_DocType_Id);
            writer.Write(TenderPlan_Id);
            // TS and EditDate are non-nullable, so only their ticks are written, 8 bytes each, and
            // the DateTime Kind is not kept.
            writer.Write(TS.Ticks);
            writer.Write(DocumentDesc == null);
            writer.Write((DocumentDesc == null ? string.Empty : DocumentDesc));
            // DocumentName has no null flag; a null name is written as an empty string.
            writer.Write(DocumentName ?? string.Empty);
            writer.Write(EditDate.Ticks);
            writer.Write(FileName == null);
            writer.Write((FileName == null ? string.Empty : FileName));
        }

        public virtual void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            State = (UnitState)reader.ReadInt32();
            TenderPlanDocument_Id = reader.ReadInt32();
            Plan_DocType_Id = reader.ReadInt32();
            TenderPlan_Id = reader.ReadInt32();
            TS = new DateTime(reader.ReadInt64());
            // A true flag reads and discards the placeholder and yields null; otherwise the string
            // is the value.
            DocumentDesc = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : (string)null) : reader.ReadString());
            // No flag is read here, matching Write; a null DocumentName that was written comes
            // back as an empty string.
            DocumentName =  reader.ReadString();
            EditDate = new DateTime(reader.ReadInt64());
            FileName = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : (string)null) : reader.ReadString());
        }

        /// <summary>
        /// Returns a new instance read from the stream's current position; this instance is left
        /// unchanged.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new TenderPlanDocumentTable(stream);
        }

        /// <summary>
        /// NULL ids map to 0, NULL dates to DateTime.MinValue, and NULL strings to string.Empty;
        /// State is not touched here.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            TenderPlanDocument_Id = (Convert.IsDBNull(reader["TenderPlanDocument_Id"]) ? default(Int32) : Convert.ToInt32(reader["TenderPlanDocument_Id"]));
            Plan_DocType_Id = (Convert.IsDBNull(reader["Plan_DocType_Id"]) ? default(Int32) : Convert.ToInt32(reader["Plan_DocType_Id"]));
            TenderPlan_Id = (Convert.IsDBNull(reader["TenderPlan_Id"]) ? default(Int32) : Convert.ToInt32(reader["TenderPlan_Id"]));
            TS = (Convert.IsDBNull(reader["TS"]) ? default(DateTime) : Convert.ToDateTime(reader["TS"]));
            DocumentDesc = (Convert.IsDBNull(reader["DocumentDesc"]) ? string.Empty : Convert.ToString(reader["DocumentDesc"]));
            DocumentName = (Convert.IsDBNull(reader["DocumentName"]) ? string.Empty : Convert.ToString(reader["DocumentName"]));
            EditDate = (Convert.IsDBNull(reader["EditDate"]) ? default(DateTime) : Convert.ToDateTime(reader["EditDate"]));
            FileName = (Convert.IsDBNull(reader["FileName"]) ? string.Empty : Convert.ToString(reader["FileName"]));
        }

        public bool Equals(TenderPlanDocumentTable other)
        {
            if (other == null)
                return false;
            if (TenderPlanDocument_Id == other.TenderPlanDocument_Id)
                return true;
            return false;
        }

        /// <summary>
        /// Sets State to Unchanged; Reader does not call this itself.
        /// </summary>
        public void ApplyChanges()
        {
            State = UnitState.Unchanged;
        }

        #endregion
    }
}
