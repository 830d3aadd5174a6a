/*
 * Tests the required-documents form in two ways: whether its editing controls follow the allowEdit
 * flag, and how a template's document list, edited in the form and its card without a server,
 * reports its changes. The second test drives the modal form from Application.Idle, because
 * ShowDialog blocks the test thread until the form closes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Common.CandidateToCompetitionDocuments;
using Velvotra.Controls;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Entities.CompetitionDocuments;
using Xunit;

namespace Velvotra.Tests.Competition
{
    /// <summary>
    /// Требуемые документы торгов (Wnd_CompetitionRequiredDoc → CompetitionDocumentForm): правка по allowEdit вызывающего; у шаблона закупки - правка переданного списка без сервера.
    /// </summary>
    public class RequiredDocumentsTests
    {
        /// <summary>
        /// Opens the form for id 7 and returns the Enabled flag of every toolbar item except the
        /// refresh one, followed by the save button's flag.
        /// </summary>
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

        [Fact]
        public void Template_documents_come_back_on_save_with_the_one_added_in_the_card_as_added_and_the_deleted_one_as_deleted()
        {
            // A template's data: one document type with id 5 and two required documents with ids 1
            // and 2.
            var data = new RequiredDocumentsData(0, 13, new[] { new DocumentType(5, true, "Устав") }, null, new[] { new RequiredDocument(1), new RequiredDocument(2) });
            var operated = false;
            EventHandler operate = (s, e) =>
            {
                // Idle fires again and again in whichever message loop is running. When the card
                // is open it is given type 5 and accepted; otherwise the form is operated once.
                var card = Application.OpenForms.OfType<CompetitionRequiredDocEditForm>().SingleOrDefault();
                var form = Application.OpenForms.OfType<CompetitionDocumentForm>().SingleOrDefault();
                if (card != null)
                {
                    ((ComboBox)card.Controls.Find("documentTypeComboBox", true)[0]).SelectedValue = 5;
                    ((Button)card.AcceptButton).PerformClick();
                }
                else if (form != null && !operated)
                {
                    // Set before the clicks, since Idle keeps firing while the card they open is
                    // shown, and the form steps must run only once.
                    operated = true;
                    ((GlacialList)form.Controls.Find("glacialListDocuments", true)[0]).Items[1].Selected = true;
                    var tools = ((ToolStrip)form.Controls.Find("mainToolStrip", true)[0]).Items;
                    // Per the assertions below, tools[2] removes the selected second document and
                    // tools[0] adds one through the card.
                    tools[2].PerformClick();
                    tools[0].PerformClick();
                    ((Button)form.Controls.Find("saveChangesButton", true)[0]).PerformClick();
                    form.Close();
                }
            };
            Application.Idle += operate;
            try
            {
                using (var form = new CompetitionDocumentForm(data, true))
                    Assert.Equal(DialogResult.OK, form.ShowDialog());
            }
            finally
            {
                // Removing the handler keeps it out of the message loops of later tests.
                Application.Idle -= operate;
            }

            // The deleted document keeps id 2 and comes first; the added one has id -1 and the
            // type picked in the card.
            Assert.Equal(new[] { 2, -1 }, data.GetChangedDocuments().Select(d => d.Id));
            Assert.Equal(new[] { UnitState.Deleted, UnitState.Added }, data.GetChangedDocuments().Select(d => d.State).ToArray());
            Assert.Equal(5, data.GetChangedDocuments().Last().CandidateDocTypeId);
        }
    }
}
