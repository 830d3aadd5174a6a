/*
 * Lists the names of the key containers held by a provider context, one name per MoveNext call,
 * through CryptGetProvParam with PP_ENUMCONTAINERS. The object is both the sequence and its own
 * enumerator. A null _current marks "not started": the first call reads the maximum name length
 * and asks for CRYPT_FIRST, and later calls ask for CRYPT_NEXT. Each instance can therefore be
 * walked through only once.
 */
using Velvotra.Cryptography.Exceptions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
    internal class ContainersEnumerator : IEnumerable<string>, IEnumerator<string>
    {
        private ProviderContext _providerContext;
        private uint _maxLength;
        private string _current;

        internal ContainersEnumerator(ProviderContext providerContext)
        {
            _providerContext = providerContext;
        }
        #region IEnumerable<string> implementation

        // FULL INTERFACE IMPLEMENTATION

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns the same instance, so a second foreach continues from where the first stopped
        /// rather than starting over.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public string Current
        {
            get
            {
                // Stays null until a MoveNext call succeeds. If the very first call finds no
                // containers, reading this throws.
                if (_current == null)
                {
                    throw new InvalidOperationException("Enumerator is not initialized. Use MoveNext() method first");
                }

                return _current;
            }
        }

        object IEnumerator.Current
        {
            get { return this.Current; }
        }

        public bool MoveNext()
        {
            if (_current == null)
            {
                // Read once and reused, so every later call sizes its buffer the same way.
                _maxLength = _providerContext.GetMaxContainerNameLength();
            }

            // Goes in as the buffer capacity and comes back holding the length the API actually
            // wrote.
            uint length = _maxLength;
            StringBuilder builder = new StringBuilder((int)length);
            if (!CryptoAPI.CryptGetProvParam(_providerContext.Handle, CryptoAPI.ProviderParameter.PP_ENUMCONTAINERS, builder, ref length, (_current == null) ? CryptoAPI.CryptGetProvParamFlags.CRYPT_FIRST : CryptoAPI.CryptGetProvParamFlags.CRYPT_NEXT))
            {
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                // ERROR_NO_MORE_ITEMS is the normal end of the list. Any other error throws.
                // _current keeps the last name it found.
                if (lastError == (int)CryptoAPI.WinErrors.ERROR_NO_MORE_ITEMS)
                {
                    return false;
                }

                throw new CryptoAPIException("CryptGetProvParam", lastError);
            }

            _current = builder.ToString();
            return true;
        }

        public void Reset()
        {
            // Rewinding is unsupported because CRYPT_FIRST is only sent while _current is null.
            throw new NotSupportedException();
        }

        #endregion IEnumerable<string> implementation
    }
}
