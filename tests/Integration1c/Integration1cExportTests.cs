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
            int npp = 1, dogNpp = 1;
            var date = new DateTime(2015, 3, 1);
            using (new AnsweringServer(r => "kbk-1"))  // the stored КБК identifier
            {
                var contract = export.createContractPlanPosition("plan-1", 1, "con-1", 2, new ContractPos { NodeCode = "01", EnumCode = "796" },
                    new ContractQualifier { Code = "0701225" }, ref npp, new Contract { ContractDate = date });
                var dogovor = export.createPlanPosition("plan-1", 1, "dog-1", 2, new DogovorPos { NodeCode = "01", EnumCode = "796", Date = date },
                    new DogovorQualifier { Code = "0701225" }, ref dogNpp);

                Assert.Equal("0701225", contract[0].Elements.First(e => e.Name == "Наименование").Value);
                Assert.Equal("0701225", dogovor[0].Elements.First(e => e.Name == "Наименование").Value);
            }
        }
    }
}
