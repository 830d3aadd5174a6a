/*
 * Carries a document record (an identifier, a cover identifier, a name and a file path) and
 * converts it to and from a fixed binary layout. Write emits the four fields in order, and the
 * stream constructor reads them back in that same order.
 */
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.CompetitionCommission
{
    public class CompComCoverDoc : ISerializable
    {
        /// <summary>
        /// Идентификатор заявки
        /// </summary>
        public int DocId { get; set; }
        public int CoverId { get; set; }
        public string Name { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// Sets only DocId, so Name and FilePath stay null until they are assigned; both must be
        /// non-null before Write, because BinaryWriter.Write(string) throws on null.
        /// </summary>
        public CompComCoverDoc(int docId)
        {
            this.DocId = docId;
        }

        /// <summary>
        /// Запись состояния класса в поток.
        /// </summary>
        /// <param name="stream">Поток xml документа.</param>
        public void Write(Stream stream)
        {
            System.IO.BinaryWriter w = new BinaryWriter(stream);
            w.Write(DocId);
            w.Write(CoverId);
            w.Write(Name);
            w.Write(FilePath);
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="stream">Поток xml документа</param>
        public CompComCoverDoc(Stream stream)
        {
            System.IO.BinaryReader r = new BinaryReader(stream);

            DocId = r.ReadInt32();
            CoverId = r.ReadInt32();
            Name = r.ReadString();
            FilePath = r.ReadString();
        }
    }
}
