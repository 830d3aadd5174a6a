/*
 * Checks how ParametrsIntegration computes a parameter value from document head attributes. Heads
 * holds two Place values, for customers 7 and 8, and one bool Urgent flag. The tests pass customer
 * 7 and expect only that customer's value. Covered are an attribute sequence, ordered calc rules,
 * and the free-text kind, whose answers flip with the bool passed in.
 */
using System.Collections.Generic;
using Velvotra.Messages.Entities;
using Xunit;

namespace Velvotra.Tests.MainWindow
{
    public class ParametrsIntegrationTests
    {
        private static readonly List<Uniform_Head> Heads = new List<Uniform_Head>
        {
            new Uniform_Head { Document_Attrib_FieldName = "Place", Attrib_TextValue = "Склад", Cust_Id = 7 },
            new Uniform_Head { Document_Attrib_FieldName = "Place", Attrib_TextValue = "Чужой склад", Cust_Id = 8 },
            new Uniform_Head { Document_Attrib_FieldName = "Urgent", Attrib_BoolValue = true },
        };

        [Fact]
        public void An_attribute_sequence_takes_the_customer_s_head_values_and_gives_nothing_without_heads()
        {
            // "Missing;Place" is a semicolon list of field names; Missing has no head, so Place
            // supplies the value.
            var p = new ParametrsIntegration { CalcType = "document_attribsequence", Value = "Missing;Place" };

            Assert.Equal("Склад", ParametrsIntegration.GetValue(p, true, 7, Heads, null).Item2);
            Assert.Single(ParametrsIntegration.UpdateByDocument_Attrib_GetSequence(p, true, 7, Heads));
            // With no heads at all, the sequence yields null rather than an empty list.
            Assert.Null(ParametrsIntegration.UpdateByDocument_Attrib_GetSequence(p, true, 7, null));
        }

        [Fact]
        public void A_calc_gives_the_first_rule_by_order_whose_condition_holds_and_skips_deleted_rules()
        {
            var p = new ParametrsIntegration { CalcType = "calc" };
            var deleted = new ParametrsIntegrationCalc { Sort = 1, IfMethodName = "always", ThenValue = "удалено" };
            deleted.SetDeletedOrDetachedState();
            p.Calcs.Add(new ParametrsIntegrationCalc { Sort = 3, IfMethodName = "always", ThenMethodName = "field", ThenValue = "Place" });
            p.Calcs.Add(new ParametrsIntegrationCalc { Sort = 2, IfMethodName = "equals", IfField = "Place", IfValue = "Офис", ThenValue = "офис" });
            p.Calcs.Add(deleted);

            // The Sort 1 rule is deleted, and Sort 2's condition fails because Place is Склад, not
            // Офис. That leaves Sort 3, which returns the Place field's value.
            Assert.Equal("Склад", ParametrsIntegration.GetCalcResult(p, true, 7, Heads));
            p.Calcs.Add(new ParametrsIntegrationCalc { Sort = 0, IfMethodName = "checked", IfField = "Urgent", ThenValue = "срочно" });
            // The new Sort 0 rule checks the true Urgent flag and now wins over Sort 3.
            Assert.Equal("срочно", ParametrsIntegration.GetCalcResult(p, true, 7, Heads));
        }

        [Fact]
        public void Free_text_of_the_user_is_constant_text_in_a_locked_window()
        {
            var p = new ParametrsIntegration { CalcType = "UserFreeEditText" };

            Assert.True(p.IsUserFreeEditText(true));
            Assert.False(p.IsConstantText(true));
            Assert.True(p.IsConstantText(false));
            Assert.False(p.IsUserFreeEditText(false));
        }
    }
}
