/*
 * Holds one contract together with its positions, candidates, qualifiers, execution records and
 * closing records, and carries them both as a data contract and in a hand-written binary layout.
 * The stream constructor and Write mirror each other: first the contract, then for each of the
 * five lists an Int32 count followed by that many items. Each item reads or writes itself on the
 * same stream. ContractFullPackage reads and writes this section right after the ContractInfo
 * section. ContractsChangeId moves the contract and its newly added child rows from one id to
 * another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;
using static Velvotra.Messages.Entities.Candidate;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractData : ISerializable
    {
        /// <summary>
        /// Every list starts out empty, so Write and the stream constructor can use Count and Add
        /// without null checks even when nothing was filled in.
        /// </summary>
        [DataMember(Name = "_contract")]
        private Contract _contract = new Contract(); //Договор
        [DataMember(Name = "_contractPos")]
        private List<ContractPos> _contractPos = new List<ContractPos>(); //Объекты представления услуг(товаров)
        [DataMember(Name = "_candidates")]
        private List<Candidate> _candidates = new List<Candidate>(); //Исполнители (участники тендера)
        [DataMember(Name = "_contractQualifiers")]
        private List<ContractQualifier> _contractQualifiers = new List<ContractQualifier>(); //Контракты, подлежащие особому контролю со стороны Финансового управления.
        [DataMember(Name = "_contractsExecution")]
        private List<ContractsExecution> _contractsExecution = new List<ContractsExecution>(); //Исполнение обязательств по контракту
        [DataMember(Name = "_contractsClose")]
        private List<ContractsClose> _contractsClose = new List<ContractsClose>(); //Процесс закрытия финансового сопровождения


        [DataMember(Name = "Contract")]
        public Contract Contract
        {
            get { return _contract; }
            set { _contract = value; }
        }

        [DataMember(Name = "ContractPos")]
        public List<ContractPos> ContractPos
        {
            get { return _contractPos; }
            set { _contractPos = value; }
        }

        [DataMember(Name = "Candidates")]
        public List<Candidate> Candidates
        {
            get { return _candidates; }
            set { _candidates = value; }
        }
        [DataMember(Name = "ContractQualifiers")]
        public List<ContractQualifier> ContractQualifiers
        {
            get { return _contractQualifiers; }
            set { _contractQualifiers = value; }
        }
        [DataMember(Name = "ContractsExecution")]
        public List<ContractsExecution> ContractsExecution
        {
            get { return _contractsExecution; }
            set { _contractsExecution = value; }
        }
        [DataMember(Name = "ContractsClose")]
        public List<ContractsClose> ContractsClose
        {
            get { return _contractsClose; }
            set { _contractsClose = value; }
        }


        public ContractData()
        {

        }

        /// <summary>
        /// Reads exactly the layout Write produces. The reader is not disposed, because disposing a
        /// BinaryReader closes the stream that the nested item constructors and the caller still
        /// read from.
        /// </summary>
        public ContractData(Stream stream)
        {
            var reader = new BinaryReader(stream);

            // The contract comes first and has no count before it, as in Write.
            _contract = new Contract(stream);

            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                var pos = new ContractPos(stream);
                _contractPos.Add(pos);
            }

            count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                var candidate = new Candidate(stream);
                _candidates.Add(candidate);
            }

            // Qualifiers, executions and closings follow the candidates. Moving any block here
            // needs the same move in Write, or every later count is read from the wrong bytes.
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var item = new ContractQualifier(stream);
                _contractQualifiers.Add(item);
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var item = new ContractsExecution(stream);
                _contractsExecution.Add(item);
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var item = new ContractsClose(stream);
                _contractsClose.Add(item);
            }

        }

        /// <summary>
        /// Writes the sequence the stream constructor reads. The writer is left undisposed so the
        /// stream stays open for the item writers and for whatever the caller writes next.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            _contract.Write(stream);

            // The count goes before the items so the reader knows how many positions to parse; an
            // empty list writes only 0.
            writer.Write(_contractPos.Count);

            foreach (var pos in _contractPos)
            {
                pos.Write(stream);
            }

            writer.Write(_candidates.Count);

            foreach (var candidate in _candidates)
            {
                candidate.Write(stream);
            }
            writer.Write(_contractQualifiers.Count);
            foreach (var item in _contractQualifiers)
                item.Write(stream);

            writer.Write(_contractsExecution.Count);
            foreach (var item in _contractsExecution)
                item.Write(stream);

            writer.Write(_contractsClose.Count);
            foreach (var item in _contractsClose)
                item.Write(stream);
        }

        /// <summary>
        /// Sets the contract's Id to newId and moves child rows from oldId to newId, but only rows
        /// in the Added state; Unchanged, Changed or Deleted rows keep their id, and candidates are
        /// not scanned. Example: position A has ContractId -1 and is Added, and position B has
        /// ContractId -1 and is Changed. ContractsChangeId(57, -1) sets the contract and A to 57,
        /// while B stays at -1. Note the argument order: the new id comes first.
        /// </summary>
        public void ContractsChangeId(int newId, int oldId)
        {
            // The contract's own Id is replaced without comparing it to oldId.
            _contract.Id = newId;

            for (int i = 0; i < _contractPos.Count; i++)
            {
                if (_contractPos[i].ContractId == oldId && _contractPos[i].State == UnitState.Added)
                {
                    _contractPos[i].ContractId = newId;
                }
            }

            for (int i = 0; i < _contractQualifiers.Count; i++)
            {
                if (_contractQualifiers[i].ContractsId == oldId && _contractQualifiers[i].State == UnitState.Added)
                {
                    _contractQualifiers[i].ContractsId = newId;
                }
            }

            for (int i = 0; i < _contractsExecution.Count; i++)
            {
                if (_contractsExecution[i].ContractsId == oldId && _contractsExecution[i].State == UnitState.Added)
                {
                    _contractsExecution[i].ContractsId = newId;
                }
            }

            for (int i = 0; i < _contractsClose.Count; i++)
            {
                if (_contractsClose[i].ContractsId == oldId && _contractsClose[i].State == UnitState.Added)
                {
                    _contractsClose[i].ContractsId = newId;
                }
            }
        }
    }
}
