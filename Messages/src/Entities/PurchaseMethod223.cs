/*
 * Holds a purchase method record and writes or reads it in binary form. Customer and Name go
 * through the shared Serializer, while the other fields use a BinaryWriter or BinaryReader on the
 * same stream, so both kinds of writes must stay interleaved in exactly the order the constructor
 * reads them.
 */
using System;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class PurchaseMethod223 : ISerializable
    {
        public int Id { get; set; }
        public Customer Customer { get; set; }
        public long Code { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
        public DateTime TS { get; set; }
        public bool IsElectronic { get; set; }
        public int PhasesNumber { get; set; }
        public bool IsCompetitive { get; set; }

        public PurchaseMethod223()
        { }

        public PurchaseMethod223(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this.Id = reader.ReadInt32();
            this.Customer = (Customer) Serializer.Deserialize(stream);
            this.Code = reader.ReadInt64();
            this.Name = (string)Serializer.Deserialize(stream);
            this.Active = reader.ReadBoolean();
            // ToBinary and FromBinary keep the DateTime kind along with the ticks.
            this.TS = DateTime.FromBinary(reader.ReadInt64());
            this.IsElectronic = reader.ReadBoolean();
            this.PhasesNumber = reader.ReadInt32();
            this.IsCompetitive = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this.Id);
            Serializer.Serialize(Customer, stream);
            writer.Write(this.Code);
            Serializer.Serialize(Name, stream);
            writer.Write(this.Active);
            writer.Write(this.TS.ToBinary());
            writer.Write(this.IsElectronic);
            writer.Write(this.PhasesNumber);
            writer.Write(this.IsCompetitive);
        }
    }
}
