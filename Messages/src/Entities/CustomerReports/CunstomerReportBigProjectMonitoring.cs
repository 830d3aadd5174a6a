/*
 * Report entity carrying an ID, a contract flag and a list of contract info entries. Its Stream
 * overloads wrap the stream in a BinaryWriter or BinaryReader, keep it in the base field, and pass
 * it to the matching writer or reader overload.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.CustomerReports
{
    class CunstomerReportBigProjectMonitoring : BaseDataClass
    {
        public int Id { get; set; }
        public bool NeedInContract { get; set; }
        public List<CustomerReportContractInfo> ContractInfo { get; set; } = new List<CustomerReportContractInfo>();
        #region ctor

        public CunstomerReportBigProjectMonitoring(Stream stream)
        {
            Read(stream);
        }

        public CunstomerReportBigProjectMonitoring()
        {

        }
        #endregion
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Sealed, so subclasses can change the read format only through the BinaryReader overload.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
        }

        public override void Read(BinaryReader reader)
        {
        }
    }
}
