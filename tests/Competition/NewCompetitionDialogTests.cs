/*
 * Checks that the new-competition dialog fills its type combo box from the competition type
 * catalog, loaded through the CompetitionTypeFetch request. Only types that are both enabled and
 * visible are kept, in name order. The private combo box is read by reflection.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Velvotra.Client.Operator;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.Competition
{
    public class NewCompetitionDialogTests
    {
        [Fact]
        public void TypeList_IsCatalogsCompetitionTypes_EnabledVisibleInNameOrder()
        {
            // Type 2 is disabled and type 4 is hidden, so only types 1 and 3 should reach the
            // list.
            var types = new[]
            {
                new Competition_TypeTable { Competition_Type = 1, Competition_Type_Text = "Открытый конкурс", EnableCompetition = true, Visible = true },
                new Competition_TypeTable { Competition_Type = 2, Competition_Type_Text = "Запрос котировок", EnableCompetition = false, Visible = true },
                new Competition_TypeTable { Competition_Type = 3, Competition_Type_Text = "Аукцион", EnableCompetition = true, Visible = true },
                new Competition_TypeTable { Competition_Type = 4, Competition_Type_Text = "Архивный", EnableCompetition = true, Visible = false },
            };
            // Clearing first makes the dialog load types from this test's reply. The finally
            // clause clears again so these rows do not remain for later tests.
            Catalogs.ClearCompetition_Types();
            try
            {
                using (new AnsweringServer(r => r.Method == "CompetitionTypeFetch" ? types : null))
                using (var dialog = new NewCompetitionDialog(null))
                {
                    var typeBox = (ComboBox)typeof(NewCompetitionDialog).GetField("_type", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);

                    // By name, the text of type 3 sorts before that of type 1, which gives the
                    // order 3, 1.
                    Assert.Equal(new[] { 3, 1 }, typeBox.Items.Cast<Competition_TypeTable>().Select(t => t.Competition_Type));
                }
            }
            finally
            {
                Catalogs.ClearCompetition_Types();
            }
        }
    }
}
