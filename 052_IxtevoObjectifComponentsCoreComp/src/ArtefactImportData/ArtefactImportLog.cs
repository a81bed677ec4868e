using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Serialization;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData
{
    /// <summary>
    /// The log of an artifact import process.
    /// </summary>
    [Serializable]
    public class ArtefactImportLog
    {
        /// <summary>
        /// Gets or sets the log entries.
        /// </summary>
        /// <value>
        /// The log entries.
        /// </value>
        public List<ArtefactImportLogEntry> LogEntries { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtefactImportLog"/> class.
        /// </summary>
        public ArtefactImportLog()
        {
            // LogEntries has a private setter, so the constructor is the only place the list is
            // created; every instance starts with an empty list instead of null, and ToString and
            // ToHtml rely on that.
            this.LogEntries = new List<ArtefactImportLogEntry>();
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns>The serialized string.</returns>
        public string Serialize()
        {
            // The serializer is built from the runtime type, so a derived instance is written with
            // its own members and root element rather than as the base class.
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            StringWriter stringWriter = new StringWriter();
            serializer.Serialize(stringWriter, this);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Creates a <see cref="ArtefactImportLog"/> object from the given serialized data.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <returns>The created object.</returns>
        public static ArtefactImportLog CreateFromSerializedString(string serializedData)
        {
            // Empty or whitespace-only input is treated as "no log" and gives null without calling
            // the serializer.
            if (string.IsNullOrWhiteSpace(serializedData))
            {
                return null;
            }

            ArtefactImportLog log = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ArtefactImportLog));
                StringReader stringReader = new StringReader(serializedData);
                // Malformed XML, or XML for another root type, throws here; the catch below
                // swallows it, so callers get null in both the empty case and the failure case and
                // cannot tell them apart.
                log = (ArtefactImportLog)serializer.Deserialize(stringReader);
            }
            catch (Exception)
            {
                // Do nothing here, because if it fails the null is returned
            }

            return log;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Entries are joined with the platform newline; an empty log gives an empty string.
            return string.Join(Environment.NewLine, this.LogEntries.Select(entry => entry.ToString()));
        }

        /// <summary>
        /// Converts this instance to an HTML.
        /// </summary>
        /// <returns>The converted string.</returns>
        public string ToHtml()
        {
            using (StringWriter textWriter = new StringWriter())
            {
                // The XML declaration is left out because the output is an XHTML page, and Indent
                // makes it readable when viewed as source.
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, new XmlWriterSettings() { Indent = true, OmitXmlDeclaration = true }))
                {
                    xmlWriter.WriteDocType("html", "-//W3C//DTD XHTML 1.0 Transitional//EN", "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd", null);
                    xmlWriter.WriteStartElement("html", "http://www.w3.org/1999/xhtml");
                    xmlWriter.WriteAttributeString("xml", "lang", "", "en");
                    xmlWriter.WriteStartElement("body");
                    foreach (ArtefactImportLogEntry entry in this.LogEntries)
                    {
                        xmlWriter.WriteStartElement("p");
                        // Only these six results get a color. Any other value gets a paragraph
                        // with no style attribute and renders in the page's default color.
                        if (entry.ArtefactImportResult == ArtefactImportResult.SkippedDueToAnError)
                        {
                            xmlWriter.WriteAttributeString("style", "color:#ff0000");
                        }
                        else if (entry.ArtefactImportResult == ArtefactImportResult.SkippedDueToTheImportSettings)
                        {
                            xmlWriter.WriteAttributeString("style", "color:#FF4000");
                        }
                        else if (entry.ArtefactImportResult == ArtefactImportResult.Inserted)
                        {
                            xmlWriter.WriteAttributeString("style", "color:#04B404");
                        }
                        else if (entry.ArtefactImportResult == ArtefactImportResult.Updated)
                        {
                            xmlWriter.WriteAttributeString("style", "color:#04B45F");
                        }
                        else if (entry.ArtefactImportResult == ArtefactImportResult.Unchanged)
                        {
                            xmlWriter.WriteAttributeString("style", "color:#606060");
                        }
                        else if (entry.ArtefactImportResult == ArtefactImportResult.Deleted)
                        {
                            xmlWriter.WriteAttributeString("style", "color:#CCCCCC");
                        }

                        // WriteRaw does not escape anything, so HtmlEncode is what keeps
                        // characters such as < or & in names and messages from breaking the
                        // markup. Encoding and then calling WriteString instead would escape the
                        // text twice.
                        xmlWriter.WriteRaw(WebUtility.HtmlEncode(entry.ToString()));
                        xmlWriter.WriteEndElement();
                    }

                    // The two end calls close body and then html, in that order; dropping one
                    // leaves the document unbalanced when the writer is disposed.
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                }

                return textWriter.ToString();
            }
        }
    }
}
