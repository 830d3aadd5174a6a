using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Шапка договора по контракту (реестр договоров). Клиент только передает ее серверу и обратно,
    /// поэтому здесь лишь идентификатор; null - договор еще не сохранен.
    /// </summary>
    public class DogovorReport : BaseDataClass
    {
        public int? Id { get; set; }

        public DogovorReport()
        {
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadNullableInt();
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.WriteNullable(Id);
        }
    }
}
