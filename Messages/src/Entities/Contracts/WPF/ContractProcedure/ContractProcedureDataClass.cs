/*
 * Holds one contract procedure with its optional sections (executions, termination, bank guarantee
 * termination, delay write-off penalty, guarantee payments, cash enforcements, penalties) and
 * carries it both as a data contract and in a hand-written binary stream format. Read and Write
 * must keep the same field order: base fields come first, and each nullable value or section is
 * preceded by a presence flag. ApplyChanges accepts the current state and takes a snapshot.
 * SetRowStatus later compares the live fields against that snapshot to mark the procedure Added or
 * Modified, or to leave RowState as it is. IsChanged combines that state with the sections' own
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    [DataContract]
    public class ContractProcedureDataClass : BaseDataClass
    {
        /// <summary>
        /// Snapshot taken by CreateContractProcedureDataClone, and null until then. While it is
        /// null, SetRowStatus can only mark the procedure Added, when the id is missing or not
        /// positive; otherwise it leaves RowState untouched.
        /// </summary>
        [DataMember(Name = "_contractProcedureDataClone")]
        private ContractProcedureDataClass _contractProcedureDataClone;

        [DataMember(Name = "ContractProcedureDataClone")]
        public ContractProcedureDataClass ContractProcedureDataClone
        {
            get => _contractProcedureDataClone;
            set => _contractProcedureDataClone = value;
        }

        [DataMember(Name = "ContractId")]
        public int ContractId { get; set; }
        /// <summary>
        /// Carried in the binary stream but has no DataMember attribute, so the data-contract form
        /// leaves it out.
        /// </summary>
        public int? RootId { get; set; }

        [DataMember(Name = "ContractProcedureId")]
        public int? ContractProcedureId { get; set; }

        [DataMember(Name = "ReestrNumber")]
        public string ReestrNumber { get; set; }

        [DataMember(Name = "PublishDate")]
        public DateTime? PublishDate { get; set; }

        [DataMember(Name = "VersionNumber")]
        public string VersionNumber { get; set; }

        [DataMember(Name = "ProcedureStatusCode")]
        public string ProcedureStatusCode { get; set; }

        [DataMember(Name = "ProcedureExecutionsData")]
        public ContractProcedureExecutionsDataClass ProcedureExecutionsData { get; set; }

        [DataMember(Name = "TerminationData")]
        public ContractTerminationDataClass TerminationData { get; set; }

        [DataMember(Name = "BankGuaranteeTerminationData")]
        public ContractBankGuaranteeTerminationDataClass BankGuaranteeTerminationData { get; set; }

        [DataMember(Name = "PenaltiesData")]
        public IList<PenaltyItemDataClass> PenaltiesData { get; set; }

        [DataMember(Name = "DelayWriteOffPenaltyData")]
        public ContractDelayWriteOffPenaltyDataClass DelayWriteOffPenaltyData { get; set; }

        [DataMember(Name = "BankGuaranteePaymentsData")]
        public ContractBankGuaranteePaymentsDataClass BankGuaranteePaymentsData { get; set; }

        [DataMember(Name = "HoldCashEnforcementsData")]
        public ContractHoldCashEnforcementsDataClass HoldCashEnforcementsData { get; set; }

        [DataMember(Name = "ModificationReason")]
        public string ModificationReason { get; set; }

        /// <summary>
        /// True when RowState is anything but Unchanged or any present section or penalty reports a
        /// change; a null section counts as unchanged. It reads RowState as last set, so
        /// SetRowStatus should run first after the live fields are edited.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                if (RowState == DataRowState.Unchanged && HoldCashEnforcementsData?.IsChanged != true && BankGuaranteePaymentsData?.IsChanged != true &&
                DelayWriteOffPenaltyData?.IsChanged != true && (PenaltiesData?.Any(panaltyData => panaltyData.IsChanged) != true) && BankGuaranteeTerminationData?.IsChanged != true &&
                TerminationData?.IsChanged != true && ProcedureExecutionsData?.IsChanged != true)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one creates no empty execution section, so
        /// ProcedureExecutionsData stays null when the stream's flag for it is false.
        /// </summary>
        public ContractProcedureDataClass(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Starts with an empty execution section whose Parent points back here, because the clone,
        /// commit and status methods read that section without a null check.
        /// </summary>
        public ContractProcedureDataClass()
        {
            ProcedureExecutionsData = new ContractProcedureExecutionsDataClass
            {
                Parent = this
            };
        }

        /// <summary>
        /// A section whose flag is false keeps whatever value the property already had.
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);

            ContractId = _reader.ReadInt32();
            // Example: a true flag followed by 42 gives RootId 42; a false flag gives null, and no
            // integer is read.
            RootId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            ContractProcedureId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            ReestrNumber = _reader.ReadString();
            PublishDate = _reader.ReadBoolean() ? _reader.ReadDateTime() : (DateTime?)null;
            VersionNumber = _reader.ReadString();
            ProcedureStatusCode = _reader.ReadString();
            ModificationReason = _reader.ReadString();
            // Only the execution and termination sections get Parent set to this procedure on
            // read.
            if (_reader.ReadBoolean()) ProcedureExecutionsData = new ContractProcedureExecutionsDataClass(stream) { Parent = this };
            if (_reader.ReadBoolean()) TerminationData = new ContractTerminationDataClass(stream) { Parent = this };
            if (_reader.ReadBoolean()) BankGuaranteeTerminationData = new ContractBankGuaranteeTerminationDataClass(stream);
            if (_reader.ReadBoolean()) DelayWriteOffPenaltyData = new ContractDelayWriteOffPenaltyDataClass(stream);
            if (_reader.ReadBoolean()) BankGuaranteePaymentsData = new ContractBankGuaranteePaymentsDataClass(stream);
            if (_reader.ReadBoolean()) HoldCashEnforcementsData = new ContractHoldCashEnforcementsDataClass(stream);
            if (_reader.ReadBoolean()) PenaltiesData = GetCollectionFromStream<PenaltyItemDataClass>(stream);
        }

        /// <summary>
        /// Mirror of Read. Any change to the order or to a presence flag must be made in both
        /// methods, or every later field will be read from the wrong bytes.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(ContractId);
            _writer.Write(RootId.HasValue);
            if (RootId.HasValue) _writer.Write(RootId.Value);
            _writer.Write(ContractProcedureId.HasValue);
            if (ContractProcedureId.HasValue) _writer.Write(ContractProcedureId.Value);
            // Null strings are written as empty, so a null ReestrNumber comes back from Read as an
            // empty string.
            _writer.Write(ReestrNumber ?? string.Empty);
            _writer.Write(PublishDate.HasValue);
            if (PublishDate.HasValue) _writer.Write(PublishDate.Value);
            _writer.Write(VersionNumber ?? string.Empty);
            _writer.Write(ProcedureStatusCode ?? string.Empty);
            _writer.Write(ModificationReason ?? string.Empty);
            _writer.Write(ProcedureExecutionsData != null);
            ProcedureExecutionsData?.Write(stream);
            _writer.Write(TerminationData != null);
            TerminationData?.Write(stream);
            _writer.Write(BankGuaranteeTerminationData != null);
            BankGuaranteeTerminationData?.Write(stream);
            _writer.Write(DelayWriteOffPenaltyData != null);
            DelayWriteOffPenaltyData?.Write(stream);
            _writer.Write(BankGuaranteePaymentsData != null);
            BankGuaranteePaymentsData?.Write(stream);
            _writer.Write(HoldCashEnforcementsData != null);
            HoldCashEnforcementsData?.Write(stream);
            _writer.Write(PenaltiesData != null);
            // A null list writes only the false flag; a non-null list, even an empty one, writes
            // true and is then encoded by SetCollectionToStream.
            if (PenaltiesData != null) SetCollectionToStream(PenaltiesData, stream);
        }

        /// <summary>
        /// The snapshot is taken last, so later SetRowStatus calls compare against the values just
        /// accepted by the base and the sections.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            ProcedureExecutionsData?.ApplyChanges();
            TerminationData?.ApplyChanges();
            BankGuaranteeTerminationData?.ApplyChanges();
            DelayWriteOffPenaltyData?.ApplyChanges();
            BankGuaranteePaymentsData?.ApplyChanges();
            HoldCashEnforcementsData?.ApplyChanges();

            CreateContractProcedureDataClone();
        }

        public void CreateContractProcedureDataClone()
        {
            // Copies only the fields that SetRowStatus compares and CommitChanges restores;
            // ContractId and RootId are left out, and the other sections keep snapshots of their
            // own.
            _contractProcedureDataClone = new ContractProcedureDataClass
            {
                ContractProcedureId = ContractProcedureId,
                ModificationReason = ModificationReason,
                PublishDate = PublishDate,
                ReestrNumber = ReestrNumber,
                VersionNumber = VersionNumber,
                ProcedureStatusCode = ProcedureStatusCode
            };
            // A separate execution object holds copies of the scalar fields and RowState, so later
            // edits to the live section do not alter the snapshot.
            _contractProcedureDataClone.ProcedureExecutionsData = new ContractProcedureExecutionsDataClass
            {
                FinalStageExecution = ProcedureExecutionsData.FinalStageExecution,
                OldStageMonth = ProcedureExecutionsData.OldStageMonth,
                OldStageYear = ProcedureExecutionsData.OldStageYear,
                OrdinalNumber = ProcedureExecutionsData.OrdinalNumber,
                StageEndDate = ProcedureExecutionsData.StageEndDate,
                RowState = ProcedureExecutionsData.RowState
            };

            TerminationData?.CreateContractTerminationDataClone();
            BankGuaranteeTerminationData?.CreateContractBankGuaranteeTerminationDataClone();
            DelayWriteOffPenaltyData?.CreateDelayWriteOffPenaltyDataClone();
            BankGuaranteePaymentsData?.CreateContractBankGuaranteePaymentsDataClone();
            HoldCashEnforcementsData?.CreateContractHoldCashEnforcementsDataClone();
        }

        /// <summary>
        /// Refreshes the row states first, then writes the snapshot's values back into the live
        /// procedure and its execution section. The fields end up as captured at the last
        /// ApplyChanges, while RowState reflects any differences found just before. A snapshot must
        /// exist.
        /// </summary>
        public void CommitChanges()
        {
            SetRowStatus();
            ContractProcedureId = _contractProcedureDataClone.ContractProcedureId;
            ModificationReason = _contractProcedureDataClone.ModificationReason;
            PublishDate = _contractProcedureDataClone.PublishDate;
            ReestrNumber = _contractProcedureDataClone.ReestrNumber;
            VersionNumber = _contractProcedureDataClone.VersionNumber;
            ProcedureStatusCode = _contractProcedureDataClone.ProcedureStatusCode;
            ProcedureExecutionsData.FinalStageExecution = _contractProcedureDataClone.ProcedureExecutionsData.FinalStageExecution;
            ProcedureExecutionsData.OldStageMonth = _contractProcedureDataClone.ProcedureExecutionsData.OldStageMonth;
            ProcedureExecutionsData.OldStageYear = _contractProcedureDataClone.ProcedureExecutionsData.OldStageYear;
            ProcedureExecutionsData.OrdinalNumber = _contractProcedureDataClone.ProcedureExecutionsData.OrdinalNumber;
            ProcedureExecutionsData.StageEndDate = _contractProcedureDataClone.ProcedureExecutionsData.StageEndDate;
        }

        /// <summary>
        /// The sections are refreshed before this procedure's own comparison, which reads their
        /// IsChanged flags.
        /// </summary>
        public void SetRowStatus()
        {
            TerminationData?.SetRowStatus();
            BankGuaranteeTerminationData?.SetRowStatus();
            DelayWriteOffPenaltyData?.SetRowStatus();
            BankGuaranteePaymentsData?.SetRowStatus();
            HoldCashEnforcementsData?.SetRowStatus();

            // A missing or non-positive id gives Added without consulting the snapshot. Example: a
            // ContractProcedureId of 0 or null gives Added.
            if (ContractProcedureId is null || ContractProcedureId <= 0)
            {
                RowState = DataRowState.Added;
                return;
            }

            // When every compared field matches and no section or penalty reports a change,
            // RowState is left as it is, so a procedure already marked Modified stays Modified.
            if (_contractProcedureDataClone != null && ContractProcedureId == _contractProcedureDataClone.ContractProcedureId &&
                ModificationReason == _contractProcedureDataClone.ModificationReason && PublishDate == _contractProcedureDataClone.PublishDate &&
                ReestrNumber == _contractProcedureDataClone.ReestrNumber && VersionNumber == _contractProcedureDataClone.VersionNumber &&
                ProcedureStatusCode == _contractProcedureDataClone.ProcedureStatusCode  &&
                ProcedureExecutionsData.FinalStageExecution == _contractProcedureDataClone.ProcedureExecutionsData.FinalStageExecution &&
                ProcedureExecutionsData.OldStageMonth == _contractProcedureDataClone.ProcedureExecutionsData.OldStageMonth &&
                ProcedureExecutionsData.OldStageYear == _contractProcedureDataClone.ProcedureExecutionsData.OldStageYear &&
                ProcedureExecutionsData.OrdinalNumber == _contractProcedureDataClone.ProcedureExecutionsData.OrdinalNumber &&
                ProcedureExecutionsData.StageEndDate == _contractProcedureDataClone.ProcedureExecutionsData.StageEndDate &&
                    !ProcedureExecutionsData.IsChanged &&
                    PenaltiesData?.Any(penalty => penalty.IsChanged) != true &&
                    TerminationData?.IsChanged != true && BankGuaranteeTerminationData?.IsChanged != true &&
                    DelayWriteOffPenaltyData?.IsChanged != true && BankGuaranteePaymentsData?.IsChanged != true &&
                    HoldCashEnforcementsData?.IsChanged != true)
                return;

            // With no snapshot there is no baseline, and RowState keeps its previous value.
            // Otherwise any difference gives Modified, for example VersionNumber "1" against a
            // snapshot value of "2".
            if (_contractProcedureDataClone != null)
                RowState = DataRowState.Modified;
        }
    }
}
