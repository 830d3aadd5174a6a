/*
 * A customer's limit document that tracks its own change state in memory and round-trips through a
 * binary stream. State has a private setter, so apart from the constructors only Delete,
 * SetChanged and SetUnchanged change it. The stream layout is DocumentId, CustId, three strings,
 * an optional CreateDate behind a bool flag, Actual, and finally State as an Int32.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class LimitDocument : Velvotra.Serialization.ISerializable
    {

        [DataMember(Name = "DocumentId")]
        public int DocumentId { get; set; }

        [DataMember(Name = "CustId")]
        public int CustId { get; set; }

        [DataMember(Name = "DocName")]
        public string DocName { get; set; }

        [DataMember(Name = "FileName")]
        public string FileName { get; set; }

        [DataMember(Name = "ServerFileName")]
        public string ServerFileName { get; set; }

        [DataMember(Name = "CreateDate")]
        public DateTime? CreateDate { get; set; }

        [DataMember(Name = "Actual")]
        public bool Actual { get; set; }

        /// <summary>
        /// The parameterless constructor leaves this at the enum's default value; the other
        /// constructors set it explicitly.
        /// </summary>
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

        public LimitDocument()
        {
        }

        /// <summary>
        /// A document created in code starts as Added and Actual, with DocumentId still 0 and no
        /// CreateDate.
        /// </summary>
        public LimitDocument(int custId, string docName, string fileName)
        {
            CustId = custId;
            DocName = docName;
            FileName = fileName;
            Actual = true;

            State = UnitState.Added;
        }

        #region Методы ISerializable

        public LimitDocument(Stream stream)
        {
            var binaryReader = new BinaryReader(stream);

            DocumentId = binaryReader.ReadInt32();
            CustId = binaryReader.ReadInt32();
            DocName = binaryReader.ReadString();
            FileName = binaryReader.ReadString();
            ServerFileName = binaryReader.ReadString();
            // CreateDate is present only when the flag is true, and the value is read in whatever
            // form IOUtils.Write produced.
            if(binaryReader.ReadBoolean())
                CreateDate = IOUtils.ReadDateTime(binaryReader);
            Actual = binaryReader.ReadBoolean();
            // The stored integer is cast back without a range check, so an unknown number yields a
            // UnitState value with no named member.
            State = (UnitState)binaryReader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var binaryWriter = new BinaryWriter(stream);

            binaryWriter.Write(DocumentId);
            binaryWriter.Write(CustId);
            // Null strings become empty, so they read back as "" rather than null.
            binaryWriter.Write(DocName ?? string.Empty);
            binaryWriter.Write(FileName ?? string.Empty);
            binaryWriter.Write(ServerFileName ?? string.Empty);
            // The presence flag lets a null CreateDate round-trip as null; no date bytes follow
            // when it is false.
            binaryWriter.Write(CreateDate != null);
            if (CreateDate != null)
                IOUtils.Write(binaryWriter, CreateDate.Value);
            binaryWriter.Write(Actual);
            binaryWriter.Write((int)State);
        }

        #endregion
    }
}
