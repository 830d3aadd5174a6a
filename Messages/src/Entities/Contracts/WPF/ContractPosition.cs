/*
 * Represents one contract line item, including drug-specific data and a list of ContractsPosDrug
 * medications, with change tracking and binary serialization. Two private copies serve different
 * roles: a snapshot from CreateContractPositionDataClone that SetRowStatus compares against by
 * default, and an editing copy from CreateContractPositionEditingDataClone that a caller changes
 * and then applies back with CommitChanges. Write and Read process the base fields, then this
 * class's fields in a fixed order, then the medications. OutRead lets a caller build new items
 * through the protected stream constructor, and ReplaseMnn copies names and, for non-manual
 * entries, classification data from a MnnCatalogItem.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Messages.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF {
    [DataContract]
    public class ContractPosition : BaseDataClass, ISerializableListItem {
        /// <summary>
        /// Baseline snapshot that SetRowStatus uses when no other copy is passed.
        /// </summary>
        [DataMember(Name = "_contractPositionDataClone")]
        private ContractPosition _contractPositionDataClone;

        /// <summary>
        /// Editing copy: a caller changes this instance, and CommitChanges copies its values back.
        /// </summary>
        [DataMember(Name = "_contractPositionEditingDataClone")]
        private ContractPosition _contractPositionEditingDataClone;

        [DataMember(Name = "ContractPositionEditingDataClone")]
        public ContractPosition ContractPositionEditingDataClone {
            get { return _contractPositionEditingDataClone; }
            // The empty setter ignores assignments; only CreateContractPositionEditingDataClone
            // replaces the copy.
            private set { }
        }
        [DataMember(Name = "ContractsPositionId")]
        public int ContractsPositionId { get; set; }

        [DataMember(Name = "OosId")]
        public int? OosId { get; set; }

        [DataMember(Name = "OKPDName")]
        public string OKPDName { get; set; }

        [DataMember(Name = "OKPDCode")]
        public string OKPDCode { get; set; }

        [DataMember(Name = "OKPD")]
        public int? OKPD { get; set; }
        /// <summary>
        /// Empty whenever OKPD has no value, even if the code and name are set; with OKPDCode
        /// "01.1" and OKPDName "Grain" it gives "[01.1] Grain".
        /// </summary>
        public string OKPDCodeName {
            get {
                if (!OKPD.HasValue)
                    return string.Empty;
                return "[" + OKPDCode + "] " + OKPDName;
            }
        }
        [DataMember(Name = "PositionName")]
        public string PositionName { get; set; }

        [DataMember(Name = "EnumName")]
        public string EnumName { get; set; }

        [DataMember(Name = "EnumCode")]
        public string EnumCode { get; set; }

        [DataMember(Name = "Price")]
        public decimal Price { get; set; }

        [DataMember(Name = "Quantity")]
        public decimal Quantity { get; set; }

        [DataMember(Name = "Summ")]
        public decimal Summ { get; set; }

        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DataMember(Name = "DrugPurchase")]
        public bool DrugPurchase { get; set; }
        
        [DataMember(Name = "IsMedicalProduct")]
        public bool IsMedicalProduct { get; set; }

        [DataMember(Name = "MedicalProductCode")]
        public string MedicalProductCode { get; set; }

        [DataMember(Name = "MedicalProductName")]
        public string MedicalProductName { get; set; }

        public string MedicalProductCodeName {
            get {
                // A blank or whitespace code yields the name alone, which may be null; otherwise
                // the code is put in brackets before the name.
                if (string.IsNullOrWhiteSpace(MedicalProductCode))
                    return MedicalProductName;
                return "[" + MedicalProductCode + "] " + MedicalProductName;
            }
        }

        [DataMember(Name = "CatalogMNNName")]
        public string CatalogMNNName { get; set; }

        [DataMember(Name = "IsJNVLP")]
        public bool IsJNVLP { get; set; }

        [DataMember(Name = "UseFullDrugExpirationDate")]
        public bool UseFullDrugExpirationDate { get; set; }

        [DataMember(Name = "DrugExpirationDate")]
        public DateTime? DrugExpirationDate { get; set; }

        /// <summary>
        /// Initialized here, but Read replaces the list with the one built from the stream.
        /// </summary>
        [DataMember(Name = "Medications")]
        public List<ContractsPosDrug> Medications { get; set; } = new List<ContractsPosDrug>();


        protected ContractPosition(Stream stream) {
            Read(stream);
        }

        public ContractPosition() {
        }


        public void CreateContractPositionEditingDataClone() {
            // Copies each field into a new instance on every call. Medications is copied by
            // reference, so the editing copy and this position share one list, and list edits show
            // on both before CommitChanges. RowState is copied too.
            _contractPositionEditingDataClone = new ContractPosition() {
                ContractsPositionId = ContractsPositionId,
                OosId = OosId,
                OKPDName = OKPDName,
                OKPDCode = OKPDCode,
                OKPD = OKPD,
                EnumName = EnumName,
                EnumCode = EnumCode,
                Price = Price,
                Quantity = Quantity,
                Summ = Summ,
                Comment = Comment,
                PositionName = PositionName,
                DrugPurchase = DrugPurchase,
                IsMedicalProduct = IsMedicalProduct,
                MedicalProductCode = MedicalProductCode,
                MedicalProductName = MedicalProductName,
                CatalogMNNName = CatalogMNNName,
                IsJNVLP = IsJNVLP,
                UseFullDrugExpirationDate = UseFullDrugExpirationDate,
                DrugExpirationDate = DrugExpirationDate,
                Medications = Medications,
                RowState = RowState,
            };
        }

        public void CommitChanges() {
            // Must run before the values are copied back: it compares the current values with the
            // edited ones, so any difference marks the row Modified.
            // CreateContractPositionEditingDataClone must have been called first, and RowState is
            // not copied back from the editing copy.
            SetRowStatus(_contractPositionEditingDataClone);
            ContractsPositionId = _contractPositionEditingDataClone.ContractsPositionId;
            OosId = _contractPositionEditingDataClone.OosId;
            OKPDName = _contractPositionEditingDataClone.OKPDName;
            OKPDCode = _contractPositionEditingDataClone.OKPDCode;
            OKPD = _contractPositionEditingDataClone.OKPD;
            EnumName = _contractPositionEditingDataClone.EnumName;
            EnumCode = _contractPositionEditingDataClone.EnumCode;
            Price = _contractPositionEditingDataClone.Price;
            Quantity = _contractPositionEditingDataClone.Quantity;
            Summ = _contractPositionEditingDataClone.Summ;
            Comment = _contractPositionEditingDataClone.Comment;
            PositionName = _contractPositionEditingDataClone.PositionName;
            DrugPurchase = _contractPositionEditingDataClone.DrugPurchase;
            IsMedicalProduct = _contractPositionEditingDataClone.IsMedicalProduct;
            MedicalProductCode = _contractPositionEditingDataClone.MedicalProductCode;
            MedicalProductName = _contractPositionEditingDataClone.MedicalProductName;
            CatalogMNNName = _contractPositionEditingDataClone.CatalogMNNName;
            IsJNVLP = _contractPositionEditingDataClone.IsJNVLP;
            UseFullDrugExpirationDate = _contractPositionEditingDataClone.UseFullDrugExpirationDate;
            DrugExpirationDate = _contractPositionEditingDataClone.DrugExpirationDate;
            Medications = _contractPositionEditingDataClone.Medications;
        }

        public void CreateContractPositionDataClone() {
            if (_contractPositionDataClone == null)
                _contractPositionDataClone = new ContractPosition();
            // The snapshot object is reused across calls; each medication also takes its own
            // snapshot so that its IsChanged can be checked later.
            this.CopyData(this, _contractPositionDataClone);
            foreach (var medication in Medications) {
                medication.CreateContractsPosDrugClone();
            }
        }

        public void SetRowStatus(ContractPosition contractPositionDataClone = null) {
            // The optional argument overrides the stored snapshot, and CommitChanges uses it to
            // compare against the editing copy. When the id is positive and the row is not
            // Deleted, one of the two must be non-null.
            contractPositionDataClone = contractPositionDataClone ?? _contractPositionDataClone;

            // Medications update their own state first, even when this position is Deleted or new.
            foreach (var item in Medications) {
                item.SetRowStatus();
            }

            if (RowState == DataRowState.Deleted)
                return;
            // Any id of 0 or less, including the default 0 of a new instance, marks the position
            // Added.
            if (ContractsPositionId <= 0) {
                RowState = DataRowState.Added;
                return;
            }
            // Every tracked field is compared, along with the medications' IsChanged; a null
            // Medications list counts as unchanged because the != true test treats null as false.
            // Equal values keep the current RowState.
            if (ContractsPositionId == contractPositionDataClone.ContractsPositionId
                && OosId == contractPositionDataClone.OosId
                && OKPDName == contractPositionDataClone.OKPDName
                && OKPDCode == contractPositionDataClone.OKPDCode
                && OKPD == contractPositionDataClone.OKPD
                && EnumName == contractPositionDataClone.EnumName
                && EnumCode == contractPositionDataClone.EnumCode
                && Price == contractPositionDataClone.Price
                && Quantity == contractPositionDataClone.Quantity
                && Summ == contractPositionDataClone.Summ
                && Comment == contractPositionDataClone.Comment
                && PositionName == contractPositionDataClone.PositionName
                && DrugPurchase == contractPositionDataClone.DrugPurchase
                && IsMedicalProduct == contractPositionDataClone.IsMedicalProduct
                && MedicalProductCode == contractPositionDataClone.MedicalProductCode
                && MedicalProductName == contractPositionDataClone.MedicalProductName
                && CatalogMNNName == contractPositionDataClone.CatalogMNNName
                && IsJNVLP == contractPositionDataClone.IsJNVLP
                && UseFullDrugExpirationDate == contractPositionDataClone.UseFullDrugExpirationDate
                && DrugExpirationDate == contractPositionDataClone.DrugExpirationDate
                && Medications?.Any(m => m.IsChanged)!=true) {
                return;
            }
            RowState = DataRowState.Modified;
        }

        public override void Write(Stream stream) {
            base.Write(stream);
            _writer.Write(ContractsPositionId);
            _writer.Write(OosId.HasValue);
            if (OosId.HasValue)
                _writer.Write(OosId.Value);
            _writer.Write(OKPDName ?? string.Empty);
            _writer.Write(OKPDCode ?? string.Empty);
            _writer.Write(OKPD.HasValue);
            if (OKPD.HasValue)
                _writer.Write(OKPD.Value);
            _writer.Write(PositionName ?? string.Empty);
            _writer.Write(EnumName ?? string.Empty);
            _writer.Write(EnumCode ?? string.Empty);
            _writer.Write(Price);
            _writer.Write(Quantity);
            _writer.Write(Summ);
            _writer.Write(Comment ?? string.Empty);
            _writer.Write(DrugPurchase);
            _writer.Write(IsMedicalProduct);
            _writer.Write(MedicalProductCode ?? string.Empty);
            _writer.Write(MedicalProductName ?? string.Empty);
            _writer.Write(CatalogMNNName ?? string.Empty);
            _writer.Write(IsJNVLP);
            _writer.Write(UseFullDrugExpirationDate);
            _writer.Write(DrugExpirationDate.HasValue);
            // Stored as raw Ticks; Read rebuilds it with new DateTime(ticks), so the DateTimeKind
            // comes back as Unspecified whatever it was before.
            if (DrugExpirationDate.HasValue)
                _writer.Write(DrugExpirationDate.Value.Ticks);
            // Medications are written last, after every scalar field, and Read reads them at the
            // same point.
            this.SetCollectionToStream(Medications, stream);
            
        }
        public override void Read(Stream stream) {
            base.Read(stream);
            ContractsPositionId = _reader.ReadInt32();
            OosId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            OKPDName = _reader.ReadString();
            OKPDCode = _reader.ReadString();
            OKPD = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            PositionName = _reader.ReadString();
            EnumName = _reader.ReadString();
            EnumCode = _reader.ReadString();
            Price = _reader.ReadDecimal();
            Quantity = _reader.ReadDecimal();
            Summ = _reader.ReadDecimal();
            Comment = _reader.ReadString();
            DrugPurchase = _reader.ReadBoolean();
            IsMedicalProduct = _reader.ReadBoolean();
            MedicalProductCode = _reader.ReadString();
            MedicalProductName = _reader.ReadString();
            CatalogMNNName = _reader.ReadString();
            IsJNVLP = _reader.ReadBoolean();
            UseFullDrugExpirationDate = _reader.ReadBoolean();
            // A false flag means no ticks were written, and the next item in the stream is the
            // medications collection.
            DrugExpirationDate = _reader.ReadBoolean() ? new DateTime(_reader.ReadInt64()) : (DateTime?)null;
            Medications = this.GetCollectionFromStream<ContractsPosDrug>(stream);
        }
        public ISerializableListItem OutRead(Stream stream) {
            // Gives a caller holding any instance a way to build a new one from the stream, since
            // the stream constructor is protected.
            return new ContractPosition(stream);
        }

		public virtual void ReplaseMnn(MnnCatalogItem mnnItem = null) {

			// With a null item or a null MnnName, CatalogMNNName becomes empty and PositionName
			// keeps its value.
			CatalogMNNName = mnnItem?.MnnName ?? string.Empty;
			PositionName = mnnItem?.MnnName ?? PositionName;
			// Only an item whose IsManual is false updates classification; a null item fails this
			// test, and a manual item keeps the previous OKPD fields and IsJNVLP.
			if (mnnItem?.IsManual == false) {
				// An item without Okpd sets OKPD to null and OKPDCode and OKPDName to empty
				// strings.
				OKPD = mnnItem?.Okpd?.Id;
				OKPDCode = mnnItem?.Okpd?.Code ?? string.Empty;
				OKPDName = mnnItem?.Okpd?.Name ?? string.Empty;
				IsJNVLP = mnnItem?.IsJnvlp ?? false;
            }
        }
    }
}
