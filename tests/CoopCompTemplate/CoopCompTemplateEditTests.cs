/*
 * Covers three parts of the CoopCompTemplate code. Saving a position through
 * CoopCompTemplatePositionHolder, deleting an OKPD link after a new template receives its saved
 * id, and filling document template parameters with FillParams. The OKPD test swaps in a fresh
 * Parameters.Instance and puts back the previous one, or null if none was set, in its finally
 * block.
 */
using System.Collections.Generic;
using System.Data;
using Velvotra.Client.Operator.WPF.CoopCompTemplate;
using Velvotra.Common;
using Velvotra.Common.WPF.DocTemplates;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CoopCompTemplate;
using Xunit;

namespace Velvotra.Tests.CoopCompTemplate
{
    /// <summary>
    /// Tests in the Parameters collection run one at a time, so the swap of the process-wide
    /// Parameters.Instance here cannot overlap the one in DogovorPositionsTests.
    /// </summary>
    [Collection("Parameters")]
    public class CoopCompTemplateEditTests
    {
        [Fact]
        public void A_template_position_edited_in_its_card_stays_in_the_template_and_is_marked_modified()
        {
            var position = new Position();
            position.ApplyChanges();

            // A position brought to Unchanged by ApplyChanges must be saved by a holder built with
            // null arguments, and must come out as Modified.
            Assert.True(new CoopCompTemplatePositionHolder(null, null, false).SavePosition(position));
            Assert.Equal(DataRowState.Modified, position.RowState);
        }

        [Fact]
        public void An_OKPD_link_of_a_new_template_can_be_deleted_after_the_template_gets_its_saved_id()
        {
            var saved = Parameters.IsInitialized ? Parameters.Instance : null;
            try
            {
                Parameters.Instance = new Parameters();
                // Id -1 is the template before its first save. ChangeId(42) gives it the stored id
                // while the OKPD link 5 is already attached.
                var template = new CoopCompTemplateData { Id = -1 };
                template.AddOkpd(5, "01.11", "Пшеница", "ОКПД2");
                template.ChangeId(42);

                template.DeleteOkpd(5);

                Assert.Empty(template.CatalogOkpd);
            }
            finally
            {
                Parameters.Instance = saved;
            }
        }

        [Fact]
        public void Document_template_parameters_are_replaced_by_their_values()
        {
            var text = "<Run>param_customerName, param_IKZ (param_customerName)</Run>";
            // Every occurrence is replaced, including the second param_customerName inside the
            // parentheses. The replacement text, which has its own parentheses, stays as given.
            var filled = text.FillParams(new Dictionary<string, string> { { "param_customerName", "ГБУ" }, { "param_IKZ", "(не указан)" } });

            Assert.Equal("<Run>ГБУ, (не указан) (ГБУ)</Run>", filled);
        }
    }
}
