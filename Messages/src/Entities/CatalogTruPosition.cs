/*
 * Describes a catalog position with its code, version, publish date, medical-product data,
 * characteristics and measure units, serialized after the base class data. Write and Read handle
 * the scalar fields in one matching order through the inherited writer and reader. They then
 * handle the characteristics list and the measure-unit list through the base collection helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.MeasureUnits;

namespace Velvotra.Messages.Entities
{
    public class CatalogTruPosition : BaseDataClass
    {
        public int TruId { get; set; }

        /// <summary>
        /// Both lists start empty rather than null. Read replaces them with the lists the helpers
        /// return.
        /// </summary>
        public List<MeasureUnit> MeasureUnits { get; set; } = new List<MeasureUnit>();

        public List<TruCharacteristic> Characteristics { get; set; } = new List<TruCharacteristic>();

        /// <summary>
        /// Запрет на добавление новых характеристик нарушивших обратную совместимость
        /// </summary>
        public bool NoNewFeatures { get; set; }
        public string Code { get; set; }
        public int Version { get; set; }
        public DateTime PublishDate { get; set; }
        public bool MedicalProduct { get; set; }
        public int CountMedicalProductChild { get; set; }

        public CatalogTruPosition()
        {
        }

        public CatalogTruPosition(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            // The base data goes first. The fields below are written through the inherited _writer
            // and must mirror the order in Read.
            base.Write(stream);
            _writer.Write(TruId);
            // Code has no empty-string fallback, and BinaryWriter throws on a null string, so Code
            // must be set before writing.
            _writer.Write(Code);
            _writer.Write(Version);
            IOUtils.Write(_writer, PublishDate);
            _writer.Write(NoNewFeatures);
            _writer.Write(MedicalProduct);
            _writer.Write(CountMedicalProductChild);
            SetCollectionToStream(Characteristics, stream);
            SetImmutableCollectionToStream(MeasureUnits, stream);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            TruId = _reader.ReadInt32();
            Code = _reader.ReadString();
            Version = _reader.ReadInt32();
            PublishDate = IOUtils.ReadDateTime(_reader);
            NoNewFeatures = _reader.ReadBoolean();
            MedicalProduct = _reader.ReadBoolean();
            CountMedicalProductChild = _reader.ReadInt32();
            Characteristics = GetCollectionFromStream<TruCharacteristic>(stream);
            MeasureUnits = GetImmutableCollectionFromStream<MeasureUnit>(stream);
        }
    }
}
