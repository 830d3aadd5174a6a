/*
 * Carries a lot's id, name, number and sum, plus its guarantees, positions and placing plans, both
 * as lists and as string-keyed dictionaries. It exposes this data in two forms: data contract
 * members and a hand-written binary layout. The stream constructor reads the layout that Write
 * produces, in the same order: id, an optional name, number, sum, then five count-prefixed
 * sections. Child objects read and write themselves on the same stream, between this class's own
 * reads and writes. Both constructors make sure every collection exists, so the binary read can
 * add to them directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class Lot1c : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Number")]
        public int Number { get; set; }

        [DataMember(Name = "Summ")]
        public decimal Summ { get; set; }

        [DataMember(Name = "Guarantees")]
        public List<LotGuarantee> Guarantees { get; set; }

        [DataMember(Name = "LotPositions")]
        public Dictionary<String, LotPosition> LotPositions { get; set; }

        [DataMember(Name = "LotPlacingPlan")]
        public Dictionary<String, PlacingPlan> LotPlacingPlan { get; set; }

        [DataMember(Name = "Positions")]
        public List<LotPosition> Positions { get; set; }

        [DataMember(Name = "PlacingPlans")]
        public List<PlacingPlan> PlacingPlans { get; set; }

        public Lot1c() : base()
        {
            // Every collection is created here, so a new lot can be filled and written without
            // null checks.
            if (Guarantees == null)
            {
                Guarantees = new List<LotGuarantee>();
            }

            if (Positions == null)
            {
                Positions = new List<LotPosition>();
            }

            if (PlacingPlans == null)
            {
                PlacingPlans = new List<PlacingPlan>();
            }

            if (LotPositions == null)
            {
                LotPositions = new Dictionary<String, LotPosition>();
            }

            if (LotPlacingPlan == null)
            {
                LotPlacingPlan = new Dictionary<String, PlacingPlan>();
            }
        }

        public Lot1c(Stream stream)
        {
            BinaryReader binaryReader = new BinaryReader(stream);
            Id = binaryReader.ReadInt32();
            // A flag byte comes before the name; when it is false the name stays null, which
            // matches what Write emits for a null Name.
            if (binaryReader.ReadBoolean())
            {
                Name = binaryReader.ReadString();
            }

            Number = binaryReader.ReadInt32();
            // Read as the 16 bytes BinaryWriter writes for a decimal.
            Summ = binaryReader.ReadDecimal();
            if (Guarantees == null)
            {
                Guarantees = new List<LotGuarantee>();
            }

            if (Positions == null)
            {
                Positions = new List<LotPosition>();
            }

            if (PlacingPlans == null)
            {
                PlacingPlans = new List<PlacingPlan>();
            }

            if (LotPositions == null)
            {
                LotPositions = new Dictionary<String, LotPosition>();
            }

            if (LotPlacingPlan == null)
            {
                LotPlacingPlan = new Dictionary<String, PlacingPlan>();
            }

            // Each section is a 32-bit count followed by that many items, and a count of 0 or less
            // reads no items. The five sections must be read in the order Write emits them.
            for (int guaranteesCount = binaryReader.ReadInt32(); guaranteesCount > 0; guaranteesCount--)
            {
                Guarantees.Add(new LotGuarantee(stream));
            }

            for (int i = binaryReader.ReadInt32(); i > 0; i--)
            {
                Positions.Add(new LotPosition(stream));
            }

            for (int j = binaryReader.ReadInt32(); j > 0; j--)
            {
                PlacingPlans.Add(new PlacingPlan(stream));
            }

            for (int k = binaryReader.ReadInt32(); k > 0; k--)
            {
                // Each entry is a string key followed by the value object; a repeated key makes
                // Dictionary.Add throw.
                LotPositions.Add(binaryReader.ReadString(), new LotPosition(stream));
            }

            for (int l = binaryReader.ReadInt32(); l > 0; l--)
            {
                LotPlacingPlan.Add(binaryReader.ReadString(), new PlacingPlan(stream));
            }
        }

        public void Write(Stream stream)
        {
            // All five collections must be non-null here, since their Count is read
            // unconditionally.
            BinaryWriter binaryWriter = new BinaryWriter(stream);
            binaryWriter.Write(Id);
            // Presence flag, so the reader knows whether a string follows.
            binaryWriter.Write((Name != null ? true : false));
            if (Name != null)
            {
                binaryWriter.Write(Name);
            }

            binaryWriter.Write(Number);
            binaryWriter.Write(Summ);
            binaryWriter.Write(Guarantees.Count);
            for (int i = 0; i < Guarantees.Count; i++)
            {
                Guarantees[i].Write(stream);
            }

            binaryWriter.Write(Positions.Count);
            for (int j = 0; j < Positions.Count; j++)
            {
                Positions[j].Write(stream);
            }

            binaryWriter.Write(PlacingPlans.Count);
            for (int k = 0; k < PlacingPlans.Count; k++)
            {
                PlacingPlans[k].Write(stream);
            }

            // Dictionary entries are written in the dictionary's enumeration order, key first,
            // then the value's own Write.
            binaryWriter.Write(LotPositions.Count);
            foreach (KeyValuePair<String, LotPosition> lotPosition in LotPositions)
            {
                binaryWriter.Write(lotPosition.Key);
                lotPosition.Value.Write(stream);
            }

            binaryWriter.Write(LotPlacingPlan.Count);
            foreach (KeyValuePair<String, PlacingPlan> keyValuePair in LotPlacingPlan)
            {
                binaryWriter.Write(keyValuePair.Key);
                keyValuePair.Value.Write(stream);
            }
        }
    }
}
