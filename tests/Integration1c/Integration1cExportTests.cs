/*
 * Checks two objects that Integration1c builds for export: the Наименование element made from a
 * qualifier code, and the КраткоеСодержание element of an exported contract. The handlers answer
 * server requests with fixed values.
 */
using System;
using System.Linq;
using Velvotra.Messages.Entities;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.Integration1c
{
    public class Integration1cExportTests
    {
        [Fact]
        public void QualifierCodeShorterThanAKbkIsExportedWhole()
        {
            var export = new Velvotra.Client.Operator.Integration1с.Integration1c();
            // npp and dogNpp are passed by ref to the two builders, one counter for each.
            int npp = 1, dogNpp = 1;
            var date = new DateTime(2015, 3, 1);
            // Every request gets the same string back, whatever its method.
            using (new AnsweringServer(r => "kbk-1"))  // the stored КБК identifier
            {
                var contract = export.createContractPlanPosition("plan-1", 1, "con-1", 2, new ContractPos { NodeCode = "01", EnumCode = "796" },
                    new ContractQualifier { Code = "0701225" }, ref npp, new Contract { ContractDate = date });
                var dogovor = export.createPlanPosition("plan-1", 1, "dog-1", 2, new DogovorPos { NodeCode = "01", EnumCode = "796", Date = date },
                    new DogovorQualifier { Code = "0701225" }, ref dogNpp);

                // Both builders must put the whole seven-character code into the Наименование
                // element of their first object.
                Assert.Equal("0701225", contract[0].Elements.First(e => e.Name == "Наименование").Value);
                Assert.Equal("0701225", dogovor[0].Elements.First(e => e.Name == "Наименование").Value);
            }
        }

        [Fact]
        public void ContractCommentIsExportedAsItsOnlySummary()
        {
            var export = new Velvotra.Client.Operator.Integration1с.Integration1c();
            int npp = 1;
            System.Collections.Generic.List<Velvotra.Client.Operator.Integration1с.x1cObj> objs;
            // Get1cDogovor gives contract 3 with the comment Срочно; any method not listed gets
            // the string guid-1.
            using (new AnsweringServer(r =>
            {
                switch (r.Method)
                {
                    case "Get1cDogovor": return new Dogovor { Id = 3, CandidateId = 7, CustomerId = 5, NamePos = "Поставка бумаги", Comment = "Срочно" };
                    case "Get1cContragent": return new Candidate();
                    case "GetDogovorData": return new DogovorData();
                    case "GetDogovorQualifiers1c": return new DogovorQualifier[0];
                }
                return "guid-1";
            }))
                objs = export.CreateObjDogovorQualifier1c(3, "1", "", "", ref npp);

            // There must be exactly one КраткоеСодержание element, and its value must be the
            // contract's comment.
            Assert.Equal("Срочно", Assert.Single(objs[0].Elements, e => e.Name == "КраткоеСодержание").Value);
        }
    }
}
