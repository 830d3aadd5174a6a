using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных справочной информации (в исходном проекте генерируется из SupportInfoDS.xsd);
    /// здесь — таблицы шаблонов документации по торгам, которые читает форма WordDocType.
    /// Прочие столбцы таблицы получают при заполнении (Merge).
    /// </summary>
    public partial class SupportInfoDS : DataSet
    {
        public DataTable WordDocType { get; }

        public DataTable Competition_Type { get; }

        public DataTable WordDocTypeDeliveryWorks { get; }

        public SupportInfoDS()
        {
            DataSetName = "SupportInfoDS";

            WordDocType = new DataTable("WordDocType");
            // Новые строки получают отрицательный временный код, чтобы не совпасть с кодами сервера.
            DataColumn id = WordDocType.Columns.Add("WordDocType_Id", typeof(int));
            id.AutoIncrement = true;
            id.AutoIncrementSeed = -1;
            id.AutoIncrementStep = -1;
            WordDocType.Columns.Add("Descr", typeof(string));
            WordDocType.Columns.Add("Competition_Type", typeof(int));

            Competition_Type = new DataTable("Competition_Type");
            Competition_Type.Columns.Add("Competition_Type", typeof(int));
            Competition_Type.Columns.Add("Competition_Type_Text", typeof(string));

            WordDocTypeDeliveryWorks = new DataTable("WordDocTypeDeliveryWorks");
            WordDocTypeDeliveryWorks.Columns.Add("WordDocType_Id", typeof(int));
            WordDocTypeDeliveryWorks.Columns.Add("DeliveryWorks", typeof(int));

            Tables.Add(WordDocType);
            Tables.Add(Competition_Type);
            Tables.Add(WordDocTypeDeliveryWorks);
        }
    }
}
