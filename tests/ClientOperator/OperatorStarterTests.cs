using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Velvotra.Client.Operator;
using Velvotra.Config;
using Velvotra.Transport.Client;
using Velvotra.XmlConfig.CommonConfigs;
using Xunit;

namespace Velvotra.Tests.ClientOperator
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel. Init sets process-wide singletons.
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
        /// CallerFilePath gives this source file's path at build time. Two levels up from
        /// tests/ClientOperator is the source root, so the run files must exist in the source tree.
        /// </summary>
        private static string RunDirectory([CallerFilePath] string thisFile = null) =>
            Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "ClientOperator", "run");

        [Fact]
        public void Init_ReadsShippedRunFilesForStandInServer()
        {
            string run = RunDirectory();
            new OperatorStarter(new[] { "--run", "--group=local", "--host=" + Path.Combine(run, "host.xml"), "--config=" + Path.Combine(run, "config.xml") }).Init();

            // After Init, the operator config and ClientConfig must share one instance.
            Assert.Same(OperatorConfig.Instance.Common, ClientConfig.Instance);
            Assert.False(ClientConfig.Instance.FirstRun);
            Assert.False(ClientConfig.Instance.Proxy.UseProxy);
            Assert.Equal("operator", ClientTransportConfig.Instance.UserId);
            Assert.True(ClientTransportConfig.Instance.UseLoginPassword);
            // The run files select the TestXor crypto system.
            Assert.Equal(CryptoSystem.TestXor, ClientTransportConfig.Instance.EncryptionConfig.ActiveSystem);
        }
    }
}
