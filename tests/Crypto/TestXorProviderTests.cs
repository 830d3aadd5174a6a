using System.Reflection;
using System.Text;
using Velvotra.Cryptography.Providers;
using Xunit;

namespace Velvotra.Tests.Crypto
{
    public class TestXorProviderTests
    {
        // The key resource (Resources.testXorKey) is not in the repo; the test supplies its own key.
        private static TestXorProvider CreateProvider()
        {
            var provider = new TestXorProvider();
            typeof(TestXorProvider).GetField("_testXorKey", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(provider, new byte[] { 0x5A, 0x13, 0xC7, 0x01, 0xEE });
            return provider;
        }

        [Fact]
        public void SignsVerifiesAndRejectsChangedBuffer()
        {
            var provider = CreateProvider();
            byte[] data = Encoding.UTF8.GetBytes("request");
            byte[] signature = provider.EvaluateSignature(data);

            Assert.True(provider.VerifySignature(data, signature, null));
            data[3] ^= 1;
            Assert.False(provider.VerifySignature(data, signature, null));
        }

        [Fact]
        public void EncryptsAndDecrypts()
        {
            var provider = CreateProvider();
            byte[] data = Encoding.UTF8.GetBytes("сообщение серверу");
            byte[] encrypted = provider.EncryptData(data, null);

            Assert.NotEqual(data, encrypted);
            Assert.Equal(data, provider.DecryptData(encrypted, null));
        }
    }
}
