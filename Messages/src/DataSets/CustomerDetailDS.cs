/*
 * Holds a single Customer table built on TypedTable, with Cust_Id as primary key and rows that
 * read and write their fields by column name. The table constructor creates only Cust_Id,
 * Cust_Name, FullName and Parent. The CodeDepartment and AddressActual accessors therefore work
 * only after such columns exist in the table.
 */
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных заказчиков (в исходном проекте генерируется из CustomerDetailDS.xsd);
    /// здесь — таблица Customer со столбцами, которые читают вызывающие. Прочие столбцы получают при заполнении (Merge).
    /// </summary>
    public partial class CustomerDetailDS : DataSet
    {
        /// <summary>
        /// The initializer runs before the constructor body, so the table already exists when the
        /// constructor adds it to Tables.
        /// </summary>
        public CustomerDataTable Customer { get; } = new CustomerDataTable();

        public CustomerDetailDS()
        {
            DataSetName = "CustomerDetailDS";
            Tables.Add(Customer);
        }

        public class CustomerDataTable : TypedTable<CustomerRow>
        {
            public CustomerDataTable()
                : base("Customer", b => new CustomerRow(b), true, "Cust_Id", typeof(int), "Cust_Name", typeof(string), "FullName", typeof(string), "Parent", typeof(int))
            {
            }

            /// <summary>
            /// Uses the primary key set by the base constructor and returns null when no row has
            /// this Cust_Id.
            /// </summary>
            public CustomerRow FindByCust_Id(int Cust_Id) => Find(Cust_Id);
        }

        public class CustomerRow : DataRow
        {
            internal CustomerRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Each getter casts the stored value directly, so a DBNull makes it throw
            /// InvalidCastException; for FullName, call IsFullNameNull first.
            /// </summary>
            public int Cust_Id { get => (int)this["Cust_Id"]; set => this["Cust_Id"] = value; }
            public string Cust_Name { get => (string)this["Cust_Name"]; set => this["Cust_Name"] = value; }
            public string FullName { get => (string)this["FullName"]; set => this["FullName"] = value; }
            public string CodeDepartment { get => (string)this["CodeDepartment"]; set => this["CodeDepartment"] = value; }
            public string AddressActual { get => (string)this["AddressActual"]; set => this["AddressActual"] = value; }

            public bool IsFullNameNull() => IsNull("FullName");
        }
    }
}
