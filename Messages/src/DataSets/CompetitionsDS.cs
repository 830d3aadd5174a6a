/*
 * Defines the competitions DataSet, whose typed tables hold competitions, their headings, lots,
 * lot positions with property values, offers and candidate access. The constructor adds the eight
 * tables declared here, then the three declared in CompetitionsDS.OffersTables.cs. Only after that
 * does it add the four relations, because a relation needs both of its tables in the DataSet. Each
 * typed table declares only the columns callers read and Merge supplies the rest, while the row
 * properties map column names to typed getters and setters.
 */
using System;
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных конкурсов (в исходном проекте генерируется из CompetitionsDS.xsd);
    /// здесь — таблицы и столбцы, которые читают вызывающие. Прочие столбцы таблицы получают при заполнении (Merge).
    /// </summary>
    public partial class CompetitionsDS : DataSet
    {
        public CompetitionDataTable Competition { get; } = new CompetitionDataTable();
        public Comp_HeadDataTable Comp_Head { get; } = new Comp_HeadDataTable();
        public LotDataTable Lot { get; } = new LotDataTable();
        public Lot_PosDataTable Lot_Pos { get; } = new Lot_PosDataTable();
        public PropertiesDataTable Properties { get; } = new PropertiesDataTable();
        public Lot_Pos_PropDataTable Lot_Pos_Prop { get; } = new Lot_Pos_PropDataTable();
        public OfferDataTable Offer { get; } = new OfferDataTable();
        public CandidateToCompAccessDataTable CandidateToCompAccess { get; } = new CandidateToCompAccessDataTable();

        public CompetitionsDS()
        {
            DataSetName = "CompetitionsDS";
            Tables.AddRange(new DataTable[] { Competition, Comp_Head, Lot, Lot_Pos, Properties, Lot_Pos_Prop, Offer, CandidateToCompAccess });
            Tables.AddRange(new DataTable[] { Competition_Type, Lot_Criteria, Offer_Criteria });
            // All four relations pass false, so there are no foreign key constraints. Child rows
            // may load before or without their parents, and changes to a parent's key do not
            // cascade to its children.
            Relations.Add("Lot_Pos_To_Lot_Pos_Prop", Lot_Pos.Columns["Lot_Pos_Id"], Lot_Pos_Prop.Columns["Lot_Pos_Id"], false);
            Relations.Add("Properties_To_Lot_Pos_Prop", Properties.Columns["Prop_Id"], Lot_Pos_Prop.Columns["Prop_Id"], false);
            Relations.Add("Lot_To_Offer", Lot.Columns["Lot_Id"], Offer.Columns["Lot_Id"], false);
            Relations.Add("Competition_To_CandidateToCompAccess", Competition.Columns["Comp_Id"], CandidateToCompAccess.Columns["Comp_Id"], false);
        }

        public class CompetitionDataTable : TypedTable<CompetitionRow>
        {
            public CompetitionDataTable() : base("Competition", b => new CompetitionRow(b), true, "Comp_Id", typeof(int), "Comp_Name", typeof(string)) { }

            public CompetitionRow FindByComp_Id(int Comp_Id) => Find(Comp_Id);
        }

        public partial class CompetitionRow : DataRow
        {
            internal CompetitionRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The casting getters in this file throw InvalidCastException when a cell holds
            /// DBNull. PropertiesRow.Prop_Name is the one getter here that returns null instead.
            /// </summary>
            public int Comp_Id { get => (int)this["Comp_Id"]; set => this["Comp_Id"] = value; }
            public string Comp_Name { get => (string)this["Comp_Name"]; set => this["Comp_Name"] = value; }
        }

        public class Comp_HeadDataTable : TypedTable<Comp_HeadRow>
        {
            public Comp_HeadDataTable()
                : base("Comp_Head", b => new Comp_HeadRow(b), true, "Comp_Head_Id", typeof(int), "Comp_Id", typeof(int), "DocumentAttrib_Id", typeof(int),
                       "Type", typeof(int), "Name", typeof(string), "Parent", typeof(int))
            {
                // Новые строки получают отрицательные ключи до сохранения на сервере.
                NegativeKeys(Columns["Comp_Head_Id"]);
            }

            /// <summary>
            /// Creating a row and adding it are separate steps, so the caller can fill in the typed
            /// properties of the detached row before AddComp_HeadRow puts it in the table.
            /// </summary>
            public Comp_HeadRow NewComp_HeadRow() => (Comp_HeadRow)NewRow();

            /// <summary>
            /// A row from NewComp_HeadRow stays detached until this call. Only then is it part of
            /// Rows and of the pending changes.
            /// </summary>
            public void AddComp_HeadRow(Comp_HeadRow row) => Rows.Add(row);
        }

        public class Comp_HeadRow : DataRow
        {
            internal Comp_HeadRow(DataRowBuilder builder) : base(builder) { }

            public int Comp_Head_Id { get => (int)this["Comp_Head_Id"]; set => this["Comp_Head_Id"] = value; }
            public int Comp_Id { get => (int)this["Comp_Id"]; set => this["Comp_Id"] = value; }
            public int DocumentAttrib_Id { get => (int)this["DocumentAttrib_Id"]; set => this["DocumentAttrib_Id"] = value; }
            public int Type { get => (int)this["Type"]; set => this["Type"] = value; }
            public string Name { get => (string)this["Name"]; set => this["Name"] = value; }
            /// <summary>
            /// No relation in this DataSet joins Parent to another column, so nothing checks its
            /// value.
            /// </summary>
            public int Parent { get => (int)this["Parent"]; set => this["Parent"] = value; }
        }

        public class LotDataTable : TypedTable<LotRow>
        {
            public LotDataTable() : base("Lot", b => new LotRow(b), true, "Lot_Id", typeof(int), "Comp_Id", typeof(int), "Lot_Numer", typeof(int), "Lot_Name", typeof(string)) { }

            public LotRow FindByLot_Id(int Lot_Id) => Find(Lot_Id);
        }

        public class LotRow : DataRow
        {
            internal LotRow(DataRowBuilder builder) : base(builder) { }

            public int Lot_Id { get => (int)this["Lot_Id"]; set => this["Lot_Id"] = value; }
            public int Lot_Numer { get => (int)this["Lot_Numer"]; set => this["Lot_Numer"] = value; }
            public string Lot_Name { get => (string)this["Lot_Name"]; set => this["Lot_Name"] = value; }
        }

        public class Lot_PosDataTable : TypedTable<Lot_PosRow>
        {
            /// <summary>
            /// Lot_Pos has no relation to Lot here. Lot_Pos_Id is the parent side of
            /// Lot_Pos_To_Lot_Pos_Prop.
            /// </summary>
            public Lot_PosDataTable() : base("Lot_Pos", b => new Lot_PosRow(b), true, "Lot_Pos_Id", typeof(int), "Lot_Id", typeof(int), "Node_Name", typeof(string), "Quantity", typeof(decimal)) { }
        }

        public class Lot_PosRow : DataRow
        {
            internal Lot_PosRow(DataRowBuilder builder) : base(builder) { }

            public int Lot_Pos_Id { get => (int)this["Lot_Pos_Id"]; set => this["Lot_Pos_Id"] = value; }
            public string Node_Name { get => (string)this["Node_Name"]; set => this["Node_Name"] = value; }
            public decimal Quantity { get => (decimal)this["Quantity"]; set => this["Quantity"] = value; }
        }

        public class PropertiesDataTable : TypedTable<PropertiesRow>
        {
            public PropertiesDataTable() : base("Properties", b => new PropertiesRow(b), true, "Prop_Id", typeof(int), "Prop_Name", typeof(string)) { }
        }

        public class PropertiesRow : DataRow
        {
            internal PropertiesRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Checks IsNull first, so a property without a name reads as null instead of throwing.
            /// </summary>
            public string Prop_Name { get => IsNull("Prop_Name") ? null : (string)this["Prop_Name"]; set => this["Prop_Name"] = value; }
        }

        public class Lot_Pos_PropDataTable : TypedTable<Lot_Pos_PropRow>
        {
            public Lot_Pos_PropDataTable() : base("Lot_Pos_Prop", b => new Lot_Pos_PropRow(b), false, "Lot_Pos_Id", typeof(int), "Prop_Id", typeof(int), "Prop_Value", typeof(string)) { }
        }

        public class Lot_Pos_PropRow : DataRow
        {
            internal Lot_Pos_PropRow(DataRowBuilder builder) : base(builder) { }

            public string Prop_Value { get => (string)this["Prop_Value"]; set => this["Prop_Value"] = value; }

            /// <summary>
            /// Reaches the Properties row with the same Prop_Id through Properties_To_Lot_Pos_Prop.
            /// It returns null when that property is not loaded, since the relation has no
            /// constraint.
            /// </summary>
            public PropertiesRow PropertiesRow => (PropertiesRow)GetParentRow("Properties_To_Lot_Pos_Prop");
        }

        public partial class OfferDataTable : TypedTable<OfferRow>
        {
            public OfferDataTable() : base("Offer", b => new OfferRow(b), true, "Offer_Id", typeof(int), "Lot_Id", typeof(int)) { }
        }

        public partial class OfferRow : DataRow
        {
            internal OfferRow(DataRowBuilder builder) : base(builder) { }

            public int Offer_Id { get => (int)this["Offer_Id"]; set => this["Offer_Id"] = value; }

            /// <summary>
            /// Reaches the parent lot through Lot_To_Offer, matched on Lot_Id. It returns null when
            /// the lot row is absent.
            /// </summary>
            public LotRow LotRow => (LotRow)GetParentRow("Lot_To_Offer");
        }

        public class CandidateToCompAccessDataTable : TypedTable<CandidateToCompAccessRow>
        {
            public CandidateToCompAccessDataTable() : base("CandidateToCompAccess", b => new CandidateToCompAccessRow(b), false, "Comp_Id", typeof(int), "Candidate_Name", typeof(string)) { }
        }

        public class CandidateToCompAccessRow : DataRow
        {
            internal CandidateToCompAccessRow(DataRowBuilder builder) : base(builder) { }

            public int Comp_Id { get => (int)this["Comp_Id"]; set => this["Comp_Id"] = value; }
            public string Candidate_Name { get => (string)this["Candidate_Name"]; set => this["Candidate_Name"] = value; }

            /// <summary>
            /// Reaches the parent competition through Competition_To_CandidateToCompAccess, matched
            /// on Comp_Id. It returns null when that competition is not in Competition.
            /// </summary>
            public CompetitionRow CompetitionRow => (CompetitionRow)GetParentRow("Competition_To_CandidateToCompAccess");
        }
    }
}
