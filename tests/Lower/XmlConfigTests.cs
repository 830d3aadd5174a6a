/*
 * Writes a CryptoConfig to a temporary file and loads it into a fresh instance. It expects the
 * active system, the CryptoPro section's fields and ActiveConfig to come back, with the container
 * name trimmed.
 */
using System.IO;
using Velvotra.XmlConfig.CommonConfigs;
using Xunit;

namespace Velvotra.Tests.Lower
{
    public class XmlConfigTests
    {
        [Fact]
        public void WritesConfigAndReadsItBack()
        {
            var file = Path.GetTempFileName();
            try
            {
                var written = new CryptoConfig { ActiveSystem = CryptoSystem.RSA };
                written.CryptoPro.ContainerName = " cont1 ";
                written.CryptoPro.SelectContainerOnStart = false;
                written.CryptoPro.CertStorePath = "store.sto";
                written.Write(file);

                var read = new CryptoConfig();
                read.Load(file);

                Assert.Equal(CryptoSystem.RSA, read.ActiveSystem);
                Assert.Same(read.CryptoPro, read.ActiveConfig);
                Assert.Equal("cont1", read.CryptoPro.ContainerName);
                Assert.False(read.CryptoPro.SelectContainerOnStart);
                Assert.Equal("store.sto", read.CryptoPro.CertStorePath);
            }
            finally
            {
                // The finally block removes the temporary file even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
