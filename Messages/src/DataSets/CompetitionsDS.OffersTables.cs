// Members of CompetitionsDS that the offers forms read (OffersForm, OffersOperatorForm); columns not declared here come with the server data (Merge).
using System;
using System.Data;

namespace Velvotra.DataSets
{
    public partial class CompetitionsDS
    {
        /// <summary>
        /// These tables are created by their initializers before the constructor in
        /// CompetitionsDS.cs runs; that constructor's second AddRange adds them to Tables.
        /// </summary>
        public Competition_TypeDataTable Competition_Type { get; } = new Competition_TypeDataTable();
        public Lot_CriteriaDataTable Lot_Criteria { get; } = new Lot_CriteriaDataTable();
        public Offer_CriteriaDataTable Offer_Criteria { get; } = new Offer_CriteriaDataTable();

        public partial class CompetitionRow
        {
            /// <summary>
            /// The value is returned as object without a cast, so a DBNull code reaches the caller
            /// instead of throwing.
            /// </summary>
            public object CompCode => this["CompCode"];
            public int Type { get => (int)this["Type"]; set => this["Type"] = value; }
            public string Comp_Status { get => (string)this["Comp_Status"]; set => this["Comp_Status"] = value; }
            /// <summary>
            /// Looks up the type row whose key equals this row's Type. The row's table must belong
            /// to a CompetitionsDS, and reading Type throws if it holds DBNull.
            /// </summary>
            public Competition_TypeRow Competition_TypeRow => ((CompetitionsDS)Table.DataSet).Competition_Type.FindByCompetition_Type(Type);
        }

        public partial class OfferDataTable
        {
            /// <summary>Новое предложение участника по лоту (столбцы — как в наборе с сервера)</summary>
            public OfferRow AddOfferRow(int Candidate_Id, LotRow parentLotRowByLot_To_Offer, string Offer_Status, DateTime Offer_Date, decimal Offer_Price,
                decimal CDS, bool OBL, DateTime TDATE, int Mark, int Note, int Rating, string Rezume, string Signature, string Sign,
                int Jur, int Post, string Time_To_Fill_Acc, int SumMark)
            {
                // Values are set by name from two parallel arrays, index by index, so any new
                // argument needs an entry at the same index in both. For example, at i = 1 the
                // Lot_Id column gets the parent lot's Lot_Id.
                OfferRow row = (OfferRow)NewRow();
                object[] values = { Candidate_Id, parentLotRowByLot_To_Offer.Lot_Id, Offer_Status, Offer_Date, Offer_Price, CDS, OBL, TDATE, Mark, Note,
                    Rating, Rezume, Signature, Sign, Jur, Post, Time_To_Fill_Acc, SumMark };
                string[] names = { "Candidate_Id", "Lot_Id", "Offer_Status", "Offer_Date", "Offer_Price", "CDS", "OBL", "TDATE", "Mark", "Note",
                    "Rating", "Rezume", "Signature", "Sign", "Jur", "Post", "Time_To_Fill_Acc", "SumMark" };
                // Every named column must already exist, or the indexer throws. The table itself
                // declares only Offer_Id and Lot_Id, so this works only after Merge has brought in
                // the server's Offer columns.
                for (int i = 0; i < names.Length; i++)
                    row[names[i]] = values[i];
                Rows.Add(row);
                return row;
            }
        }

        public partial class OfferRow
        {
            public int Lot_Id { get => (int)this["Lot_Id"]; set => this["Lot_Id"] = value; }
            public int Rating { get => (int)this["Rating"]; set => this["Rating"] = value; }
            /// <summary>
            /// Clears the price to DBNull, which the value-typed Offer_Price argument of
            /// AddOfferRow cannot express.
            /// </summary>
            public void SetOffer_PriceNull() => this["Offer_Price"] = DBNull.Value;
        }

        public class Competition_TypeDataTable : TypedTable<Competition_TypeRow>
        {
            public Competition_TypeDataTable() : base("Competition_Type", b => new Competition_TypeRow(b), true, "Competition_Type", typeof(int)) { }

            public Competition_TypeRow FindByCompetition_Type(int Competition_Type) => Find(Competition_Type);
        }

        public class Competition_TypeRow : DataRow
        {
            internal Competition_TypeRow(DataRowBuilder builder) : base(builder) { }

            public int Competition_Type { get => (int)this["Competition_Type"]; set => this["Competition_Type"] = value; }
        }

        public class Lot_CriteriaDataTable : TypedTable<Lot_CriteriaRow>
        {
            public Lot_CriteriaDataTable() : base("Lot_Criteria", b => new Lot_CriteriaRow(b), false, "Lot_Head_Id", typeof(int)) { }
        }

        public class Lot_CriteriaRow : DataRow
        {
            internal Lot_CriteriaRow(DataRowBuilder builder) : base(builder) { }

            public int Lot_Head_Id { get => (int)this["Lot_Head_Id"]; set => this["Lot_Head_Id"] = value; }
        }

        public class Offer_CriteriaDataTable : TypedTable<Offer_CriteriaRow>
        {
            public Offer_CriteriaDataTable() : base("Offer_Criteria", b => new Offer_CriteriaRow(b), false, "Lot_Head_Id", typeof(int), "Offer_Id", typeof(int), "CriteriaOffer", typeof(string)) { }

            public Offer_CriteriaRow AddOffer_CriteriaRow(int Lot_Head_Id, OfferRow parentOfferRow, string CriteriaOffer)
            {
                Offer_CriteriaRow row = (Offer_CriteriaRow)NewRow();
                row["Lot_Head_Id"] = Lot_Head_Id;
                // Offer_Id is copied from the offer row at call time. No relation links Offer to
                // Offer_Criteria, so a later change to the offer's id is not carried over.
                row["Offer_Id"] = parentOfferRow.Offer_Id;
                row["CriteriaOffer"] = CriteriaOffer;
                Rows.Add(row);
                return row;
            }
        }

        public class Offer_CriteriaRow : DataRow
        {
            internal Offer_CriteriaRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}
