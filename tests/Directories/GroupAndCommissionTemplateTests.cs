/*
 * Tests what the competition group and commission template windows pass on. A group edited from
 * its directory row must survive serialization of the UpdateCompetitionGroup request, and template
 * members must be neither duplicated nor left deleted. The templates window must load its data
 * through GetComissionSamplesData.
 */
using System.Data;
using System.Linq;
using Velvotra.Client.Operator;
using Velvotra.Common.WPF.Commission;
using Velvotra.Messages;
using Velvotra.Serialization;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.Directories
{
    /// <summary>
    /// Группы торгов и шаблоны комиссий: то, что окна справочников передают коду первого коммита.
    /// </summary>
    public class GroupAndCommissionTemplateTests
    {
        [Fact]
        public void Group_changed_from_its_directory_row_reaches_UpdateCompetitionGroup_with_its_id()
        {
            var groups = new DataTable();
            groups.Columns.Add("Competition_Group_Id", typeof(int));
            groups.Columns.Add("Parent", typeof(int));
            groups.Columns.Add("Group_Name");
            groups.Columns.Add("Group_Name_GenitiveCase");
            groups.Columns.Add("Group_Code");
            groups.Columns.Add("AvailableForUse", typeof(bool));
            // The group is built from a DataRow; id 12 and parent 3 must stay after Name and
            // AvailableForUse are changed.
            var group = new CompetitionGroup(groups.Rows.Add(12, 3, "Лекарства", "лекарств", "01", true));
            group.Name = "Медикаменты";
            group.AvailableForUse = false;

            var request = new ServerRequest("operator", null, "UpdateCompetitionGroup", new object[] { group });
            // Serializing and deserializing the request reproduces what reaches the server.
            var sent = (CompetitionGroup)((ServerRequest)Serializer.Deserialize(Serializer.Serialize(request))).Arguments[0];

            Assert.Equal(12, sent.Id);
            Assert.Equal(3, sent.Parent);
            Assert.Equal("Медикаменты", sent.Name);
            Assert.Equal("01", sent.Code);
            Assert.False(sent.AvailableForUse);
        }

        [Fact]
        public void Member_added_to_a_template_twice_stands_in_it_once()
        {
            var samples = new ComissionSamplesClass(1);
            DataTable members = samples.ComissionMembers;
            // The test adds the key columns and the relations of the member link table before the
            // Add method is used.
            members.PrimaryKey = new[] { members.Columns.Add("ComissionMembers_Id", typeof(int)) };
            DataTable templates = samples.CompetitiveComissionSample;
            templates.PrimaryKey = new[] { templates.Columns.Add("CompetitiveComissionSample_Id", typeof(int)) };
            DataTable templateMembers = samples.CompetitiveComissionSampleMembers;
            DataColumn id = templateMembers.Columns.Add("CompComsSampleMembers_Id", typeof(int));
            // Auto-increment gives each link row its own key when Add creates it.
            id.AutoIncrement = true;
            templateMembers.PrimaryKey = new[] { id };
            // The relations tie each link row to its template and to its member; member 7 and
            // template 5 then exist for the link.
            members.DataSet.Relations.Add(templates.Columns[0], templateMembers.Columns.Add("CompetitiveComissionSample_Id", typeof(int)));
            members.DataSet.Relations.Add(members.Columns[0], templateMembers.Columns.Add("ComissionMembers_Id", typeof(int)));
            members.Rows.Add(7);
            templates.Rows.Add(5);
            samples.Sample = 5;

            // Adding member 7 to template 5 a second time must not create a second link row.
            samples.CompetitiveComissionSampleMembers_Add(null, samples.Sample, 7);
            samples.CompetitiveComissionSampleMembers_Add(null, samples.Sample, 7);

            Assert.Single(templateMembers.Rows);
        }

        [Fact]
        public void Loaded_member_removed_from_a_sample_and_added_again_gets_its_row_back()
        {
            var comission = new Velvotra.Common.WPF.Tools.InternalClasses.ComissionClass();
            DataTable members = comission.ComissionMembers;
            members.PrimaryKey = new[] { members.Columns.Add("ComissionMembers_Id", typeof(int)) };
            DataTable samples = comission.ComissionSample;
            samples.PrimaryKey = new[] { samples.Columns.Add("CompetitiveComissionSample_Id", typeof(int)) };
            DataTable sampleMembers = comission.ComissionSampleMembers;
            sampleMembers.PrimaryKey = new[] { sampleMembers.Columns.Add("CompComsSampleMembers_Id", typeof(int)) };
            members.DataSet.Relations.Add(samples.Columns[0], sampleMembers.Columns.Add("CompetitiveComissionSample_Id", typeof(int)));
            members.DataSet.Relations.Add(members.Columns[0], sampleMembers.Columns.Add("ComissionMembers_Id", typeof(int)));
            members.Rows.Add(7);
            samples.Rows.Add(5);
            // Link row 1 joins member 7 to sample 5 and is accepted as if it had been loaded.
            sampleMembers.Rows.Add(1, 5, 7);
            members.DataSet.AcceptChanges();

            // Deleting the loaded row and adding the same member again must leave one Unchanged
            // row, not a Deleted row beside an Added one.
            comission.CompetitiveComissionSampleMembers_Del(1);
            comission.CompetitiveComissionSampleMembers_Add(null, 5, 7);

            Assert.Equal(DataRowState.Unchanged, Assert.Single(sampleMembers.Rows.Cast<DataRow>()).RowState);
        }

        [Fact]
        public void Templates_window_of_the_menu_loads_the_agency_members()
        {
            var data = new DataSet();
            data.Tables.Add("ComissionMembers").Columns.Add("Name");
            data.Tables[0].Rows.Add("Иванов Иван Иванович");
            ServerRequest load = null;
            // The reply lambda records the request the window sends and answers with the member
            // data.
            using (new AnsweringServer(r => { load = r; return data; }))
            using (var window = new Wnd_ComissionTemplates(5))
            {
                var members = (System.Windows.Forms.DataGrid)window.Controls.Find("membersDataGrid", true).Single();

                Assert.Equal("GetComissionSamplesData", load.Method);
                // The window asks for sample data with the arguments 0 and the 5 it was opened
                // with.
                Assert.Equal(new object[] { 0, 5 }, load.Arguments);
                // The grid shows the first word of the loaded Name as LastName.
                Assert.Equal("Иванов", ((DataView)members.DataSource)[0]["LastName"]);
            }
        }
    }
}
