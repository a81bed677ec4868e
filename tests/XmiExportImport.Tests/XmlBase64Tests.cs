/*
 * Tests the XML Base64 helpers in both directions. Text written as Base64 must read back whole
 * when a multi-byte character falls across a chunk boundary. A stream that returns fewer bytes
 * than asked must still be written in full.
 */
namespace XmiExportImport.Tests
{
    using System.IO;
    using System.Xml;

    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    using Xunit;

    public class XmlBase64Tests
    {
        [Fact]
        public void ATextWithACharacterAcrossTheReadChunks_IsReadBackWhole()
        {
            // In UTF-8 the 8191 one-byte characters put the two bytes of é at offsets 8191 and
            // 8192, across the edge of an 8192-byte chunk.
            var text = new string('a', 8191) + "\u00e9 done";
            var xml = new StringWriter();
            using (var writer = XmlWriter.Create(xml))
            {
                writer.WriteStartElement("Value");
                writer.WriteStringAsBase64(text);
                writer.WriteEndElement();
            }

            using (var reader = XmlReader.Create(new StringReader(xml.ToString())))
            {
                reader.MoveToContent();
                Assert.Equal(text, reader.ReadBase64ToString());
            }
        }

        private class ShortReadStream : MemoryStream
        {
            public ShortReadStream(byte[] data) : base(data) { }

            /// <summary>
            /// Each call returns at most 100 bytes, so the 300 bytes take at least three reads, and
            /// a writer that stopped after one short read would write only 100.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, System.Math.Min(count, 100));
        }

        [Fact]
        public void AStreamThatReadsShortChunks_IsWrittenWhole()
        {
            var data = new byte[300];
            var xml = new StringWriter();
            using (var writer = XmlWriter.Create(xml))
            {
                writer.WriteStartElement("Value");
                writer.WriteStreamAsBase64(new ShortReadStream(data));
                writer.WriteEndElement();
            }

            using (var reader = XmlReader.Create(new StringReader(xml.ToString())))
            {
                reader.MoveToContent();
                // All 300 bytes must come back. The data is all zeros because only the length is
                // checked.
                Assert.Equal(data.Length, reader.ReadBase64ToByteArray().Length);
            }
        }
    }
}
