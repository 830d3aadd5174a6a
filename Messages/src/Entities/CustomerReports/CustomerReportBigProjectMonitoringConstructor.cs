/*
 * Entity with no fields of its own. Its Stream overloads create a BinaryWriter or BinaryReader,
 * keep it in the base field, and hand it to the matching overload.
 */
using System.IO;

namespace Velvotra.Messages.Entities.CustomerReports
{
    class CustomerReportBigProjectMonitoringConstructor : BaseDataClass
    {
        public CustomerReportBigProjectMonitoringConstructor(Stream stream)
        {
            Read(stream);
        }

        public CustomerReportBigProjectMonitoringConstructor()
        {

        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Sealed, so the read format can change only through the BinaryReader overload.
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
