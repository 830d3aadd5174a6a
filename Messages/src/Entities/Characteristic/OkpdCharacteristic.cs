/*
 * Groups the characteristics attached to one Okpd catalog link and tracks a row state for them.
 * The Stream overloads wrap the stream in a binary writer or reader and delegate to the
 * BinaryWriter and BinaryReader overloads. Those overloads define the layout: row state, an
 * optional Okpd link, two flags, then the characteristic list.
 */
using Velvotra.Common;
using Velvotra.Serialization;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace Velvotra.Messages.Entities.Characteristic
{
    public class OkpdCharacteristic : BaseDataClass
    {
        bool _appending;

        public List<TruCharacteristic> Characteristic { get; set; } = new List<TruCharacteristic>();

        public OkpdCharacteristic(Stream stream)
        {
            Read(stream);
        }

        public OkpdCharacteristic()
        {
            // A freshly constructed instance counts as an added row.
            RowState = DataRowState.Added;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public override sealed void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((int)RowState);

            // Okpd is preceded by a presence flag so Read knows whether a CatalogCrossLink
            // follows.
            writer.Write(Okpd != null);
            Okpd?.Write(writer);
            writer.Write(Appending);
            writer.Write(HasDeleteCharacteristic);
            
            SetCollectionToStream(this.Characteristic, writer); // Характеристики
        }

        /// <summary>
        /// Признак новой строки
        /// </summary>
        public void New()
        {
            RowState = DataRowState.Added;
        }

        public void SetChanged()
        {
            // A row still marked Added stays Added, so a new row is never turned into Modified;
            // every other state becomes Modified.
            if (RowState != DataRowState.Added)
                RowState = DataRowState.Modified;
        }

        public override void Read(BinaryReader reader)
        {
            // The state is read first but assigned only at the end, so RowState equals the
            // streamed value once all other fields are set.
            DataRowState state = (DataRowState)reader.ReadInt32();

            if (reader.ReadBoolean())
            {
                Okpd = new CatalogCrossLink(reader);
            }
            Appending = reader.ReadBoolean();
            HasDeleteCharacteristic = reader.ReadBoolean();

            Characteristic = GetCollectionFromStream<TruCharacteristic>(reader); // Характеристики
            RowState = state;
        }

        /// <summary>
        /// Both properties read through Okpd, so Okpd must be set before they are used.
        /// </summary>
        public string OkpdCode => Okpd.Code;
        public string OkpdName => Okpd.Name;
        public CatalogCrossLink Okpd { get; set; }

        public bool Appending
        {
            get { return _appending; }
            set { _appending = value; }
        }
        public bool HasDeleteCharacteristic { get; set; }
    }
}
