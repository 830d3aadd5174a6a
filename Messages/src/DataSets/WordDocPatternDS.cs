/*
 * Builds an in-memory dataset of three tables whose columns and keys are fixed in the constructor:
 * document types, the patterns listed for each type, and pattern contents. Types link to their
 * list entries through a named relation on WordDocType_Id. Pattern rows are created through a
 * typed row class whose properties read and write their columns by name.
 */
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных шаблонов документации (в исходном проекте генерируется из WordDocPatternDS.xsd);
    /// здесь — типы документов, список шаблонов по типу (связь WordDocTypeWordDocPatternList, по ней привязан список
    /// шаблонов формы UC_WordDocPattern) и данные шаблона. Прочие столбцы получают при заполнении (Merge).
    /// </summary>
    public partial class WordDocPatternDS : DataSet
    {
        public DataTable WordDocType { get; } = new DataTable("WordDocType");
        public DataTable WordDocPatternList { get; } = new DataTable("WordDocPatternList");
        public WordDocPatternDataTable WordDocPattern { get; } = new WordDocPatternDataTable();

        public WordDocPatternDS()
        {
            DataSetName = "WordDocPatternDS";
            // Columns.Add returns the new column, so the key column is created and made the
            // primary key in one step; DataSet.Merge matches incoming rows to existing ones by
            // this key.
            WordDocType.PrimaryKey = new[] { WordDocType.Columns.Add("WordDocType_Id", typeof(int)) };
            WordDocType.Columns.Add("Descr", typeof(string));
            WordDocPatternList.PrimaryKey = new[] { WordDocPatternList.Columns.Add("pattern_id", typeof(int)) };
            WordDocPatternList.Columns.Add("WordDocType_Id", typeof(int));
            WordDocPatternList.Columns.Add("patternname", typeof(string));
            WordDocPatternList.Columns.Add("patternext", typeof(string));
            Tables.AddRange(new DataTable[] { WordDocType, WordDocPatternList, WordDocPattern });
            // The last argument, false, creates no foreign-key constraint, so a list row whose
            // WordDocType_Id has no matching type row is still accepted.
            Relations.Add("WordDocTypeWordDocPatternList", WordDocType.Columns["WordDocType_Id"], WordDocPatternList.Columns["WordDocType_Id"], false);
        }

        public class WordDocPatternDataTable : TypedTable<WordDocPatternRow>
        {
            public WordDocPatternDataTable()
                : base("WordDocPattern", b => new WordDocPatternRow(b), false, "patternname", typeof(string), "patterndata", typeof(string))
            {
            }
        }

        public class WordDocPatternRow : DataRow
        {
            internal WordDocPatternRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Both getters cast the cell to string, so reading a DBNull value throws
            /// InvalidCastException; for patterndata, IspatterndataNull tells you beforehand.
            /// </summary>
            public string patternname { get => (string)this["patternname"]; set => this["patternname"] = value; }
            public string patterndata { get => (string)this["patterndata"]; set => this["patterndata"] = value; }

            public bool IspatterndataNull() => IsNull("patterndata");
        }
    }
}
