/*
 * Describes the merge rules for one element: XPath expressions for what to take from each source
 * or to exclude, an identifier expression, and a test that decides whether a master node and a
 * variant node pair up.
 */
using System.Xml;
using System.Xml.XPath;

namespace Ixtevo.Objectif.Components.UtilsComponent.XMLMerger
{
    public interface ISchemaElementInfo
    {
        string Name
        {
            get;
        }

        string FromPim
        {
            get;
        }

        string FromPsm
        {
            get;
        }

        string NotFromPsm
        {
            get;
        }

        string Identifier
        {
            get;
        }

        Utils.BelongsTogetherResult BelongsTogether(XPathNavigator mnav, XPathNavigator nav, XmlNamespaceManager nm);

        Utils.BelongsTogetherResult BelongsTogether(XPathNavigator mnav, XPathNavigator nav, XmlNamespaceManager nm, bool rejectDifferentElementNames);
    }
}
