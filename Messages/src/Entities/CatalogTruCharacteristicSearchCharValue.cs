/*
 * Describes a characteristic value to search for: a code, an optional individual catalog entry id,
 * and a quality text or a min/max range. Once SetContext is called, it links that value to the
 * matching characteristics and catalog entries of a search context. Only the id, code, description
 * and range are serialized. CharacteristicName, CatalogTRUCharacteristicTypes_Id and
 * CatalogTRUCodes come from the context, so after a read they hold nothing until SetContext runs
 * again. IsCharacteristicNameEqual caches fuzzy name matches per input string.
 */
using Velvotra.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Data.SqlClient;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class CatalogTruCharacteristicSearchCharValue : BaseDataClass, ISerializableListItem, ISerializable
    {
        #region constructors

        public CatalogTruCharacteristicSearchCharValue() => SetUnchangedState();

        public CatalogTruCharacteristicSearchCharValue(Stream stream)
            : base(stream)
        {
        }

        #endregion

        #region properties

        //Контекст
        public CatalogTruCharacteristicSearchCatalogTru[] Context_catalogTrus { get; private set; }
        public CatalogTruCharacteristicSearchChar[] Context_Chars { get; private set; }

        /// <summary>
        /// Chars are picked by equal code. Without an individual id, the catalog entries are those
        /// whose id equals a picked char's SharedCatalogTRU_Id, so one entry can appear once per
        /// char pointing to it. With an individual id, only that entry is taken. CatalogTRUCodes
        /// drops duplicates: chars with shared ids 5 and 7, whose entries both have code A, give
        /// [A].
        /// </summary>
        public void SetContext(CatalogTruCharacteristicSearchContext context)
        {
            Context_Chars = context.Chars.Where(x => x.CharacteristicCode == this.CharacteristicCode).ToArray();
            if (!this.IndividualCatalogTRU_Id.HasValue)
            {
                Context_catalogTrus = Context_Chars.SelectMany(x => context.catalogTrus.Where(y => y.CatalogTRU_Id == x.SharedCatalogTRU_Id)).ToArray();
            }
            else
            {
                Context_catalogTrus = context.catalogTrus.Where(x => x.CatalogTRU_Id == this.IndividualCatalogTRU_Id).ToArray();
            }
            CatalogTRUCodes = Context_catalogTrus.Select(x => x.CatalogTRUCode).Distinct().ToArray();
        }
        public string[] CatalogTRUCodes { get; set; }

        [DataMember]
        public int? IndividualCatalogTRU_Id { get; set; }
        /// <summary>
        /// This is null before SetContext. After it, an empty Context_Chars makes First() throw
        /// InvalidOperationException. The empty setter discards any assigned value, as does the one
        /// on CharacteristicName.
        /// </summary>
        [DataMember]
        public int? CatalogTRUCharacteristicTypes_Id { get => Context_Chars?.First()?.CatalogTRUCharacteristicTypes_Id; private set { } }
        [DataMember]
        public string CharacteristicName { get => Context_Chars?.First()?.CharacteristicName; private set { } }
        [DataMember]
        public string CharacteristicCode { get; set; }
        [DataMember]
        public string QualityDescription { get; set; }
        [DataMember]
        public decimal? RangeMinValue { get; set; }
        [DataMember]
        public decimal? RangeMaxValue { get; set; }

        /// <summary>
        /// The cache is keyed by input only, so the approximationBorder of the first call for an
        /// input decides the answer for every later call with that input.
        /// </summary>
        Dictionary<string, bool> IsCharacteristicNameEqual_hash = new Dictionary<string, bool>();
        public bool IsCharacteristicNameEqual(string input, float approximationBorder)
        {
            // A null input returns false and is not cached, since a Dictionary key cannot be null.
            if (input == null)
                return false;
            if (!IsCharacteristicNameEqual_hash.ContainsKey(input))
            {
                IsCharacteristicNameEqual_hash.Add(input,CharacteristicName.IsApproximatelyContains(input, approximationBorder));
            }
            return IsCharacteristicNameEqual_hash[input];
        }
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
            // Only these five values go to the stream; the derived name, type id, context arrays
            // and codes do not. CharacteristicCode is written raw and must not be null.
            IOUtils.WriteNullable(_writer, IndividualCatalogTRU_Id);
            _writer.Write(this.CharacteristicCode);
            IOUtils.WriteNullable(_writer, this.QualityDescription);
            IOUtils.WriteNullable(_writer, this.RangeMinValue);
            IOUtils.WriteNullable(_writer, this.RangeMaxValue);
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
            IndividualCatalogTRU_Id = IOUtils.ReadNullableInt32(_reader);
            this.CharacteristicCode = _reader.ReadString();
            this.QualityDescription = IOUtils.ReadNullableString(_reader);
            this.RangeMinValue = IOUtils.ReadNullableDecimal(_reader);
            this.RangeMaxValue = IOUtils.ReadNullableDecimal(_reader);
        }

        public ISerializableListItem OutRead(Stream stream) => new CatalogTruCharacteristicSearchCharValue(stream);

        public void FillSqlCommandParametrs(SqlCommand command)
        {
            return;
        }

        #endregion

        #region Перезаписанные методы класса System.Object

        /// <summary>
        /// The value shown is the first non-null of the quality text, the minimum, then the
        /// maximum.
        /// </summary>
        public override string ToString() => $"CatalogTruCharacteristicSearchCharValue Code={this.CharacteristicCode}, val={this.QualityDescription??this.RangeMinValue?.ToString()??this.RangeMaxValue?.ToString()}";
        #endregion
    }
}
