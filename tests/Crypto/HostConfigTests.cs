/*
 * Checks that HostConfig reads a server group from host XML: certificate serials from group
 * attributes, each server's attributes as parameters, and the update address. It also checks that
 * selecting a null group clears the selection.
 */
using System.IO;
using System.Linq;
using Velvotra.Config;
using Xunit;

namespace Velvotra.Tests.Crypto
{
    public class HostConfigTests
    {
        [Fact]
        public void ReadsServerGroupFromHostXml()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file,
                "<hosts><group name=\"main\" cert=\"01AB\" cert2012=\"02CD\">" +
                "<server address=\"127.0.0.1\" port=\"6000\" uri=\"Transport\" /><update>http://127.0.0.1/update</update>" +
                "</group></hosts>");
            var host = new HostConfig();
            host.Load(file);
            // The file is deleted right after Load, so everything asserted later comes from what
            // Load kept in memory.
            File.Delete(file);

            host.SetActiveServerGroup("main");
            ServerGroup group = host.SelectedServerGroup;
            Assert.Equal("01AB", group.CertSerialNumber);
            Assert.Equal("02CD", group.CertSerialNumber2012);
            // The group has no attribute for this serial, so it stays null.
            Assert.Null(group.CertSerialNumber2012Strong);
            var server = group.Servers.Single();
            Assert.Equal("127.0.0.1", server.Parameters["address"]);
            Assert.Equal("6000", server.Parameters["port"]);
            Assert.Equal("Transport", server.Parameters["uri"]);
            Assert.Equal("http://127.0.0.1/update", group.UpdateUrls[0]);

            host.SetActiveServerGroup(null);
            Assert.Null(host.SelectedServerGroup);
        }
    }
}
