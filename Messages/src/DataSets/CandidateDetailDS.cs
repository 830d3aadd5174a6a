/*
 * Provides the candidate tables as one DataSet so that server data can be merged into them. The
 * constructor adds all six tables but gives columns only to Candidate and REG, plus REG its
 * Region_Id key. The typed Candidate table and row turn column names into properties.
 */
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных соискателей (в исходном проекте генерируется из CandidateDetailDS.xsd);
    /// здесь — таблицы, которые читают CandidatesDirForm и CandidateDetailForm. Прочие столбцы получают при заполнении (Merge).
    /// </summary>
    public partial class CandidateDetailDS : DataSet
    {
        public CandidateDataTable Candidate { get; } = new CandidateDataTable();
        public DataTable REG { get; } = new DataTable("REG");
        public DataTable CandidateAccount { get; } = new DataTable("CandidateAccount");
        public DataTable CandidateLicense { get; } = new DataTable("CandidateLicense");
        public DataTable CandidateContactPersons { get; } = new DataTable("CandidateContactPersons");
        public DataTable CandidateFounders { get; } = new DataTable("CandidateFounders");

        public CandidateDetailDS()
        {
            DataSetName = "CandidateDetailDS";
            // Columns.Add returns the new column, so Region_Id is created and made the key in one
            // step. This lets Rows.Find look up a region by its number.
            REG.PrimaryKey = new[] { REG.Columns.Add("Region_Id", typeof(int)) };
            REG.Columns.Add("RegionName", typeof(string));
            Tables.AddRange(new DataTable[] { Candidate, REG, CandidateAccount, CandidateLicense, CandidateContactPersons, CandidateFounders });
        }

        public class CandidateDataTable : TypedTable<CandidateRow>
        {
            public CandidateDataTable()
                : base("Candidate", b => new CandidateRow(b), true, "Candidate_Id", typeof(int), "Candidate_Name", typeof(string),
                       "FullName", typeof(string), "INN", typeof(string), "Region", typeof(int),
                       "AddressLegal", typeof(string), "KPP", typeof(string), "Telephon", typeof(string))
            {
            }

            public CandidateRow FindByCandidate_Id(int Candidate_Id) => Find(Candidate_Id);
        }

        public class CandidateRow : DataRow
        {
            internal CandidateRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// These casting getters throw InvalidCastException when the cell holds DBNull. Call
            /// IsINNNull before reading INN on a row that may lack it.
            /// </summary>
            public int Candidate_Id { get => (int)this["Candidate_Id"]; set => this["Candidate_Id"] = value; }
            public string Candidate_Name { get => (string)this["Candidate_Name"]; set => this["Candidate_Name"] = value; }
            public string INN { get => (string)this["INN"]; set => this["INN"] = value; }
            public string FullName { get => (string)this["FullName"]; set => this["FullName"] = value; }
            /// <summary>
            /// These read-only getters use as string, so a DBNull cell comes back as null instead
            /// of throwing.
            /// </summary>
            public string AddressLegal => this["AddressLegal"] as string;
            public string KPP => this["KPP"] as string;
            public string Telephon => this["Telephon"] as string;

            public bool IsINNNull() => IsNull("INN");
        }
    }
}
