/*
 * Runs ClientStarter.Init and LoadConfig against a temporary host file and config file. A minimal
 * subclass keeps the shared Common section in ClientConfig.Instance. Init reads the config,
 * applies the selected server group to the process-wide ClientTransportConfig, and rejects a group
 * that is missing or has no servers. LoadConfig creates a default config file only when no file
 * name is given. Dispose clears the transport singleton by reflection, so each test starts without
 * settings left by an earlier one.
 */
using System;
using System.IO;
using System.Reflection;
using Velvotra.Common;
using Velvotra.Config;
using Velvotra.Transport.Client;
using Velvotra.XmlConfig;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another. ReportRequestsWatcherTests also
    /// uses this collection and also sets ClientTransportConfig.Instance.
    /// </summary>
    [Collection("ClientStarter")]
    public class ClientStarterTests : IDisposable
    {
        // ClientStarter is abstract: the program's subclass (OperatorStarter, ClientOperator) loads its own section;
        // here the shared Common section is the whole file.
        private class Starter : ClientStarter
        {
            public Starter(params string[] args) : base(args) { }
            /// <summary>
            /// Each override replaces or uses ClientConfig.Instance, so the assertions read the
            /// same object that Init filled.
            /// </summary>
            protected override void InitConfig(string fileName) { ClientConfig.Instance = new ClientConfig(); ClientConfig.Instance.Load(fileName); }
            protected override void CreateConfig(string fileName) { ClientConfig.Instance = new ClientConfig(); ClientConfig.Instance.Write(fileName); }
            protected override void WriteConfig(string fileName) { ClientConfig.Instance.Write(fileName); }
            protected override XConfig GetConfig() { return ClientConfig.Instance; }
            protected override UC_ConfigPage GetGUI() { return null; }
        }

        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own directory
        /// under a fresh Guid.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "cc-starter-" + Guid.NewGuid().ToString("N"));
        private readonly string _host;
        private readonly string _config;

        public ClientStarterTests()
        {
            Directory.CreateDirectory(_dir);
            _host = Path.Combine(_dir, "host.xml");
            _config = Path.Combine(_dir, "config.xml");
            // The "main" group has one server and certificate 01AB. The "empty" group exists but
            // has no servers, which Init must refuse.
            File.WriteAllText(_host,
                "<hosts><group name=\"main\" cert=\"01AB\"><server address=\"127.0.0.1\" port=\"6000\" uri=\"Transport\" /></group>" +
                "<group name=\"empty\" cert=\"02CD\"></group></hosts>");
            File.WriteAllText(_config, "<Common firstRun=\"false\"><Transport userId=\"operator1\" useLoginPassword=\"true\" /></Common>");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            // Init fills the process-wide transport settings (user, servers): the next test starts from fresh ones.
            typeof(ClientTransportConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void Init_ReadsHostAndConfigAndAddsServersOfGroup()
        {
            // The group name is passed in quotes here. The assertions show that the quoted value
            // still selects "main".
            new Starter("--host=" + _host, "--config=" + _config, "--group=\"main\"", "--run").Init();

            Assert.False(ClientConfig.Instance.FirstRun);
            Assert.Equal("operator1", ClientTransportConfig.Instance.UserId);
            Assert.True(ClientTransportConfig.Instance.UseLoginPassword);
            Assert.Equal("01AB", ClientTransportConfig.Instance.ServerCertificateSerialNumber);
            var protocol = (HttpRemoteClientConfig)ClientTransportConfig.Instance.ProtocolConfig;
            // Reset comes before NextServer, so Current is the group's first and only server.
            protocol.Reset();
            Assert.True(protocol.NextServer());
            Assert.Equal("127.0.0.1", protocol.Current.Address);
        }

        [Fact]
        public void Init_RefusesEmptyOrMissingServerGroup()
        {
            var empty = Assert.Throws<ApplicationException>(() => new Starter("--host=" + _host, "--config=" + _config, "--group=empty").Init());
            Assert.StartsWith("В выбранной группе серверов отсутствуют данные", empty.Message);

            // without "group" no group is selected at all
            Assert.Throws<ApplicationException>(() => new Starter("--host=" + _host, "--config=" + _config).Init());
        }

        [Fact]
        public void LoadConfig_CreatesDefaultFileButRefusesMissingNamedFile()
        {
            // A config file named on the command line that does not exist raises an exception
            // instead of being created.
            Assert.Throws<ApplicationException>(() => new Starter("--config=" + Path.Combine(_dir, "none.xml")).LoadConfig());

            var current = Environment.CurrentDirectory;
            // With no --config argument the default config.xml is looked up in the current
            // directory. The current directory is process-wide, so the finally block restores it.
            Environment.CurrentDirectory = _dir;
            try
            {
                // Deleting the file forces LoadConfig to create it, and the new default has
                // FirstRun set.
                File.Delete(_config);
                new Starter().LoadConfig();
                Assert.True(File.Exists(_config));
                Assert.True(ClientConfig.Instance.FirstRun);
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }
    }
}
