/*
 * Extends OrderDS with the tables used to edit and list orders. Three are typed tables (customers,
 * statuses and lot guarantees); the rest are OrderDSTable instances that start without columns and
 * get them from merged data. AddOrderEditTables, called from the OrderDS constructor, registers
 * every one of them. AddByColumnOrder builds a row from a mixed argument list: parent rows supply
 * key values by column name, and the remaining values fill the other columns in order. The partial
 * OrderRow and Order_PosRow add accessors for columns that the table constructors do not create.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Velvotra.DataSets
{
    // Таблицы OrderDS, которые читают окно заявки и реестр заявок (в исходном проекте генерируются из OrderDS.xsd).
    public partial class OrderDS
    {
        /// <summary>
        /// Initializers run before the OrderDS constructor body, so each table exists when
        /// AddOrderEditTables adds it, and each OrderDS instance owns its own tables.
        /// </summary>
        public CustomerDataTable Customer { get; } = new CustomerDataTable();
        public Order_StatusDataTable Order_Status { get; } = new Order_StatusDataTable();
        public OrderLotGuaranteeDataTable OrderLotGuarantee { get; } = new OrderLotGuaranteeDataTable();
        /// <summary>
        /// An OrderDSTable has no columns until data is merged in, so reading a column by name
        /// before that throws.
        /// </summary>
        public OrderDSTable User { get; } = new OrderDSTable("User");
        public OrderDSTable Order_Lot { get; } = new OrderDSTable("Order_Lot");
        public OrderDSTable AuthorizedAgencies { get; } = new OrderDSTable("AuthorizedAgencies");
        public OrderDSTable Qualifiers { get; } = new OrderDSTable("Qualifiers");
        public OrderDSTable TypeBudget { get; } = new OrderDSTable("TypeBudget");
        public OrderDSTable Order_Plan { get; } = new OrderDSTable("Order_Plan");
        public OrderDSTable CustomerContactPersons { get; } = new OrderDSTable("CustomerContactPersons");
        public OrderDSTable ContractService { get; } = new OrderDSTable("ContractService");
        public OrderDSTable SubstantiationSource { get; } = new OrderDSTable("SubstantiationSource");
        public OrderDSTable Preference { get; } = new OrderDSTable("Preference");
        public OrderDSTable Competition_Type { get; } = new OrderDSTable("Competition_Type");
        public OrderDSTable Catalog { get; } = new OrderDSTable("Catalog");
        public OrderDSTable Catalog_Prop { get; } = new OrderDSTable("Catalog_Prop");
        public OrderDSTable Criteria { get; } = new OrderDSTable("Criteria");
        public OrderDSTable Properties { get; } = new OrderDSTable("Properties");
        public OrderDSTable Properties_Enum { get; } = new OrderDSTable("Properties_Enum");
        public OrderDSTable Competition_Group { get; } = new OrderDSTable("Competition_Group");
        public OrderDSTable Setting { get; } = new OrderDSTable("Setting");
        public OrderDSTable Order_History { get; } = new OrderDSTable("Order_History");
        public OrderDSTable Plan_Pos { get; } = new OrderDSTable("Plan_Pos");
        public OrderDSTable Order_Qualifiers_Year { get; } = new OrderDSTable("Order_Qualifiers_Year");
        public OrderDSTable Order_Lot_Criteria { get; } = new OrderDSTable("Order_Lot_Criteria");
        public OrderDSTable Order_Criteria { get; } = new OrderDSTable("Order_Criteria");
        public OrderDSTable Template { get; } = new OrderDSTable("Template");
        public OrderDSTable DeliveryWorks { get; } = new OrderDSTable("DeliveryWorks");
        public OrderDSTable OrderOwners { get; } = new OrderDSTable("OrderOwners");
        public OrderDSTable Plan_Pos_Qualifier { get; } = new OrderDSTable("Plan_Pos_Qualifier");
        public OrderDSTable DeliveryCalendar { get; } = new OrderDSTable("DeliveryCalendar");
        public OrderDSTable Order_Pos_Plan { get; } = new OrderDSTable("Order_Pos_Plan");

        /// <summary>
        /// All 32 table properties above are added here. The names must differ from the tables the
        /// OrderDS constructor adds, and a table already in a dataset cannot be added again, so
        /// this runs once per instance.
        /// </summary>
        private void AddOrderEditTables()
        {
            Tables.AddRange(new DataTable[] { Customer, User, Order_Status, Order_Lot, OrderLotGuarantee, AuthorizedAgencies, Qualifiers, TypeBudget, Order_Plan, CustomerContactPersons, ContractService, SubstantiationSource, Preference, Competition_Type, Catalog, Catalog_Prop, Criteria, Properties, Properties_Enum, Competition_Group, Setting, Order_History, Plan_Pos, Order_Qualifiers_Year, Order_Lot_Criteria, Order_Criteria, Template, DeliveryWorks, OrderOwners, Plan_Pos_Qualifier, DeliveryCalendar, Order_Pos_Plan });
        }

        /// <summary>Заказчики заявки.</summary>
        public class CustomerDataTable : TypedTable<CustomerRow>
        {
            /// <summary>
            /// Cust_Id is the primary key; besides the names, this table declares Property, INN,
            /// KPP and CodeDepartment, each of which has an IsNull helper on the row.
            /// </summary>
            public CustomerDataTable()
                : base("Customer", b => new CustomerRow(b), true, "Cust_Id", typeof(int), "Cust_Name", typeof(string), "FullName", typeof(string),
                       "Property", typeof(string), "INN", typeof(string), "KPP", typeof(string), "CodeDepartment", typeof(string), "Parent", typeof(int))
            {
            }

            public CustomerRow FindByCust_Id(int Cust_Id) => Find(Cust_Id);

            /// <summary>
            /// The row is detached and of type CustomerRow because TypedTable creates it through
            /// the factory.
            /// </summary>
            public CustomerRow NewCustomerRow() => (CustomerRow)NewRow();

            /// <summary>
            /// The primary key makes Cust_Id unique and non-null, so a repeated Cust_Id throws
            /// ConstraintException and a missing one throws NoNullAllowedException.
            /// </summary>
            public void AddCustomerRow(CustomerRow row) => Rows.Add(row);
        }

        public class CustomerRow : DataRow
        {
            internal CustomerRow(DataRowBuilder builder) : base(builder) { }

            public int Cust_Id { get => (int)this["Cust_Id"]; set => this["Cust_Id"] = value; }
            public string Cust_Name { get => (string)this["Cust_Name"]; set => this["Cust_Name"] = value; }
            public string FullName { get => (string)this["FullName"]; set => this["FullName"] = value; }
            public string Property { get => (string)this["Property"]; set => this["Property"] = value; }
            public string INN { get => (string)this["INN"]; set => this["INN"] = value; }
            public string KPP { get => (string)this["KPP"]; set => this["KPP"] = value; }
            public string CodeDepartment { get => (string)this["CodeDepartment"]; set => this["CodeDepartment"] = value; }
            /// <summary>
            /// Parent is cast directly and has no IsNull helper, so a DBNull here throws on read.
            /// </summary>
            public int Parent { get => (int)this["Parent"]; set => this["Parent"] = value; }
            public bool IsFullNameNull() => IsNull("FullName");
            public bool IsPropertyNull() => IsNull("Property");
            public bool IsINNNull() => IsNull("INN");
            public bool IsKPPNull() => IsNull("KPP");
            public bool IsCodeDepartmentNull() => IsNull("CodeDepartment");
        }
            /// <summary>Таблица заявки, столбцы которой приходят с данными сервера (Merge).</summary>
        public class OrderDSTable : DataTable, IEnumerable<DataRow>
        {
            public OrderDSTable(string name) : base(name) { }

            /// <summary>Для копий таблицы (Clone, GetChanges)</summary>
            private OrderDSTable() { }

            /// <summary>Новый лот заявки: значения по порядку столбцов (см. AddByColumnOrder)</summary>
            public DataRow AddOrder_LotRow(params object[] values) => AddByColumnOrder(this, values);

            public int Count => Rows.Count;

            /// <summary>
            /// Walks the live Rows collection, so rows marked Deleted but not yet accepted are
            /// included.
            /// </summary>
            public IEnumerator<DataRow> GetEnumerator() => Rows.Cast<DataRow>().GetEnumerator();

            /// <summary>
            /// The non-generic path forwards to the generic enumerator, so both give the same rows.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        /// <summary>Статусы заявки (ключ — код статуса).</summary>
        public class Order_StatusDataTable : TypedTable<Order_StatusRow>
        {
            /// <summary>
            /// The key is the string code in Order_Status, so lookups compare strings according to
            /// the table's CaseSensitive setting.
            /// </summary>
            public Order_StatusDataTable()
                : base("Order_Status", b => new Order_StatusRow(b), true, "Order_Status", typeof(string), "Order_Status_Text", typeof(string))
            {
            }

            public Order_StatusRow FindByOrder_Status(string Order_Status) => Find(Order_Status);
        }

        /// <summary>
        /// No accessors: Order_Status_Text is read by column name.
        /// </summary>
        public class Order_StatusRow : DataRow
        {
            internal Order_StatusRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>Обеспечения лотов заявки по заказчикам.</summary>
        public class OrderLotGuaranteeDataTable : TypedTable<OrderLotGuaranteeRow>, IEnumerable<OrderLotGuaranteeRow>
        {
            /// <summary>
            /// keyed is false and no columns are passed, so the table has no primary key. Its
            /// columns come only from merged data, which must include the four names the row
            /// accessors read.
            /// </summary>
            public OrderLotGuaranteeDataTable()
                : base("OrderLotGuarantee", b => new OrderLotGuaranteeRow(b), false)
            {
            }

            /// <summary>
            /// Explicit implementation: foreach over the table binds to TypedTable's public
            /// non-generic GetEnumerator and yields object, while LINQ over
            /// IEnumerable&lt;OrderLotGuaranteeRow&gt; uses this typed version.
            /// </summary>
            IEnumerator<OrderLotGuaranteeRow> IEnumerable<OrderLotGuaranteeRow>.GetEnumerator() => Rows.Cast<OrderLotGuaranteeRow>().GetEnumerator();
        }

        public class OrderLotGuaranteeRow : DataRow
        {
            internal OrderLotGuaranteeRow(DataRowBuilder builder) : base(builder) { }

            public int Order_Lot_Id { get => (int)this["Order_Lot_Id"]; set => this["Order_Lot_Id"] = value; }
            public int CustomerId { get => (int)this["CustomerId"]; set => this["CustomerId"] = value; }
            public int GuaranteeTypeId { get => (int)this["GuaranteeTypeId"]; set => this["GuaranteeTypeId"] = value; }
            public int GuaranteeId { get => (int)this["GuaranteeId"]; set => this["GuaranteeId"] = value; }
        }

        public partial class OrderDataTable
        {
            /// <summary>Новая заявка: значения по порядку столбцов (см. AddByColumnOrder)</summary>
            public OrderRow AddOrderRow(params object[] values) => (OrderRow)AddByColumnOrder(this, values);
        }

        /// <summary>
        /// Как AddXRow типизированного набора: строка-родитель дает свой ключ столбцу с именем этого ключа,
        /// остальные значения идут по порядку в остальные столбцы после первого (ключа новой строки).
        /// </summary>
        internal static DataRow AddByColumnOrder(DataTable table, object[] values)
        {
            // NewRow goes through the table's row factory, so the row has the table's row type and
            // its default values before anything is assigned.
            DataRow row = table.NewRow();
            // Skip(1) keeps the first column, the new row's own key, out of the positional values,
            // so it keeps its default or auto-increment value.
            var free = table.Columns.Cast<DataColumn>().Skip(1).ToList();
            // Parent rows are matched by key name, wherever they appear in values. Each parent
            // offers the first column of its primary key, or its first column when its table has
            // no key.
            foreach (DataRow parent in values.OfType<DataRow>())
            {
                DataColumn key = parent.Table.PrimaryKey.Length > 0 ? parent.Table.PrimaryKey[0] : parent.Table.Columns[0];
                // A parent whose key name has no matching column here is ignored.
                if (table.Columns.Contains(key.ColumnName))
                {
                    row[key.ColumnName] = parent[key];
                    // Removing the filled column keeps later plain values from overwriting it. If
                    // the parent's key has the same name as this table's first column, that column
                    // is still assigned, and Remove finds nothing to drop.
                    free.Remove(table.Columns[key.ColumnName]);
                }
            }
            // Plain values keep their relative order, and nulls among them are stored as DBNull.
            var plain = values.Where(x => !(x is DataRow)).ToList();
            // Extra values beyond the free columns are dropped, and columns left without a value
            // keep their defaults. Example: columns Lot_Id, Order_Id, Name, Sum and values
            // (orderRow, "Lot 1", 100m) give Order_Id from orderRow's first column; free becomes
            // Name and Sum, which receive "Lot 1" and 100.
            for (int i = 0; i < plain.Count && i < free.Count; i++)
                row[free[i]] = plain[i] ?? System.DBNull.Value;
            // Constraints are checked on Add, so a repeated key or a null in a non-null column
            // throws here and the row is not added.
            table.Rows.Add(row);
            return row;
        }

        public partial class OrderRow
        {
            /// <summary>
            /// These columns come from merged data; every getter casts directly, and ReestrNumber
            /// is the only one with an IsNull check.
            /// </summary>
            public string Order_Status { get => (string)this["Order_Status"]; set => this["Order_Status"] = value; }
            public string Order_Name { get => (string)this["Order_Name"]; set => this["Order_Name"] = value; }
            public string Cust_Name { get => (string)this["Cust_Name"]; set => this["Cust_Name"] = value; }
            public int Competition_Type { get => (int)this["Competition_Type"]; set => this["Competition_Type"] = value; }
            public bool HasNumericAmount { get => (bool)this["HasNumericAmount"]; set => this["HasNumericAmount"] = value; }
            public bool InterdepartmentalCommission { get => (bool)this["InterdepartmentalCommission"]; set => this["InterdepartmentalCommission"] = value; }
            public bool IsCooperativeCompetiton { get => (bool)this["IsCooperativeCompetiton"]; set => this["IsCooperativeCompetiton"] = value; }
            public string ReestrNumber { get => (string)this["ReestrNumber"]; set => this["ReestrNumber"] = value; }
            public int AuthorizedAgencyId { get => (int)this["AuthorizedAgencyId"]; set => this["AuthorizedAgencyId"] = value; }
            public bool IsReestrNumberNull() => IsNull("ReestrNumber");
            /// <summary>
            /// Output_Date and Order_Date_Close have no typed getters; these helpers only clear
            /// them to DBNull by name.
            /// </summary>
            public void SetOutput_DateNull() => this["Output_Date"] = System.DBNull.Value;
            public void SetOrder_Date_CloseNull() => this["Order_Date_Close"] = System.DBNull.Value;
        }

        public partial class Order_PosRow
        {
            /// <summary>
            /// Getters cast directly; MaxPrice is the only one with a null check, so call
            /// IsMaxPriceNull before reading it.
            /// </summary>
            public decimal Quantity { get => (decimal)this["Quantity"]; set => this["Quantity"] = value; }
            public decimal Summ { get => (decimal)this["Summ"]; set => this["Summ"] = value; }
            public decimal MaxPrice { get => (decimal)this["MaxPrice"]; set => this["MaxPrice"] = value; }
            public int Recipient_Id { get => (int)this["Recipient_Id"]; set => this["Recipient_Id"] = value; }
            public bool IsMaxPriceNull() => IsNull("MaxPrice");
        }
    }
}
