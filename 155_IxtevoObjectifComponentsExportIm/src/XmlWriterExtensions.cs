/*
 * Writer counterparts of the reader's base64 helpers: each writes a stream, a string or a byte
 * array as base64 text into the current XmlWriter content. Each throws ArgumentNullException for a
 * null writer or a null value.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public static class XmlWriterExtensions
    {
        #region Fields

        private const int BufferSize = 8192;

        #endregion Fields

        #region Methods

        public static void WriteStreamAsBase64(this XmlWriter xmlWriter, Stream binaryStream)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (binaryStream == null)
            {
                throw new ArgumentNullException("binaryStream");
            }

            byte[] buffer = new byte[BufferSize];

            // Disposing the BinaryReader closes binaryStream, so this call consumes the stream.
            using (BinaryReader reader = new BinaryReader(binaryStream))
            {
                int count;
                do
                {
                    // Reads 8192-byte chunks until Read returns 0; that last pass writes zero
                    // bytes and ends the loop.
                    count = reader.Read(buffer, 0, BufferSize);
                    xmlWriter.WriteBase64(buffer, 0, count);
                } while (count > 0);
            }
        }

        public static void WriteStringAsBase64(this XmlWriter xmlWriter, string valueAsString)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (valueAsString == null)
            {
                throw new ArgumentNullException("valueAsString");
            }

            // Encodes as UTF-8, the same encoding ReadBase64ToString decodes, so text written here
            // reads back as the same string.
            byte[] buffer = Encoding.UTF8.GetBytes(valueAsString);
            xmlWriter.WriteBase64(buffer, 0, buffer.Length);
        }

        public static void WriteByteArrayAsBase64(this XmlWriter xmlWriter, byte[] valueAsByteArray)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (valueAsByteArray == null)
            {
                throw new ArgumentNullException("valueAsByteArray");
            }

            xmlWriter.WriteBase64(valueAsByteArray, 0, valueAsByteArray.Length);
        }

        #endregion Methods
    }
}
