/*
 * Supplies schema-wide merge settings: namespace prefixes for XPath, rule lookup by prefixed
 * element name, and XPath expressions for the From marker, the global ID and the internal
 * attributes.
 */
using System.Xml;

namespace Ixtevo.Objectif.Components.UtilsComponent.XMLMerger
{
    public interface ISchemaInfo
    {
        XmlNamespaceManager getXmlNamespaceManager();

        ISchemaElementInfo getElementInfo(string elementName);

        string From
        {
            get;
        }

        string ID
        {
            get;
        }

        string InternalAttributes
        {
            get;
        }
    }
}
