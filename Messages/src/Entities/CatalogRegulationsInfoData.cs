/*
 * Transfers one page of regulation records together with the total number of records matching the
 * filter, which may be larger than the page.
 */
using System.Collections.Generic;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Страница записей каталога нормативных актов и число записей по фильтру (как RussianPurchaseData).
    /// В потоке: число по фильтру, число записей, записи.
    /// </summary>
    public class CatalogRegulationsInfoData : ISerializable
    {
        public List<CatalogRegulationsInfo> RegulationsInfoList { get; set; } = new List<CatalogRegulationsInfo>();

        public int RowsCount { get; set; }

        public CatalogRegulationsInfoData()
        {
        }

        public CatalogRegulationsInfoData(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // RowsCount is read before the item count; for example, a stream holding 250, 2 and
            // two records gives RowsCount 250 and a list of two.
            RowsCount = reader.ReadInt32();
            int count = reader.ReadInt32();
            // A zero or negative count leaves the list empty.
            for (int i = 0; i < count; i++)
                RegulationsInfoList.Add(new CatalogRegulationsInfo(stream));
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(RowsCount);
            writer.Write(RegulationsInfoList.Count);
            foreach (var item in RegulationsInfoList)
                item.Write(stream);
        }
    }
}
