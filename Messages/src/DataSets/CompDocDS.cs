using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных документов конкурса (в исходном проекте генерируется из CompDocDS.xsd);
    /// здесь — таблица WordDoc со столбцами, которые читает форма CompetitionWordDoc.
    /// Прочие столбцы таблицы получают при заполнении (Merge).
    /// </summary>
    public partial class CompDocDS : DataSet
    {
        public DataTable WordDoc { get; } = new DataTable("WordDoc");

        public CompDocDS()
        {
            DataSetName = "CompDocDS";
            WordDoc.PrimaryKey = new[] { WordDoc.Columns.Add("WordDoc_Id", typeof(int)) };
            WordDoc.Columns.Add("WordDocStatus_Id", typeof(string));
            WordDoc.Columns.Add("DocName", typeof(string));
            WordDoc.Columns.Add("FileName", typeof(string));
            WordDoc.Columns.Add("Competition_DocType_Id", typeof(int));
            WordDoc.Columns.Add("Lock", typeof(bool));
            WordDoc.Columns.Add("LockUser", typeof(string));
            WordDoc.Columns.Add("lock_current", typeof(bool));
            WordDoc.Columns.Add("IsPublic", typeof(bool));
            Tables.Add(WordDoc);
        }
    }
}
