/*
 * Copies an XML document into an indented string and drops from every element the attributes that
 * ISchemaInfo.InternalAttributes selects. FilterXML walks the tree from the document node with a
 * single navigator. Each helper moves it into children, attributes or namespaces and back to its
 * element, and the order of calls in ProcessNode relies on that return. Only elements, comments
 * and text are written; other node kinds are left out.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace Ixtevo.Objectif.Components.UtilsComponent.XMLMerger
{
    public class XmlFilter
    {
        private readonly ISchemaInfo _schemaInfo;

        private readonly XPathNavigator _xPathNavigator;

        private string _outputXML;

        private readonly XmlWriter _output;

        private readonly StringBuilder _outputBuilder;

        public XmlFilter(XPathNavigator xPathNavigator, ISchemaInfo schemaInfo)
        {
            this._xPathNavigator = xPathNavigator;

            this._schemaInfo = schemaInfo;

            this._outputBuilder = new StringBuilder();

            var settings = new XmlWriterSettings
            {
                Indent = true,
                NewLineOnAttributes = true
            };

            this._output = XmlWriter.Create(this._outputBuilder, settings);
        }

        /// <summary>
        /// Must run before OutputXML is read, since that stays null until then. SetUTF8 relabels a
        /// leading UTF-16 declaration as UTF-8.
        /// </summary>
        public void FilterXML()
        {
            this._xPathNavigator.MoveToRoot();

            this.ProcessNodeChilds(this._xPathNavigator);

            this._output.Flush();

            var result = this._outputBuilder.ToString();

            result = Utils.UString.SetUTF8(result);

            this._outputXML = result;
        }

        public string OutputXML => this._outputXML;

        #region Private functions.

        private void ProcessNodeChilds(XPathNavigator nav)
        {
            // With no children the navigator does not move, so returning without MoveToParent
            // leaves it in place.
            if (false == nav.MoveToFirstChild())
            {
                return;
            }

            do
            {
                this.ProcessNode(nav);

            } while (nav.MoveToNext());

            // Back
            nav.MoveToParent();
        }

        private void ProcessNode(XPathNavigator nav)
        {
            if (nav.NodeType == XPathNodeType.Element)
            {
                this._output.WriteStartElement(nav.Prefix, nav.LocalName, nav.NamespaceURI);

                this.ProcessNodeAttributes(nav);

                this.ProcessNodeNamespaces(nav);

                this.ProcessNodeChilds(nav);

                // Keeps an element whose source had separate start and end tags from being written
                // as self-closing.
                if (false == nav.IsEmptyElement && string.Empty == nav.InnerXml)
                {
                    this._output.WriteString(string.Empty);
                }

                this._output.WriteEndElement();
            }
            else if (nav.NodeType == XPathNodeType.Comment)
            {
                this._output.WriteComment(nav.Value);
            }
            else if (nav.NodeType == XPathNodeType.Text)
            {
                this._output.WriteString(nav.Value);
            }
        }

        /// <summary>
        /// InternalAttributes is evaluated relative to each element, and the qualified names of the
        /// attributes it selects are excluded; results that are not attributes are ignored. The
        /// element's own attributes are then walked directly on nav.
        /// </summary>
        private void ProcessNodeAttributes(XPathNavigator nav)
        {
            IList<string> filterAttributes = new List<string>();

            var attributes = nav.Select(this._schemaInfo.InternalAttributes, this._schemaInfo.getXmlNamespaceManager());

            foreach (XPathNavigator attr in attributes)
            {
                if (attr.NodeType == XPathNodeType.Attribute)
                {
                    filterAttributes.Add(attr.Name);
                }
            }

            // No attributes means the navigator did not move, so no MoveToParent is needed.
            if (false == nav.MoveToFirstAttribute())
            {
                return;
            }

            do
            {
                if (false == filterAttributes.Contains(nav.Name))
                {
                    this._output.WriteAttributeString(nav.Prefix, nav.LocalName, nav.NamespaceURI, nav.Value);
                }
            } while (nav.MoveToNextAttribute());

            // Back
            nav.MoveToParent();
        }

        /// <summary>
        /// Writes only the namespace declarations made on this element itself, so inherited ones
        /// are not repeated on every descendant.
        /// </summary>
        private void ProcessNodeNamespaces(XPathNavigator nav)
        {
            if (false == nav.MoveToFirstNamespace(XPathNamespaceScope.Local))
            {
                return;
            }

            do
            {
                this._output.WriteAttributeString("xmlns", nav.LocalName, nav.NamespaceURI, nav.Value);

            } while (nav.MoveToNextNamespace(XPathNamespaceScope.Local));

            // Back
            nav.MoveToParent();
        }

        #endregion
    }
}
