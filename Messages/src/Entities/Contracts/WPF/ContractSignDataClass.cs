/*
 * Holds one contract signature record (user, sign and unsign dates, active flag) and moves it
 * through a binary layout that Write and Read must keep in step; CreateOriginalCopy snapshots the
 * current values.
 */
using Velvotra.Common;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF
{
    [DataContract]
    public class ContractSignDataClass : BaseDataClass
    {
        [DataMember(Name = "ContractSignId")]
        public int ContractSignId { get; set; }

        [DataMember(Name = "UserId")]
        public string UserId { get; set; }

        [DataMember(Name = "SignDate")]
        public DateTime? SignDate { get; set; }

        [DataMember(Name = "UnsignDate")]
        public DateTime? UnsignDate { get; set; }

        [DataMember(Name = "IsActive")]
        public bool IsActive { get; set; }

        [DataMember(Name = "_contractSignData")]
        private ContractSignDataClass _contractSignData;

        public ContractSignDataClass(Stream stream)
        {
            Read(stream);
        }

        public ContractSignDataClass()
        {

        }

        /// <summary>
        /// Each nullable date is written as a presence flag followed by the value only when one is
        /// present, so a null date costs one flag and no value; a null UserId is written as an
        /// empty string.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(ContractSignId);
            _writer.Write(UserId ?? string.Empty);
            _writer.Write(SignDate.HasValue);

            if (SignDate.HasValue)
            {
                _writer.Write(SignDate.Value);
            }

            _writer.Write(UnsignDate.HasValue);

            if (UnsignDate.HasValue)
            {
                _writer.Write(UnsignDate.Value);
            }

            _writer.Write(IsActive);
        }

        /// <summary>
        /// Reads each date flag first and reads the value only when the flag is true, mirroring
        /// Write; a UserId saved as null comes back empty.
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            ContractSignId = _reader.ReadInt32();
            UserId = _reader.ReadString();

            SignDate = _reader.ReadBoolean() == false
                ? (DateTime?)null
                : _reader.ReadDateTime();

            UnsignDate = _reader.ReadBoolean() == false
                ? (DateTime?)null
                : _reader.ReadDateTime();

            IsActive = _reader.ReadBoolean();
        }

        /// <summary>
        /// Builds a fresh copy on every call, RowState included, replacing any earlier snapshot.
        /// </summary>
        public void CreateOriginalCopy()
        {
            this._contractSignData = new ContractSignDataClass()
            {
                ContractSignId = this.ContractSignId,
                SignDate = this.SignDate,
                UnsignDate = this.UnsignDate,
                UserId = this.UserId,
                IsActive = this.IsActive,
                RowState = this.RowState
            };
        }
    }
}
