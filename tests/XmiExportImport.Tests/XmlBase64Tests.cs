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
    }
}
