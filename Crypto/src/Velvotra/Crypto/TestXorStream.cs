namespace Velvotra.Crypto
{
    // - class TestXorStream (blocks) - begin

    /// <summary>
    /// After the header written by Init, the data goes in blocks: the block length, then the data
    /// XOR-ed with the bytes of the user name. A block of length 0 ends the stream.
    /// </summary>
    public sealed partial class TestXorStream
    {
        public sealed override void Write(byte[] buffer, int offset, int count)
        {
            if (_mode != TestXorStreamMode.Encrypt || _closed)
                throw new System.NotSupportedException();

            while (count > 0)
            {
                int part = System.Math.Min(count, _bufSize - _position);
                System.Array.Copy(buffer, offset, _buffer, _position, part);
                _position += part;
                offset += part;
                count -= part;

                if (_position == _bufSize)
                    WriteBlock();
            }
        }

        public sealed override int Read(byte[] buffer, int offset, int count)
        {
            if (_mode != TestXorStreamMode.Decrypt)
                throw new System.NotSupportedException();

            if (_position >= _rightEdge && !finalBlockRead)
            {
                int length = _binaryReader.ReadInt32();
                if (length == 0)
                {
                    finalBlockRead = true;
                }
                else
                {
                    _absPosition += _rightEdge;
                    byte[] block = _binaryReader.ReadBytes(length);
                    length = block.Length;
                    System.Array.Copy(block, _buffer, length);
                    Transform(length);
                    _hash.HashData(_buffer, 0, length);
                    _rightEdge = length;
                    _position = 0;
                }
            }

            if (finalBlockRead)
                return 0;

            int read = (int)System.Math.Min(count, _rightEdge - _position);
            System.Array.Copy(_buffer, _position, buffer, offset, read);
            _position += read;
            _totalRead += read;
            return read;
        }

        public override void Close()
        {
            if (_mode == TestXorStreamMode.Encrypt && !_closed)
            {
                if (_position > 0)
                    WriteBlock();
                _binaryWriter.Write(0);
                _binaryWriter.Flush();
                _signature = _hash.GetSignature(_userName);
            }
            _closed = true;
            base.Close();
        }

        private void WriteBlock()
        {
            _hash.HashData(_buffer, 0, _position);
            Transform(_position);
            _binaryWriter.Write(_position);
            _binaryWriter.Write(_buffer, 0, _position);
            _absPosition += _position;
            _position = 0;
        }

        private void Transform(int length)
        {
            byte[] key = System.Text.Encoding.UTF8.GetBytes(_userName ?? string.Empty);
            if (key.Length == 0)
                return;

            for (int i = 0; i < length; i++)
            {
                _buffer[i] ^= key[_keyPosition];
                _keyPosition = (_keyPosition + 1) % key.Length;
            }
        }
    }

    // - class TestXorStream (blocks) - end
}
