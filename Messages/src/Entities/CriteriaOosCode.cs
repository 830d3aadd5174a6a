/*
 * Code-and-name pair that serializes through BaseDataClass: the writer-based Write appends Code
 * then Name after the base fields, Read takes them back in the same order after base.Read, and
 * OutRead lets list serializers build each item from a stream.
 */
using Velvotra.Common;
using Velvotra.Serialization;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class CriteriaOosCode : BaseDataClass, ISerializableListItem
    {
        public CriteriaOosCode()
        {
            SetUnchangedState();
        }

        /// <summary>
        /// Конструктор для чтения объекта из потока
        /// </summary>
        /// <param name="stream"></param>
        public CriteriaOosCode(Stream stream)
            : base(stream)
        {
            ;
        }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        public override void Write(Stream stream)
        {
            base.Write(stream);
        }

        public override void Write(BinaryWriter _writer)
        {
            base.Write(_writer);

            _writer.WriteNullable(Code);
            _writer.WriteNullable(Name);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);

            // Must consume values in exactly the order Write(BinaryWriter) produced them; _reader
            // is the base class field, used only after base.Read(stream) has run.
            Code = _reader.ReadNullableString();
            Name = _reader.ReadNullableString();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            // Works as a factory: the instance it is called on is not used, and each call builds a
            // new item from the stream's current position.
            return new CriteriaOosCode(stream);
        }
    }
}
