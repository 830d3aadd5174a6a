using System.Linq;
using System.Windows.Forms;
using Velvotra.Common.CandidateToCompetitionDocuments;
using Xunit;

namespace Velvotra.Tests.Competition
{
    /// <summary>
    /// Требуемые документы торгов (Wnd_CompetitionRequiredDoc → CompetitionDocumentForm): правка по allowEdit вызывающего.
    /// </summary>
    public class RequiredDocumentsTests
    {
        private static bool[] EditControlsEnabled(bool allowEdit)
        {
            using (var form = new CompetitionDocumentForm(7, allowEdit))
            {
                var tools = ((ToolStrip)form.Controls.Find("mainToolStrip", true)[0]).Items.Cast<ToolStripItem>().Where(i => i.Text != "Обновить");
                return tools.Select(i => i.Enabled).Concat(form.Controls.Find("saveChangesButton", true).Select(b => b.Enabled)).ToArray();
            }
        }

        [Fact]
        public void Documents_are_added_edited_deleted_and_saved_only_with_allowEdit()
        {
            Assert.Equal(new[] { true, true, true, true }, EditControlsEnabled(true));
            Assert.Equal(new[] { false, false, false, false }, EditControlsEnabled(false));
        }
    }
}
