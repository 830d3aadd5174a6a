/*
 * Stores one classifier entry and writes it after the base row data as Id, nullable code, nullable
 * name and the actuality flag. Read consumes the same fields in the same order, and the stream
 * constructor goes through Read.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Позиция классификатора КОКС (конструктивные решения, материалы).
    /// </summary>
    public class CatalogKOKS : BaseDataClass
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public bool Actual { get; set; }

        public CatalogKOKS()
        {
        }

        public CatalogKOKS(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.WriteNullable(Code);
            _writer.WriteNullable(Name);
            // Actual is a plain bool, so it is always written, with no presence handling like Code
            // and Name.
            _writer.Write(Actual);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            Code = _reader.ReadNullableString();
            Name = _reader.ReadNullableString();
            Actual = _reader.ReadBoolean();
        }
    }
}
