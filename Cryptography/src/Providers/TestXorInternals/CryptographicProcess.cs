/*
 * Applies a repeating-key XOR to successive chunks. The same operation both encrypts and decrypts.
 */
namespace Velvotra.Cryptography.Providers.TestXorInternals
{
    internal class CryptographicProcess
    {
        private byte[] _key;
        private CyclicIterator _keyIterator;

        public CryptographicProcess(byte[] key)
        {
            _key = key;
            // With a 3-byte key, the iterator cycles through indexes 0, 1, 2.
            _keyIterator = new CyclicIterator(key.Length - 1); // iterator is initialized into 0
        }

        public byte[] TransformChunk(byte[] chunk)
        {
            byte[] result = (byte[])chunk.Clone();

            // The key position carries over between calls. For example, with a 3-byte key, a
            // 4-byte chunk uses key bytes 0, 1, 2, 0, and the next chunk starts at key byte 1.
            for (int i = 0; i < chunk.Length; ++i)
            {
                result[i] = (byte)(chunk[i] ^ _key[_keyIterator.Value]);
                _keyIterator.Shift();
            }

            return result;
        }
    }
}
