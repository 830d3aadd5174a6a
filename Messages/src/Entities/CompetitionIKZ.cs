/*
 * Holds the purchase identification code that one customer has in one competition, along with the
 * customer's name and an optional plan position. The stream constructor must read the fields in
 * exactly the order Write emits them, so the two change together. The nullable PlanRootId is
 * stored as a boolean flag followed by the Int32 only when the flag is true.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// ИКЗ заказчика по конкурсу
    /// </summary>
    [DataContract]
    public class CompetitionIKZ : ISerializable
    {
        /// <summary>
        /// Идентификатор конкурса
        /// </summary>
        [DataMember(Name = "CompId")]
        public int CompId { get; set; }

        /// <summary>
        /// Код заказчика
        /// </summary>
        [DataMember(Name = "CustId")]
        public int CustId { get; set; }

        /// <summary>
        /// Идентификатор корневой позиции плана
        /// </summary>
        [DataMember(Name = "PlanRootId")]
        public int? PlanRootId { get; set; }

        /// <summary>
        /// Идентификационный код закупки
        /// </summary>
        [DataMember(Name = "IKZ")]
        public string IKZ { get; set; }

        /// <summary>
        /// Наименование заказчика
        /// </summary>
        [DataMember(Name = "CustName")]
        public string CustName { get; set; }

        /// <summary>
        /// Номер позиции плана
        /// </summary>
        [DataMember(Name = "PlanPosNumber")]
        public string PlanPosNumber { get; set; }

        /// <summary>
        /// Номер позиции плана для вывода
        /// </summary>
        public string PlanPosNumberText
        {
            get
            {
                // If PlanPosNumber is null, empty or whitespace, the text falls back to the plan
                // root id. For example, a PlanPosNumber of "  " with a PlanRootId of 57 gives
                // "57".
                if (!string.IsNullOrWhiteSpace(PlanPosNumber))
                {
                    return PlanPosNumber;
                }
                // When both PlanPosNumber and PlanRootId are missing, the result is an empty
                // string, not null.
                return PlanRootId?.ToString() ?? string.Empty;
            }
        }

        #region Конструкторы

        public CompetitionIKZ()
        {
        }

        /// <summary>
        /// Из потока
        /// </summary>
        /// <param name="stream"></param>
        public CompetitionIKZ(Stream stream)
        {
            var reader = new BinaryReader(stream);
            CompId = reader.ReadInt32();
            CustId = reader.ReadInt32();
            // If the flag is false, no Int32 follows and PlanRootId stays null.
            if (reader.ReadBoolean())
            {
                PlanRootId = reader.ReadInt32();
            }
            IKZ = reader.ReadString();
            CustName = reader.ReadString();
            PlanPosNumber = reader.ReadString();
        }

        #endregion

        #region Сериализация

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(CompId);
            writer.Write(CustId);
            writer.Write(PlanRootId.HasValue);
            if (PlanRootId.HasValue)
            {
                writer.Write(PlanRootId.Value);
            }
            // Null strings are written as empty ones, because BinaryWriter.Write(string) rejects
            // null; after reading, these properties are "" instead of null.
            writer.Write(IKZ ?? string.Empty);
            writer.Write(CustName ?? string.Empty);
            writer.Write(PlanPosNumber ?? string.Empty);
        }

        #endregion
    }
}
