/*
 * Plan record whose stream form is the base row state followed by the Id. Read must consume the
 * fields in the same order Write emits them, or the Id is read from the wrong bytes.
 */
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    /// <summary>
    /// План-график 2020.
    /// В потоке: состояние, Id.
    /// </summary>
    public class TenderPlan2020 : BaseDataClass
    {
        public int Id { get; set; }

        public TenderPlan2020()
        {
        }

        public TenderPlan2020(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            // Relies on base.Read having set _reader to a reader over this stream.
            Id = _reader.ReadInt32();
        }
    }
}
