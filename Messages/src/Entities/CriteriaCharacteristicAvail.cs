using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Доступность данных по индикатору (элемент справочника; на него ссылается UniformLotCriteria.CriteriaCharacteristicAvail_Id).
    /// </summary>
    public class CriteriaCharacteristicAvail : IdNameListItem
    {
        public CriteriaCharacteristicAvail()
        {
        }

        public CriteriaCharacteristicAvail(Stream stream)
        {
            Read(stream);
        }

        public override ISerializableListItem OutRead(Stream stream)
        {
            return new CriteriaCharacteristicAvail(stream);
        }
    }
}
