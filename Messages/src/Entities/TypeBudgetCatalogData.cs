/*
 * Bundles four catalog lists that can be carried by data contract serialization through the
 * DataMember attributes or by a custom binary layout. The binary form has four sections in fixed
 * order: type budgets, municipal types, budget levels and OosTypeBudget items. Each section is an
 * Int32 count followed by that many items, each written by the item's own Write. The stream
 * constructor reads the sections in the same order and builds each item with its stream
 * constructor, so every item must consume exactly the bytes its Write produced.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class TypeBudgetCatalogData : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "TypeBudgetList")]
        public List<TypeBudget> TypeBudgetList
        {
            get => _typeBudgetList;
            set => _typeBudgetList = value;
        }

        [DataMember(Name = "MunicipalTypeList")]
        public List<MunicipalType> MunicipalTypeList
        {
            get => _municipalTypeList;
            set => _municipalTypeList = value;
        }

        [DataMember(Name = "BudgetLevelList")]
        public List<BudgetLevel> BudgetLevelList
        {
            get => _budgetLevelList;
            set => _budgetLevelList = value;
        }

        [DataMember(Name = "OosTypeBudgetList")]
        public List<OosTypeBudget> OosTypeBudgetList
        {
            get => _oosTypeBudgetList;
            set => _oosTypeBudgetList = value;
        }

        [DataMember(Name = "_typeBudgetList")]
        private List<TypeBudget> _typeBudgetList = new List<TypeBudget>();

        [DataMember(Name = "_municipalTypeList")]
        private List<MunicipalType> _municipalTypeList = new List<MunicipalType>();

        [DataMember(Name = "_budgetLevelList")]
        private List<BudgetLevel> _budgetLevelList = new List<BudgetLevel>();

        [DataMember(Name = "_oosTypeBudgetList")]
        private List<OosTypeBudget> _oosTypeBudgetList = new List<OosTypeBudget>();

        public TypeBudgetCatalogData()
        {
        }

        public TypeBudgetCatalogData(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // A count of zero or less skips its section's loop, and the next Int32 is then read as
            // the following section's count.
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                _typeBudgetList.Add(new TypeBudget(stream));
            }

            count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                _municipalTypeList.Add(new MunicipalType(stream));
            }

            count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                _budgetLevelList.Add(new BudgetLevel(stream));
            }

            count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                _oosTypeBudgetList.Add(new OosTypeBudget(stream));
            }
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // Counts go through the BinaryWriter and items through their own Write on the same
            // stream, alternating in the order the constructor expects. A list set to null through
            // its property makes this throw at Count.
            writer.Write(_typeBudgetList.Count);
            foreach (var typeBudget in _typeBudgetList)
            {
                typeBudget.Write(stream);
            }

            writer.Write(_municipalTypeList.Count);
            foreach (var municipalType in _municipalTypeList)
            {
                municipalType.Write(stream);
            }

            writer.Write(_budgetLevelList.Count);
            foreach (var budgetLevel in _budgetLevelList)
            {
                budgetLevel.Write(stream);
            }

            writer.Write(_oosTypeBudgetList.Count);
            foreach (var typeBudget in _oosTypeBudgetList)
            {
                typeBudget.Write(stream);
            }
        }
    }
}
