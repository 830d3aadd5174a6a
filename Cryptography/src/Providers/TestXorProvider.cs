/*
 * A test provider where encryption and decryption are the same repeating XOR with a key from an
 * embedded resource, and the "signature" is the 8-byte keyed checksum from TestXorInternals.Hash.
 * Every method ignores the certificates passed to it. Each operation starts a fresh process or
 * hash at key position 0, so a byte array and a stream with the same content give the same output.
 * The key and the certificate are loaded once and then cached.
 */
using Velvotra.Cryptography.Properties;
using Velvotra.Cryptography.Providers.TestXorInternals;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Velvotra.Cryptography.Providers
{
    public class TestXorProvider : ICryptoProvider
    {
        private const int BUFFER_SIZE = 4096;

        private byte[] _testXorKey;
        private X509Certificate2 _localCertificate;

        private object _guard = new object();

        #region .ctors

        // constructors

        public TestXorProvider()
        {
        }

        #endregion .ctors

        /// <summary>
        /// Converts the embedded resource to bytes with ImageConverter the first time it is needed,
        /// then returns the cached array on later calls.
        /// </summary>
        private byte[] GetTestXorKey()
        {
            if (_testXorKey == null)
            {
                ImageConverter conv = new ImageConverter();
                _testXorKey = (byte[])conv.ConvertTo(Resources.testXorKey, typeof(byte[]));
            }

            return _testXorKey;
        }

        #region ICryptoProvider implementation

        // FULL INTERFACE IMPLEMENTATION

        public void Dispose()
        {
        }

        /// <summary>
        /// EncryptData and DecryptData do the same thing. Applying one after the other restores the
        /// original data.
        /// </summary>
        public byte[] EncryptData(byte[] data, X509Certificate2 recipientCertificate)
        {
            CryptographicProcess process = new CryptographicProcess(GetTestXorKey());
            return process.TransformChunk(data);
        }

        public byte[] DecryptData(byte[] data, X509Certificate2 senderCertificate)
        {
            CryptographicProcess process = new CryptographicProcess(GetTestXorKey());
            return process.TransformChunk(data);
        }

        public Stream CreateEncryptionStream(Stream baseStream, X509Certificate2 recipientCertificate)
        {
            byte[] key = GetTestXorKey();
            return new CryptographicStream(baseStream, CryptographicStream.Mode.Write, key);
        }

        public Stream CreateDecryptionStream(Stream baseStream, X509Certificate2 senderCertificate)
        {
            byte[] key = GetTestXorKey();
            return new CryptographicStream(baseStream, CryptographicStream.Mode.Read, key);
        }

        public byte[] EvaluateSignature(byte[] data)
        {
            Hash hash = new Hash(GetTestXorKey());
            hash.HashData(data, data.Length);
            return hash.GetValue();
        }

        /// <summary>
        /// Signs the data again and compares byte by byte. A signature that is not exactly 8 bytes
        /// never matches.
        /// </summary>
        public bool VerifySignature(byte[] data, byte[] signature, X509Certificate2 certificate)
        {
            return EvaluateSignature(data).SequenceEqual(signature);
        }

        public byte[] EvaluateSignature(Stream stream)
        {
            Hash hash = new Hash(GetTestXorKey());

            byte[] buffer = new byte[BUFFER_SIZE];

            int readCount = 0;
            // Feeding the data in 4096-byte pieces gives the same result as hashing it all at
            // once, because the hash keeps its key and slot positions between calls.
            while ((readCount = stream.Read(buffer, 0, BUFFER_SIZE)) > 0)
            {
                hash.HashData(buffer, readCount);
            }

            return hash.GetValue();
        }

        public bool VerifySignature(Stream stream, byte[] signature, X509Certificate2 certificate)
        {
            return EvaluateSignature(stream).SequenceEqual(signature);
        }

        public byte[] EvaluateSignature(string fileName)
        {
            // The file is opened for reading and closed again once its signature is worked out.
            using (FileStream fstream = System.IO.File.OpenRead(fileName))
            {
                return EvaluateSignature(fstream);
            }
        }

        public bool VerifySignature(string fileName, byte[] signature, X509Certificate2 certificate)
        {
            using (FileStream fstream = System.IO.File.OpenRead(fileName))
            {
                return VerifySignature(fstream, signature, certificate);
            }
        }

        // additional methods

        public X509Certificate2 GetProviderCertificate()
        {
            // The lock ensures that concurrent first calls create only one certificate instance.
            lock (_guard)
            {
                if (_localCertificate == null)
                {
                    // Built from the embedded certificate resource and reused on every later call.
                    _localCertificate = new X509Certificate2(Resources.testXorCertificate);
                }

                return _localCertificate;
            }
        }

        public string GetProviderType()
        {
            return "TestXor";
        }

        public bool ForSignOnly()
        {
            return false;
        }

        public bool ForAnotherSignature()
        {
            return false;
        }

        #endregion ICryptoProvider implementation
    }
}
