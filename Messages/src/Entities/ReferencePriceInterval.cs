using System;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Интервал количества для референтной цены МНН. Граница, которой нет, не ограничивает интервал.
    /// Меньшим считается более узкий интервал (при равной ширине — с меньшей нижней границей).
    /// В потоке: Id, МНН, границы и цена с флагами наличия.
    /// </summary>
    public class ReferencePriceInterval : ISerializableListItem, IComparable<ReferencePriceInterval>
    {
        public int Id { get; set; }

        public int? MnnId { get; set; }

        public decimal? MinQuantity { get; set; }

        public decimal? MaxQuantity { get; set; }

        public decimal? Price { get; set; }

        /// <summary>
        /// Задана хотя бы одна граница
        /// </summary>
        public bool HasLimit => MinQuantity.HasValue || MaxQuantity.HasValue;

        public decimal RealMinLimit => MinQuantity ?? decimal.MinValue;

        public decimal RealMaxLimit => MaxQuantity ?? decimal.MaxValue;

        public ReferencePriceInterval()
        {
        }

        public ReferencePriceInterval(Stream stream)
        {
            Read(stream);
        }

        public int CompareTo(ReferencePriceInterval other)
        {
            int result = (RealMaxLimit / 2 - RealMinLimit / 2).CompareTo(other.RealMaxLimit / 2 - other.RealMinLimit / 2);
            return result != 0 ? result : RealMinLimit.CompareTo(other.RealMinLimit);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            MnnId = reader.ReadNullableInt();
            MinQuantity = reader.ReadNullableDecimal();
            MaxQuantity = reader.ReadNullableDecimal();
            Price = reader.ReadNullableDecimal();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new ReferencePriceInterval(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(MnnId);
            writer.WriteNullable(MinQuantity);
            writer.WriteNullable(MaxQuantity);
            writer.WriteNullable(Price);
        }
    }
}
