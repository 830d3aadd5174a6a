/*
 * Models an offer and its positions as two keyed tables linked by the Offer_Offer_Pos relation on
 * Offer_Id. Positions carry Sum and LotSum expression columns, which the DataTable recomputes from
 * price and quantity. New positions get temporary negative keys through NegativeKeys. Offer_PosRow
 * reaches its offer through the relation name, so that name must match the one used in the
 * constructor.
 */
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных предложения (в исходном проекте генерируется из OfferDS.xsd);
    /// здесь — предложение и его позиции со столбцами, которые читают OfferPositionsManager и OfferPositionsForm.
    /// Суммы позиций — вычисляемые столбцы. Прочие столбцы таблиц получают при заполнении (Merge).
    /// </summary>
    public partial class OfferDS : DataSet
    {
        public OfferDataTable Offer { get; } = new OfferDataTable();
        public Offer_PosDataTable Offer_Pos { get; } = new Offer_PosDataTable();

        public OfferDS()
        {
            DataSetName = "OfferDS";
            // Both tables must belong to this dataset before the relation is created, because
            // Relations.Add requires it.
            Tables.AddRange(new DataTable[] { Offer, Offer_Pos });
            // The final false creates no foreign key constraint, so a position may hold an
            // Offer_Id with no offer row, and deleting an offer does not cascade to its positions.
            Relations.Add("Offer_Offer_Pos", Offer.Columns["Offer_Id"], Offer_Pos.Columns["Offer_Id"], false);
        }

        public class OfferDataTable : TypedTable<OfferRow>
        {
            /// <summary>
            /// RG3_Rezult is created and keyed with the rest, but OfferRow has no typed accessor
            /// for it, so it is read by column name.
            /// </summary>
            public OfferDataTable()
                : base("Offer", b => new OfferRow(b), true, "Offer_Id", typeof(int), "Offer_Price", typeof(decimal), "RG3_Rezult", typeof(int))
            {
            }

            public OfferRow FindByOffer_Id(int Offer_Id) => Find(Offer_Id);
        }

        public class OfferRow : DataRow
        {
            internal OfferRow(DataRowBuilder builder) : base(builder) { }

            public int Offer_Id { get => (int)this["Offer_Id"]; set => this["Offer_Id"] = value; }
            public decimal Offer_Price { get => (decimal)this["Offer_Price"]; set => this["Offer_Price"] = value; }
        }

        /// <summary>Позиции предложения; новые позиции (при разбиении) получают отрицательные ключи до сохранения.</summary>
        public class Offer_PosDataTable : TypedTable<Offer_PosRow>
        {
            public Offer_PosDataTable()
                : base("Offer_Pos", b => new Offer_PosRow(b), true, "Offer_Pos_Id", typeof(int), "Offer_Id", typeof(int),
                       "Lot_Pos_Id", typeof(int), "Node_Id", typeof(int), "Node_Name", typeof(string), "Price", typeof(decimal),
                       "Quantity", typeof(decimal), "LotPrice", typeof(decimal), "LotQuantity", typeof(decimal))
            {
                // Columns[0] is Offer_Pos_Id; with seed -1 and step -1, added positions are
                // numbered -1, -2, -3 and so on.
                NegativeKeys(Columns[0]);
                // Expression columns are read-only and recompute whenever Price or Quantity
                // changes; Price 12.50 and Quantity 4 give Sum 50.00. If either operand is DBNull,
                // Sum is DBNull and the Sum accessor throws.
                Columns.Add("Sum", typeof(decimal), "Price * Quantity");
                // LotPrice 3 and LotQuantity 10 give LotSum 30. LotPrice has no typed accessor, so
                // it is set by column name.
                Columns.Add("LotSum", typeof(decimal), "LotPrice * LotQuantity");
            }

            /// <summary>
            /// Also finds unsaved rows by their negative keys, and returns null when no position
            /// matches.
            /// </summary>
            public Offer_PosRow FindByOffer_Pos_Id(int Offer_Pos_Id) => Find(Offer_Pos_Id);

            /// <summary>
            /// The row comes from the factory passed to TypedTable, so the cast holds; the row
            /// stays detached until AddOffer_PosRow is called.
            /// </summary>
            public Offer_PosRow NewOffer_PosRow() => (Offer_PosRow)NewRow();

            /// <summary>
            /// Adding checks the primary key, so a repeated Offer_Pos_Id throws ConstraintException
            /// and the row is not added.
            /// </summary>
            public void AddOffer_PosRow(Offer_PosRow row) => Rows.Add(row);
        }

        public class Offer_PosRow : DataRow
        {
            internal Offer_PosRow(DataRowBuilder builder) : base(builder) { }

            public int Offer_Pos_Id { get => (int)this["Offer_Pos_Id"]; set => this["Offer_Pos_Id"] = value; }
            public int Lot_Pos_Id { get => (int)this["Lot_Pos_Id"]; set => this["Lot_Pos_Id"] = value; }
            public int Node_Id { get => (int)this["Node_Id"]; set => this["Node_Id"] = value; }
            public string Node_Name { get => (string)this["Node_Name"]; set => this["Node_Name"] = value; }
            public decimal Price { get => (decimal)this["Price"]; set => this["Price"] = value; }
            public decimal Quantity { get => (decimal)this["Quantity"]; set => this["Quantity"] = value; }
            public decimal LotQuantity { get => (decimal)this["LotQuantity"]; set => this["LotQuantity"] = value; }
            /// <summary>
            /// Read-only because it maps to an expression column; change Price or Quantity instead.
            /// </summary>
            public decimal Sum => (decimal)this["Sum"];
            public decimal LotSum => (decimal)this["LotSum"];

            public OfferRow OfferRow
            {
                // Returns null when Offer_Id is DBNull or matches no offer row.
                get => (OfferRow)GetParentRow("Offer_Offer_Pos");
                // Copies the offer's Offer_Id into this row; the relation is found in this table's
                // ParentRelations once the OfferDS constructor has added it.
                set => SetParentRow(value, Table.ParentRelations["Offer_Offer_Pos"]);
            }
        }
    }
}
