/*
 * Static helpers for the merge: pairing tests and a search for a variant counterpart, PIM/PSM
 * marker checks read through ISchemaInfo.From, attribute and namespace merging into the shared
 * XmlWriter, rule lookup by prefixed element name, and string helpers for attribute XPaths,
 * parsing and the output declaration. BelongsTogether is the central test. It applies type and
 * name checks, then the global ID, then the element's own rules.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace Ixtevo.Objectif.Components.UtilsComponent.XMLMerger
{
    public class Utils
    {
        /// <summary>
        /// True is a definite match; Probably is a match by default because nothing contradicts it;
        /// False is a mismatch. Only False stops pairing in ProcessNodeChildren, while
        /// FindCorrespondingNode accepts only True.
        /// </summary>
        public enum BelongsTogetherResult
        {
            True,
            Probably,
            False
        }
        #region BelongsTogether/FindCorrespondingNode.

        internal static XPathNavigator FindCorrespondingNode(XPathNavigator nav, XPathNavigator rnav, ISchemaInfo schemaInfo)
        {
            if (nav.NodeType != XPathNodeType.Element)
            {
                return null;
            }

            var nnav = nav.Clone();
            var rnnav = rnav.Clone();

            var prefix = schemaInfo.getXmlNamespaceManager().LookupPrefix(nnav.NamespaceURI);

            // Uses the prefix registered in the schema's manager for the node's namespace, not the
            // document's own prefix, so the query resolves through that same manager.
            var formatedName = (string.IsNullOrEmpty(prefix) ? string.Empty : prefix + ":") + nnav.LocalName;

            schemaInfo.getElementInfo(formatedName);

            rnnav.MoveToParent();

            var xPathQuery = formatedName;

            var nattr = string.IsNullOrEmpty(schemaInfo.ID) ? null : nnav.SelectSingleNode(schemaInfo.ID, schemaInfo.getXmlNamespaceManager());

            if (nattr != null)
            {
                xPathQuery = "//" + formatedName + "[" + schemaInfo.ID + "=" + ToXPathLiteral(nattr.Value) + "]";
            }

            var ritr = rnnav.Select(xPathQuery, schemaInfo.getXmlNamespaceManager());

            foreach (XPathNavigator rnn in ritr)
            {
                if (BelongsTogetherResult.True == BelongsTogether(nnav, rnn, schemaInfo))
                {
                    return rnn;
                }
            }

            return null;
        }

        /// <summary>
        /// Quotes a value for use in an XPath expression. For example, a"b becomes 'a"b'. A value
        /// with both kinds of quote is split with concat, so a"b'c becomes concat("a", '"', "b'c").
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (false == value.Contains("\""))
            {
                return "\"" + value + "\"";
            }

            if (false == value.Contains("'"))
            {
                return "'" + value + "'";
            }

            return "concat(\"" + value.Replace("\"", "\", '\"', \"") + "\")";
        }

        /// <summary>
        /// True only for an element whose From attribute reads PIM. Non-elements give false, and an
        /// element without the attribute throws, so this needs documents that carry those markers.
        /// </summary>
        internal static bool IsPimElement(XPathNavigator nav, ISchemaInfo schemaInfo)
        {
            if (nav.NodeType != XPathNodeType.Element)
            {
                return false;
            }

            var fromNav = nav.SelectSingleNode(schemaInfo.From, schemaInfo.getXmlNamespaceManager());

            if (fromNav == null)
            {
                throw new Exception("Only allowed on internal");
            }

            return "PIM" == fromNav.Value;
        }

        /// <summary>
        /// Unlike IsPimElement, non-elements report true here, so comments and text count as PSM
        /// content in the merge branches.
        /// </summary>
        internal static bool IsPsmElement(XPathNavigator nav, ISchemaInfo schemaInfo)
        {
            if (nav.NodeType != XPathNodeType.Element)
            {
                // Doesn't have to be from PSM
                return true;
            }

            var fromNav = nav.SelectSingleNode(schemaInfo.From, schemaInfo.getXmlNamespaceManager());

            if (fromNav == null)
            {
                throw new Exception("Only allowed on internal");
            }

            return "PSM" == fromNav.Value;
        }

        internal static BelongsTogetherResult BelongsTogether(XPathNavigator mnav, XPathNavigator nav, ISchemaInfo schemaInfo) { return BelongsTogether(mnav, nav, schemaInfo, true); }

        /// <summary>
        /// Checks run in this order: different node types fail; same-typed non-elements are
        /// Probably; with rejectDifferentElementNames, different local names fail; equal global ID
        /// values give True at once, before any element rule; elements without a rule are Probably;
        /// otherwise the element's own test decides. Different ID values fall through to the
        /// element rule rather than failing.
        /// </summary>
        internal static BelongsTogetherResult BelongsTogether(XPathNavigator mnav, XPathNavigator nav, ISchemaInfo schemaInfo, bool rejectDifferentElementNames)
        {
            if (mnav.NodeType != nav.NodeType)
            {
                return BelongsTogetherResult.False;
            }

            // XML comments can be copied without worrying if the belong together.

            if (nav.NodeType != XPathNodeType.Element)
            {
                return BelongsTogetherResult.Probably;
            }

            if (rejectDifferentElementNames)
            {
                if (mnav.LocalName != nav.LocalName)
                {
                    return BelongsTogetherResult.False;
                }
            }

            // Check ID only if there is a global ID defined in config file.

            if (!string.IsNullOrEmpty(schemaInfo.ID))
            {
                var mnID = mnav.SelectSingleNode(schemaInfo.ID, schemaInfo.getXmlNamespaceManager());
                var nnID = nav.SelectSingleNode(schemaInfo.ID, schemaInfo.getXmlNamespaceManager());

                if (mnID != null && nnID != null)
                {
                    if (mnID.Value == nnID.Value)
                    {
                        return BelongsTogetherResult.True;
                    }
                }
            }

            var schemaElementInfo = GetSchemaElementInfo(schemaInfo, mnav);
            if (null == schemaElementInfo)
            {
                return BelongsTogetherResult.Probably;
            }

            return schemaElementInfo.BelongsTogether(mnav, nav, schemaInfo.getXmlNamespaceManager(), rejectDifferentElementNames);
        }

        #endregion

        #region Attribute/Namespace merge.

        internal static void AttributeUnion(XmlWriter output, ISchemaElementInfo schemaElementInfo, XPathNavigator mnav, XPathNavigator nav, ISchemaInfo schemaInfo, Merger.XMLMergerDirection xmlMergerDirection)
        {
            if (null == mnav)
            {
                throw new ArgumentNullException("mnav");
            }

            if (null == nav)
            {
                throw new ArgumentNullException("nav");
            }

            if (null == schemaInfo)
            {
                throw new ArgumentNullException("schemaInfo");
            }

            IList<string> attributes = new List<string>();

            if (null != schemaElementInfo)
            {
                // Additional attributes

                foreach (XPathNavigator mn in mnav.Select(schemaElementInfo.FromPim, schemaInfo.getXmlNamespaceManager()))
                {
                    if (mn.NodeType == XPathNodeType.Attribute)
                    {
                        attributes.Add(mn.Name);

                        output.WriteAttributeString(mn.Prefix, mn.LocalName, mn.NamespaceURI, mn.Value);
                    }
                }
            }

            // From
            var n = mnav.SelectSingleNode(schemaInfo.From, schemaInfo.getXmlNamespaceManager());
            if (null != n)
            {
                attributes.Add(n.Name);

                output.WriteAttributeString(n.Prefix, n.LocalName, n.NamespaceURI, n.Value);
            }

            // ID
            n = string.IsNullOrEmpty(schemaInfo.ID) ? null : mnav.SelectSingleNode(schemaInfo.ID, schemaInfo.getXmlNamespaceManager());
            if (null != n)
            {
                attributes.Add(n.Name);

                output.WriteAttributeString(n.Prefix, n.LocalName, n.NamespaceURI, n.Value);
            }

            IList<string> xpaths = new List<string>();
            if (null != schemaElementInfo)
            {
                if (Merger.XMLMergerDirection.PimToInternal == xmlMergerDirection)
                {
                    // Splitting on '|' only yields matches when FromPim is a plain union of
                    // attribute steps such as "@a|@b", since each piece is compared with "@" plus
                    // the name.
                    xpaths = schemaElementInfo.FromPim.Split('|');
                }
            }

            // Variant attributes
            foreach (XPathNavigator nn in nav.Select("@*"))
            {
                if (false == attributes.Contains(nn.Name))
                {
                    if (false == xpaths.Contains("@" + nn.Name))
                    {
                        output.WriteAttributeString(nn.Prefix, nn.LocalName, nn.NamespaceURI, nn.Value);
                    }
                }
            }

            NamespaceUnion(output, mnav, nav);
        }

        internal static void CopyAttributes(XmlWriter output, XPathNavigator nav)
        {
            foreach (XPathNavigator nn in nav.Select("@*"))
            {
                output.WriteAttributeString(nn.Prefix, nn.LocalName, nn.NamespaceURI, nn.Value);
            }
        }

        /// <summary>
        /// Writes an element's local namespace declarations: all of mnav's first, then those of nav
        /// whose prefix mnav did not declare, so on a shared prefix the master's URI wins. Either
        /// navigator may be null.
        /// </summary>
        internal static void NamespaceUnion(XmlWriter output, XPathNavigator mnav, XPathNavigator nav)
        {
            IDictionary<string, string> namespaces = new Dictionary<string, string>();

            if (null != mnav)
            {
                if (mnav.GetNamespacesInScope(XmlNamespaceScope.Local).Count > 0)
                {
                    foreach (var kvp in mnav.GetNamespacesInScope(XmlNamespaceScope.Local))
                    {
                        namespaces.Add(kvp.Key, kvp.Value);

                        // This will also output xmlns declaation of PIM.
                        output.WriteAttributeString("xmlns", kvp.Key, null, kvp.Value);
                    }
                }
            }

            if (null != nav)
            {
                if (nav.GetNamespacesInScope(XmlNamespaceScope.Local).Count > 0)
                {
                    foreach (var kvp in nav.GetNamespacesInScope(XmlNamespaceScope.Local))
                    {
                        if (false == namespaces.ContainsKey(kvp.Key))
                        {
                            output.WriteAttributeString("xmlns", kvp.Key, null, kvp.Value);
                        }
                    }
                }
            }
        }

        #endregion

        #region Misc

        /// <summary>
        /// Builds the lookup key "prefix:local" from the manager's prefix for the node's namespace.
        /// A namespace mapped to m with local name part gives "m:part"; an unmapped or empty prefix
        /// gives just "part".
        /// </summary>
        internal static ISchemaElementInfo GetSchemaElementInfo(ISchemaInfo schemaInfo, XPathNavigator nav)
        {
            if (null == schemaInfo)
            {
                throw new ArgumentNullException("schemaInfo");
            }

            if (null == nav)
            {
                throw new ArgumentNullException("nav", "XPathNavigator must not be null");
            }

            // Get element name with prefix
            var prefix = schemaInfo.getXmlNamespaceManager().LookupPrefix(nav.NamespaceURI);

            var formatedName = (string.IsNullOrEmpty(prefix) ? string.Empty : prefix + ":") + nav.LocalName;

            return schemaInfo.getElementInfo(formatedName);
        }

        /// <summary>
        /// True when the element has a NotFromPsm rule and that XPath, evaluated relative to nav,
        /// selects at least one node; the merge then skips that PSM node.
        /// </summary>
        internal static bool DoNotTakeFromPsm(ISchemaInfo schemaInfo, XPathNavigator nav)
        {
            var schemaElementInfo = GetSchemaElementInfo(schemaInfo, nav);
            if (null == schemaElementInfo)
            {
                return false;
            }

            if (false == string.IsNullOrEmpty(schemaElementInfo.NotFromPsm))
            {
                if (0 < nav.Select(schemaElementInfo.NotFromPsm, schemaInfo.getXmlNamespaceManager()).Count)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
        internal class UXPath
        {
            internal static string GetPrefix(string xPath)
            {
                if (false == xPath.StartsWith("@"))
                {
                    throw new Exception("Der übergebenen XPath-Ausdruck addressiert kein Attribute");
                }

                var cpos = xPath.IndexOf(':');
                if (-1 == cpos)
                {
                    return string.Empty;
                }

                return xPath.Substring(1, cpos - 1);
            }

            internal static string GetAttributeName(string xPath)
            {
                if (false == xPath.StartsWith("@"))
                {
                    throw new Exception("Der übergebenen XPath-Ausdruck addressiert kein Attribute");
                }

                var cpos = xPath.IndexOf(':');
                if (-1 == cpos)
                {
                    return xPath.Substring(1);
                }

                return xPath.Substring(cpos + 1);
            }
        }

        public class UString
        {
            /// <summary>
            /// Returns null for empty input and also when parsing fails, because every exception is
            /// swallowed; Merger treats a null navigator as a missing side. DTDs are parsed, but
            /// with no resolver, external resources are not fetched.
            /// </summary>
            public static XPathNavigator GetXPathNavigator(string xml)
            {
                if (string.IsNullOrEmpty(xml))
                {
                    return null;
                }

                var strReader = new StringReader(xml);

                XPathNavigator nav = null;

                try
                {
                    var settings = new XmlReaderSettings
                    {
                        DtdProcessing = DtdProcessing.Parse,
                        XmlResolver = null
                    };

                    var doc = new XPathDocument(XmlReader.Create(strReader, settings));

                    nav = doc.CreateNavigator();
                }
                catch
                {
                }

                return nav;
            }

            /// <summary>
            /// Replaces a leading UTF-16 declaration, written exactly this way with double quotes
            /// in either case, by a UTF-8 one. 39 is the length of that declaration, so the rest
            /// follows unchanged. Only the label changes, not the characters.
            /// </summary>
            internal static string SetUTF8(string xml)
            {
                if (xml.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-16\"?>") || xml.StartsWith("<?xml version=\"1.0\" encoding=\"utf-16\"?>"))
                {
                    return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + xml.Substring(39);
                }

                return xml;
            }
        }
    }
}
