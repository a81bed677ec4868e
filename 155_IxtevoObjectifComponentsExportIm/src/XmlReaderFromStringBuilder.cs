/*
 * Wraps a string in a MemoryStream and opens an XmlReader over it, already moved onto the first
 * node.
 */
using System.IO;
using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public static class XmlReaderFromStringBuilder
    {
        #region Methods

        public static MemoryStream GetStreamForString(string xmi)
        {
            MemoryStream stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(xmi);
            // Flush pushes the text into the stream and Position 0 rewinds it for reading. The
            // StreamWriter is not disposed, so the stream stays open for the reader.
            writer.Flush();
            stream.Position = 0;

            return stream;
        }

        public static XmlReader GetXmlReaderForString(string xmi)
        {
            var reader = XmlReader.Create(GetStreamForString(xmi));
            // One Read moves the reader from its initial state onto the first node, which may be
            // the XML declaration.
            reader.Read();
            return reader;
        }

        public static XmlReader GetXmlReaderForString(string xmi, XmlReaderSettings settings)
        {
            var reader = XmlReader.Create(GetStreamForString(xmi), settings);
            reader.Read();
            return reader;
        }

        #endregion Methods
    }
}
