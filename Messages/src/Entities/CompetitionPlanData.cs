/*
 * Groups four lists and carries them in a binary form in which each list is a count followed by
 * its items, each item serializing itself onto the same stream. The reader must take the lists in
 * the order Write emits them: CompPlan, Qualifier, TypeBudget, Lot. CompPlan holds one plan row
 * with a unit-of-work State and its own fixed binary field order.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class CompetitionPlanData : ISerializable
    {
        [DataMember(Name = "CompPlanList")]
        public List<CompPlan> CompPlanList { get; set; }

        [DataMember(Name = "Qualifiers")]
        public List<Qualifier> Qualifiers { get; set; }

        [DataMember(Name = "TypeBudgetList")]
        public List<TypeBudget> TypeBudgetList { get; set; }

        [DataMember(Name = "LotList")]
        public List<Lot> LotList { get; set; }

        /// <summary>
        /// Leaves all four lists null; each must be assigned before Write, which reads their Count.
        /// </summary>
        public CompetitionPlanData()
        {
        }

        /// <summary>
        /// Always creates all four lists, even for a zero or negative count, so a deserialized
        /// instance can be written back without further setup.
        /// </summary>
        public CompetitionPlanData(Stream stream)
        {
            var reader = new BinaryReader(stream);
            var count = reader.ReadInt32();
            CompPlanList = new List<CompPlan>();
            for (var i = 0; i < count; i++)
            {
                var item = new CompPlan(stream);
                CompPlanList.Add(item);
            }
            count = reader.ReadInt32();
            Qualifiers = new List<Qualifier>();
            for (var i = 0; i < count; i++)
            {
                var item = new Qualifier(stream);
                Qualifiers.Add(item);
            }
            count = reader.ReadInt32();
            TypeBudgetList = new List<TypeBudget>();
            for (var i = 0; i < count; i++)
            {
                var item = new TypeBudget(stream);
                TypeBudgetList.Add(item);
            }
            count = reader.ReadInt32();
            LotList = new List<Lot>();
            for (var i = 0; i < count; i++)
            {
                var item = new Lot(stream);
                LotList.Add(item);
            }
        }

        /// <summary>
        /// Every list must be set here. The writer is not disposed, since that would close the
        /// stream each item's Write also uses.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(CompPlanList.Count);
            foreach (var compplan in CompPlanList)
                compplan.Write(stream);
            writer.Write(Qualifiers.Count);
            foreach (var qualifier in Qualifiers)
                qualifier.Write(stream);
            writer.Write(TypeBudgetList.Count);
            foreach (var typeBudget in TypeBudgetList)
                typeBudget.Write(stream);
            writer.Write(LotList.Count);
            foreach (var lot in LotList)
                lot.Write(stream);
        }
    }

    [DataContract]
    public class CompPlan : ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "CompId")]
        public int CompId { get; set; }

        [DataMember(Name = "LotId")]
        public int LotId { get; set; }

        [DataMember(Name = "LotNumber")]
        public int LotNumber { get; set; }

        [DataMember(Name = "LotName")]
        public string LotName { get; set; }

        [DataMember(Name = "LotSum")]
        public decimal LotSum { get; set; }

        [DataMember(Name = "Year")]
        public int Year { get; set; }

        [DataMember(Name = "Summ")]
        public decimal Summ { get; set; }

        [DataMember(Name = "QualifierCode")]
        public string QualifierCode { get; set; }

        [DataMember(Name = "QualifierTypeId")]
        public int QualifierTypeId { get; set; }

        [DataMember(Name = "PlanPosId")]
        public int? PlanPosId { get; set; }

        [DataMember(Name = "TypeBudgetId")]
        public int TypeBudgetId { get; set; }

        /// <summary>
        /// Besides construction and deserialization, only Delete, SetChanged and SetUnchanged move
        /// State.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// State keeps the enum's default, and LotName and QualifierCode stay null, so both must be
        /// set before Write, which throws on null strings.
        /// </summary>
        public CompPlan()
        {
        }

        /// <summary>
        /// Starts a new row for the given competition, takes Year from the local clock and marks it
        /// Added. LotName is still null here and needs a value before Write.
        /// </summary>
        public CompPlan(int compId)
        {
            CompId = compId;
            Year = System.DateTime.Now.Year;
            QualifierCode = string.Empty;
            State = UnitState.Added;
        }

        /// <summary>
        /// Stream order differs from declaration order, with CompId after PlanPosId; Write mirrors
        /// exactly this sequence, so both must change together.
        /// </summary>
        public CompPlan(Stream stream)
        {
            var reader = new BinaryReader(stream);

            Id = reader.ReadInt32();
            LotId = reader.ReadInt32();
            LotNumber = reader.ReadInt32();
            LotName = reader.ReadString();
            // Decimals are read as the 16-byte form BinaryWriter.Write(decimal) produces.
            LotSum = reader.ReadDecimal();
            Year = reader.ReadInt32();
            Summ = reader.ReadDecimal();
            QualifierCode = reader.ReadString();
            // PlanPosId alone carries a presence flag; when false it stays null and the next four
            // bytes are CompId.
            if (reader.ReadBoolean())
                PlanPosId = reader.ReadInt32();
            CompId = reader.ReadInt32();
            TypeBudgetId = reader.ReadInt32();
            QualifierTypeId = reader.ReadInt32();
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.Write(LotId);
            writer.Write(LotNumber);
            writer.Write(LotName);
            writer.Write(LotSum);
            writer.Write(Year);
            writer.Write(Summ);
            writer.Write(QualifierCode);
            // Example: PlanPosId 7 writes true then 7; null writes only false, and the reader
            // leaves it null.
            writer.Write(PlanPosId != null);
            if (PlanPosId != null)
                writer.Write((int)PlanPosId);
            writer.Write(CompId);
            writer.Write(TypeBudgetId);
            writer.Write(QualifierTypeId);
            writer.Write((int)State);
        }
    }
}
