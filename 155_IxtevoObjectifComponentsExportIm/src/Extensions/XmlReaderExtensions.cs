/*
 * Adds element tests to XmlReader. A reader counts as on an element only when its current node is
 * a start element, and the named checks compare its local name, ignoring prefix and namespace,
 * against fixed names. The named checks go through IsElementWithLocalName, which in turn uses
 * IsElementNode, so each of them rejects a null reader with ArgumentNullException.
 */
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions
{
    public static class XmlReaderExtensions
    {
        #region Element Names

        private const string XmiElementName_ExportInfo =
            "ExportInfo";

        private const string XmiElementName_FileStream =
            "FileStream";

        private const string XmiElementName_FileStreams =
            "FileStreams";

        public static bool IsElementNode(this XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            // A closing tag has node type EndElement and gives false, while an empty element such
            // as <a/> gives true.
            return xmlReader.NodeType == XmlNodeType.Element;
        }

        public static bool IsExportInfoElement(this XmlReader xmlReader)
        {
            return xmlReader.IsElementWithLocalName(XmiElementName_ExportInfo);
        }

        public static bool IsFileStreamElement(this XmlReader xmlReader)
        {
            return xmlReader.IsElementWithLocalName(XmiElementName_FileStream);
        }

        public static bool IsFileStreamsElement(this XmlReader xmlReader)
        {
            return xmlReader.IsElementWithLocalName(XmiElementName_FileStreams);
        }

        #endregion Element Names

        public static bool IsElementWithLocalName(
            this XmlReader xmlReader,
            string localName)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            return xmlReader.IsElementNode() &&
                xmlReader.LocalName == localName;
        }
    }
}
