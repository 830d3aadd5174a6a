/*
 * Builds the OrderDS dataset. Order_Pos and CatalogMnnItem have columns declared by hand, the
 * order and attribute tables are built on TypedTable, and AddOrderEditTables adds the remaining
 * editing tables. Order_Pos rows reach their catalog item through the FK_CatalogMnnItem_Order_Pos
 * relation on CatalogMnnId, which is created without constraints. Order_Head and Order_Lot_Head
 * share one column layout and give new rows negative keys, while Order and Order_Pos_Prop have no
 * primary key. Row accessors cast values directly, and the IsXNull helpers are how to test for
 * DBNull before reading.
 */
using System;
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных заявок (в исходном проекте генерируется из OrderDS.xsd);
    /// здесь — таблица позиций и связанный с ней справочник МНН, которые читает OrderPosition.
    /// Прочие столбцы таблицы получают при заполнении (Fill).
    /// </summary>
    public partial class OrderDS : DataSet
    {
        /// <summary>
        /// The property is get-only and set once in the constructor, before the table is added to
        /// Tables.
        /// </summary>
        public Order_PosDataTable Order_Pos { get; }

        public CatalogMnnItemDataTable CatalogMnnItem { get; }

        /// <summary>
        /// These initializers run before the constructor body, so the tables exist when AddRange
        /// adds them.
        /// </summary>
        public OrderDataTable Order { get; } = new OrderDataTable();

        public Order_HeadDataTable Order_Head { get; } = new Order_HeadDataTable();

        public Order_Lot_HeadDataTable Order_Lot_Head { get; } = new Order_Lot_HeadDataTable();

        public Order_Pos_PropDataTable Order_Pos_Prop { get; } = new Order_Pos_PropDataTable();

        public OrderDS()
        {
            DataSetName = "OrderDS";
            Order_Pos = new Order_PosDataTable();
            CatalogMnnItem = new CatalogMnnItemDataTable();
            // Both tables must be in this dataset before the relation is created, because
            // Relations.Add requires it.
            Tables.Add(Order_Pos);
            Tables.Add(CatalogMnnItem);
            Tables.AddRange(new DataTable[] { Order, Order_Head, Order_Lot_Head, Order_Pos_Prop });
            // Adds the editing tables declared in the other part of this partial class; none of
            // their names may repeat a table added above.
            AddOrderEditTables();
            // false creates no foreign key constraint: a position may hold DBNull or an unknown
            // CatalogMnnId, and removing a catalog item leaves positions unchanged.
            // Order_PosRow.CatalogMnnItemRow looks the relation up by this name.
            Relations.Add("FK_CatalogMnnItem_Order_Pos", CatalogMnnItem.Columns["CatalogMnnId"], Order_Pos.Columns["CatalogMnnId"], false);
        }

        public partial class Order_PosDataTable : DataTable
        {
            public Order_PosDataTable()
                : base("Order_Pos")
            {
                // There is no primary key, so Order_Pos_Id values are not checked for uniqueness
                // and the table has no Find method.
                Columns.Add("Order_Pos_Id", typeof(int));
                Columns.Add("Name_Pos", typeof(string));
                Columns.Add("Node_Name", typeof(string));
                Columns.Add("CatalogMnnId", typeof(int));
                Columns.Add("CatalogMnnName", typeof(string));
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder makes every row an Order_PosRow.
            /// </summary>
            public Order_PosRow this[int index] => (Order_PosRow)Rows[index];

            protected override Type GetRowType() => typeof(Order_PosRow);

            /// <summary>
            /// With both overrides, every row the table creates, including rows loaded into it, is
            /// an Order_PosRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Order_PosRow(builder);
        }

        public partial class Order_PosRow : DataRow
        {
            internal Order_PosRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Returns null when CatalogMnnId is DBNull or matches no catalog item; the name must
            /// equal the one given in the OrderDS constructor.
            /// </summary>
            public CatalogMnnItemRow CatalogMnnItemRow => (CatalogMnnItemRow)GetParentRow(Table.ParentRelations["FK_CatalogMnnItem_Order_Pos"]);

            /// <summary>
            /// A DBNull in Order_Pos_Id makes this getter throw InvalidCastException.
            /// </summary>
            public int Order_Pos_Id { get => (int)this["Order_Pos_Id"]; set => this["Order_Pos_Id"] = value; }

            public string Node_Name { get => (string)this["Node_Name"]; set => this["Node_Name"] = value; }

            /// <summary>
            /// Name_Pos, CatalogMnnId and CatalogMnnName have only null checks here; their values
            /// are read by column name.
            /// </summary>
            public bool IsName_PosNull() => IsNull("Name_Pos");

            public bool IsCatalogMnnIdNull() => IsNull("CatalogMnnId");

            public bool IsCatalogMnnNameNull() => IsNull("CatalogMnnName");
        }

        public partial class CatalogMnnItemDataTable : DataTable
        {
            public CatalogMnnItemDataTable()
                : base("CatalogMnnItem")
            {
                // CatalogMnnId is the parent side of the relation but is not declared a key or
                // unique.
                Columns.Add("CatalogMnnId", typeof(int));
                Columns.Add("RegistrationNumber", typeof(string));
                Columns.Add("MnnName", typeof(string));
            }

            protected override Type GetRowType() => typeof(CatalogMnnItemRow);

            /// <summary>
            /// Makes every row created for this table a CatalogMnnItemRow, which the cast in
            /// Order_PosRow.CatalogMnnItemRow relies on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new CatalogMnnItemRow(builder);
        }

        public partial class CatalogMnnItemRow : DataRow
        {
            internal CatalogMnnItemRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Only null checks: RegistrationNumber and MnnName values are read by column name.
            /// </summary>
            public bool IsRegistrationNumberNull() => IsNull("RegistrationNumber");

            public bool IsMnnNameNull() => IsNull("MnnName");
        }

        /// <summary>Заявка; прочие столбцы приходят с данными сервера (Merge).</summary>
        public partial class OrderDataTable : TypedTable<OrderRow>
        {
            /// <summary>
            /// keyed is false, so the table has no primary key; Order_Id and Cust_Id are its only
            /// declared columns, and the other OrderRow accessors need columns added by merged
            /// data.
            /// </summary>
            public OrderDataTable()
                : base("Order", b => new OrderRow(b), false, "Order_Id", typeof(int), "Cust_Id", typeof(int))
            {
            }

            /// <summary>
            /// The row is detached until it is added to Rows.
            /// </summary>
            public OrderRow NewOrderRow() => (OrderRow)NewRow();
        }

        public partial class OrderRow : DataRow
        {
            internal OrderRow(DataRowBuilder builder) : base(builder) { }

            public int Order_Id { get => (int)this["Order_Id"]; set => this["Order_Id"] = value; }
            public int Cust_Id { get => (int)this["Cust_Id"]; set => this["Cust_Id"] = value; }
        }

        /// <summary>Атрибуты (шапка) заявки; новые строки получают отрицательные ключи до сохранения.</summary>
        public class Order_HeadDataTable : TypedTable<Order_HeadRow>
        {
            /// <summary>
            /// Declares the full attribute layout so that rows can be built locally; Order_Lot_Head
            /// repeats it with Order_Lot_Head_Id and Order_Lot_Id in the first two places.
            /// </summary>
            public Order_HeadDataTable()
                : base("Order_Head", b => new Order_HeadRow(b), true, "Order_Head_Id", typeof(int), "Order_Id", typeof(int),
                       "DocumentAttrib_Id", typeof(int), "Type", typeof(int), "Name", typeof(string), "CustomName", typeof(string),
                       "FieldName", typeof(string), "Parent", typeof(int), "Attrib_BoolValue", typeof(bool),
                       "Attrib_TextValue", typeof(string), "Required", typeof(bool), "Criteria", typeof(bool))
            {
                // New attribute rows get Order_Head_Id -1, -2 and so on; the column is also the
                // primary key.
                NegativeKeys(Columns[0]);
            }

            public Order_HeadRow NewOrder_HeadRow() => (Order_HeadRow)NewRow();

            /// <summary>
            /// A repeated Order_Head_Id throws ConstraintException and the row is not added.
            /// </summary>
            public void AddOrder_HeadRow(Order_HeadRow row) => Rows.Add(row);
        }

        public class Order_HeadRow : DataRow
        {
            internal Order_HeadRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Getters cast directly and throw on DBNull; CustomName, FieldName and Criteria have
            /// no typed accessors.
            /// </summary>
            public int Order_Head_Id { get => (int)this["Order_Head_Id"]; set => this["Order_Head_Id"] = value; }
            public int Order_Id { get => (int)this["Order_Id"]; set => this["Order_Id"] = value; }
            public int DocumentAttrib_Id { get => (int)this["DocumentAttrib_Id"]; set => this["DocumentAttrib_Id"] = value; }
            public int Type { get => (int)this["Type"]; set => this["Type"] = value; }
            public string Name { get => (string)this["Name"]; set => this["Name"] = value; }
            public int Parent { get => (int)this["Parent"]; set => this["Parent"] = value; }
            public bool Attrib_BoolValue { get => (bool)this["Attrib_BoolValue"]; set => this["Attrib_BoolValue"] = value; }
            public string Attrib_TextValue { get => (string)this["Attrib_TextValue"]; set => this["Attrib_TextValue"] = value; }
            public bool Required { get => (bool)this["Required"]; set => this["Required"] = value; }
        }

        /// <summary>Атрибуты (шапка) лота заявки; новые строки получают отрицательные ключи до сохранения.</summary>
        public class Order_Lot_HeadDataTable : TypedTable<Order_Lot_HeadRow>
        {
            public Order_Lot_HeadDataTable()
                : base("Order_Lot_Head", b => new Order_Lot_HeadRow(b), true, "Order_Lot_Head_Id", typeof(int), "Order_Lot_Id", typeof(int),
                       "DocumentAttrib_Id", typeof(int), "Type", typeof(int), "Name", typeof(string), "CustomName", typeof(string),
                       "FieldName", typeof(string), "Parent", typeof(int), "Attrib_BoolValue", typeof(bool),
                       "Attrib_TextValue", typeof(string), "Required", typeof(bool), "Criteria", typeof(bool))
            {
                // Each table keeps its own auto-increment counter, so both this table and
                // Order_Head can hold a row with key -1.
                NegativeKeys(Columns[0]);
            }

            public Order_Lot_HeadRow NewOrder_Lot_HeadRow() => (Order_Lot_HeadRow)NewRow();

            /// <summary>
            /// As for Order_Head, the primary key rejects a repeated Order_Lot_Head_Id.
            /// </summary>
            public void AddOrder_Lot_HeadRow(Order_Lot_HeadRow row) => Rows.Add(row);
        }

        public class Order_Lot_HeadRow : DataRow
        {
            internal Order_Lot_HeadRow(DataRowBuilder builder) : base(builder) { }

            public int Order_Lot_Head_Id { get => (int)this["Order_Lot_Head_Id"]; set => this["Order_Lot_Head_Id"] = value; }
            public int Order_Lot_Id { get => (int)this["Order_Lot_Id"]; set => this["Order_Lot_Id"] = value; }
            public int DocumentAttrib_Id { get => (int)this["DocumentAttrib_Id"]; set => this["DocumentAttrib_Id"] = value; }
            public int Type { get => (int)this["Type"]; set => this["Type"] = value; }
            public string Name { get => (string)this["Name"]; set => this["Name"] = value; }
            public int Parent { get => (int)this["Parent"]; set => this["Parent"] = value; }
            public bool Attrib_BoolValue { get => (bool)this["Attrib_BoolValue"]; set => this["Attrib_BoolValue"] = value; }
            public string Attrib_TextValue { get => (string)this["Attrib_TextValue"]; set => this["Attrib_TextValue"] = value; }
            public bool Required { get => (bool)this["Required"]; set => this["Required"] = value; }
        }

        /// <summary>Свойства позиции заявки.</summary>
        public class Order_Pos_PropDataTable : TypedTable<Order_Pos_PropRow>
        {
            /// <summary>
            /// No primary key. Prop_Value is stored as a string whatever Prop_Type holds.
            /// </summary>
            public Order_Pos_PropDataTable()
                : base("Order_Pos_Prop", b => new Order_Pos_PropRow(b), false, "Prop_Id", typeof(int), "Prop_Name", typeof(string),
                       "Prop_Type", typeof(string), "Prop_Value", typeof(string))
            {
            }
        }

        public class Order_Pos_PropRow : DataRow
        {
            internal Order_Pos_PropRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Getters cast directly, and this row type has no IsNull helpers.
            /// </summary>
            public int Prop_Id { get => (int)this["Prop_Id"]; set => this["Prop_Id"] = value; }
            public string Prop_Name { get => (string)this["Prop_Name"]; set => this["Prop_Name"] = value; }
            public string Prop_Type { get => (string)this["Prop_Type"]; set => this["Prop_Type"] = value; }
            public string Prop_Value { get => (string)this["Prop_Value"]; set => this["Prop_Value"] = value; }
        }
    }
}
