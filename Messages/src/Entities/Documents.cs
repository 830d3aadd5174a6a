/*
 * Defines records for attached documents, their types, their signatures and their statuses, and
 * converts them to and from the row types of several owning entities. Each record writes its
 * fields to a stream with a BinaryWriter and reads them back with a BinaryReader in the same fixed
 * order, so Write and Read have to change together. Several nullable strings and one nullable date
 * are preceded by a flag, which lets Read restore null instead of an empty value. The static
 * AttachedDocumentMethods class copies a row into the shared record (Import) or a record back into
 * a row (ExportTo...), renaming the id columns on the way. A single shared placeholder type
 * supplies the type id for the one row kind that carries none.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
   /// <summary>
   /// The record is serialized in two ways: the DataMember attributes name each property for
   /// data-contract serializers, and Write/Read give a hand-written binary form that puts the
   /// base-class fields first.
   /// </summary>
   [DataContractAttribute]
   public class AttachedDocument : BaseDataClass, IEquatable<AttachedDocument>
   {
      /// <summary>
      /// Leaves every property at its default: strings stay null, ids and Actual stay zero or
      /// false, and both dates stay DateTime.MinValue until they are set.
      /// </summary>
      public AttachedDocument() : base()
      {
      }

      /// <summary>
      /// Fills the instance starting at the stream's current position by calling Read. The stream
      /// must therefore hold a record produced by this class's Write, base part included.
      /// </summary>
      public AttachedDocument( Stream stream)
         : this()
      {
         Read(stream);
      }

      public AttachedDocument (DbDataReader reader)
         : this()
      {
         Reader(reader);
      }

      /// <summary>
      /// In the binary form this value is stored as an Int32. The Import/Export helpers copy it
      /// unchanged between rows and records, except for the ListGWS mapping, which uses RowState.
      /// </summary>
      [DataMemberAttribute(Name = "State")]
      public UnitState State { get; set; }

      /// <summary>
      /// Always returns an empty string; the class names no table of its own.
      /// </summary>
      public static string TableName 
      { 
         get { return String.Empty; } 
      }

      /// <summary>
      /// This is the identity of the document: Equals compares only this value, and every Import
      /// maps the owner row's document id into it.
      /// </summary>
      [DataMemberAttribute(Name="AttachedDocument_Id")]
      public Int32 AttachedDocument_Id { get; set; }

      [DataMemberAttribute(Name="AttachedDocumentType_Id")]
      public Int32 AttachedDocumentType_Id { get; set; }

      /// <summary>
      /// Holds the id of the entity the document belongs to. The Import methods fill it from the
      /// owner-specific column: a plan position, a 223 plan row, a check-list root, an order, a
      /// tender plan, a request, a session or a ListGWS id.
      /// </summary>
      [DataMemberAttribute(Name="Owner_Id")]
      public Int32 Owner_Id { get; set; }

      /// <summary>
      /// In the binary form this is stored only as ticks, so DateTimeKind is lost and comes back as
      /// Unspecified after Read; EditDate is stored the same way.
      /// </summary>
      [DataMemberAttribute(Name="TS")]
      public DateTime TS { get; set; }

      [DataMemberAttribute(Name="DocumentDesc")]
      public String DocumentDesc { get; set; }

      [DataMemberAttribute(Name="DocumentName")]
      public String DocumentName { get; set; }

      /// <summary>
      /// The ListGWS import never sets this, so documents from that source keep DateTime.MinValue
      /// here.
      /// </summary>
      [DataMemberAttribute(Name="EditDate")]
      public DateTime EditDate { get; set; }

      [DataMemberAttribute(Name="FileName")]
      public String FileName { get; set; }

      /// <summary>
      /// Only the check-list import fills this; all other imports leave it null.
      /// </summary>
      [DataMemberAttribute(Name="AttachedDocument_Status")]
      public String AttachedDocument_Status { get; set; }

      /// <summary>
      /// Like the status, this flag is copied only by the check-list mappings; other imports leave
      /// it false.
      /// </summary>
      [DataMemberAttribute(Name="Actual")]
      public Boolean Actual { get; set; }


      
      /// <summary>
      /// Writes the base-class fields first through the same writer, then this class's fields in a
      /// fixed order that Read repeats exactly. Adding, removing or reordering a line here without
      /// the same change in Read shifts every later field on reading.
      /// </summary>
      public override void Write(Stream stream)
      {
         // The writer is never disposed or closed, so the caller's stream stays open and can take
         // further data after this record.
         BinaryWriter writer = new BinaryWriter(stream);
         base.Write(writer);
         // The enum is converted to Int32, so it always takes four bytes. Read casts that Int32
         // back without checking that it names a defined UnitState value.
         writer.Write(Convert.ToInt32(State));
         writer.Write(AttachedDocument_Id);
         writer.Write(AttachedDocumentType_Id);
         writer.Write(Owner_Id);
         // A DateTime is written as its 64-bit Ticks count, which is all Read gets back.
         writer.Write(TS.Ticks);
         // This is the null-flag pattern: a bool saying whether the string is null, then the
         // string itself with null replaced by empty. Both parts are always written, so the layout
         // never varies. For a null description the bytes are true followed by a zero-length
         // string (a single length byte of 0), and Read turns that back into null, while a
         // non-null empty description comes back as empty.
         writer.Write(DocumentDesc == null);
         writer.Write(DocumentDesc ?? String.Empty);
         writer.Write(DocumentName == null);
         writer.Write(DocumentName ?? String.Empty);
         writer.Write(EditDate.Ticks);
         writer.Write(FileName == null);
         writer.Write(FileName ?? String.Empty);
         // Unlike the three strings above, the status has no null flag, so a null status is read
         // back as an empty string.
         writer.Write(AttachedDocument_Status ?? String.Empty);
         writer.Write(Actual);
      }

      /// <summary>
      /// Mirrors Write step for step. A stream written in any other layout either yields shifted,
      /// wrong values or throws EndOfStreamException when the reader runs past the end.
      /// </summary>
      public override void Read(Stream stream)
      {
         // The reader is not disposed, so the stream stays open for the caller after this record
         // is read.
         BinaryReader reader = new BinaryReader(stream);
         // This call has to come first because base.Write put the base-class fields at the front
         // of the record.
         base.Read(reader);
         State = (UnitState)reader.ReadInt32();
         AttachedDocument_Id = reader.ReadInt32();
         AttachedDocumentType_Id = reader.ReadInt32();
         Owner_Id = reader.ReadInt32();
         // Rebuilds the DateTime from its ticks. A count outside DateTime's range throws
         // ArgumentOutOfRangeException.
         TS = new DateTime(reader.ReadInt64());
         bool descIsNull = reader.ReadBoolean();
         // The string is read even when the flag says null, because Write always emits one;
         // skipping it would misalign every field after it.
         string desc = reader.ReadString();
         DocumentDesc = descIsNull ? null : desc;
         bool nameIsNull = reader.ReadBoolean();
         string name = reader.ReadString();
         DocumentName = nameIsNull ? null : name;
         EditDate = new DateTime(reader.ReadInt64());
         bool fileNameIsNull = reader.ReadBoolean();
         string fileName = reader.ReadString();
         FileName = fileNameIsNull ? null : fileName;
         AttachedDocument_Status = reader.ReadString();
         Actual = reader.ReadBoolean();
      }

      public virtual void Reader(DbDataReader reader)
      {
         throw new System.NullReferenceException();
      }

      /// <summary>
      /// Documents are compared by AttachedDocument_Id alone, so two records with the same id but
      /// different names, files or dates count as equal. A null argument gives false.
      /// </summary>
      public bool Equals(AttachedDocument other)
      {
         if (other == null) return false;
         if (this.AttachedDocument_Id == other.AttachedDocument_Id) return true; else return false;
      }
   }


   /// <summary>
   /// This record pairs a status code with its display text. It implements ISerializable directly
   /// instead of deriving from BaseDataClass, so its binary form has no base part and starts with
   /// the state.
   /// </summary>
   [DataContractAttribute]
   public class AttachedDocumentStatus : Velvotra.Serialization.ISerializable, IEquatable<AttachedDocumentStatus>
   {
      public AttachedDocumentStatus() : base()
      {
      }

      public AttachedDocumentStatus( Stream stream)
         : this()
      {
         Read(stream);
      }

      public AttachedDocumentStatus (DbDataReader reader)
         : this()
      {
         Reader(reader);
      }

      [DataMemberAttribute(Name = "State")]
      public UnitState State { get; set; }

      public static string TableName 
      { 
         get { return String.Empty; } 
      }

      /// <summary>
      /// This is the status code, and it is the only field Equals uses.
      /// </summary>
      [DataMemberAttribute(Name="AttachedDocument_Status")]
      public String AttachedDocument_Status { get; set; }

      [DataMemberAttribute(Name="Status_Text")]
      public String Status_Text { get; set; }


      
      /// <summary>
      /// Writes the state, the status code and the text in that order. Both strings are replaced by
      /// empty when null and carry no flag, so a null code or text reads back as an empty string.
      /// </summary>
      public virtual void Write(Stream stream)
      {
         BinaryWriter writer = new BinaryWriter(stream);
         writer.Write(Convert.ToInt32(State));
         writer.Write(AttachedDocument_Status ?? String.Empty);
         writer.Write(Status_Text ?? String.Empty);
      }

      /// <summary>
      /// Reads the three values in the order Write emitted them. Because no flags are involved,
      /// neither string is ever null after Read.
      /// </summary>
      public virtual void Read(Stream stream)
      {
         BinaryReader reader = new BinaryReader(stream);
         State = (UnitState)reader.ReadInt32();
         AttachedDocument_Status = reader.ReadString();
         Status_Text = reader.ReadString();
      }

      public void Reader(DbDataReader reader)
      {
         throw new System.NullReferenceException();
      }

      /// <summary>
      /// Equality rests on the status code alone, using ordinal, case-sensitive string comparison.
      /// Two records whose codes are both null are equal, and Status_Text plays no part.
      /// </summary>
      public bool Equals(AttachedDocumentStatus other)
      {
         if (other == null) return false;
         if (this.AttachedDocument_Status == other.AttachedDocument_Status) return true; else return false;
      }
   }


   /// <summary>
   /// This record holds a document type's id and display name. Like the status record it has no
   /// base part, so its binary form is just the state, the id and the name.
   /// </summary>
   [DataContractAttribute]
   public class AttachedDocumentType : Velvotra.Serialization.ISerializable, IEquatable<AttachedDocumentType>
   {
      public AttachedDocumentType() : base()
      {
      }

      public AttachedDocumentType( Stream stream)
         : this()
      {
         Read(stream);
      }

      public AttachedDocumentType (DbDataReader reader)
         : this()
      {
         Reader(reader);
      }

      [DataMemberAttribute(Name = "State")]
      public UnitState State { get; set; }

      public static string TableName 
      { 
         get { return String.Empty; } 
      }

      [DataMemberAttribute(Name="AttachedDocumentType_Id")]
      public Int32 AttachedDocumentType_Id { get; set; }

      [DataMemberAttribute(Name="DisplayedName")]
      public String DisplayedName { get; set; }


      
      /// <summary>
      /// Writes the state, the id and the display name in the order Read expects them.
      /// </summary>
      public virtual void Write(Stream stream)
      {
         BinaryWriter writer = new BinaryWriter(stream);
         writer.Write(Convert.ToInt32(State));
         writer.Write(AttachedDocumentType_Id);
         writer.Write(DisplayedName);
      }

      public virtual void Read(Stream stream)
      {
         BinaryReader reader = new BinaryReader(stream);
         State = (UnitState)reader.ReadInt32();
         AttachedDocumentType_Id = reader.ReadInt32();
         DisplayedName = reader.ReadString();
      }

      public void Reader(DbDataReader reader)
      {
         throw new System.NullReferenceException();
      }

      /// <summary>
      /// Types match on AttachedDocumentType_Id only. Records that take their id from DummyType all
      /// share -1 and therefore compare equal to each other.
      /// </summary>
      public bool Equals(AttachedDocumentType other)
      {
         if (other == null) return false;
         if (this.AttachedDocumentType_Id == other.AttachedDocumentType_Id) return true; else return false;
      }
   }


   /// <summary>
   /// This record is a signature linked to a document through AttachedDocument_Id. It holds who
   /// signed and when, an optional unsigning, the certificate id and the signature's file name, and
   /// like the other two records it has no base part.
   /// </summary>
   [DataContractAttribute]
   public class AttachedDocumentSign : Velvotra.Serialization.ISerializable, IEquatable<AttachedDocumentSign>
   {
      public AttachedDocumentSign() : base()
      {
      }

      public AttachedDocumentSign( Stream stream)
         : this()
      {
         Read(stream);
      }

      public AttachedDocumentSign (DbDataReader reader)
         : this()
      {
         Reader(reader);
      }

      [DataMemberAttribute(Name = "State")]
      public UnitState State { get; set; }

      public static string TableName 
      { 
         get { return String.Empty; } 
      }

      [DataMemberAttribute(Name="AttachedDocumentSign_Id")]
      public Int32 AttachedDocumentSign_Id { get; set; }

      [DataMemberAttribute(Name="SignedBy")]
      public String SignedBy { get; set; }

      [DataMemberAttribute(Name="SignedDate")]
      public DateTime SignedDate { get; set; }

      [DataMemberAttribute(Name="UnsignedBy")]
      public String UnsignedBy { get; set; }

      /// <summary>
      /// Unlike SignedDate this is nullable. Its null state survives the binary round trip through
      /// a separate flag, not through the stored ticks.
      /// </summary>
      [DataMemberAttribute(Name="UnsignedDate")]
      public DateTime? UnsignedDate { get; set; }

      [DataMemberAttribute(Name="Actual")]
      public Boolean Actual { get; set; }

      [DataMemberAttribute(Name="Certificate_Id")]
      public String Certificate_Id { get; set; }

      [DataMemberAttribute(Name="FileName")]
      public String FileName { get; set; }

      [DataMemberAttribute(Name="AttachedDocument_Id")]
      public Int32 AttachedDocument_Id { get; set; }


      
      /// <summary>
      /// SignedBy and Certificate_Id are written as plain strings, while UnsignedBy, UnsignedDate
      /// and FileName use a leading null flag; Read follows exactly this sequence.
      /// </summary>
      public virtual void Write(Stream stream)
      {
         BinaryWriter writer = new BinaryWriter(stream);
         writer.Write(Convert.ToInt32(State));
         writer.Write(AttachedDocumentSign_Id);
         writer.Write(SignedBy);
         writer.Write(SignedDate.Ticks);
         // UnsignedBy is written as the flag followed by either the string or an empty string in
         // its place.
         writer.Write(UnsignedBy == null);
         writer.Write(UnsignedBy ?? String.Empty);
         // The nullable date follows the same pattern: a flag, then always eight bytes of ticks,
         // so the record length does not depend on whether the date is present.
         writer.Write(UnsignedDate == null);
         // In this conditional the int literal 0 and the long Ticks resolve to long, so a missing
         // date is still written as a 64-bit zero.
         writer.Write(UnsignedDate == null ? 0 : ((DateTime)UnsignedDate).Ticks);
         writer.Write(Actual);
         writer.Write(Certificate_Id);
         writer.Write(FileName == null);
         writer.Write(FileName ?? String.Empty);
         writer.Write(AttachedDocument_Id);
      }

      /// <summary>
      /// Reads in exactly the order Write used; changing either side alone misreads every field
      /// after the change.
      /// </summary>
      public virtual void Read(Stream stream)
      {
         BinaryReader reader = new BinaryReader(stream);
         State = (UnitState)reader.ReadInt32();
         AttachedDocumentSign_Id = reader.ReadInt32();
         SignedBy = reader.ReadString();
         SignedDate = new DateTime(reader.ReadInt64());
         bool unsignedByIsNull = reader.ReadBoolean();
         string unsignedBy = reader.ReadString();
         UnsignedBy = unsignedByIsNull ? null : unsignedBy;
         bool unsignedDateIsNull = reader.ReadBoolean();
         // Ticks are turned into a DateTime even when the flag says null, because Write always
         // emits them. A count of zero gives DateTime.MinValue, which the next line then discards.
         DateTime unsignedDate = new DateTime(reader.ReadInt64());
         UnsignedDate = unsignedDateIsNull ? default(DateTime?) : unsignedDate;
         Actual = reader.ReadBoolean();
         Certificate_Id = reader.ReadString();
         bool fileNameIsNull = reader.ReadBoolean();
         string fileName = reader.ReadString();
         FileName = fileNameIsNull ? null : fileName;
         AttachedDocument_Id = reader.ReadInt32();
      }

      public void Reader(DbDataReader reader)
      {
         throw new System.NullReferenceException();
      }

      /// <summary>
      /// Signatures are equal when their AttachedDocumentSign_Id values match. The document id, the
      /// signer and the dates do not take part.
      /// </summary>
      public bool Equals(AttachedDocumentSign other)
      {
         if (other == null) return false;
         if (this.AttachedDocumentSign_Id == other.AttachedDocumentSign_Id) return true; else return false;
      }
   }

    /// <summary>
    /// These extension methods convert between the shared document records and each owner's own row
    /// types. Every Import builds a new record from a row and every ExportTo... builds a new row
    /// from a record, leaving the input object untouched. The same ids cross over under different
    /// column names, with Owner_Id standing for the owning entity's id.
    /// </summary>
    public static class AttachedDocumentMethods
    {
        /// <summary>
        /// Maps a purchase-plan document row, with the plan position id becoming Owner_Id. The
        /// status and Actual are not set here, so they stay null and false on the record.
        /// </summary>
        public static AttachedDocument Import(this PurchasePlanDocumentTable source)
        {
            return new AttachedDocument
            {
                State = source.State,
                AttachedDocument_Id = source.PurchasePlanDocument_Id,
                AttachedDocumentType_Id = source.PurchasePlanDocumentType_Id,
                Owner_Id = source.PurchasePlanPos_Id,
                FileName = source.FileName,
                DocumentDesc = source.DocumentDesc,
                DocumentName = source.DocumentName,
                TS = source.TS,
                EditDate = source.EditDate,
            };
        }

        /// <summary>
        /// This is the reverse of the purchase-plan import. AttachedDocument_Status and Actual are
        /// not copied, so a record that passed through the check-list import loses them here.
        /// </summary>
        public static PurchasePlanDocumentTable ExportToPurchasePlan(this AttachedDocument entity)
        {
            return new PurchasePlanDocumentTable
            {
                State = entity.State,
                PurchasePlanDocument_Id = entity.AttachedDocument_Id,
                PurchasePlanDocumentType_Id = entity.AttachedDocumentType_Id,
                PurchasePlanPos_Id = entity.Owner_Id,
                FileName = entity.FileName,
                DocumentDesc = entity.DocumentDesc,
                DocumentName = entity.DocumentName,
                TS = entity.TS,
                EditDate = entity.EditDate,
            };
        }

        /// <summary>
        /// A type carries only its state, id and display name, so every type mapping, here and
        /// below, is one-to-one in both directions.
        /// </summary>
        public static AttachedDocumentType Import(this PurchasePlanDocumentTypeTable source)
        {
            return new AttachedDocumentType
            {
                State = source.State,
                AttachedDocumentType_Id = source.PurchasePlanDocumentType_Id,
                DisplayedName = source.DisplayedName,
            };
        }

        /// <summary>
        /// This is the inverse of the type import above.
        /// </summary>
        public static PurchasePlanDocumentTypeTable ExportToPurchasePlan(this AttachedDocumentType entity)
        {
            return new PurchasePlanDocumentTypeTable
            {
                State = entity.State,
                PurchasePlanDocumentType_Id = entity.AttachedDocumentType_Id,
                DisplayedName = entity.DisplayedName,
            };
        }

        /// <summary>
        /// Copies every signature field, including the nullable UnsignedDate, and the row's
        /// document id becomes AttachedDocument_Id.
        /// </summary>
        public static AttachedDocumentSign Import(this PurchasePlanDocumentSignTable source)
        {
            return new AttachedDocumentSign
            {
                State = source.State,
                AttachedDocumentSign_Id = source.PurchasePlanDocumentSign_Id,
                AttachedDocument_Id = source.PurchasePlanDocument_Id,
                Certificate_Id = source.Certificate_Id,
                FileName = source.FileName,
                Actual = source.Actual,
                SignedBy = source.SignedBy,
                SignedDate = source.SignedDate,
                UnsignedBy = source.UnsignedBy,
                UnsignedDate = source.UnsignedDate,
            };
        }

        /// <summary>
        /// This is the inverse of the signature import; UnsignedDate passes through with its null
        /// state.
        /// </summary>
        public static PurchasePlanDocumentSignTable ExportToPurchasePlan(this AttachedDocumentSign entity)
        {
            return new PurchasePlanDocumentSignTable
            {
                State = entity.State,
                PurchasePlanDocumentSign_Id = entity.AttachedDocumentSign_Id,
                PurchasePlanDocument_Id = entity.AttachedDocument_Id,
                Certificate_Id = entity.Certificate_Id,
                FileName = entity.FileName,
                Actual = entity.Actual,
                SignedBy = entity.SignedBy,
                SignedDate = entity.SignedDate,
                UnsignedBy = entity.UnsignedBy,
                UnsignedDate = entity.UnsignedDate,
            };
        }

        /// <summary>
        /// Has the same shape as the purchase-plan import, but for the 223 plan, where the owner is
        /// a plan row id instead of a position id.
        /// </summary>
        public static AttachedDocument Import(this PurchasePlan223DocumentTable source)
        {
            return new AttachedDocument
            {
                State = source.State,
                AttachedDocument_Id = source.PurchasePlan223Document_Id,
                AttachedDocumentType_Id = source.PurchasePlan223DocumentType_Id,
                Owner_Id = source.PurchasePlan223Row_Id,
                FileName = source.FileName,
                DocumentDesc = source.DocumentDesc,
                DocumentName = source.DocumentName,
                TS = source.TS,
                EditDate = source.EditDate,
            };
        }

        /// <summary>
        /// Writes Owner_Id back into PurchasePlan223Row_Id; as with the other non-check-list
        /// exports, the status and Actual are not carried over.
        /// </summary>
        public static PurchasePlan223DocumentTable ExportToPurchasePlan223(this AttachedDocument entity)
        {
            return new PurchasePlan223DocumentTable
            {
                State = entity.State,
                PurchasePlan223Document_Id = entity.AttachedDocument_Id,
                PurchasePlan223DocumentType_Id = entity.AttachedDocumentType_Id,
                PurchasePlan223Row_Id = entity.Owner_Id,
                FileName = entity.FileName,
                DocumentDesc = entity.DocumentDesc,
                DocumentName = entity.DocumentName,
                TS = entity.TS,
                EditDate = entity.EditDate,
            };
        }

        /// <summary>
        /// Type rows of the 223 plan map the same three values as the other type imports.
        /// </summary>
        public static AttachedDocumentType Import(this PurchasePlan223DocumentTypeTable source)
        {
            return new AttachedDocumentType
            {
                State = source.State,
                AttachedDocumentType_Id = source.PurchasePlan223DocumentType_Id,
                DisplayedName = source.DisplayedName,
            };
        }

        public static PurchasePlan223DocumentTypeTable ExportToPurchasePlan223(this AttachedDocumentType entity)
        {
            return new PurchasePlan223DocumentTypeTable
            {
                State = entity.State,
                PurchasePlan223DocumentType_Id = entity.AttachedDocumentType_Id,
                DisplayedName = entity.DisplayedName,
            };
        }

        /// <summary>
        /// Signature rows of the 223 plan map field for field like the purchase-plan signatures.
        /// </summary>
        public static AttachedDocumentSign Import(this PurchasePlan223DocumentSignTable source)
        {
            return new AttachedDocumentSign
            {
                State = source.State,
                AttachedDocumentSign_Id = source.PurchasePlan223DocumentSign_Id,
                AttachedDocument_Id = source.PurchasePlan223Document_Id,
                Certificate_Id = source.Certificate_Id,
                FileName = source.FileName,
                Actual = source.Actual,
                SignedBy = source.SignedBy,
                SignedDate = source.SignedDate,
                UnsignedBy = source.UnsignedBy,
                UnsignedDate = source.UnsignedDate,
            };
        }

        public static PurchasePlan223DocumentSignTable ExportToPurchasePlan223(this AttachedDocumentSign entity)
        {
            return new PurchasePlan223DocumentSignTable
            {
                State = entity.State,
                PurchasePlan223DocumentSign_Id = entity.AttachedDocumentSign_Id,
                PurchasePlan223Document_Id = entity.AttachedDocument_Id,
                Certificate_Id = entity.Certificate_Id,
                FileName = entity.FileName,
                Actual = entity.Actual,
                SignedBy = entity.SignedBy,
                SignedDate = entity.SignedDate,
                UnsignedBy = entity.UnsignedBy,
                UnsignedDate = entity.UnsignedDate,
            };
        }

        /// <summary>
        /// This import differs from every other one. It sets RowState instead of State, takes its
        /// type id from the shared DummyType, and leaves EditDate, the status and Actual at their
        /// defaults. The row's ServerFileName becomes FileName and the row's FileName becomes
        /// DocumentName. A null TS on the row becomes DateTime.MinValue, because GetValueOrDefault
        /// returns default(DateTime).
        /// </summary>
        public static AttachedDocument Import(this ListGWSDocumentsTable source)
        {
            // DummyType is read from the static field on each call, so the type id is -1 unless
            // that shared instance has been changed.
            return new AttachedDocument
            {
                RowState = source.RowState,
                AttachedDocument_Id = source.Id,
                AttachedDocumentType_Id = AttachedDocumentMethods.DummyType.AttachedDocumentType_Id,
                Owner_Id = source.ListGWSId,
                FileName = source.ServerFileName,
                DocumentDesc = source.Description,
                DocumentName = source.FileName,
                TS = source.TS.GetValueOrDefault(),
            };
        }

        /// <summary>
        /// This is the inverse of the ListGWS import, except that the type id is written nowhere,
        /// so re-importing the row replaces it with the placeholder id. The row's TS is always
        /// given a value here, even where the import had earlier turned a null into
        /// DateTime.MinValue.
        /// </summary>
        public static ListGWSDocumentsTable ExportToListGWS(this AttachedDocument entity)
        {
            // The row's FileName is rebuilt from the stem of DocumentName and the extension of the
            // stored FileName. For example, DocumentName "Contract.docx" with FileName "5a7f.pdf"
            // gives "Contract.pdf". A null DocumentName leaves only ".pdf", and a FileName without
            // an extension leaves only the stem.
            return new ListGWSDocumentsTable
            {
                RowState = entity.RowState,
                Id = entity.AttachedDocument_Id,
                ListGWSId = entity.Owner_Id,
                ServerFileName = entity.FileName,
                FileName = Path.GetFileNameWithoutExtension(entity.DocumentName) + Path.GetExtension(entity.FileName),
                Description = entity.DocumentDesc,
                TS = entity.TS,
            };
        }

        /// <summary>
        /// This is the only document import that also copies a status code and the Actual flag.
        /// CheckList_RootId becomes Owner_Id and DocType_Id becomes the type id.
        /// </summary>
        public static AttachedDocument Import(this CheckListDocumentTable source)
        {
            return new AttachedDocument
            {
                State = source.State,
                AttachedDocument_Id = source.CheckListDoc_Id,
                AttachedDocumentType_Id = source.DocType_Id,
                Owner_Id = source.CheckList_RootId,
                FileName = source.FileName,
                DocumentDesc = source.DocumentDesc,
                DocumentName = source.DocumentName,
                TS = source.TS,
                EditDate = source.EditDate,
                AttachedDocument_Status = source.CheckListDoc_Status,
                Actual = source.Actual,
            };
        }

        /// <summary>
        /// Writes back all eleven values the check-list import sets, so importing a row and
        /// exporting it again reproduces that row's mapped columns.
        /// </summary>
        public static CheckListDocumentTable ExportToCheckListDocument(this AttachedDocument entity)
        {
            return new CheckListDocumentTable
            {
                State = entity.State,
                CheckListDoc_Id = entity.AttachedDocument_Id,
                DocType_Id = entity.AttachedDocumentType_Id,
                CheckList_RootId = entity.Owner_Id,
                FileName = entity.FileName,
                DocumentDesc = entity.DocumentDesc,
                DocumentName = entity.DocumentName,
                TS = entity.TS,
                EditDate = entity.EditDate,
                CheckListDoc_Status = entity.AttachedDocument_Status,
                Actual = entity.Actual,
            };
        }

        /// <summary>
        /// The check-list type row keys on CheckListDocType_Id, while the document row names its
        /// type column DocType_Id.
        /// </summary>
        public static AttachedDocumentType Import(this CheckListDocumentTypeTable source)
        {
            return new AttachedDocumentType
            {
                State = source.State,
                AttachedDocumentType_Id = source.CheckListDocType_Id,
                DisplayedName = source.DisplayedName,
            };
        }

        public static CheckListDocumentTypeTable ExportToCheckListDocument(this AttachedDocumentType entity)
        {
            return new CheckListDocumentTypeTable
            {
                State = entity.State,
                CheckListDocType_Id = entity.AttachedDocumentType_Id,
                DisplayedName = entity.DisplayedName,
            };
        }

        public static AttachedDocumentSign Import(this CheckListDocumentSignTable source)
        {
            return new AttachedDocumentSign
            {
                State = source.State,
                AttachedDocumentSign_Id = source.CheckListDocSign_Id,
                AttachedDocument_Id = source.CheckListDoc_Id,
                Certificate_Id = source.Certificate_Id,
                FileName = source.FileName,
                Actual = source.Actual,
                SignedBy = source.SignedBy,
                SignedDate = source.SignedDate,
                UnsignedBy = source.UnsignedBy,
                UnsignedDate = source.UnsignedDate,
            };
        }

        /// <summary>
        /// This is the inverse of the check-list signature import. It writes the document id into
        /// CheckListDoc_Id, the same column name the check-list document row uses for its own id.
        /// </summary>
        public static CheckListDocumentSignTable ExportToCheckListDocument(this AttachedDocumentSign entity)
        {
            return new CheckListDocumentSignTable
            {
                State = entity.State,
                CheckListDocSign_Id = entity.AttachedDocumentSign_Id,
                CheckListDoc_Id = entity.AttachedDocument_Id,
                Certificate_Id = entity.Certificate_Id,
                FileName = entity.FileName,
                Actual = entity.Actual,
                SignedBy = entity.SignedBy,
                SignedDate = entity.SignedDate,
                UnsignedBy = entity.UnsignedBy,
                UnsignedDate = entity.UnsignedDate,
            };
        }

        /// <summary>
        /// The same CheckListDoc_Status column feeds both this record's code and a check-list
        /// document's AttachedDocument_Status, which links a document to its status text.
        /// </summary>
        public static AttachedDocumentStatus Import(this CheckListDocumentStatusTable source)
        {
            return new AttachedDocumentStatus
            {
                State = source.State,
                AttachedDocument_Status = source.CheckListDoc_Status,
                Status_Text = source.CheckListDoc_Status_Text,
            };
        }

        /// <summary>
        /// This is the inverse of the status import; the code and the text map back unchanged.
        /// </summary>
        public static CheckListDocumentStatusTable ExportToCheckListDocument(this AttachedDocumentStatus entity)
        {
            return new CheckListDocumentStatusTable
            {
                State = entity.State,
                CheckListDoc_Status = entity.AttachedDocument_Status,
                CheckListDoc_Status_Text = entity.Status_Text,
            };
        }

        /// <summary>
        /// Preliminary-order documents follow the common pattern, with the order id as Owner_Id.
        /// </summary>
        public static AttachedDocument Import(this PreliminaryOrderDocumentTable source)
        {
            return new AttachedDocument
            {
                State = source.State,
                AttachedDocument_Id = source.PreliminaryOrderDocument_Id,
                AttachedDocumentType_Id = source.PreliminaryOrderDocumentType_Id,
                Owner_Id = source.PreliminaryOrder_Id,
                FileName = source.FileName,
                DocumentDesc = source.DocumentDesc,
                DocumentName = source.DocumentName,
                TS = source.TS,
                EditDate = source.EditDate,
            };
        }

        public static PreliminaryOrderDocumentTable ExportToPreliminaryOrder(this AttachedDocument entity)
        {
            return new PreliminaryOrderDocumentTable
            {
                State = entity.State,
                PreliminaryOrderDocument_Id = entity.AttachedDocument_Id,
                PreliminaryOrderDocumentType_Id = entity.AttachedDocumentType_Id,
                PreliminaryOrder_Id = entity.Owner_Id,
                FileName = entity.FileName,
                DocumentDesc = entity.DocumentDesc,
                DocumentName = entity.DocumentName,
                TS = entity.TS,
                EditDate = entity.EditDate,
            };
        }

        public static AttachedDocumentType Import(this PreliminaryOrderDocumentTypeTable source)
        {
            return new AttachedDocumentType
            {
                State = source.State,
                AttachedDocumentType_Id = source.PreliminaryOrderDocumentType_Id,
                DisplayedName = source.DisplayedName,
            };
        }

        public static PreliminaryOrderDocumentTypeTable ExportToPreliminaryOrder(this AttachedDocumentType entity)
        {
            return new PreliminaryOrderDocumentTypeTable
            {
                State = entity.State,
                PreliminaryOrderDocumentType_Id = entity.AttachedDocumentType_Id,
                DisplayedName = entity.DisplayedName,
            };
        }

        /// <summary>
        /// In the tender-plan mapping, the row names its type column Plan_DocType_Id, which becomes
        /// AttachedDocumentType_Id, and TenderPlan_Id becomes Owner_Id.
        /// </summary>
        public static AttachedDocument Import(this TenderPlanDocumentTable source)
        {
            return new AttachedDocument
            {
                State = source.State,
                AttachedDocument_Id = source.TenderPlanDocument_Id,
                AttachedDocumentType_Id = source.Plan_DocType_Id,
                Owner_Id = source.TenderPlan_Id,
                FileName = source.FileName,
                DocumentDesc = source.DocumentDesc,
                DocumentName = source.DocumentName,
                TS = source.TS,
                EditDate = source.EditDate,
            };
        }

        public static TenderPlanDocumentTable ExportToTenderPlan(this AttachedDocument entity)
        {
            return new TenderPlanDocumentTable
            {
                State = entity.State,
                TenderPlanDocument_Id = entity.AttachedDocument_Id,
                Plan_DocType_Id = entity.AttachedDocumentType_Id,
                TenderPlan_Id = entity.Owner_Id,
                FileName = entity.FileName,
                DocumentDesc = entity.DocumentDesc,
                DocumentName = entity.DocumentName,
                TS = entity.TS,
                EditDate = entity.EditDate,
            };
        }

        /// <summary>
        /// Plan_DocType_Id is also the key on the tender-plan type row, matching the document row's
        /// type column.
        /// </summary>
        public static AttachedDocumentType Import(this TenderPlanDocumentTypeTable source)
        {
            return new AttachedDocumentType
            {
                State = source.State,
                AttachedDocumentType_Id = source.Plan_DocType_Id,
                DisplayedName = source.DisplayedName,
            };
        }

        public static TenderPlanDocumentTypeTable ExportToTenderPlan(this AttachedDocumentType entity)
        {
            return new TenderPlanDocumentTypeTable
            {
                State = entity.State,
                Plan_DocType_Id = entity.AttachedDocumentType_Id,
                DisplayedName = entity.DisplayedName,
            };
        }

        /// <summary>
        /// Tender-plan signatures map field for field, with TenderPlanDocument_Id as the document
        /// link.
        /// </summary>
        public static AttachedDocumentSign Import(this TenderPlanDocumentSignTable source)
        {
            return new AttachedDocumentSign
            {
                State = source.State,
                AttachedDocumentSign_Id = source.TenderPlanDocumentSign_Id,
                AttachedDocument_Id = source.TenderPlanDocument_Id,
                Certificate_Id = source.Certificate_Id,
                FileName = source.FileName,
                Actual = source.Actual,
                SignedBy = source.SignedBy,
                SignedDate = source.SignedDate,
                UnsignedBy = source.UnsignedBy,
                UnsignedDate = source.UnsignedDate,
            };
        }

        public static TenderPlanDocumentSignTable ExportToTenderPlan(this AttachedDocumentSign entity)
        {
            return new TenderPlanDocumentSignTable
            {
                State = entity.State,
                TenderPlanDocumentSign_Id = entity.AttachedDocumentSign_Id,
                TenderPlanDocument_Id = entity.AttachedDocument_Id,
                Certificate_Id = entity.Certificate_Id,
                FileName = entity.FileName,
                Actual = entity.Actual,
                SignedBy = entity.SignedBy,
                SignedDate = entity.SignedDate,
                UnsignedBy = entity.UnsignedBy,
                UnsignedDate = entity.UnsignedDate,
            };
        }

        /// <summary>
        /// This is the registration-request mapping, with RegistrationRequest_Id as the owner.
        /// </summary>
        public static AttachedDocument Import(this RegistrationRequestDocumentTable source)
        {
            return new AttachedDocument
            {
                State = source.State,
                AttachedDocument_Id = source.RegistrationRequestDocument_Id,
                AttachedDocumentType_Id = source.RegistrationRequestDocumentType_Id,
                Owner_Id = source.RegistrationRequest_Id,
                FileName = source.FileName,
                DocumentDesc = source.DocumentDesc,
                DocumentName = source.DocumentName,
                TS = source.TS,
                EditDate = source.EditDate,
            };
        }

        public static RegistrationRequestDocumentTable ExportToRegistrationRequest(this AttachedDocument entity)
        {
            return new RegistrationRequestDocumentTable
            {
                State = entity.State,
                RegistrationRequestDocument_Id = entity.AttachedDocument_Id,
                RegistrationRequestDocumentType_Id = entity.AttachedDocumentType_Id,
                RegistrationRequest_Id = entity.Owner_Id,
                FileName = entity.FileName,
                DocumentDesc = entity.DocumentDesc,
                DocumentName = entity.DocumentName,
                TS = entity.TS,
                EditDate = entity.EditDate,
            };
        }

        public static AttachedDocumentType Import(this RegistrationRequestDocumentTypeTable source)
        {
            return new AttachedDocumentType
            {
                State = source.State,
                AttachedDocumentType_Id = source.RegistrationRequestDocumentType_Id,
                DisplayedName = source.DisplayedName,
            };
        }

        public static RegistrationRequestDocumentTypeTable ExportToRegistrationRequest(this AttachedDocumentType entity)
        {
            return new RegistrationRequestDocumentTypeTable
            {
                State = entity.State,
                RegistrationRequestDocumentType_Id = entity.AttachedDocumentType_Id,
                DisplayedName = entity.DisplayedName,
            };
        }

        /// <summary>
        /// In the commission-session mapping, the session id becomes Owner_Id.
        /// </summary>
        public static AttachedDocument Import(this InterdepartmentalComissionSessionDocumentTable source)
        {
            return new AttachedDocument
            {
                State = source.State,
                AttachedDocument_Id = source.InterdepartmentalComissionSessionDocument_Id,
                AttachedDocumentType_Id = source.InterdepartmentalComissionSessionDocumentType_Id,
                Owner_Id = source.InterdepartmentalComissionSession_Id,
                FileName = source.FileName,
                DocumentDesc = source.DocumentDesc,
                DocumentName = source.DocumentName,
                TS = source.TS,
                EditDate = source.EditDate,
            };
        }

        public static InterdepartmentalComissionSessionDocumentTable ExportToInterdepartmentalComissionSession(this AttachedDocument entity)
        {
            return new InterdepartmentalComissionSessionDocumentTable
            {
                State = entity.State,
                InterdepartmentalComissionSessionDocument_Id = entity.AttachedDocument_Id,
                InterdepartmentalComissionSessionDocumentType_Id = entity.AttachedDocumentType_Id,
                InterdepartmentalComissionSession_Id = entity.Owner_Id,
                FileName = entity.FileName,
                DocumentDesc = entity.DocumentDesc,
                DocumentName = entity.DocumentName,
                TS = entity.TS,
                EditDate = entity.EditDate,
            };
        }

        public static AttachedDocumentType Import(this InterdepartmentalComissionSessionDocumentTypeTable source)
        {
            return new AttachedDocumentType
            {
                State = source.State,
                AttachedDocumentType_Id = source.InterdepartmentalComissionSessionDocumentType_Id,
                DisplayedName = source.DisplayedName,
            };
        }

        public static InterdepartmentalComissionSessionDocumentTypeTable ExportToInterdepartmentalComissionSession(this AttachedDocumentType entity)
        {
            return new InterdepartmentalComissionSessionDocumentTypeTable
            {
                State = entity.State,
                InterdepartmentalComissionSessionDocumentType_Id = entity.AttachedDocumentType_Id,
                DisplayedName = entity.DisplayedName,
            };
        }

        /// <summary>
        /// These signature rows use the abbreviated Doc/DocSign names for their id columns, which
        /// map to AttachedDocument_Id and AttachedDocumentSign_Id.
        /// </summary>
        public static AttachedDocumentSign Import(this InterdepartmentalComissionSessionDocumentSignTable source)
        {
            return new AttachedDocumentSign
            {
                State = source.State,
                AttachedDocumentSign_Id = source.InterdepartmentalComissionSessionDocSign_Id,
                AttachedDocument_Id = source.InterdepartmentalComissionSessionDoc_Id,
                Certificate_Id = source.Certificate_Id,
                FileName = source.FileName,
                Actual = source.Actual,
                SignedBy = source.SignedBy,
                SignedDate = source.SignedDate,
                UnsignedBy = source.UnsignedBy,
                UnsignedDate = source.UnsignedDate,
            };
        }

        /// <summary>
        /// This is the inverse of the commission-session signature import, writing the ids back
        /// into the abbreviated columns.
        /// </summary>
        public static InterdepartmentalComissionSessionDocumentSignTable ExportToInterdepartmentalComissionSession(this AttachedDocumentSign entity)
        {
            return new InterdepartmentalComissionSessionDocumentSignTable
            {
                State = entity.State,
                InterdepartmentalComissionSessionDocSign_Id = entity.AttachedDocumentSign_Id,
                InterdepartmentalComissionSessionDoc_Id = entity.AttachedDocument_Id,
                Certificate_Id = entity.Certificate_Id,
                FileName = entity.FileName,
                Actual = entity.Actual,
                SignedBy = entity.SignedBy,
                SignedDate = entity.SignedDate,
                UnsignedBy = entity.UnsignedBy,
                UnsignedDate = entity.UnsignedDate,
            };
        }

        /// <summary>
        /// This shared placeholder type is used by the ListGWS import instead of a real type. It
        /// has id -1, a fixed display name and Unchanged state. It is a single public instance
        /// whose properties can be set, so changing them affects every later ListGWS import and any
        /// code holding a reference to it.
        /// </summary>
        public static AttachedDocumentType DummyType = new AttachedDocumentType
        {
            AttachedDocumentType_Id = -1,
            DisplayedName = "Документ",
            State = UnitState.Unchanged,
        };
    }
}
