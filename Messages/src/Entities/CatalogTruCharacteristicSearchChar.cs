/*
 * Carries one characteristic row of a characteristic search: its code and name, a type id, an
 * optional shared catalog entry id and a flag. These are serialized after the base class data.
 * Write and Read each call the base first and then a private method that handles this class's
 * fields in a fixed order, and the reader must match that order exactly.
 */
using Velvotra.Serialization;
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class CatalogTruCharacteristicSearchChar : BaseDataClass, ISerializableListItem, ISerializable
    {
        #region constructors

        public CatalogTruCharacteristicSearchChar() => SetUnchangedState();

        public CatalogTruCharacteristicSearchChar(Stream stream)
            : base(stream)
        {
        }
        #endregion

        #region properties

        /// <summary>
        /// Links the characteristic to a catalog entry.
        /// CatalogTruCharacteristicSearchCharValue.SetContext compares this id with CatalogTRU_Id,
        /// so a null here matches no entry.
        /// </summary>
        [DataMember]
        public int? SharedCatalogTRU_Id {get;set;}
        [DataMember]
        public int CatalogTRUCharacteristicTypes_Id { get; set; }
        [DataMember]
        public string CharacteristicCode { get; set; }
        [DataMember]
        public string CharacteristicName { get; set; }
        [DataMember]
        public bool IsCharDiffsUseless { get; set; }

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
            // Name is written before code, the reverse of declaration order, and ReadUniform
            // follows the same order. Both strings are written raw, so neither may be null.
            IOUtils.WriteNullable(_writer, SharedCatalogTRU_Id);
            _writer.Write(this.CatalogTRUCharacteristicTypes_Id);
            _writer.Write(CharacteristicName);
            _writer.Write(CharacteristicCode);
            _writer.Write(IsCharDiffsUseless);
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

        /// <summary>
        /// The nullable int comes first and is read through IOUtils to pair with WriteNullable on
        /// the write side.
        /// </summary>
        private void ReadUniform(BinaryReader _reader)
        {
            SharedCatalogTRU_Id = IOUtils.ReadNullableInt32(_reader);
            CatalogTRUCharacteristicTypes_Id = _reader.ReadInt32();
            CharacteristicName = _reader.ReadString();
            CharacteristicCode = _reader.ReadString();
            IsCharDiffsUseless = _reader.ReadBoolean();
        }

        public ISerializableListItem OutRead(Stream stream) => new CatalogTruCharacteristicSearchChar(stream);

        #endregion

        #region Перезаписанные методы класса System.Object

        public override string ToString() => $"CatalogTruCharacteristicSearchChar Code={this.CharacteristicCode}, name={this.CharacteristicName}";
        #endregion
    }
}
