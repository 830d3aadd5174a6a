/*
 * Holds the catalog tree, its properties, the link table between nodes and properties, and the
 * values of enumerated properties. The constructor adds the four tables and then three relations
 * without constraints, so a node can reach its links and a link can reach its property. The Add
 * methods fill rows from a positional ItemArray. The order of those values must therefore follow
 * the column order given to each table's base constructor.
 */
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных каталога (в исходном проекте генерируется из CatalogDS.xsd);
    /// здесь — узлы каталога, свойства, их связь с узлами и значения перечислений, которые читают вызывающие.
    /// Прочие столбцы таблиц получают при заполнении (Merge).
    /// </summary>
    public partial class CatalogDS : DataSet
    {
        public CatalogDataTable Catalog { get; } = new CatalogDataTable();
        public PropertiesDataTable Properties { get; } = new PropertiesDataTable();
        public Catalog_PropDataTable Catalog_Prop { get; } = new Catalog_PropDataTable();
        public Properties_EnumDataTable Properties_Enum { get; } = new Properties_EnumDataTable();

        public CatalogDS()
        {
            DataSetName = "CatalogDS";
            // The tables must be in Tables before the relations are added, because a relation can
            // only join tables that belong to the same DataSet.
            Tables.AddRange(new DataTable[] { Catalog, Properties, Catalog_Prop, Properties_Enum });
            // The last argument false creates no foreign key constraints. A link row may therefore
            // point to a node or property that is not loaded, and its parent lookup then yields
            // null.
            Relations.Add("Catalog_Catalog_Prop", Catalog.Columns["Node_Id"], Catalog_Prop.Columns["Node_Id"], false);
            Relations.Add("Properties_Catalog_Prop", Properties.Columns["Prop_Id"], Catalog_Prop.Columns["Prop_Id"], false);
            Relations.Add("Properties_Properties_Enum", Properties.Columns["Prop_Id"], Properties_Enum.Columns["Prop_Id"], false);
        }

        /// <summary>Узлы каталога; новые узлы получают отрицательные ключи до сохранения на сервере.</summary>
        public class CatalogDataTable : TypedTable<CatalogRow>
        {
            public CatalogDataTable()
                : base("Catalog", b => new CatalogRow(b), true, "Node_Id", typeof(int), "Code", typeof(string), "Node_Name", typeof(string),
                       "Node_Parent_Id", typeof(int), "Node_Type", typeof(byte))  // имя последнего столбца вызывающие не называют
            {
                NegativeKeys(Columns[0]);
            }

            public CatalogRow FindByNode_Id(int Node_Id) => Find(Node_Id);

            public CatalogRow AddCatalogRow(string Code, string Node_Name, int Node_Parent_Id, byte Node_Type)
            {
                CatalogRow row = (CatalogRow)NewRow();
                // The null in the Node_Id slot sets no key, leaving the value the table gives new
                // rows. The remaining values follow the column order Code, Node_Name,
                // Node_Parent_Id, Node_Type.
                row.ItemArray = new object[] { null, Code, Node_Name, Node_Parent_Id, Node_Type };
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Rows.Remove drops the row outright instead of marking it deleted, so the removal
            /// does not show up among the DataSet's pending changes.
            /// </summary>
            public void RemoveCatalogRow(CatalogRow row) => Rows.Remove(row);
        }

        public class CatalogRow : DataRow
        {
            internal CatalogRow(DataRowBuilder builder) : base(builder) { }

            public int Node_Id { get => (int)this["Node_Id"]; set => this["Node_Id"] = value; }
            public string Code { get => (string)this["Code"]; set => this["Code"] = value; }
            public string Node_Name { get => (string)this["Node_Name"]; set => this["Node_Name"] = value; }
            public int Node_Parent_Id { get => (int)this["Node_Parent_Id"]; set => this["Node_Parent_Id"] = value; }

            /// <summary>
            /// Returns the link rows whose Node_Id equals this node's, found through the relation
            /// added in the DataSet constructor. If there are none, the array is empty.
            /// </summary>
            public Catalog_PropRow[] GetCatalog_PropRows() => (Catalog_PropRow[])GetChildRows("Catalog_Catalog_Prop");
        }

        public class PropertiesDataTable : TypedTable<PropertiesRow>
        {
            public PropertiesDataTable()
                : base("Properties", b => new PropertiesRow(b), true, "Prop_Id", typeof(int), "Prop_Name", typeof(string), "Prop_Type", typeof(string))
            {
            }
        }

        public class PropertiesRow : DataRow
        {
            internal PropertiesRow(DataRowBuilder builder) : base(builder) { }

            public int Prop_Id { get => (int)this["Prop_Id"]; set => this["Prop_Id"] = value; }
            public string Prop_Name { get => (string)this["Prop_Name"]; set => this["Prop_Name"] = value; }
            public string Prop_Type { get => (string)this["Prop_Type"]; set => this["Prop_Type"] = value; }

            public Properties_EnumRow[] GetProperties_EnumRows() => (Properties_EnumRow[])GetChildRows("Properties_Properties_Enum");
        }

        public class Catalog_PropDataTable : TypedTable<Catalog_PropRow>
        {
            public Catalog_PropDataTable()
                : base("Catalog_Prop", b => new Catalog_PropRow(b), false, "Node_Id", typeof(int), "Prop_Id", typeof(int))
            {
                // The composite key is set here with Node_Id first. It makes each node and
                // property pair unique, so adding the same property to a node twice throws a
                // ConstraintException.
                PrimaryKey = new[] { Columns[0], Columns[1] };
            }

            /// <summary>
            /// Key values go in PrimaryKey order, node first. For example, for node 5 and property
            /// 12 pass (5, 12); a pair that is not present yields null.
            /// </summary>
            public Catalog_PropRow FindByNode_IdProp_Id(int Node_Id, int Prop_Id) => (Catalog_PropRow)Rows.Find(new object[] { Node_Id, Prop_Id });

            public Catalog_PropRow AddCatalog_PropRow(CatalogRow catalogRow, PropertiesRow propertiesRow)
            {
                Catalog_PropRow row = (Catalog_PropRow)NewRow();
                // The two ids are copied at call time. Because the relation has no constraint, a
                // later change to a node's Node_Id is not carried into this row.
                row.ItemArray = new object[] { catalogRow.Node_Id, propertiesRow.Prop_Id };
                Rows.Add(row);
                return row;
            }
        }

        public class Catalog_PropRow : DataRow
        {
            internal Catalog_PropRow(DataRowBuilder builder) : base(builder) { }

            public int Prop_Id { get => (int)this["Prop_Id"]; set => this["Prop_Id"] = value; }

            /// <summary>
            /// Returns null when no Properties row has this link's Prop_Id.
            /// </summary>
            public PropertiesRow PropertiesRow => (PropertiesRow)GetParentRow("Properties_Catalog_Prop");
        }

        /// <summary>Значения перечислений свойств; Enum_Order — место значения в списке.</summary>
        public class Properties_EnumDataTable : TypedTable<Properties_EnumRow>
        {
            public Properties_EnumDataTable()
                : base("Properties_Enum", b => new Properties_EnumRow(b), false, "Prop_Id", typeof(int), "Enum_Value", typeof(string),
                       "Enum_Order", typeof(int))
            {
            }

            public Properties_EnumRow AddProperties_EnumRow(PropertiesRow propertiesRow, string Enum_Value, int Enum_Order)
            {
                Properties_EnumRow row = (Properties_EnumRow)NewRow();
                // Nothing here stops the same value being added twice for one property, and
                // Enum_Order is stored as given, without renumbering the others.
                row.ItemArray = new object[] { propertiesRow.Prop_Id, Enum_Value, Enum_Order };
                Rows.Add(row);
                return row;
            }
        }

        public class Properties_EnumRow : DataRow
        {
            internal Properties_EnumRow(DataRowBuilder builder) : base(builder) { }

            public string Enum_Value { get => (string)this["Enum_Value"]; set => this["Enum_Value"] = value; }
        }
    }
}
