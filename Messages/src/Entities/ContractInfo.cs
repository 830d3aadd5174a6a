/*
 * Carries the lookup lists that go with a contract: trade types, measure units, budget types,
 * qualifiers, statuses, document types, contract types and origin countries. The stream
 * constructor and Write exchange the eight lists, each as an Int32 count followed by that many
 * items. Their order is fixed and differs from the order in which the properties are declared.
 * TypeBudget0 and TypeBudget1 are not stored; each is filtered out of the budget type list on
 * every read. ContractFullPackage puts this section before ContractData on the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;
using Velvotra.Messages.MeasureUnits;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractInfo : ISerializable
    {
        [DataMember(Name = "_tradeTypes")]
        private List<TradeType> _tradeTypes = new List<TradeType>(); //Виды торгов 
        [DataMember(Name = "_measureUnits")]
        private List<MeasureUnit> _measureUnits = new List<MeasureUnit>(); //Единицы измерения
        [DataMember(Name = "_typeBudgetList")]
        private List<TypeBudget> _typeBudgetList = new List<TypeBudget>(); // Перечень типов бюджета ( 1-бюджет 2-внебюджет)
        [DataMember(Name = "_qualifiers")]
        private List<Qualifier> _qualifiers = new List<Qualifier>(); //Классификатор дополнительных информационных данных
        /// <summary>
        /// Statuses use MyItems, while document types and contract types reuse TradeType, so all
        /// three are read and written by those classes' own stream members.
        /// </summary>
        [DataMember(Name = "_statuses")]
        private List<MyItems> _statuses = new List<MyItems>();
        [DataMember(Name = "_documentTypes")]
        private List<TradeType> _documentTypes = new List<TradeType>();
        [DataMember(Name = "_contractsType")]
        private List<TradeType> _contractsType = new List<TradeType>();
        [DataMember(Name = "_originCountries")]
        private List<Countries> _originCountries = new List<Countries>();



        /// <summary>
        /// Declared first but written last: the binary order comes from Write and the stream
        /// constructor, not from the order of the properties here.
        /// </summary>
        [DataMember(Name = "OriginCountries")]
        public List<Countries> OriginCountries
        {
            get { return _originCountries; }
            set { _originCountries = value; }
        }

        [DataMember(Name = "TradeTypes")]
        public List<TradeType> TradeTypes
        {
            get { return _tradeTypes; }
            set { _tradeTypes = value; }
        }

        [DataMember(Name = "MeasureUnits")]
        public List<MeasureUnit> MeasureUnits
        {
            get { return _measureUnits; }
            set { _measureUnits = value; }
        }

        [DataMember(Name = "TypeBudget")]
        public List<TypeBudget> TypeBudget
        {
            get { return _typeBudgetList; }
            set { _typeBudgetList = value; }
        }

        [DataMember(Name = "Qualifiers")]
        public List<Qualifier> Qualifiers
        {
            get { return _qualifiers; }
            set { _qualifiers = value; }
        }

        [DataMember(Name = "Statuses")]
        public List<MyItems> Statuses
        {
            get { return _statuses; }
            set { _statuses = value; }
        }

        [DataMember(Name = "DocumentTypes")]
        public List<TradeType> DocumentTypes
        {
            get { return _documentTypes; }
            set { _documentTypes = value; }
        }
        [DataMember(Name = "ContractsType")]
        public List<TradeType> ContractsType
        {
            get { return _contractsType; }
            set { _contractsType = value; }
        }

        /// <summary>
        /// Builds a new list on every get from the budget types whose Type equals type0, which is
        /// 1, so changes to the returned list do not reach _typeBudgetList. The empty private
        /// setter lets the member take part in data-contract serialization, but any incoming value
        /// is dropped and the getter keeps recomputing.
        /// </summary>
        [DataMember(Name = "TypeBudget0")]
        public List<TypeBudget> TypeBudget0
        {
            get { return _typeBudgetList.Where(t => t.Type == type0).ToList(); }
            private set { }
        }

        /// <summary>
        /// Works like TypeBudget0 but keeps Type equal to 2. A budget type with any other value is
        /// in neither list, but it is still in TypeBudget.
        /// </summary>
        [DataMember(Name = "TypeBudget1")]
        public List<TypeBudget> TypeBudget1
        {
            get { return _typeBudgetList.Where(t => t.Type == type1).ToList(); }
            private set { }
        }

        /// <summary>
        /// These are the constant keys for the two filters: the getters return 1 and 2 and the
        /// setters do nothing, so deserializing these members cannot change them.
        /// </summary>
        [DataMember(Name = "type0")]
        int type0 { get { return 1; } set { } }
        [DataMember(Name = "type1")]
        int type1 { get { return 2; } set { } }

        public ContractInfo()
        { }
        /// <summary>
        /// Reads the eight lists in the order Write emits them. The reader is left undisposed,
        /// since disposing it would close the stream that the item constructors and ContractData
        /// still read from.
        /// </summary>
        public ContractInfo(Stream stream)
        {
            var reader = new BinaryReader(stream);

            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                var tt = new TradeType(stream);
                _tradeTypes.Add(tt);
            }

            count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                var mu = new MeasureUnit(stream);
                _measureUnits.Add(mu);
            }

            count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                var budget = new TypeBudget(stream);
                _typeBudgetList.Add(budget);
            }

            count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                var qual = new Qualifier(stream);
                _qualifiers.Add(qual);
            }

            // Statuses, document types, contract types and origin countries follow the qualifiers.
            // A new list needs its block added at the same place here and in Write.
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _statuses.Add(new MyItems(stream));
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _documentTypes.Add(new TradeType(stream));
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _contractsType.Add(new TradeType(stream));
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _originCountries.Add(new Countries(stream));
            }
        }

        /// <summary>
        /// Writes each list as its count followed by its items; an empty list writes only the count
        /// 0.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(_tradeTypes.Count);

            foreach (var tt in _tradeTypes)
            {
                tt.Write(stream);
            }

            writer.Write(_measureUnits.Count);

            foreach (var mu in _measureUnits)
            {
                mu.Write(stream);
            }

            writer.Write(_typeBudgetList.Count);
            foreach (var budget in _typeBudgetList)
            {
                budget.Write(stream);
            }

            writer.Write(_qualifiers.Count);
            foreach (var qual in _qualifiers)
            {
                qual.Write(stream);
            }

            writer.Write(_statuses.Count);
            foreach (var qual in _statuses)
            {
                qual.Write(stream);
            }
            writer.Write(_documentTypes.Count);
            foreach (var documentType in _documentTypes)
            {
                documentType.Write(stream);
            }
            writer.Write(_contractsType.Count);
            foreach (var contractsType in _contractsType)
            {
                contractsType.Write(stream);
            }
            writer.Write(_originCountries.Count);
            foreach (var orCo in _originCountries)
            {
                orCo.Write(stream);
            }
        }
    }
}
