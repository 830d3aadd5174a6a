/*
 * Carries one catalog entry as a result item of a characteristic search: its id, code, name,
 * parent code and id, and a text of characteristic differences. It is read and written in binary
 * after the base class data. Both Write overloads call the base first and then WriteUniform, and
 * both Read overloads mirror that through ReadUniform. The field order in those two private
 * methods is therefore the wire format and must stay identical. OutRead lets a list reader build
 * each item straight from the stream.
 */
using Velvotra.Serialization;
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class CatalogTruCharacteristicSearchCatalogTru : BaseDataClass, ISerializableListItem, ISerializable
    {
        #region constructors

        /// <summary>
        /// A new instance is marked unchanged at once, unlike the entities here that start as
        /// Added.
        /// </summary>
        public CatalogTruCharacteristicSearchCatalogTru() => SetUnchangedState();

        public CatalogTruCharacteristicSearchCatalogTru(Stream stream)
            : base(stream)
        {
        }

        #endregion

        #region properties

        [DataMember]
        public int CatalogTRU_Id { get; set; }

        [DataMember]
        public string CatalogTRUCode { get; set; }
        [DataMember]
        public string CharDiffs { get; set; }
        [DataMember]
        public string CatalogTRUParentCode { get; set; }
        [DataMember]
        public int? CatalogTRUParentId { get; set; }
        [DataMember]
        public string CatalogTRUName { get; set; }

        #endregion

        #region Перезаписанные методы базового класса

        public override void Write(Stream stream)
        {
            base.Write(stream);
            WriteUniform(_writer);
        }

        public override void Write(BinaryWriter _writer)
        {
            base.Write(_writer);
            WriteUniform(_writer);

        }

        private void WriteUniform(BinaryWriter _writer)
        {
            // Id and code are written raw, so CatalogTRUCode must not be null, because
            // BinaryWriter.Write(string) throws on null. The other four fields go through
            // IOUtils.WriteNullable and may be null.
            _writer.Write(CatalogTRU_Id);
            _writer.Write(CatalogTRUCode);
            IOUtils.WriteNullable(_writer, CharDiffs);
            IOUtils.WriteNullable(_writer, CatalogTRUParentCode);
            IOUtils.WriteNullable(_writer, CatalogTRUParentId);
            IOUtils.WriteNullable(_writer, CatalogTRUName);

        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            ReadUniform(_reader);
        }

        public override void Read(BinaryReader _reader)
        {
            base.Read(_reader);
            ReadUniform(_reader);

        }

        private void ReadUniform(BinaryReader _reader)
        {
            // The read order mirrors WriteUniform field by field, so a new field has to be added
            // at the same position in both methods.
            this.CatalogTRU_Id = _reader.ReadInt32();
            this.CatalogTRUCode = _reader.ReadString();

            CharDiffs = IOUtils.ReadNullableString(_reader);
            CatalogTRUParentCode = IOUtils.ReadNullableString(_reader);
            CatalogTRUParentId = IOUtils.ReadNullableInt32(_reader);
            CatalogTRUName = IOUtils.ReadNullableString(_reader);

        }

        public ISerializableListItem OutRead(Stream stream) => new CatalogTruCharacteristicSearchCatalogTru(stream);

        #endregion

        #region Перезаписанные методы класса System.Object

        public override string ToString() => $"CatalogTruCharacteristicSearchCatalogTru Code={this.CatalogTRUCode}, name={this.CatalogTRUName}";
        #endregion
    }
}
