/*
 * Tests TestXorProvider: a signature verifies only for the unchanged buffer, and data it encrypts
 * decrypts back to the original bytes.
 */
using System.Text;
using Velvotra.Cryptography.Providers;
using Xunit;

namespace Velvotra.Tests.Crypto
{
    public class TestXorProviderTests
    {
        [Fact]
        public void SignsVerifiesAndRejectsChangedBuffer()
        {
            var provider = new TestXorProvider();
            byte[] data = Encoding.UTF8.GetBytes("request");
            byte[] signature = provider.EvaluateSignature(data);

            Assert.True(provider.VerifySignature(data, signature, null));
            // Flipping the low bit of one byte is enough to make verification fail.
            data[3] ^= 1;
            Assert.False(provider.VerifySignature(data, signature, null));
        }

        [Fact]
        public void EncryptsAndDecrypts()
        {
            var provider = new TestXorProvider();
            byte[] data = Encoding.UTF8.GetBytes("сообщение серверу");
            byte[] encrypted = provider.EncryptData(data, null);

            // Encryption must change the bytes, and decryption must restore them.
            Assert.NotEqual(data, encrypted);
            Assert.Equal(data, provider.DecryptData(encrypted, null));
        }
    }
}
