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
        public Order_PosDataTable Order_Pos { get; }

        public CatalogMnnItemDataTable CatalogMnnItem { get; }

        public OrderDS()
        {
            DataSetName = "OrderDS";
            Order_Pos = new Order_PosDataTable();
            CatalogMnnItem = new CatalogMnnItemDataTable();
            Tables.Add(Order_Pos);
            Tables.Add(CatalogMnnItem);
            Relations.Add("FK_CatalogMnnItem_Order_Pos", CatalogMnnItem.Columns["CatalogMnnId"], Order_Pos.Columns["CatalogMnnId"], false);
        }

        public partial class Order_PosDataTable : DataTable
        {
            public Order_PosDataTable()
                : base("Order_Pos")
            {
                Columns.Add("Name_Pos", typeof(string));
                Columns.Add("CatalogMnnId", typeof(int));
                Columns.Add("CatalogMnnName", typeof(string));
            }

            public Order_PosRow this[int index] => (Order_PosRow)Rows[index];

            protected override Type GetRowType() => typeof(Order_PosRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Order_PosRow(builder);
        }

        public partial class Order_PosRow : DataRow
        {
            internal Order_PosRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public CatalogMnnItemRow CatalogMnnItemRow => (CatalogMnnItemRow)GetParentRow(Table.ParentRelations["FK_CatalogMnnItem_Order_Pos"]);

            public bool IsName_PosNull() => IsNull("Name_Pos");

            public bool IsCatalogMnnIdNull() => IsNull("CatalogMnnId");

            public bool IsCatalogMnnNameNull() => IsNull("CatalogMnnName");
        }

        public partial class CatalogMnnItemDataTable : DataTable
        {
            public CatalogMnnItemDataTable()
                : base("CatalogMnnItem")
            {
                Columns.Add("CatalogMnnId", typeof(int));
                Columns.Add("RegistrationNumber", typeof(string));
                Columns.Add("MnnName", typeof(string));
            }

            protected override Type GetRowType() => typeof(CatalogMnnItemRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new CatalogMnnItemRow(builder);
        }

        public partial class CatalogMnnItemRow : DataRow
        {
            internal CatalogMnnItemRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public bool IsRegistrationNumberNull() => IsNull("RegistrationNumber");

            public bool IsMnnNameNull() => IsNull("MnnName");
        }
    }
}
