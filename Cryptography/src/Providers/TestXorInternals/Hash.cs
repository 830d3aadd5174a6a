/*
 * A keyed 8-byte checksum used as the test signature. Each input byte is XORed with the next key
 * byte and written into the next of eight slots, replacing what was there.
 */
namespace Velvotra.Cryptography.Providers.TestXorInternals
{
    internal class Hash
    {
        private const int HASH_LENGTH = 8;

        private byte[] _key;
        private byte[] _hash;
        private CyclicIterator _keyIterator;
        private CyclicIterator _hashIterator;

        public Hash(byte[] key)
        {
            _key = key;
            _hash = new byte[HASH_LENGTH];

            _keyIterator = new CyclicIterator(key.Length - 1);
            _hashIterator = new CyclicIterator(HASH_LENGTH - 1);
        }

        public void HashData(byte[] data, int length)
        {
            for (int i = 0; i < length; ++i)
            {
                // Slots are overwritten rather than combined. For example, with 10 input bytes,
                // slots 0 and 1 hold bytes 8 and 9, and slots 2 to 7 hold bytes 2 to 7. Inputs
                // shorter than 8 bytes leave the remaining slots zero.
                _hash[_hashIterator.Value] = (byte)(data[i] ^ _key[_keyIterator.Value]);
                _hashIterator.Shift();
                _keyIterator.Shift();
            }
        }

        public byte[] GetValue()
        {
            // Returns the internal array itself, so any later HashData call changes an array the
            // caller already holds.
            return _hash;
        }
    }
}
