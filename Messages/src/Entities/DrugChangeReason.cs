using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Причина изменения сведений о лекарственном препарате (элемент справочника).
    /// </summary>
    public class DrugChangeReason : IdNameListItem
    {
        public DrugChangeReason()
        {
        }

        public DrugChangeReason(Stream stream)
        {
            Read(stream);
        }

        public override ISerializableListItem OutRead(Stream stream)
        {
            return new DrugChangeReason(stream);
        }
    }
}
