/*
 * Holds a single Document_Attrib table whose five columns are declared by hand rather than through
 * TypedTable. The table overrides GetRowType and NewRowFromBuilder, so every row it creates,
 * including rows loaded into it, is a Document_AttribRow. The indexer and the row accessors depend
 * on that when they cast. No primary key or constraint is set on the table.
 */
using System;
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных атрибутов документов (в исходном проекте генерируется из
    /// Document_AttribDS.xsd); здесь — таблица Document_Attrib со столбцами, которые читают
    /// вызывающие.
    /// </summary>
    public partial class Document_AttribDS : DataSet
    {
        public Document_AttribDataTable Document_Attrib { get; }

        public Document_AttribDS()
        {
            DataSetName = "Document_AttribDS";
            // The property is get-only, so it is assigned here, before the table is added to
            // Tables.
            Document_Attrib = new Document_AttribDataTable();
            Tables.Add(Document_Attrib);
        }

        public partial class Document_AttribDataTable : DataTable
        {
            public Document_AttribDataTable()
                : base("Document_Attrib")
            {
                // With no primary key or unique constraint, repeated DocumentAttrib_Id values are
                // accepted and the table has no Find method.
                Columns.Add("DocumentAttrib_Id", typeof(int));
                Columns.Add("Name", typeof(string));
                Columns.Add("Type", typeof(int));
                Columns.Add("Parent", typeof(int));
                // FieldName has no typed accessor on Document_AttribRow, so it can be reached only
                // by column name.
                Columns.Add("FieldName", typeof(string));
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder below makes every row a Document_AttribRow;
            /// an index outside 0..Rows.Count-1 throws from Rows.
            /// </summary>
            public Document_AttribRow this[int index] => (Document_AttribRow)Rows[index];

            protected override Type GetRowType() => typeof(Document_AttribRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Document_AttribRow(builder);
        }

        public partial class Document_AttribRow : DataRow
        {
            internal Document_AttribRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Accessors cast without a null check, so a DBNull in any of these columns makes the
            /// getter throw, and this row type has no IsNull helpers.
            /// </summary>
            public int DocumentAttrib_Id
            {
                get => (int)this["DocumentAttrib_Id"];
                set => this["DocumentAttrib_Id"] = value;
            }

            public string Name
            {
                get => (string)this["Name"];
                set => this["Name"] = value;
            }

            public int Type
            {
                get => (int)this["Type"];
                set => this["Type"] = value;
            }

            public int Parent
            {
                get => (int)this["Parent"];
                set => this["Parent"] = value;
            }
        }
    }
}
