/*
 * Holds one contract's data for messaging. It also carries the nested detail records: stages,
 * positions, qualifiers, candidates, signatures, guarantee returns, and modification,
 * single-candidate and enforcement data. Read and Write move the object to and from a binary
 * stream in one fixed field order, so the two methods must stay mirror images. Change tracking
 * works in a set order. CreateContractDataClone snapshots the current values, the caller edits,
 * and then SetRowStatus or CheckChanges compares against the snapshot to set RowState. The bool
 * Check* properties act as switches: setting them creates a detail record or marks it Deleted, and
 * the Get* properties expose only records that are not Deleted.
 */
using Velvotra.Common;
using Velvotra.Messages.Entities.Contracts.WPF;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF
{
    [DataContract()]
    public class ContractDataClass : BaseDataClass
    {

        /// <summary>
        /// Hands the stream to the base constructor and does not initialise ContractSigns itself;
        /// on this path the list comes from Read.
        /// </summary>
        public ContractDataClass(Stream stream) : base(stream)
        {
        }

        public ContractDataClass() : base()
        {
            // Only ContractSigns starts as an empty list; every other collection and detail object
            // stays null until it is assigned or read from a stream.
            this.ContractSigns = new List<ContractSignDataClass>();
        }

        #region private members
        /// <summary>
        /// Snapshot of this object's field values, filled by CreateContractDataClone and compared
        /// field by field in SetRowStatus to decide whether the contract counts as Modified.
        /// </summary>
        [DataMember(Name = "_contractData")]
        ContractDataClass _contractDataClone;
        /// <summary>
        /// Backing value for ContractId, assigned only by Read and SetContractId because the public
        /// setter does nothing.
        /// </summary>
        [DataMember(Name = "_contractId")]
        int? _contractId;
        #endregion
        #region public members
        /// <summary>
        /// Working copy of the stages list, built by CloneContractStagesCollection and made the
        /// real list by CommitContractStagesCollectionChanges.
        /// </summary>
        [DataMember(Name = "_contractStagesClone")]
        List<ContractStage> _contractStagesClone;
        [DataMember(Name = "ContractStagesClone")]
        public List<ContractStage> ContractStagesClone
        {
            get
            {
                return _contractStagesClone;
            }
            // The empty setter discards any assigned value, so the list changes only through
            // CloneContractStagesCollection.
            private set
            { }
        }

        [DataMember(Name = "_contractId")]
        public int? ContractId
        {
            get
            {
                return _contractId;
            }
            // The empty setter discards assigned values; SetContractId is the way to change the id
            // from outside.
            private set { }
        }
        [DataMember(Name = "ExtraBudgetCode")]
        public int? ExtraBudgetCode
        {
            get;
            set;
        }
        [DataMember(Name = "BudgetName")]
        public string BudgetName
        {
            get;
            set;
        }
        [DataMember(Name = "BudgetCode")]
        public string BudgetCode
        {
            get;
            set;
        }
        [DataMember(Name = "OKTMOName")]
        public string OKTMOName
        {
            get;
            set;
        }
        [DataMember(Name = "OKTMO")]
        public string OKTMO
        {
            get;
            set;
        }
        [DataMember(Name = "TypeBudget0Id")]
        public int? TypeBudget0Id
        {
            get;
            set;
        }
        [DataMember(Name = "Documents")]
        public string Documents
        {
            get;
            set;
        }
        [DataMember(Name = "DocumentCode")]
        public string DocumentCode
        {
            get;
            set;
        }
        [DataMember(Name = "ReestrDate")]
        public DateTime? ReestrDate
        {
            get;
            set;
        }
        [DataMember(Name = "LotId")]
        public int? LotId
        {
            get;
            set;
        }
        [DataMember(Name = "CustomerId")]
        public int? CustomerId
        {
            get;
            set;
        }
        [DataMember(Name = "CustomerName")]
        public string CustomerName
        {
            get;
            set;
        }
        [DataMember(Name = "ContractStatusCode")]
        public string ContractStatusCode
        {
            get;
            set;
        }
        [DataMember(Name = "ContractStatus")]
        public string ContractStatus
        {
            get;
            set;
        }
        [DataMember(Name = "ContractName")]
        public string ContractName
        {
            get;
            set;
        }
        [DataMember(Name = "CompetitionType")]
        public int? CompetitionType
        {
            get;
            set;
        }
        [DataMember(Name = "DateItog")]
        public DateTime? DateItog
        {
            get;
            set;
        }
        [DataMember(Name = "ContractDate")]
        public DateTime? ContractDate
        {
            get;
            set;
        }
        [DataMember(Name = "ReestrNumber")]
        public string ReestrNumber
        {
            get;
            set;
        }
        [DataMember(Name = "ContractNumber")]
        public string ContractNumber
        {
            get;
            set;
        }
        [DataMember(Name = "ContractSum")]
        public decimal ContractSum
        {
            get;
            set;
        }
        [DataMember(Name = "ContractPriceTypeId")]
        public int? ContractPriceTypeId
        {
            get;
            set;
        }
        [DataMember(Name = "ContractPriceFormula")]
        public string ContractPriceFormula
        {
            get;
            set;
        }
        [DataMember(Name = "SubContractorPercent")]
        public double SubContractorPercent
        {
            get;
            set;
        }
        [DataMember(Name = "EnergyServiceContractInfo")]
        public string EnergyServiceContractInfo
        {
            get;
            set;
        }
        [DataMember(Name = "StartContractDate")]
        public DateTime? StartContractDate
        {
            get;
            set;
        }
        [DataMember(Name = "EndContractDate")]
        public DateTime? EndContractDate
        {
            get;
            set;
        }
        [DataMember(Name = "ContractStages")]
        public IList<ContractStage> ContractStages
        {
            get;
            set;
        }
        [DataMember(Name = "ContractPositions")]
        public IList<ContractPosition> ContractPositions
        {
            get;
            set;
        }
        [DataMember(Name = "ContractQualifiers")]
        public IList<ContractQualifier> ContractQualifiers
        {
            get;
            set;
        }
        [DataMember(Name = "ContractCandidates")]
        public IList<ContractCandiddate> ContractCandidates
        {
            get;
            set;
        }
        [DataMember(Name = "ContractDocuments")]
        public IList<ContractDocument> ContractDocuments
        {
            get;
            set;
        }
        [DataMember(Name = "ContractModificationData")]
        public ContractModificationDataClass ContractModificationData
        {
            get;
            set;
        }
        [DataMember(Name = "ContractSingleCandidateData")]
        public ContractSingleCandidateDataClass ContractSingleCandidateData
        {
            get;
            set;
        }
        [DataMember(Name = "ContractEnforcementData")]
        public ContractEnforcementDataClass ContractEnforcementData
        {
            get;
            set;
        }
        [DataMember(Name = "GuaranteeReturnData")]
        public IList<GuaranteeReturnDataClass> GuaranteeReturnData
        {
            get;
            set;
        }
        [DataMember(Name = "CheckGuarantee")]
        public bool CheckGuarantee
        {
            // True only when enforcement data exists, has a nonzero ContractEnforcementsId and is
            // not Deleted; for example, a record with id 0 still reads false even when its
            // RowState is Added.
            get
            {
                if (ContractEnforcementData != null &&
                    ContractEnforcementData.ContractEnforcementsId != 0 &&
                    ContractEnforcementData.RowState != DataRowState.Deleted)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // True creates the enforcement record if it is missing and undeletes it; false only
            // marks an existing record Deleted, keeping the object so a later true can restore it.
            set
            {
                if (value)
                {
                    ContractEnforcementData = ContractEnforcementData ?? new ContractEnforcementDataClass();
                    ContractEnforcementData.SetUndeleteState();
                }
                else
                {
                    if (ContractEnforcementData != null)
                        ContractEnforcementData.RowState = DataRowState.Deleted;
                }
            }
        }
        [DataMember(Name = "CheckGuaranteeReturn")]
        public bool CheckGuaranteeReturn
        {
            // True when at least one guarantee return record is not Deleted; a null or empty list
            // gives false.
            get
            {
                if (GuaranteeReturnData != null)
                {
                    return GuaranteeReturnData.Any(item => item.RowState != DataRowState.Deleted);
                }
                else
                {
                    return false;
                }
            }
            // True creates an empty list when null and undeletes every existing item, so with an
            // empty list the getter still returns false afterwards; false marks every item Deleted
            // rather than removing it.
            set
            {
                if (value)
                {
                    GuaranteeReturnData = GuaranteeReturnData ?? new List<GuaranteeReturnDataClass>();
                    foreach (var item in GuaranteeReturnData)
                        item.SetUndeleteState();
                }
                else
                {
                    foreach (var item in GuaranteeReturnData)
                        item.RowState = DataRowState.Deleted;
                }
            }
        }

        [DataMember(Name = "CheckModification")]
        public bool CheckModification
        {
            // Same rule as CheckGuarantee: modification data must exist, have a nonzero
            // ContractModificationId and not be Deleted.
            get
            {
                if (ContractModificationData != null &&
                    ContractModificationData.ContractModificationId != 0 &&
                    ContractModificationData.RowState != DataRowState.Deleted)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // True creates or undeletes the modification record; false marks it Deleted while
            // keeping the object and its values.
            set
            {
                if (value)
                {
                    ContractModificationData = ContractModificationData ?? new ContractModificationDataClass();
                    ContractModificationData.SetUndeleteState();
                }
                else
                {
                    if (ContractModificationData != null)
                        ContractModificationData.RowState = DataRowState.Deleted;
                }
            }
        }

        [DataMember(Name = "GetBudgetQualifiers")]
        public object GetBudgetQualifiers
        {
            get
            {
                // Qualifiers with QualifierTypeId 5 go here and every other type goes to
                // GetBudgetOffQualifiers, so the two together cover all qualifiers that are not
                // Deleted. The result is a lazy query that is re-evaluated on each enumeration,
                // and it is null when ContractQualifiers is null.
                return ContractQualifiers?.Where(item => item.QualifierTypeId == 5 && item.RowState != DataRowState.Deleted);
            }
            private set { }
        }
        [DataMember(Name = "GetBudgetOffQualifiers")]
        public object GetBudgetOffQualifiers
        {
            get
            {
                return ContractQualifiers?.Where(item => item.QualifierTypeId != 5 && item.RowState != DataRowState.Deleted);
            }
            private set { }
        }
        [DataMember(Name = "GetContractCandidates")]
        public object GetContractCandidates
        {
            get
            {
                // Lazy filter over candidates that hides Deleted rows; returns null when the list
                // itself is null.
                return ContractCandidates?.Where(item => item.RowState != DataRowState.Deleted);
            }
            private set { }
        }

        [DataMember(Name = "GetContractStagesClone")]
        public object GetContractStagesClone
        {
            get
            {
                // Filters the working copy rather than ContractStages, so it reflects edits made
                // between CloneContractStagesCollection and the commit.
                return _contractStagesClone.Where(stage => stage.RowState != DataRowState.Deleted);
            }
            private set { }
        }
        [DataMember(Name = "GetDamagePayments")]
        public object GetDamagePayments
        {
            get
            {
                // Yields null when either the modification data or its DamagePayments list is
                // null; otherwise it gives the payments that are not Deleted.
                return ContractModificationData?.DamagePayments?.Where(payment => payment.RowState != DataRowState.Deleted);
            }
            private set { }
        }
        /// <summary>
        /// Serialised in the binary stream between candidates and guarantee returns.
        /// </summary>
        [DataMember(Name = "ContractSigns")]
        public IList<ContractSignDataClass> ContractSigns { get; set; }
        [DataMember(Name = "IsRightToConcludePrice")]
        public bool IsRightToConcludePrice { get; set; }
        [DataMember(Name = "DrugPurchase")]
        public bool DrugPurchase { get; set; } 

        #endregion

        /// <summary>
        /// Reads the base fields first and then this class's fields, in exactly the order Write
        /// produces them. Each nullable value is a bool presence flag followed by the value only
        /// when the flag is true.
        /// </summary>
        public override void Read(System.IO.Stream stream)
        {
            base.Read(stream);
            // Writes straight to the backing field because the ContractId setter discards values.
            _contractId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;

            // Unlike the other nullable fields, ExtraBudgetCode and TypeBudget0Id are assigned
            // only when the flag is true, so a false flag leaves whatever value the object already
            // held.
            if (_reader.ReadBoolean()) ExtraBudgetCode = _reader.ReadInt32();
            BudgetCode = _reader.ReadString();
            BudgetName = _reader.ReadString();
            OKTMO = _reader.ReadString();
            OKTMOName = _reader.ReadString();
            if (_reader.ReadBoolean()) TypeBudget0Id = _reader.ReadInt32();
            Documents = _reader.ReadString();
            DocumentCode = _reader.ReadString();
            // Dates go through IOUtils.ReadDateTime, which must match IOUtils.Write on the writing
            // side.
            ReestrDate = _reader.ReadBoolean() ? Velvotra.Common.IOUtils.ReadDateTime(_reader) : (DateTime?)null;
            LotId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            CustomerId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            CustomerName = _reader.ReadString();
            ContractStatusCode = _reader.ReadString();
            ContractStatus = _reader.ReadString();
            ContractName = _reader.ReadString();
            CompetitionType = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            DateItog = _reader.ReadBoolean() ? Velvotra.Common.IOUtils.ReadDateTime(_reader) : (DateTime?)null;
            ContractDate = _reader.ReadBoolean() ? Velvotra.Common.IOUtils.ReadDateTime(_reader) : (DateTime?)null;
            ReestrNumber = _reader.ReadString();
            ContractNumber = _reader.ReadString();
            // ContractSum and SubContractorPercent are fixed-width values with no presence flag,
            // so they always occupy space in the stream.
            ContractSum = _reader.ReadDecimal();
            ContractPriceTypeId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            ContractPriceFormula = _reader.ReadString();
            SubContractorPercent = _reader.ReadDouble();
            EnergyServiceContractInfo = _reader.ReadString();
            StartContractDate = _reader.ReadBoolean() ? Velvotra.Common.IOUtils.ReadDateTime(_reader) : (DateTime?)null;
            EndContractDate = _reader.ReadBoolean() ? Velvotra.Common.IOUtils.ReadDateTime(_reader) : (DateTime?)null;
            // Collections are read in the order stages, positions, qualifiers, candidates,
            // signatures, guarantee returns, matching SetCollectionToStream calls in Write.
            ContractStages = this.GetCollectionFromStream<ContractStage>(stream);
            ContractPositions = this.GetCollectionFromStream<ContractPosition>(stream);
            ContractQualifiers = this.GetCollectionFromStream<ContractQualifier>(stream);
            ContractCandidates = this.GetCollectionFromStream<ContractCandiddate>(stream);
            ContractSigns = this.GetCollectionFromStream<ContractSignDataClass>(stream);
            GuaranteeReturnData = this.GetCollectionFromStream<GuaranteeReturnDataClass>(stream);
            // Each detail object has a presence flag; when it is true, the object's stream
            // constructor consumes its own part of the stream.
            if (_reader.ReadBoolean()) ContractModificationData = new ContractModificationDataClass(stream);
            if (_reader.ReadBoolean()) ContractSingleCandidateData = new ContractSingleCandidateDataClass(stream);
            if (_reader.ReadBoolean()) ContractEnforcementData = new ContractEnforcementDataClass(stream);
            // The two trailing flags are plain booleans read last, matching the final two writes.
            IsRightToConcludePrice = _reader.ReadBoolean();
            DrugPurchase = _reader.ReadBoolean();
        }

        /// <summary>
        /// Mirror of Read: any field added, removed or reordered here must change in Read the same
        /// way, or every later field is misread. For example, LotId = 7 writes true then 7, while a
        /// null LotId writes only false.
        /// </summary>
        public override void Write(System.IO.Stream stream)
        {
            base.Write(stream);
            // The presence flag comes first so Read knows whether an Int32 follows.
            _writer.Write(_contractId.HasValue);
            if (_contractId.HasValue) _writer.Write(_contractId.Value);

            _writer.Write(ExtraBudgetCode.HasValue);
            if (ExtraBudgetCode.HasValue) _writer.Write(ExtraBudgetCode.Value);
            _writer.Write(BudgetCode);
            _writer.Write(BudgetName);
            _writer.Write(OKTMO);
            _writer.Write(OKTMOName);
            _writer.Write(TypeBudget0Id.HasValue);
            if (TypeBudget0Id.HasValue) _writer.Write(TypeBudget0Id.Value);
            _writer.Write(Documents);
            _writer.Write(DocumentCode);
            _writer.Write(ReestrDate.HasValue);
            if (ReestrDate.HasValue) Velvotra.Common.IOUtils.Write(_writer, ReestrDate.Value);
            _writer.Write(LotId.HasValue);
            if (LotId.HasValue) _writer.Write(LotId.Value);
            _writer.Write(CustomerId.HasValue);
            if (CustomerId.HasValue) _writer.Write(CustomerId.Value);
            _writer.Write(CustomerName);
            _writer.Write(ContractStatusCode);
            _writer.Write(ContractStatus);
            _writer.Write(ContractName);
            _writer.Write(CompetitionType.HasValue);
            if (CompetitionType.HasValue) _writer.Write(CompetitionType.Value);
            _writer.Write(DateItog.HasValue);
            if (DateItog.HasValue) Velvotra.Common.IOUtils.Write(_writer, DateItog.Value);
            _writer.Write(ContractDate.HasValue);
            if (ContractDate.HasValue) Velvotra.Common.IOUtils.Write(_writer, ContractDate.Value);
            _writer.Write(ReestrNumber);
            _writer.Write(ContractNumber);
            // Written without a flag because decimal and double here are never null.
            _writer.Write(ContractSum);
            _writer.Write(ContractPriceTypeId.HasValue);
            if (ContractPriceTypeId.HasValue) _writer.Write(ContractPriceTypeId.Value);
            _writer.Write(ContractPriceFormula);
            _writer.Write(SubContractorPercent);
            _writer.Write(EnergyServiceContractInfo);
            _writer.Write(StartContractDate.HasValue);
            if (StartContractDate.HasValue) Velvotra.Common.IOUtils.Write(_writer, StartContractDate.Value);
            _writer.Write(EndContractDate.HasValue);
            if (EndContractDate.HasValue) Velvotra.Common.IOUtils.Write(_writer, EndContractDate.Value);
            // The collection order here is the contract with GetCollectionFromStream calls in
            // Read.
            this.SetCollectionToStream<ContractStage>(ContractStages, stream);
            this.SetCollectionToStream<ContractPosition>(ContractPositions, stream);
            this.SetCollectionToStream<ContractQualifier>(ContractQualifiers, stream);
            this.SetCollectionToStream<ContractCandiddate>(ContractCandidates, stream);
            this.SetCollectionToStream<ContractSignDataClass>(ContractSigns, stream);
            this.SetCollectionToStream<GuaranteeReturnDataClass>(GuaranteeReturnData, stream);
            // A detail object is written as a presence flag followed, if present, by its own Write
            // output.
            _writer.Write(ContractModificationData != null);
            if (ContractModificationData != null) ContractModificationData.Write(stream); 
            _writer.Write(ContractSingleCandidateData != null);
            if (ContractSingleCandidateData != null) ContractSingleCandidateData.Write(stream);
            _writer.Write(ContractEnforcementData != null);
            if (ContractEnforcementData != null) ContractEnforcementData.Write(stream);
            _writer.Write(IsRightToConcludePrice);
            _writer.Write(DrugPurchase);
        }

        /// <summary>
        /// Применить изменения к объекту
        /// </summary>
        public override void ApplyChanges()
        {
            //  Применяем к базовому объекту
            base.ApplyChanges();

            //  Применяем к объектам детализации
            ContractEnforcementData?.ApplyChanges();
            ContractModificationData?.ApplyChanges();
            ContractSingleCandidateData?.ApplyChanges();
            // Collections are processed after the parent and the single detail objects, and the
            // loop enumerates each list directly.
            foreach (var candidate in ContractCandidates)
                candidate.ApplyChanges();
            foreach (var position in ContractPositions)
                position.ApplyChanges();
            foreach (var returnData in GuaranteeReturnData)
                returnData.ApplyChanges();
            foreach (var qualifier in ContractQualifiers)
                qualifier.ApplyChanges();
            foreach (var stage in ContractStages)
                stage.ApplyChanges();
        }

        /// <summary>
        /// Создает копию коллекции ContractStages
        /// </summary>
        public void CloneContractStagesCollection()
        {
            // Builds a new list each call, so any earlier working copy is discarded.
            _contractStagesClone = new List<ContractStage>();
            foreach (var contractStage in ContractStages)
            {
                // Each copy carries only ContractStageId, ContractEndDate and RowState. Other
                // stage properties keep the ContractStage defaults in the copy, so three stages
                // yield three new objects holding just those three values.
                _contractStagesClone.Add(new ContractStage() 
                { 
                    ContractStageId = contractStage.ContractStageId, 
                    ContractEndDate = contractStage.ContractEndDate, 
                    RowState = contractStage.RowState 
                });
            }
        }
        /// <summary>
        /// Применяет изменения коллекции ContracStages
        /// </summary>
        public void CommitContractStagesCollectionChanges()
        {
            // Replaces the stages list with the working copy itself, not a copy of it, so this
            // should follow CloneContractStagesCollection. After the swap both names refer to the
            // same list.
            ContractStages = _contractStagesClone;
        }

        /// <summary>
        /// The only way to change ContractId from outside, since the property's setter does
        /// nothing.
        /// </summary>
        public void SetContractId(int contractId) => this._contractId = contractId; 

        /// <summary>
        /// Создет копии объектов данных
        /// </summary>
        public void CreateContractDataClone()
        {            
            // The snapshot object is created once and reused, so repeated calls overwrite the same
            // instance through CopyData.
            if (_contractDataClone == null)
            {
                _contractDataClone = new ContractDataClass();
            }

            // CopyData from the base class fills the snapshot from this object; the detail objects
            // then take their own snapshots so that their IsChanged can be judged later.
            CopyData<ContractDataClass>(this, _contractDataClone);

            ContractEnforcementData?.CreateContractEnforcementDataClone();
            ContractModificationData?.CreateContractModificationDataClone();
            ContractSingleCandidateData?.CreateContractSingleCandidateDataClone();
            
            foreach (var candidate in ContractCandidates)
                candidate.CreateContractCandidateDataClone();
            foreach (var position in ContractPositions)
                position.CreateContractPositionDataClone();
            foreach (var qualifier in ContractQualifiers)
                qualifier.CreateContractQualifierDataClone();
            foreach (var stage in ContractStages)
                stage.CreateContractStageDataClone();
            foreach (var returnData in GuaranteeReturnData)
                returnData.CreateGuaranteeReturnDataClone();
        }
        /// <summary>
        /// Выставить статусные признаки
        /// </summary>
        public void SetRowStatus()
        {
            // Child statuses are set before the parent's own comparison below, which reads their
            // IsChanged values.
            ContractEnforcementData?.SetRowStatus();
            ContractModificationData?.SetRowStatus();
            ContractSingleCandidateData?.SetRowStatus();

            foreach (var candidate in ContractCandidates)
                candidate.SetRowStatus();
            foreach (var position in ContractPositions)
                position.SetRowStatus(null);
            foreach (var qualifier in ContractQualifiers)
                qualifier.SetRowStatus(null);
            foreach (var stage in ContractStages)
                stage.SetRowStatus();
            foreach (var returnData in GuaranteeReturnData)
                returnData.SetRowStatus();

            // A contract that is not Deleted and has no id, or an id of zero or less, becomes
            // Added; for example, ContractId = 0 gives Added. Otherwise RowState is left unchanged
            // when the contract is Deleted, has no snapshot, or matches the snapshot on every
            // compared field with no changed child. Any difference, such as a new BudgetCode, sets
            // Modified.
            if (RowState != DataRowState.Deleted && (!ContractId.HasValue || ContractId <= 0))
                RowState = DataRowState.Added;
            else if (RowState == DataRowState.Deleted ||
                _contractDataClone == null || (
                BudgetCode == _contractDataClone.BudgetCode &&
                BudgetName == _contractDataClone.BudgetName &&
                CompetitionType == _contractDataClone.CompetitionType &&
                ContractDate == _contractDataClone.ContractDate &&
                ContractName == _contractDataClone.ContractName && 
                ContractNumber == _contractDataClone.ContractNumber && 
                ContractPriceFormula == _contractDataClone.ContractPriceFormula && 
                ContractPriceTypeId == _contractDataClone.ContractPriceTypeId && 
                ContractStatus == _contractDataClone.ContractStatus && 
                ContractStatusCode == _contractDataClone.ContractStatusCode && 
                ContractSum == _contractDataClone.ContractSum && 
                CustomerId == _contractDataClone.CustomerId && 
                CustomerName == _contractDataClone.CustomerName && 
                DateItog == _contractDataClone.DateItog && 
                DocumentCode == _contractDataClone.DocumentCode && 
                Documents == _contractDataClone.Documents && 
                EndContractDate == _contractDataClone.EndContractDate && 
                EnergyServiceContractInfo == _contractDataClone.EnergyServiceContractInfo && 
                ExtraBudgetCode == _contractDataClone.ExtraBudgetCode && 
                LotId == _contractDataClone.LotId && 
                OKTMO == _contractDataClone.OKTMO && 
                OKTMOName == _contractDataClone.OKTMOName && 
                ReestrDate == _contractDataClone.ReestrDate && 
                ReestrNumber == _contractDataClone.ReestrNumber && 
                StartContractDate == _contractDataClone.StartContractDate && 
                SubContractorPercent == _contractDataClone.SubContractorPercent && 
                TypeBudget0Id == _contractDataClone.TypeBudget0Id && 
                RowState == _contractDataClone.RowState &&
                !(ContractEnforcementData?.IsChanged ?? false) && 
                !(ContractModificationData?.IsChanged ?? false) && 
                !(ContractSingleCandidateData?.IsChanged ?? false) && 
                !(ContractCandidates?.Any(candidate => candidate.IsChanged) ?? false) && 
                !(ContractPositions?.Any(position => position.IsChanged) ?? false) && 
                !(ContractQualifiers?.Any(qualifier => qualifier.IsChanged) ?? false) && 
                !(GuaranteeReturnData?.Any(returnData => returnData.IsChanged) ?? false) &&
                !(ContractStages?.Any(stage => stage.IsChanged) ?? false) &&
                DrugPurchase == _contractDataClone.DrugPurchase))
            {
            }
            else
                RowState = DataRowState.Modified;
        }
        /// <summary>
        /// Выставить статусные признаки и проверить наличие изменений 
        /// </summary>
        /// <returns>True - есть изменения, False - нет изменений</returns>
        public bool CheckChanges()
        {
            // Status must be recalculated first, because IsChanged is read from the RowState just
            // set.
            SetRowStatus();
            return IsChanged;
        }

        /// <summary>
        /// Установить значение свойства DrugPurchase в дочерней коллекции ContractPositions 
        /// </summary>
        public void SetDrugPurchase()
        {
            // Copies the parent's DrugPurchase flag to every position; ToList is there only to
            // reach ForEach, and a null ContractPositions does nothing.
            ContractPositions?.ToList().ForEach(p =>
            {
                p.DrugPurchase = DrugPurchase;
            });
        }
    }
}
