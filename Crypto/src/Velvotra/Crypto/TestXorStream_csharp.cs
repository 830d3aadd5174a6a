/*
 * Follows CryptoProStream's structure and header layout without any cryptography. In Encrypt mode,
 * Init writes the 4096-byte chunk size followed by zero lengths for key and IV. In Decrypt mode,
 * it reads those three Int32 values back, keeping the size and discarding the two lengths.
 * TestXorHash does no hashing: HashData ignores its input, GetSignature returns sixteen zero
 * bytes, and VerifySignature always succeeds. Reading is possible only in Decrypt mode, writing
 * only in Encrypt mode, and seeking not at all.
 */
using System;
using System.Security;
using System.Security.Cryptography;

#pragma warning disable 0162

namespace	Velvotra.Crypto
{
    // - enum TestXorStreamMode - begin
	public enum TestXorStreamMode
	{
		/// <summary>
		/// Encrypt is 0, so a default-initialized TestXorStreamMode value means Encrypt.
		/// </summary>
		Decrypt = 0x00000001,
		Encrypt = 0x00000000
	}
    // - enum TestXorStreamMode - end
    // - class TestXorHash - begin
	public sealed	class	TestXorHash
	{   
		public	TestXorHash()
		{			
		}
	
		public	void	HashData(byte[] data, int offset, int count)
		{			
		}

		/// <summary>
		/// Ignores userName and returns a new 16-byte array of zeros.
		/// </summary>
		public	byte[]	GetSignature(string userName)
		{
            byte[] ret=null;
            ret = new System.Byte[16];

            return ret;
		}

		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
		public	bool	VerifySignature(string userName, byte[] signature)
		{
            bool ret = true;

            return ret;
		}

        private int _signatureLength;
        private SHA1 shaManaged;
    }
    // - class TestXorHash - end

    // - class TestXorStream - begin
	public sealed	partial	class	TestXorStream : System.IO.Stream
	{
		/// <summary>
		/// The fields are set before Init, which needs _mode, _stream and _bufSize; in Decrypt
		/// mode, Init replaces the 4096 chunk size with the one from the header.
		/// </summary>
		public	TestXorStream(string userName, TestXorStreamMode mode, System.IO.Stream stream)
		{
			_bufSize = 4096;
			_totalRead = 0;
			_rightEdge = 0;
            _position=0;
            _stream=stream;
            _mode=mode;
            _keyPosition=0;
            finalBlockRead=false;
            _hash = new TestXorHash();
            _userName = userName;

            
            Init();
		} 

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
                return	(_mode==TestXorStreamMode.Decrypt);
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
                return	(_mode==TestXorStreamMode.Encrypt);
			}
		}   

        public sealed override long Length
		{
			get 
			{
				return	this._stream.Length;
			}
		}
    
        public sealed override long Position
		{
			get 
			{
				// Adds the base offset to the offset within the current buffer; setting it throws.
				return	this._absPosition + this._position;
			}
			set 
			{
				throw	new System.NotSupportedException();
			}
		}

        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool VerifySignature(string userName)
        {
            bool	ret=true;

            return 	ret;
        }

        /// <summary>
        /// Unlike CryptoProStream.Signature, this getter does not check whether the stream is
        /// closed, and it returns null until something assigns the field.
        /// </summary>
        public byte[]   Signature
        {
		    get 
		    {
                return  _signature;
		    }    
        }

        private void Init()
        {
            if (_mode == TestXorStreamMode.Encrypt)
            {
                _binaryWriter = new System.IO.BinaryWriter(_stream);
                _binaryWriter.Write(_bufSize);
                _buffer = new byte[_bufSize+4];
                // Zero lengths keep CryptoProStream's header layout, where encoded key and IV
                // bytes would follow each length; here no bytes follow.
                _binaryWriter.Write(0); // length of key
                _binaryWriter.Write(0); // length of IV
            }
            else if (_mode == TestXorStreamMode.Decrypt)
            {
                _binaryReader = new System.IO.BinaryReader(_stream);
                // The chunk size comes from the header, so it equals the 4096 this class writes
                // when the stream was produced by TestXorStream.
                _bufSize = _binaryReader.ReadInt32();
                _buffer = new byte[_bufSize];
                // The key and IV lengths are read only to move past them; since the writer puts no
                // bytes after them, nothing more needs skipping.
                _binaryReader.ReadInt32();
                _binaryReader.ReadInt32();
                // Marks the still-empty buffer as fully consumed, as CryptoProStream does.
                _position=_bufSize;
            }
            else
                throw new CryptoProException(0, "Mode should be TestXorStreamMode::Encrypt or TestXorStreamMode::Decrypt");
        }

        private int     _bufSize;
        private long       _totalRead;
        private long       _rightEdge;
        private byte[]  _buffer;
        private int     _position;
        private long     _absPosition;
        private System.IO.Stream _stream;
        private TestXorStreamMode		_mode;
        private int    _keyPosition;
        private System.IO.BinaryReader   _binaryReader;
        private System.IO.BinaryWriter   _binaryWriter;

        private bool finalBlockRead;

        private byte[] _signature;

        private bool _closed;

        private TestXorHash _hash;
        private string _userName;
    }
    // - class TestXorStream - end
}

#pragma warning restore 0162
