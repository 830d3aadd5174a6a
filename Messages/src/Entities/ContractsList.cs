using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Tree of contracts with a total count and total price supplied by the creator, so they are
    /// not recomputed from the list.
    /// </summary>
    [DataContract]
    public class ContractsList : ISerializable
    {
        [DataMember(Name = "_contracts")]
        List<Contract> _contracts = new List<Contract>();
        /// <summary>
        /// Left for serializers; the initialiser makes sure the list is never null.
        /// </summary>
        private ContractsList() { }

        [DataMember(Name = "_count")]
        int _count;

        [DataMember(Name = "_totalSum")]
        decimal _totalSum;

        /// <summary>Деревообразный список контрактов
        /// Содержит список контрактов верхнего уровня, корректировки и уточнения всех уровней. 
        /// </summary>
        [DataMember(Name = "Contracts")]
        public List<Contract> Contracts { get { return _contracts; } private set { } }

        /// <summary>Количество контрактов во всем списке (включая уточнения первого и последующих уровней корректировок)
        /// </summary>
        [DataMember(Name = "Count")]
        public int Count { get { return _count; } private set { } }

        /// <summary>Цена всех контрактов во всем списке
        /// (включает цену контрактов всех уровней усточнений и корректировок)
        /// </summary>
        [DataMember(Name = "TotalSum")]
        public decimal TotalSum { get { return _totalSum; } private set { } }

        public ContractsList(List<Contract> contracts, int count, decimal totalSum)
        {
            _contracts = contracts;
            _count = count;
            _totalSum = totalSum;
        }

        public ContractsList(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // Count prefix, then each contract read from the same stream in turn.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Contract builds its own reader over the stream; this works because BinaryReader
                // reads only the bytes it asks for.
                _contracts.Add(new Contract(stream));
            }
            _count = reader.ReadInt32();
            _totalSum = reader.ReadDecimal();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // The contracts are written before _count and _totalSum, matching the reader.
            writer.Write(_contracts.Count);
            foreach (var item in _contracts)
            {
                item.Write(stream);
            }
            writer.Write(_count);
            writer.Write(_totalSum);
        }
    }
}
