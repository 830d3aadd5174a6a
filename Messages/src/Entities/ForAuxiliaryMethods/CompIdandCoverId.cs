using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.ForAuxiliaryMethods
{
    /// <summary>
    /// вспомогательный класс для взятия из фрагмента DataTable а график заключения
    /// </summary>
    [DataContract()]
    public class CompIdandCoverId : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Идентификатор лота конкурсной документации
        /// </summary>
        [DataMember(Name = "CompId")]
        public int CompId { get; set; }
        /// <summary>
        /// Идентификатор обоснования
        /// </summary>
        [DataMember(Name = "CoverId")]
        public int CoverId { get; set; }

        public CompIdandCoverId()
        {
        }
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="stream">Поток xml документа</param>
        public CompIdandCoverId(Stream stream) : this()
        {
            // The reader is not disposed, so the caller keeps ownership of the stream; the two
            // ints must be read in the order Write emits them.
            System.IO.BinaryReader r = new BinaryReader(stream);

            CompId = r.ReadInt32();
            CoverId = r.ReadInt32();

        }
        /// <summary>
        /// Запись состояния класса в поток.
        /// </summary>
        /// <param name="stream">Поток xml документа.</param>
        public void Write(Stream stream)
        {
            // The writer is neither flushed nor disposed, leaving the stream open for the next
            // record; the field order here must match the stream constructor.
            System.IO.BinaryWriter w = new BinaryWriter(stream);
            w.Write(CompId);
            w.Write(CoverId);

        }

    }
}
