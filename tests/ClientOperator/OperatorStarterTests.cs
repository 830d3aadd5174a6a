/*
 * Tests two parts of the operator client. OperatorStarter.Init, run on the run files kept beside
 * these sources, must fill the client, operator and transport settings singletons.
 * CatalogEditForm's private DeleteCatalogTree, called through reflection, must mark a top-level
 * catalog entry as deleted. Dispose resets the transport singleton after each test, so one test's
 * Init values do not carry into the next.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Velvotra.Client.Operator;
using Velvotra.Config;
using Velvotra.DataSets;
using Velvotra.Tests.Server;
using Velvotra.Transport.Client;
using Velvotra.XmlConfig.CommonConfigs;
using Xunit;

namespace Velvotra.Tests.ClientOperator
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so these starts never fill the settings
    /// singletons at the same time.
    /// </summary>
    [Collection("ClientStarter")]
    public class OperatorStarterTests : IDisposable
    {
        public void Dispose()
        {
            // Init fills the process-wide transport settings (user, servers): the next test starts from fresh ones.
            typeof(ClientTransportConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// CallerFilePath fills thisFile with this source file's path at compile time, so run is
        /// found beside the test sources whatever the working directory is.
        /// </summary>
        private static string RunDirectory([CallerFilePath] string thisFile = null) =>
            Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "ClientOperator", "run");

        [Fact]
        public void Init_ReadsShippedRunFilesForStandInServer()
        {
            string run = RunDirectory();
            // --group, --host and --config point Init at the local group and at host.xml and
            // config.xml from that folder.
            new OperatorStarter(new[] { "--run", "--group=local", "--host=" + Path.Combine(run, "host.xml"), "--config=" + Path.Combine(run, "config.xml") }).Init();

            // The operator settings must hold the very instance exposed as ClientConfig.Instance,
            // not another one.
            Assert.Same(OperatorConfig.Instance.Common, ClientConfig.Instance);
            Assert.False(ClientConfig.Instance.FirstRun);
            Assert.False(ClientConfig.Instance.Proxy.UseProxy);
            Assert.Equal("operator", ClientTransportConfig.Instance.UserId);
            Assert.True(ClientTransportConfig.Instance.UseLoginPassword);
            Assert.Equal(CryptoSystem.TestXor, ClientTransportConfig.Instance.EncryptionConfig.ActiveSystem);
        }

        [Fact]
        public void CatalogEditForm_DeletedTopLevelEntryIsMarkedLikeOtherEntries()
        {
            var root = new DataSet();
            DataTable catalog = root.Tables.Add("Catalog");
            catalog.Columns.Add("Node_Id", typeof(int));
            catalog.Columns.Add("Code", typeof(string));
            catalog.Columns.Add("Node_Name", typeof(string));
            catalog.Columns.Add("Node_Parent_Id", typeof(int));
            catalog.Rows.Add(7100, "01", "Товары", 0);
            // Every request gets the same one-row catalog, so the form's tree holds the single
            // top-level entry 7100, whose parent id is 0.
            using (new AnsweringServer(r => root))
            using (var form = new CatalogEditForm())
            {
                TreeNode entry = form.uC_CatalogTV.Nodes[0];
                // What buttonDel_Click does to the confirmed entry before it sends the changes
                typeof(CatalogEditForm).GetMethod("DeleteCatalogTree", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { entry });

                // A negative parent id marks a deleted entry, as 15 becomes -15 for a nested one
                Assert.True(((CatalogDS.CatalogRow)entry.Tag).Node_Parent_Id < 0);
            }
        }
    }
}
