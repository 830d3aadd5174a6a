/*
 * Carries one penalty payment line both as a data contract and as a hand-written binary record.
 * The stream constructor runs Read, and Write emits the fields in the same order that Read
 * consumes them after the base part, so the two methods must be changed together.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    [DataContract]
    public class PenaltyPaymentItemDataClass: BaseDataClass
    {
        [DataMember(Name = "PenaltyPaymentItemId")]
        public int? PenaltyPaymentItemId {get; set;}

        [DataMember(Name = "DocumentName")] 
        public string DocumentName { get; set; }
        
        [DataMember(Name = "DocumentNumber")] 
        public string DocumentNumber { get; set; }

        [DataMember(Name = "DocumentDate")] 
        public DateTime? DocumentDate { get; set; }

        [DataMember(Name = "Amount")] 
        public decimal Amount { get; set; }

        #region Constructors

        public PenaltyPaymentItemDataClass(Stream stream) 
        {
            Read(stream);
        }

        public PenaltyPaymentItemDataClass() 
        {
        }

        #endregion

        public override void Read(Stream stream) 
        {
            base.Read(stream);
            // Each nullable value is stored as a bool presence flag, followed by the value only
            // when the flag is true. Read must test the flag first, or every field after it
            // shifts.
            PenaltyPaymentItemId = _reader.ReadBoolean() ? (int?)_reader.ReadInt32() : null;
            DocumentName = _reader.ReadString();
            DocumentNumber = _reader.ReadString();
            DocumentDate = _reader.ReadBoolean() ? (DateTime?)_reader.ReadDateTime() : null;
        }

        public override void Write(Stream stream) 
        {
            base.Write(stream);
            _writer.Write(PenaltyPaymentItemId.HasValue);
            if (PenaltyPaymentItemId.HasValue) 
            {
                _writer.Write(PenaltyPaymentItemId.Value);
            }
            // Null strings are written as empty, so a null DocumentName or DocumentNumber comes
            // back from Read as an empty string, not null.
            _writer.Write(DocumentName ?? string.Empty);
            _writer.Write(DocumentNumber ?? string.Empty);
            _writer.Write(DocumentDate.HasValue);
            if (DocumentDate.HasValue)
            {
                _writer.Write(DocumentDate.Value);
            }
        }
    }
}
