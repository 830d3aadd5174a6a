/*
 * Carries one purchase plan version as a message row: the base class part, then a single Int32 Id,
 * read back in the same order that Write puts them.
 */
using System.IO;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    /// <summary>
    /// Данные плана закупок (версии плана).
    /// В потоке: состояние, Id.
    /// </summary>
    public class PurchasePlanData : BaseDataClass
    {
        public int Id { get; set; }

        public PurchasePlanData()
        {
        }

        public PurchasePlanData(Stream stream)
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
            Id = _reader.ReadInt32();
        }
    }
}
