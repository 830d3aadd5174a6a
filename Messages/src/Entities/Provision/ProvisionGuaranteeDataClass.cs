/*
 * Holds one provision guarantee: its sum, percent, type, a null-guarantee flag and an optional
 * guarantee id. These are read and written after the BaseDataClass part of the stream, in the same
 * order on both sides.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Provision
{
    public class ProvisionGuaranteeDataClass : BaseDataClass
    {
        /// <summary>
        /// Not part of the binary form, so Read and Write leave it untouched.
        /// </summary>
        public ProvisionGuaranteeDataClass  _provisionGuaranteeData { get; set; }
        public int? GuaranteeId { get; set; }
        public decimal Summ { get; set; }
        public decimal Percent { get; set; }
        public int GuaranteeTypeId { get; set; }
        public bool IsNullGuarantee { get; set; }
        public ProvisionGuaranteeDataClass()
        {
            
        }
        public ProvisionGuaranteeDataClass(Stream stream) : base(stream)
        {
        }
        public override void Read(Stream stream)
        {
            base.Read(stream);
            Summ= _reader.ReadDecimal();
            Percent = _reader.ReadDecimal();
            GuaranteeTypeId= _reader.ReadInt32();
            IsNullGuarantee= _reader.ReadBoolean();
            // A boolean flag says whether an id follows; when it is false, GuaranteeId keeps
            // whatever value it already had.
            if (_reader.ReadBoolean())
            {
                GuaranteeId = _reader.ReadInt32();
            }
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Summ);
            _writer.Write(Percent);
            _writer.Write(GuaranteeTypeId);
            _writer.Write(IsNullGuarantee);
            // With an id the output is a true flag plus the Int32, five bytes in all; without one
            // it is only a false flag, one byte.
            _writer.Write(GuaranteeId.HasValue);
            if (GuaranteeId.HasValue)
            {
                _writer.Write(GuaranteeId.Value);
            }
        }
    }
}
