/*
 * Wraps another stream so that data can be encrypted into it or decrypted out of it with a session
 * key tied to a certificate. Construction runs Init, which in Encrypt mode creates a new session
 * key and hash and writes a header to the inner stream. In Decrypt mode, Init reads that same
 * header back to rebuild the key. The header holds, in order, the buffer size, the length and
 * bytes of the session key encoded for the certificate, and the length and bytes of the IV, with
 * each number written as an Int32 by BinaryWriter. CanRead is true only for Decrypt, CanWrite only
 * for Encrypt, and seeking is unsupported.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;


using System.Resources;
#pragma warning disable 0162

namespace Velvotra.Crypto
{
    // - enum CryptoProStreamMode - begin



	public enum CryptoProStreamMode
	{
		/// <summary>
		/// Encrypt is 0, so a default-initialized CryptoProStreamMode value means Encrypt.
		/// </summary>
		Decrypt = 0x00000001,
		Encrypt = 0x00000000
	}
    // - enum CryptoProStreamMode - end
    // - class CryptoProStream - begin


	public sealed	partial	class	CryptoProStream : System.IO.Stream
	{


		/// <summary>
		/// Lets the caller choose the chunk size, which Init writes as the first header field. A
		/// decrypting reader takes the size from that header instead, so any mode other than
		/// Encrypt throws here before Init has touched the stream.
		/// </summary>
		public	CryptoProStream(CryptoPro provider, Certificate certificate, CryptoProStreamMode mode, System.IO.Stream stream, int bufferSize)
		{
			_rightEdge = 0;
			_bufSize = bufferSize;
			_totalRead = 0;
			_position = 0;
            _provider=provider;
            _certificate = certificate;
            _stream=stream;
            _mode=mode;
            finalBlockRead=false;

           
            if (mode != CryptoProStreamMode.Encrypt)
            {
                throw new SystemException("buffer size is not accessible while decrypting");
            }
            
            Init();
		}   

        /// <summary>
        /// Uses a 4096-byte chunk size when encrypting; when decrypting, Init replaces it with the
        /// value read from the header.
        /// </summary>
        public CryptoProStream(CryptoPro provider, Certificate certificate, CryptoProStreamMode mode, System.IO.Stream stream)
		{
			_rightEdge = 0;
			_bufSize = 1024*4;
            _totalRead = 0;
			_position = 0;
            _provider=provider;
            _certificate = certificate;
            _stream=stream;
            _mode=mode;
            finalBlockRead=false;

           
            Init();
		}   

        /// <summary>
        /// Does nothing, and does not flush the inner stream.
        /// </summary>
        public sealed override void Flush()
	    {
        }   

		public sealed override long Seek(long offset, System.IO.SeekOrigin origin)
		{
            throw new System.NotSupportedException();

		}   

		public sealed override void SetLength(long value)
		{
            throw new System.NotSupportedException();
		}   

		public sealed override bool CanRead
		{
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
                return	(_mode==CryptoProStreamMode.Decrypt);                
			}
		}   

		public sealed override bool CanSeek
		{
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
                return	false;
			}
		}   

		public sealed override bool CanWrite
		{
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
                return	(_mode == CryptoProStreamMode.Encrypt);
			}
		}   

        /// <summary>
        /// Reports the inner stream's length, which includes the header bytes.
        /// </summary>
        public sealed override long Length
		{
			get 
			{
				return	this._stream.Length;
			}
		}
    
        /// <summary>
        /// Adds the base offset to the offset within the current buffer; setting it throws because
        /// the stream cannot seek.
        /// </summary>
        public sealed override long Position
		{
			get 
			{
				return	this._absPosition + this._position;
			}
			set 
			{
				throw	new System.NotSupportedException();
			}
		}

        /// <summary>
        /// Only available once the stream is closed; reading it earlier throws a CryptoProException
        /// with code 0.
        /// </summary>
        public byte[]   Signature
        {
		    get 
		    {
			    if (!this._closed)

                    throw new CryptoProException(0, "CryptoProStream must be closed before acquiring signature");
                return  _signature;
		    }    
        }


        public bool IsClosed
        {
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
                return _closed;
            }
		}

        #region PRIVATE STUFF


        private void Init()
        {
            int keyLength;

            byte[] encodedKey=null;
            encodedKey=null;
            byte[] ivBuffer;
            byte[] encodedKeyRead;
            encodedKeyRead=null;
            ivBuffer=null;
            
            
            // The header written here must match, field for field and in the same order, what the
            // Decrypt branch reads.
            if (_mode == CryptoProStreamMode.Encrypt)
            {
                _key = new SessionKey(_provider);
                _hash = _provider.CreateHash();

                _binaryWriter = new System.IO.BinaryWriter(_stream);

                // проинициализируем поток
                encodedKey = _key.ToArray(_certificate);

                // The buffer size goes first so a reader can size its buffer before reading the
                // key fields; with the default constructor this writes 4096 as a four-byte
                // little-endian Int32.
                _binaryWriter.Write(_bufSize);
                _binaryWriter.Write(encodedKey.Length);
                _binaryWriter.Write(encodedKey);
              
                ivBuffer = _key.IV;
                _binaryWriter.Write(ivBuffer.Length);
                _binaryWriter.Write(ivBuffer);



                // The encrypt buffer is four bytes longer than the chunk size.
                _buffer = new byte[_bufSize+4];

 
            }
            else if (_mode == CryptoProStreamMode.Decrypt)
            {
                _binaryReader = new System.IO.BinaryReader(_stream);
                // The reader takes the chunk size from the header, overriding whatever the
                // constructor set.
                _bufSize = _binaryReader.ReadInt32();

                keyLength = _binaryReader.ReadInt32();

                // Rejects a negative key length or one above 1024 bytes before ReadBytes is asked
                // for that many bytes.
                if ((keyLength < 0) || (keyLength > 1024))

                    throw new System.SystemException("Invalid session key size");

                encodedKeyRead = _binaryReader.ReadBytes(keyLength);

            
                int ivLength = _binaryReader.ReadInt32();
                ivBuffer = _binaryReader.ReadBytes(ivLength);

                // Rebuilds the session key from the encoded key and the IV using the certificate,
                // then creates a new hash, as the Encrypt branch does.
                _key = new SessionKey(_provider, _certificate, encodedKeyRead, ivBuffer);
                _hash = _provider.CreateHash();
                _buffer = new byte[_bufSize];
                // Setting the position to the buffer size marks the still-empty buffer as fully
                // consumed.
                _position=_bufSize;
            }
            else
                throw new System.SystemException("Mode should be CryptoProStreamMode::Encrypt or CryptoProStreamMode::Decrypt");
        }
        #endregion

        private int     _bufSize;
        private long       _totalRead;
        private int        _rightEdge;
        private byte[]  _buffer;
        private int     _position;
        /// <summary>
        /// Base offset that the Position getter adds to _position.
        /// </summary>
        private int    _absPosition;

        private CryptoPro        _provider;
        private Hash        _hash;
        private Certificate _certificate;
        private System.IO.Stream _stream;

        private CryptoProStreamMode       _mode;
        private SessionKey      _key;
        private System.IO.BinaryReader   _binaryReader;
        private System.IO.BinaryWriter   _binaryWriter;

        private bool finalBlockRead;

        private byte[] _signature;

        private bool _closed;

    }
    // - class CryptoProStream - end
}

#pragma warning restore 0162
