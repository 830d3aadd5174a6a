/*
 * Checks that a Contract made from a five-byte stream, with one project file added, survives a
 * Serializer round trip. It also checks that ToXElement on the copy writes the contract id set
 * afterwards and the file's platform id, and that the file keeps its Guid.
 */
using Velvotra.Integration.Units;
using Velvotra.Serialization;
using Xunit;

namespace Velvotra.Tests.EtpIntegration
{
    public class EtpContractTests
    {
        [Fact]
        public void Contract_project_survives_Serializer_and_keeps_platform_file_ids_in_its_xml()
        {
            var contract = new Contract(new System.IO.MemoryStream(new byte[5])  /* без номера, без файлов */);
            contract.ProjectFiles.Add(new ExchangeFile(7, "Проект контракта", "docs/project.docx") { FileId = "15", Guid = "g-15" });

            var copy = (Contract)Serializer.Deserialize(Serializer.Serialize(contract));

            Assert.Null(copy.CommonHeader.ContrId);
            copy.CommonHeader.ContrId = "900";
            var xml = copy.ToXElement();
            Assert.Equal("900", xml.Element("contrid").Value);
            Assert.Equal("15", Assert.Single(xml.Element("projectfiles").Elements()).Element("fileid").Value);
            Assert.Equal("g-15", copy.ProjectFiles[0].Guid);
        }
    }
}
