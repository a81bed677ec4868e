/*
 * Reader helpers for XMI import. The base64 methods decode the current element's content in
 * fixed-size chunks with ReadElementContentAsBase64, then discard it, write it to a stream, a
 * string or a byte array, or compare it with a stream. A loop that runs to the end of the content
 * leaves the reader past the element. The typed getters read the attributes named in
 * XmiRelatedConstants and give null, false or -1 when an attribute is missing; GetAttributes
 * returns the reader to its element when done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public static class XmlReaderExtensions
    {
        #region Fields

        /// <summary>
        /// The chunk size in bytes for every base64 loop below.
        /// </summary>
        private const int BufferSize = 8192;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Skips the element's base64 content by decoding it into a buffer that is thrown away, so
        /// the reader moves past the element.
        /// </summary>
        public static void ReadBase64(this XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            byte[] buffer = new byte[BufferSize];

            while (xmlReader.ReadElementContentAsBase64(buffer, 0, BufferSize) > 0)
            {
                // read only.
            }
        }

        public static void ReadBase64ToStream(this XmlReader xmlReader, Stream binaryStream)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (binaryStream == null)
            {
                throw new ArgumentNullException("binaryStream");
            }

            byte[] buffer = new byte[BufferSize];

            // Disposing the BinaryWriter also closes binaryStream, so the caller cannot read from
            // it afterwards.
            using (BinaryWriter writer = new BinaryWriter(binaryStream))
            {
                int count;
                while ((count = xmlReader.ReadElementContentAsBase64(buffer, 0, BufferSize)) > 0)
                {
                    writer.Write(buffer, 0, count);
                }
            }
        }

        public static string ReadBase64ToString(this XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            byte[] buffer = new byte[BufferSize];
            Decoder decoder = Encoding.UTF8.GetDecoder();
            // GetMaxCharCount sizes the char buffer for a full chunk, so GetChars always has room.
            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(BufferSize)];

            using (StringWriter writer = new StringWriter())
            {
                int count;
                int charCount;
                while ((count = xmlReader.ReadElementContentAsBase64(buffer, 0, BufferSize)) > 0)
                {
                    // The decoder keeps state between chunks, so a multi-byte UTF-8 character split
                    // across an 8192-byte boundary is decoded as one character.
                    charCount = decoder.GetChars(buffer, 0, count, chars, 0);
                    writer.Write(chars, 0, charCount);
                }

                // The final call with flush set to true emits whatever the decoder still holds,
                // such as the bytes of a character left incomplete at the end.
                charCount = decoder.GetChars(buffer, 0, 0, chars, 0, true);
                writer.Write(chars, 0, charCount);

                return writer.ToString();
            }
        }

        public static byte[] ReadBase64ToByteArray(this XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            byte[] buffer = new byte[BufferSize];
            var stream = new MemoryStream();

            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                int count;
                while ((count = xmlReader.ReadElementContentAsBase64(buffer, 0, BufferSize)) > 0)
                {
                    writer.Write(buffer, 0, count);
                }
            }

            // ToArray still returns the data after the writer has closed the MemoryStream.
            return stream.ToArray();
        }

        /// <summary>
        /// Compares the element's decoded content with the stream chunk by chunk and returns false
        /// at the first chunk whose length or bytes differ; true needs both sides to run out on the
        /// same read.
        /// </summary>
        public static bool CompareBase64ToStream(this XmlReader xmlReader, Stream stream)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            byte[] buffer = new byte[BufferSize];
            byte[] buffer2 = new byte[BufferSize];

            bool isEqual = true;
            while (true)
            {
                var length = xmlReader.ReadElementContentAsBase64(buffer, 0, BufferSize);
                var length2 = stream.Read(buffer2, 0, BufferSize);

                if (length == 0 && length2 == 0)
                {
                    // end of stream.
                    break;
                }

                if (length != length2)
                {
                    // not equal. Fast exit.
                    isEqual = false;
                    break;
                }

                if (!buffer.SequenceEqual(buffer2))
                {
                    // not equal. Last chance
                    isEqual = false;
                    break;
                }
            }

            // The stream is closed on every path, so the caller hands it over to this method.
            stream.Close();

            return isEqual;
        }

        public static bool IsNilAttributeSet(this XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var isNilAttribute = xmlReader.GetAttribute(XmiRelatedConstants.XmiNilAttributeLocalName);
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws FormatException
            // on other text; the attribute is looked up without a namespace.
            return isNilAttribute != null && XmlConvert.ToBoolean(isNilAttribute);
        }

        /// <summary>
        /// Collects each attribute of the current element under its qualified name, e.g. "xmi:id".
        /// MoveToElement returns the reader to the element, so later reads start from there.
        /// </summary>
        public static Dictionary<string, string> GetAttributes(this XmlReader xmlReader)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            while (xmlReader.MoveToNextAttribute())
            {
                attributes.Add(xmlReader.Name, xmlReader.Value);
            }

            xmlReader.MoveToElement();

            return attributes;
        }

        public static string GetEntityTypeName(this XmlReader xmlReader)
        {
            var typeValue = xmlReader.GetAttribute(XmiRelatedConstants.XmiTypeAttributeLocalName,
                               XmiRelatedConstants.XmiNamespace);

            if (typeValue == null)
            {
                return null;
            }

            // Example: "entities:Model" gives "Model", while a value with another prefix, e.g.
            // "uml:Class", gives null.
            return ParseTypeValue(typeValue, XmiRelatedConstants.EntitiesPrefix);
        }

        private static string ParseTypeValue(string typeAttributeValue, string prefix)
        {
            Regex regex = new Regex(":");

            // Splitting with a count of 2 cuts only at the first colon, so "entities:a:b" yields
            // "a:b".
            string[] parts = regex.Split(typeAttributeValue, 2);
            if (parts[0] != null && parts[0] != prefix)
                return null;
            return parts[1];
        }

        internal static long GetMtLastRevisionId(this XmlReader xmlReader)
        {
            string hasMtLastRevisionId = xmlReader.GetAttribute(XmiRelatedConstants.IxtevoLastRevisionIdLocalName,
                XmiRelatedConstants.IxtevoEntityFrameworkNamespace);

            if (hasMtLastRevisionId != null)
            {
                return XmlConvert.ToInt64(hasMtLastRevisionId);
            }

            // -1 marks a missing attribute; a present but non-numeric value makes
            // XmlConvert.ToInt64 throw.
            return -1;
        }

        public static bool? GetMtIsStub(this XmlReader xmlReader)
        {
            string hasMtIsStub =
                xmlReader.GetAttribute(XmiRelatedConstants.IxtevoIsStubLocalName,
                    XmiRelatedConstants.IxtevoEntityFrameworkNamespace);

            if (hasMtIsStub != null)
            {
                // Three states: null when the attribute is missing, otherwise bool.Parse, which
                // ignores case but throws FormatException for text such as "1".
                return bool.Parse(hasMtIsStub);
            }

            return null;
        }

        public static bool GetIsBuildIn(this XmlReader xmlReader)
        {
            string isBuildInValue = xmlReader.GetAttribute(XmiRelatedConstants.XmiIsBuildInAttributeLocalName,
                XmiRelatedConstants.XmiNamespace);

            // A missing attribute means false. Present text goes through bool.Parse and can throw,
            // unlike GetIsVariantInProject.
            return isBuildInValue != null && bool.Parse(isBuildInValue);
        }

        public static string GetXmiId(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute(XmiRelatedConstants.XmiIdAttributeLocalName,
                XmiRelatedConstants.XmiNamespace);
        }

        public static string GetXmiUuid(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute(XmiRelatedConstants.XmiUuidAttributeLocalName,
                XmiRelatedConstants.XmiNamespace);
        }

        /// <summary>
        /// Returns true only when the attribute, read without a namespace, is present, non-empty
        /// and a valid XmlConvert boolean; the out value is false whenever the method returns
        /// false.
        /// </summary>
        public static bool TryGetIsMigratedFromOtherSystem(this XmlReader xmlReader, out bool isMigratedFromOtherSystem)
        {
            isMigratedFromOtherSystem = false;

            var isMigratedFromOtherSystemValue =
                xmlReader.GetAttribute(XmiRelatedConstants.IsMigratedFromOtherSystemAttributeLocalName);

            if (string.IsNullOrEmpty(isMigratedFromOtherSystemValue))
            {
                return false;
            }

            try
            {
                isMigratedFromOtherSystem = XmlConvert.ToBoolean(isMigratedFromOtherSystemValue);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern for a Guid: any failure of XmlConvert.ToGuid is caught and
        /// reported as false.
        /// </summary>
        public static bool TryGetMigrationGuid(this XmlReader xmlReader, out Guid migrationUuid)
        {
            migrationUuid = new Guid();

            var migrationGuidValue =
                xmlReader.GetAttribute(XmiRelatedConstants.MigrationGuidAttributeLocalName);

            if (string.IsNullOrEmpty(migrationGuidValue))
            {
                return false;
            }

            try
            {
                migrationUuid = XmlConvert.ToGuid(migrationGuidValue);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The ouid and cuid are returned as raw attribute text, null when missing.
        /// </summary>
        internal static string GetXmiOuid(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute(XmiRelatedConstants.XmiOuidAttributeLocalName,
                XmiRelatedConstants.XmiNamespace);
        }

        internal static string GetXmiCuid(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute(XmiRelatedConstants.XmiCuidAttributeLocalName,
                XmiRelatedConstants.XmiNamespace);
        }

        public static bool GetIsVariantInProject(this XmlReader xmlReader)
        {
            string isVariantInProjectValue = xmlReader.GetAttribute(XmiRelatedConstants.XmiIsVariantInProjectAttributeLocalName, XmiRelatedConstants.XmiNamespace);
            bool result = false;
            // TryParse keeps invalid text from throwing; such text and a missing attribute both
            // give false.
            if (isVariantInProjectValue != null && bool.TryParse(isVariantInProjectValue, out result))
            {
                return result;
            }
            return false;
        }

        /// <summary>
        /// Name and ShortName are attributes without a namespace; each is null when missing.
        /// </summary>
        public static string GetName(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("Name");
        }

        public static string GetShortName(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("ShortName");
        }

        #endregion Methods
    }
}
