using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.CompetitionCommission
{
    /// <summary>
    /// Кандидат в члены конкурсной комиссии
    /// </summary>
    public class CompComCandidate : ISerializable
    {
        /// <summary>
        /// Идентификатор кандидата
        /// </summary>
        public int CandidateId { get; set; }
        /// <summary>
        /// ФИО кандидата
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// Юридический адрес кандидата
        /// </summary>
        public string AddressLegal { get; set; }
        /// <summary>
        /// ИНН кандидата
        /// </summary>
        public string INN { get; set; }
        /// <summary>
        /// КПП кандидата
        /// </summary>
        public string KPP { get; set; }
        /// <summary>
        /// Дата регистрации кандидата
        /// </summary>
        public System.DateTime DateRegistration { get; set; }

        // конструктор для формирования
        public CompComCandidate(string fullName, string addressLegal, string inn, string kpp, int candidateId)
        {
            this.CandidateId = candidateId;
            this.FullName = fullName;
            this.AddressLegal = addressLegal;
            this.INN = inn;

            this.KPP = kpp;
        }
        /// <summary>
        /// Запись состояния класса в поток.
        /// </summary>
        /// <param name="stream">Поток xml документа.</param>
        public void Write(Stream stream)
        {
            // BinaryWriter.Write(string) throws on null, so every string field must be set before
            // writing; the order must match the stream constructor.
            System.IO.BinaryWriter w = new BinaryWriter(stream);
            w.Write(FullName);
            w.Write(AddressLegal);
            w.Write(INN);
            w.Write(KPP);
            // The identifier goes last here, unlike most records, so the reader must also take it
            // last.
            w.Write(CandidateId);
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="stream">Поток xml документа</param>
        public CompComCandidate(Stream stream)
        {
            // DateRegistration is not part of the stream format and keeps its default value after
            // reading.
            System.IO.BinaryReader r = new BinaryReader(stream);

            FullName = r.ReadString();
            AddressLegal = r.ReadString();
            INN = r.ReadString();
            KPP = r.ReadString();
            CandidateId = r.ReadInt32();
        }
    }
}
