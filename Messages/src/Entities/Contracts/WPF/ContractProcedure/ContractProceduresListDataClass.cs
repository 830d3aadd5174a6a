/*
 * Wraps a list of contract procedures and a list of qualifiers, encodes both as count-prefixed
 * sequences in a binary stream, and exposes read-only projections for data-contract consumers.
 * Each projection skips rows whose RowState is Deleted and is recomputed on every read; its
 * private setter discards incoming values. CheckChanges refreshes every procedure's row state
 * before asking whether any of them changed.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    [DataContract]
    public class ContractProceduresListDataClass : ISerializable
    {
        [DataMember(Name = "ContractProceduresListData")]
        public IList<ContractProcedureDataClass> ContractProceduresListData { get; set; }

        [DataMember(Name = "ContractQualifiersIzm")]
        public List<ContractQualifier> ContractQualifiersIzm { get; set; }

        /// <summary>
        /// Returned as a deferred query over the live list, so it reflects the list at the moment
        /// it is enumerated. Typed as object, so consumers see no element type.
        /// </summary>
        [DataMember(Name = "GetContractProceduresListData")]
        public object GetContractProceduresListData
        {
            get => ContractProceduresListData.Where(procedure => procedure.RowState != DataRowState.Deleted);
            private set { }
        }

        /// <summary>
        /// Flattens the non-deleted execution items of all non-deleted procedures into a new list.
        /// Each procedure's ProcedureExecutionsData and its item list must be non-null.
        /// </summary>
        [DataMember(Name = "GetContractProceduresExecutionsData")]
        public List<ContractExecutionItemDataClass> GetContractProceduresExecutionsData
        {
            get
            {
                var procedures = ContractProceduresListData.Where(procedure => procedure.RowState != DataRowState.Deleted);
                var executionsData = new List<ContractExecutionItemDataClass>();
                foreach (var procedure in procedures)
                {
                    executionsData.AddRange(procedure.ProcedureExecutionsData.ExecutionItemsData.Where(executionItem => executionItem.RowState != DataRowState.Deleted));
                }

                return executionsData;
            }
            private set { }
        }

        /// <summary>
        /// Same flattening as above, for product-country rows.
        /// </summary>
        [DataMember(Name = "GetContractProductsCountriesData")]
        public List<ContractProductsCountryDataClass> GetContractProductsCountriesData
        {
            get
            {
                var procedures = ContractProceduresListData.Where(procedure => procedure.RowState != DataRowState.Deleted);
                var productsCountriesData = new List<ContractProductsCountryDataClass>();
                foreach (var procedure in procedures)
                {
                    productsCountriesData.AddRange(procedure.ProcedureExecutionsData.ProductsCountriesData.Where(product => product.RowState != DataRowState.Deleted));
                }

                return productsCountriesData;
            }
            private set { }
        }

        /// <summary>
        /// Takes the first non-deleted procedure whose termination has a ContractsCloseId. Failing
        /// that, it takes the first one whose termination has no such id, is Added, and whose
        /// status code is exactly "NEW". Returns null when neither exists, including on an empty
        /// list.
        /// </summary>
        [DataMember(Name = "ContractTerminationData")]
        public ContractTerminationDataClass ContractTerminationData
        {
            get
            {
                var procedures = ContractProceduresListData.Where(procedure => procedure.RowState != DataRowState.Deleted);
                var activeProcedure = procedures.FirstOrDefault(procedure => procedure.TerminationData?.ContractsCloseId != null);
                if (activeProcedure is null)
                    activeProcedure = procedures.FirstOrDefault(procedure => procedure.TerminationData?.ContractsCloseId == null &&
                    procedure.TerminationData?.RowState == DataRowState.Added && procedure.ProcedureStatusCode.Equals("NEW"));

                return activeProcedure?.TerminationData;
            }
            private set { }
        }

        /// <summary>
        /// Returns null rather than an empty sequence when there is no active termination, so
        /// callers and the sum below must handle null.
        /// </summary>
        [DataMember(Name = "GetContractReperationsData")]
        public IEnumerable<ContractReperationItemDataClass> GetContractReperationsData
        {
            get
            {
                var terminationData = ContractTerminationData;
                if (terminationData is null)
                    return null;

                return terminationData.ContractReperationsData.Where(reparation => reparation.RowState != DataRowState.Deleted);
            }
            private set { }
        }

        /// <summary>
        /// Example: reparations with Summ 100 and 50 plus a deleted one of 30 give 150; with no
        /// active termination the result is null.
        /// </summary>
        [DataMember(Name = "GetContractReperationsSumm")]
        public object GetContractReperationsSumm
        {
            get
            {
                var terminationData = GetContractReperationsData;
                return terminationData?.Sum(reparation => reparation.Summ);
            }
            private set { }
        }

        [DataMember(Name = "GetContractQualifiersIzm")]
        public IEnumerable<ContractQualifier> GetContractQualifiersIzm
        {
            get
            {
                return ContractQualifiersIzm?.Where(qualifier => qualifier.RowState != DataRowState.Deleted);
            }
            private set { }
        }

        /// <summary>
        /// Sums only qualifiers with type id 15. A null list gives null, and no matching rows give
        /// zero.
        /// </summary>
        [DataMember(Name = "GetGetContractQualifiersIzmBudgetSumm")]
        public object GetGetContractQualifiersIzmBudgetSumm
        {
            get
            {
                var budget = GetContractQualifiersIzm;
                return budget?.Where(qualifier => qualifier.QualifierTypeId == 15).Sum(qualifier => qualifier.Summ);
            }
            private set { }
        }

        /// <summary>
        /// Same as above, for type id 12.
        /// </summary>
        [DataMember(Name = "GetGetContractQualifiersIzmBudgetOffSumm")]
        public object GetGetContractQualifiersIzmBudgetOffSumm
        {
            get
            {
                var budget = GetContractQualifiersIzm;
                return budget?.Where(qualifier => qualifier.QualifierTypeId == 12).Sum(qualifier => qualifier.Summ);
            }
            private set { }
        }

        /// <summary>
        /// Sums all non-deleted qualifiers, whatever their type.
        /// </summary>
        [DataMember(Name = "GetGetContractQualifiersIzmSumm")]
        public object GetGetContractQualifiersIzmSumm
        {
            get
            {
                var budget = GetContractQualifiersIzm;
                return budget?.Sum(qualifier => qualifier.Summ);
            }
            private set { }
        }

        /// <summary>
        /// Each procedure and qualifier decodes itself from the same stream, so the order must
        /// match Write exactly. A count of zero yields an empty list, not null.
        /// </summary>
        public ContractProceduresListDataClass(Stream stream)
        {
            ContractProceduresListData = new List<ContractProcedureDataClass>();
            var reader = new BinaryReader(stream);
            var count = reader.ReadInt32();
            for (var i = 0; i < count; ++i)
                ContractProceduresListData.Add(new ContractProcedureDataClass(stream));

            ContractQualifiersIzm = new List<ContractQualifier>();
            count = reader.ReadInt32();
            for (var i = 0; i < count; ++i)
                ContractQualifiersIzm.Add(new ContractQualifier(stream));
        }

        /// <summary>
        /// Both lists start empty, so Write and the projections can run on a new instance.
        /// </summary>
        public ContractProceduresListDataClass()
        {
            ContractProceduresListData = new List<ContractProcedureDataClass>();
            ContractQualifiersIzm = new List<ContractQualifier>();
        }

        /// <summary>
        /// Writes each list's Count before its items, the layout the stream constructor expects.
        /// Both lists must be non-null.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(ContractProceduresListData.Count);
            foreach (var contractProcedureData in ContractProceduresListData)
            {
                contractProcedureData.Write(stream);
            }
            writer.Write(ContractQualifiersIzm.Count);
            foreach (var contractQualifiersIzm in ContractQualifiersIzm)
            {
                contractQualifiersIzm.Write(stream);
            }
        }

        /// <summary>
        /// Runs SetRowStatus on every procedure, deleted ones included, before reading IsChanged,
        /// which depends on the RowState that SetRowStatus sets. Because Any runs only after the
        /// loop, every procedure is refreshed even when the first one already changed.
        /// </summary>
        public bool CheckChanges()
        {
            foreach (var contractProcedureData in ContractProceduresListData)
            {
                contractProcedureData.SetRowStatus();
            }

            return ContractProceduresListData.Any(procedure => procedure.IsChanged);
        }
    }
}
