/*
 * Checks the XMI export streams: an ExportImportEncryptedStream writes a temporary file that does
 * not read as plain text, and reads it back, again after rewinding. The same stream also reads a
 * plain XMI file unchanged. A CancellableCryptoStream disposed without an explicit flush still
 * writes the final AES block.
 */
namespace XmiExportImport.Tests
{
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;

    using Xunit;

    public class ExportImportEncryptedStreamTests
    {
        private static string ReadAll(Stream stream)
        {
            // leaveOpen is true so disposing the reader leaves the stream open. The first test
            // relies on this to Seek and read the same stream again.
            using (var reader = new StreamReader(stream, Encoding.UTF8, false, 1024, true))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void AnEncryptedExportIsReadBack_AgainAfterRewinding_AndAPlainXmiFileAsItIs()
        {
            const string xmi = "<XMI><ExportInfo /></XMI>";
            var fileName = Path.GetTempFileName();
            try
            {
                using (var stream = new ExportImportEncryptedStream(fileName, ExportImportEncryptedStream.TransformType.Encryption))
                {
                    var bytes = Encoding.UTF8.GetBytes(xmi);
                    stream.Write(bytes, 0, bytes.Length);
                }
                // The encrypted file does not contain the markup's element name as readable text.
                Assert.DoesNotContain("XMI", File.ReadAllText(fileName));

                using (var stream = new ExportImportEncryptedStream(fileName, ExportImportEncryptedStream.TransformType.Decrypt))
                {
                    Assert.Equal(xmi, ReadAll(stream));
                    // Rewinding to the start yields the full text a second time.
                    stream.Seek(0, SeekOrigin.Begin);
                    Assert.Equal(xmi, ReadAll(stream));
                }

                // Overwrites the encrypted content with plain XMI, which the stream then returns
                // as it is.
                File.WriteAllText(fileName, xmi);
                using (var stream = new ExportImportEncryptedStream(fileName, ExportImportEncryptedStream.TransformType.Decryption))
                {
                    Assert.Equal(xmi, ReadAll(stream));
                }
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        [Fact]
        public void AnEncryptingStreamClosedWithoutFlushingWritesItsFinalBlock()
        {
            using (var aes = Aes.Create())
            {
                var encrypted = new MemoryStream();
                // The stream is only disposed, never flushed, so the decryption below succeeds
                // only if disposal wrote the last padded block.
                using (var stream = new CancellableCryptoStream(encrypted, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var bytes = Encoding.UTF8.GetBytes("<XMI />");
                    stream.Write(bytes, 0, bytes.Length);
                }

                // ToArray, which a MemoryStream still answers after being closed, copies the
                // encrypted bytes into a fresh stream for decryption with the same key.
                using (var stream = new CryptoStream(new MemoryStream(encrypted.ToArray()), aes.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    Assert.Equal("<XMI />", ReadAll(stream));
                }
            }
        }
    }
}
