/*
 * Reads or writes export data as a one-way stream over a file or a given stream. Writing puts down
 * a four-byte marker and a kind byte, then the content as raw bytes, as GZip, or as GZip over AES
 * with a random salt stored in front of it. Reading parses that header and builds the matching
 * chain; data without the header is returned as it is, provided the base stream can seek back.
 * _content is the top of the chain and _crypto the cipher stream beneath it, and CloseContent,
 * called by FlushFinalBlock, Seek and Dispose, tears the chain down in order so GZip and cipher
 * endings are written or consumed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption
{
    /// <summary>
    /// An export or import file (XMI) read or written through the transform it is opened with.
    /// A written file starts with a header that names how its content is stored (encrypted and
    /// compressed, compressed, or plain), so any reading transform reads what any writing one
    /// wrote; a file without the header is read as plain XMI.
    /// </summary>
    public class ExportImportEncryptedStream : Stream
    {
        /// <summary>
        /// Encrypt, Compress and Write open for writing and fix the stored kind; Decrypt,
        /// Decompress and Read all open for reading and behave alike, because the kind is taken
        /// from the header. Encryption and Decryption share the values of Encrypt and Decrypt.
        /// </summary>
        public enum TransformType
        {
            Encrypt,
            Decrypt,
            Compress,
            Decompress,
            Read,
            Write,

            Encryption = Encrypt,
            Decryption = Decrypt,
        }

        /// <summary>
        /// The kind byte follows these four bytes, and an encrypted file then carries the salt, so
        /// ciphertext starts at byte 4 + 1 + 16 = 21.
        /// </summary>
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("IXEI");

        private const byte EncryptedContent = (byte)'E';

        private const byte CompressedContent = (byte)'C';

        private const byte PlainContent = (byte)'P';

        /// <summary>
        /// Key and IV are derived from this fixed phrase and the per-file salt, so a reader needs
        /// nothing besides the file.
        /// </summary>
        private const string KeyPhrase = "ExportImportEncryptedStream";

        private const int SaltLength = 16;

        private readonly Stream _baseStream;

        /// <summary>
        /// Only the file-name constructor sets this; the stream constructor leaves it false, so
        /// that stream can only read.
        /// </summary>
        private readonly bool _writing;

        /// <summary>
        /// Used only when writing; a reader takes the kind from the header byte instead.
        /// </summary>
        private readonly byte _contentKind;

        /// <summary>
        /// Equals _baseStream for plain content, becomes Stream.Null after FlushFinalBlock and null
        /// after Dispose.
        /// </summary>
        private Stream _content;

        /// <summary>
        /// Kept apart from _content because it sits under the GZip stream and must be finished
        /// after that stream is closed.
        /// </summary>
        private CryptoStream _crypto;

        /// <summary>
        /// Counts decoded content bytes, not file bytes; Seek resets it to zero.
        /// </summary>
        private long _position;

        public ExportImportEncryptedStream(string fileName, TransformType transformType)
        {
            _writing = transformType == TransformType.Encrypt || transformType == TransformType.Compress || transformType == TransformType.Write;
            if (_writing)
            {
                _contentKind = transformType == TransformType.Encrypt ? EncryptedContent : transformType == TransformType.Compress ? CompressedContent : PlainContent;
                // FileMode.Create empties an existing file of that name.
                _baseStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
                // The header is written here, so even an export with no content has a complete
                // header.
                _content = this.OpenWriter();
            }
            else
            {
                _baseStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                _content = this.OpenReader();
            }
        }

        /// <summary>
        /// Reads the export held in the given stream (from its current position).
        /// </summary>
        public ExportImportEncryptedStream(Stream stream)
        {
            // Dispose also disposes this stream. If it holds no header, it is read as plain only
            // when it can seek back to the position recorded in OpenReader.
            _baseStream = stream;
            _content = this.OpenReader();
        }

        public override bool CanRead
        {
            get { return !_writing; }
        }

        public override bool CanWrite
        {
            get { return _writing; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { return _position; }
            set { this.Seek(value, SeekOrigin.Begin); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // With plain content this reads straight from the base stream, header bytes already
            // skipped.
            int read = _content.Read(buffer, offset, count);
            _position += read;
            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _content.Write(buffer, offset, count);
            _position += count;
        }

        public override void Flush()
        {
            _content.Flush();
        }

        /// <summary>
        /// Completes a written file: the transforms write their last blocks to it, so the file is
        /// whole before the stream is closed. What is written after this is not stored.
        /// </summary>
        public void FlushFinalBlock()
        {
            if (!_writing)
            {
                throw new NotSupportedException();
            }
            // Later writes go to Stream.Null and are dropped, while Dispose still closes the base
            // stream.
            this.CloseContent();
            _content = Stream.Null;
        }

        /// <summary>
        /// Only a reading stream can go back, and only to its start (the content is read anew).
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            // Seek(0, Begin) rewinds to byte 0 of the base stream, not to the position the stream
            // constructor started from.
            if (_writing || offset != 0 || origin != SeekOrigin.Begin || !_baseStream.CanSeek)
            {
                throw new NotSupportedException();
            }
            // The old chain is closed first so the cipher stream is drained and disposed before
            // the new chain reads the header again.
            this.CloseContent();
            _baseStream.Seek(0, SeekOrigin.Begin);
            _content = this.OpenReader();
            _position = 0;
            return 0;
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            // Setting _content to null makes a second Dispose leave the chain and base stream
            // alone.
            if (disposing && _content != null)
            {
                this.CloseContent();
                _baseStream.Dispose();
                _content = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Closes the transforms above the file. The encryption's last block is written (or, when
        /// reading, read to its end) before its stream is closed.
        /// </summary>
        private void CloseContent()
        {
            // For plain content the chain is the base stream itself; it is left for Dispose to
            // close.
            if (_content != _baseStream)
            {
                // Draining reads through NonClosingStream, so the remaining ciphertext is consumed
                // while the file stays open.
                if (_crypto != null && !_writing)
                {
                    var rest = new byte[4096];
                    while (_crypto.Read(rest, 0, rest.Length) > 0)
                    {
                    }
                }
                // When writing encrypted, the GZip stream was opened with leaveOpen true, so the
                // cipher stream survives for FlushFinalBlock below; when writing compressed only,
                // this also closes the file.
                _content.Dispose();
            }
            if (_crypto != null)
            {
                if (_writing)
                {
                    _crypto.FlushFinalBlock();
                }
                _crypto.Dispose();
                _crypto = null;
            }
        }

        private Stream OpenWriter()
        {
            // Header and salt go straight to the file, so they stay readable before any
            // decryption.
            _baseStream.Write(Magic, 0, Magic.Length);
            _baseStream.WriteByte(_contentKind);
            if (_contentKind == PlainContent)
            {
                return _baseStream;
            }
            Stream target = _baseStream;
            if (_contentKind == EncryptedContent)
            {
                var salt = new byte[SaltLength];
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(salt);
                }
                _baseStream.Write(salt, 0, salt.Length);
                target = _crypto = new CancellableCryptoStream(_baseStream, CreateAlgorithm(salt).CreateEncryptor(), CryptoStreamMode.Write);
            }
            // Data is compressed first and then encrypted; leaveOpen is true only when a cipher
            // stream exists below.
            return new GZipStream(target, CompressionMode.Compress, _crypto != null);
        }

        private Stream OpenReader()
        {
            // Remembered so data without a header can be returned to the reader from where it
            // started.
            var start = _baseStream.CanSeek ? _baseStream.Position : 0;
            var header = new byte[Magic.Length + 1];
            int read = ReadFully(_baseStream, header);
            // Fewer than five bytes available counts as no header; a three-byte stream, for
            // example, is read as plain.
            bool hasHeader = read == header.Length;
            for (int i = 0; hasHeader && i < Magic.Length; i++)
            {
                hasHeader = header[i] == Magic[i];
            }
            if (!hasHeader)
            {
                // Bytes already taken from a non-seekable stream cannot be put back, so missing
                // header is an error here.
                if (!_baseStream.CanSeek)
                {
                    throw new InvalidDataException("The stream holds no export.");
                }
                _baseStream.Seek(start, SeekOrigin.Begin);
                return _baseStream;
            }
            switch (header[Magic.Length])
            {
                case PlainContent:
                    return _baseStream;
                case CompressedContent:
                    return new GZipStream(_baseStream, CompressionMode.Decompress, true);
                case EncryptedContent:
                    var salt = new byte[SaltLength];
                    if (ReadFully(_baseStream, salt) != salt.Length)
                    {
                        throw new InvalidDataException("The export file is cut short.");
                    }
                    // The wrapper keeps disposal of the cipher stream, as in Seek, from closing
                    // the file.
                    _crypto = new CancellableCryptoStream(new NonClosingStream(_baseStream), CreateAlgorithm(salt).CreateDecryptor(), CryptoStreamMode.Read);
                    // leaveOpen keeps the cipher stream open after the GZip stream is disposed, so
                    // CloseContent can drain it.
                    return new GZipStream(_crypto, CompressionMode.Decompress, true);
                default:
                    throw new InvalidDataException("The export file is stored in an unknown way.");
            }
        }

        private static SymmetricAlgorithm CreateAlgorithm(byte[] salt)
        {
            // PBKDF2 with 1000 iterations: its first 32 bytes form the 256-bit AES key and the
            // next 16 the IV, so an equal salt gives equal key and IV.
            var algorithm = Aes.Create();
            using (var derive = new Rfc2898DeriveBytes(KeyPhrase, salt, 1000))
            {
                algorithm.Key = derive.GetBytes(32);
                algorithm.IV = derive.GetBytes(16);
            }
            return algorithm;
        }

        private static int ReadFully(Stream stream, byte[] buffer)
        {
            int total = 0;
            int read;
            // Read may return fewer bytes than asked, so this loops until the buffer is full or
            // the stream ends; the result can be shorter than the buffer.
            while (total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        /// <summary>
        /// Keeps the file open when the decrypting stream is closed to read the file anew.
        /// </summary>
        private sealed class NonClosingStream : Stream
        {
            private readonly Stream _inner;

            public NonClosingStream(Stream inner)
            {
                _inner = inner;
            }

            public override bool CanRead { get { return true; } }

            public override bool CanSeek { get { return false; } }

            public override bool CanWrite { get { return false; } }

            public override long Length { get { throw new NotSupportedException(); } }

            public override long Position
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Dispose is not overridden, so disposing this wrapper leaves _inner open.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                return _inner.Read(buffer, offset, count);
            }

            public override void Flush()
            {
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
                throw new NotSupportedException();
            }
        }
    }
}
