/*
 * Carries a penalty accrual return together with its list of payment lines, as a data contract and
 * as a binary record. Read and Write both handle the base part first, then the scalar fields in a
 * fixed order, then the payment list through the base collection helpers. Any change to the order
 * in one method must be made in the other, or every later field is read from the wrong bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    [DataContract]
    public class PenaltyReturnDataClass : BaseDataClass
    {
        #region Properties

        [DataMember(Name = "PenaltyAccrualReturnId")]
        public int? PenaltyAccrualReturnId { get; set; }

        [DataMember(Name = "ReturnDocumentName")] 
        public string ReturnDocumentName { get; set; }

        [DataMember(Name = "DocumentNumber")] 
        public string DocumentNumber { get; set; }

        [DataMember(Name = "DocumentDate")] 
        public DateTime? DocumentDate { get; set; }

        [DataMember(Name = "AccrualAmount")] 
        public decimal AccrualAmount { get; set; }

        [DataMember(Name = "PenaltyPayments")] 
        public IList<PenaltyPaymentItemDataClass> PenaltyPayments { get; set; }

        [DataMember(Name = "TotalPaymentAmount")] 
        public decimal TotalPaymentAmount { get; set; }

        #endregion

        #region Constructors

        public PenaltyReturnDataClass() 
        {
        }

        public PenaltyReturnDataClass(Stream stream) 
        {
            Read(stream);
        }

        #endregion

        public override void Read(Stream stream)
        {
            base.Read(stream);
            // The id and the date use a presence flag; when the flag is false, no value bytes
            // follow and the property stays null.
            PenaltyAccrualReturnId = _reader.ReadBoolean() ? (int?)_reader.ReadInt32() : null;
            ReturnDocumentName = _reader.ReadString();
            DocumentNumber = _reader.ReadString();
            DocumentDate = _reader.ReadBoolean() ? (DateTime?)_reader.ReadDateTime() : null;
            AccrualAmount = _reader.ReadDecimal();
            // In the binary order TotalPaymentAmount comes right after AccrualAmount, not in
            // declaration order. Write uses the same sequence, and moving either line alone
            // misaligns everything read after it.
            TotalPaymentAmount = _reader.ReadDecimal();
            
            // The payment list closes the record and is handed the stream itself, matching the
            // SetCollectionToStream call at the end of Write.
            PenaltyPayments = GetCollectionFromStream<PenaltyPaymentItemDataClass>(stream);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(PenaltyAccrualReturnId.HasValue);
            if (PenaltyAccrualReturnId.HasValue)
            {
                _writer.Write(PenaltyAccrualReturnId.Value);
            }
            // Null strings are stored as empty, so they read back as empty strings.
            _writer.Write(ReturnDocumentName ?? string.Empty);
            _writer.Write(DocumentNumber ?? string.Empty);
            _writer.Write(DocumentDate.HasValue);
            if (DocumentDate.HasValue)
            {
                _writer.Write(DocumentDate.Value);
            }
            _writer.Write(AccrualAmount);
            _writer.Write(TotalPaymentAmount);

            SetCollectionToStream(PenaltyPayments, stream);
        }
    }
}
