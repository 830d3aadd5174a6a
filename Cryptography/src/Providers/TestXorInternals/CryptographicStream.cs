/*
 * A one-direction stream wrapper that XORs data with the key as it passes through. Read mode
 * transforms bytes taken from the base stream; Write mode transforms bytes before writing them to
 * it. A single CryptographicProcess keeps the key position across calls, so chunk sizes do not
 * affect the result. Seeking, Length and Position are not supported.
 */
using System;
using System.IO;

namespace Velvotra.Cryptography.Providers.TestXorInternals
{
    internal class CryptographicStream : Stream
    {
        public enum Mode
        {
            Read,
            Write
        };

        private Stream _baseStream;
        private Mode _mode;
        private CryptographicProcess _cryptographicProcess;

        public CryptographicStream(Stream baseStream, Mode mode, byte[] key)
        {
            _baseStream = baseStream;
            _mode = mode;
            _cryptographicProcess = new CryptographicProcess(key);
        }

        public override void Close()
        {
            // Closing this stream also closes the base stream.
            _baseStream.Close();
            base.Close();
        }

        public override bool CanRead
        {
            get { return _mode == Mode.Read; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanTimeout
        {
            get { return _baseStream.CanTimeout; }
        }

        public override bool CanWrite
        {
            get { return _mode == Mode.Write; }
        }

        public override void Flush()
        {
            // In read mode there is nothing to push out, so Flush does nothing.
            if (_mode == Mode.Write)
            {
                _baseStream.Flush();
            }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_mode != Mode.Read)
            {
                throw new InvalidOperationException("Stream is not in 'read' mode.");
            }

            // The reader is not disposed, so the base stream stays open between calls.
            BinaryReader reader = new BinaryReader(_baseStream);
            // At the end of the base stream this returns fewer than count bytes, or none at all.
            // The shorter length is what Read returns, and 0 tells the caller the stream has
            // ended.
            byte[] chunk = reader.ReadBytes(count);

            byte[] trasformedChunk = _cryptographicProcess.TransformChunk(chunk);

            Array.Copy(trasformedChunk, 0, buffer, offset, trasformedChunk.Length);

            return trasformedChunk.Length;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (_mode != Mode.Write)
            {
                throw new InvalidOperationException("Stream is not in 'write' mode.");
            }

            // Copies the requested slice out of the caller's buffer so the transform works on just
            // those bytes.
            byte[] chunk = new byte[Math.Min(count, buffer.Length - offset)];
            Array.Copy(buffer, offset, chunk, 0, count);

            byte[] transformedChunk = _cryptographicProcess.TransformChunk(chunk);

            BinaryWriter writer = new BinaryWriter(_baseStream);
            writer.Write(transformedChunk);
        }
    }
}
