/*
 * Groups the commission tables in one DataSet so server data can be merged into them. Only
 * Competition has its own table class and a Comp_Id key. The other tables start with no columns,
 * and their rows are read as plain DataRow by column name.
 */
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных комиссий (в исходном проекте генерируется из ComissionDS.xsd);
    /// здесь — таблицы, которые читают ComissionClass и ComissionSamplesClass. Столбцы и ключи таблиц
    /// приходят с сервера при заполнении (Merge), поэтому Rows.Add и Rows.Find идут в порядке и по ключам сервера.
    /// </summary>
    public partial class ComissionDS : DataSet
    {
        public CompetitionDataTable Competition { get; } = new CompetitionDataTable();
        public DataTable ComissionMembers { get; } = new DataTable("ComissionMembers");
        public DataTable CompetitionWorkGroup { get; } = new DataTable("CompetitionWorkGroup");
        public DataTable CompetitiveComissionSample { get; } = new DataTable("CompetitiveComissionSample");
        public DataTable CompetitiveComissionSampleMembers { get; } = new DataTable("CompetitiveComissionSampleMembers");
        public DataTable CompetitiveComissionSession { get; } = new DataTable("CompetitiveComissionSession");
        public DataTable CompetitiveComissionSessionMembers { get; } = new DataTable("CompetitiveComissionSessionMembers");
        public DataTable CompetitiveComissionSessionExplanation { get; } = new DataTable("CompetitiveComissionSessionExplanation");
        public DataTable Representative { get; } = new DataTable("Representative");
        public DataTable Candidate { get; } = new DataTable("Candidate");
        public DataTable SessionTypes { get; } = new DataTable("SessionTypes");

        public ComissionDS()
        {
            DataSetName = "ComissionDS";
            // Each instance creates fresh tables and ties them to this DataSet here. Merge maps
            // incoming data to tables by TableName, so these names must match the server's.
            Tables.AddRange(new DataTable[] { Competition, ComissionMembers, CompetitionWorkGroup, CompetitiveComissionSample,
                CompetitiveComissionSampleMembers, CompetitiveComissionSession, CompetitiveComissionSessionMembers,
                CompetitiveComissionSessionExplanation, Representative, Candidate, SessionTypes });
        }

        public class CompetitionDataTable : DataTable
        {
            public CompetitionDataTable()
                : base("Competition")
            {
                // The key column is created in the constructor, so FindByComp_Id works even before
                // Merge has added the other columns.
                PrimaryKey = new[] { Columns.Add("Comp_Id", typeof(int)) };
            }

            /// <summary>
            /// Returns a plain DataRow, or null when no row has that Comp_Id; other columns are
            /// then read by name.
            /// </summary>
            public DataRow FindByComp_Id(int Comp_Id) => Rows.Find(Comp_Id);
        }
    }
}
