namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    internal static class XmlHelper {
        /// <summary>
        /// Finds all elements with the given name in the xml, ignoring namespaces.
        /// </summary>
        /// <param name="source">XElement to search in.</param>
        /// <param name="elementName">The name of the elements to find.</param>
        /// <returns>A list of all matching elements.</returns>
        public static List<XElement> FindElementsIgnoreNamespace(XElement source, string elementName) {
            var elements = new List<XElement>();
            if (source == null) {
                return elements;
            }

            foreach (var element in source.Elements()) {
                if (element.Name.LocalName == elementName) {
                    elements.Add(element);
                } else {
                    // The search does not descend into a match. Elements with the same name nested
                    // inside a matched element are not returned. Results come in document order.
                    elements.AddRange(FindElementsIgnoreNamespace(element, elementName));
                }
            }

            return elements;
        }

        /// <summary>
        /// Removes xlmns="xhtml" and any namespace prefixes that are xhtml.
        /// <para>Useful when getting xhtml content from elements in the REQIFTOOL element.</para>
        /// </summary>
        /// <param name="xml">xml to remove namespace from.</param>
        /// <returns>An xml that is not tied to the xhtml namespace.</returns>
        internal static string RemoveXhtmlNamespace(string xml) {
            if (string.IsNullOrEmpty(xml)) {
                return string.Empty;
            }

            try {
                var xel = XElement.Parse(xml);

                // Take elements out of the xhtml namespace and drop its declarations, the root's
                // included. Attributes already in the xhtml namespace keep it, so ToString still
                // writes a declaration for them.
                foreach (var element in xel.DescendantsAndSelf().Where(cur => cur.Name.NamespaceName == "http://www.w3.org/1999/xhtml").ToList()) {
                    element.Name = element.Name.LocalName;
                }

                foreach (var attribute in xel.DescendantsAndSelf().Attributes().Where(cur => cur.IsNamespaceDeclaration && cur.Value == "http://www.w3.org/1999/xhtml").ToList()) {
                    attribute.Remove();
                }

                return xel.ToString();
            } catch {
                // Input that is not well-formed XML, such as a plain text fragment, is returned
                // unchanged instead of throwing.
                return xml;
            }
        }

        /// <summary>
        /// Adds xmlns:xhtml and removes any existing xhtml namespace declarations.
        /// </summary>
        /// <param name="xml">xml to add namespace to.</param>
        /// <returns>An xml tied to the xhtml namespace.</returns>
        internal static string AddXhtmlNamespace(string xml) {
            if (string.IsNullOrEmpty(xml)) {
                return string.Empty;
            }

            try {
                var xel = XElement.Parse(xml);

                // Remove any xhtml prefixes.
                string xhtmlPrefix = xel.GetPrefixOfNamespace("http://www.w3.org/1999/xhtml");
                if (!string.IsNullOrEmpty(xhtmlPrefix)) {
                    xel.Attribute(XNamespace.Xmlns + xhtmlPrefix).Remove();
                }

                // Make sure there is no default xhtml namespace set.
                foreach (var attribute in xel.Attributes().Where(cur => cur.IsNamespaceDeclaration && cur.Value == "http://www.w3.org/1999/xhtml").ToList()) {
                    attribute.Remove();
                }

                // Set the default namespace for all existing elements.
                SetDefaultXmlNamespace(xel, XNamespace.Get("http://www.w3.org/1999/xhtml"));

                // Declare the xhtml namespace with the "xhtml" prefix.
                xel.Add(new XAttribute(XNamespace.Xmlns + "xhtml", "http://www.w3.org/1999/xhtml"));

                return xel.ToString();
            } catch {
                // Unparseable input comes back as given, so the caller can get a string without
                // the xhtml namespace.
                return xml;
            }
        }

        /// <summary>
        /// Merges body and head tags. Converts head and body tags to div tags.
        /// HTML5, XHTML and XML does not allow multiple top level tags.
        /// Description in ReqIF: http://www.omg.org/spec/ReqIF/20110402/reqif.xsd in type AttributeValueXHTML.
        /// </summary>
        /// <param name="xml">Html to remove xml.</param>
        /// <returns>Html without head and body</returns>
        internal static string RemoveHtmlHeadAndBodyTags(string xml) {
            if (string.IsNullOrEmpty(xml)) {
                return string.Empty;
            }

            try {
                var xel = XElement.Parse(xml);
                if (xel.Name.LocalName.ToLower() == "html") {
                    // From here on xel is the body element, or null when the html element has no
                    // direct body child. In that case the original text is returned.
                    xel = xel.Elements().FirstOrDefault(e => e.Name.LocalName.ToLower() == "body");
                    if (xel != null) {
                        // The single-child path is only taken when the body holds no loose text.
                        if (xel.Elements().Count() == 1 && !xel.Nodes().OfType<XText>().Any(t => !string.IsNullOrWhiteSpace(t.Value))) {
                            var child = xel.Elements().First();
                            switch (child.Name.LocalName.ToLower()) {
                                case "div":
                                case "p":
                                    // if only one child tag is present return it instead of the body.
                                    return child.ToString();
                            }
                        }

                        // The wrapper div has no namespace, while the moved children keep theirs.
                        // Add copies nodes that already have a parent, so the body is left
                        // unchanged.
                        var result = new XElement("div");
                        foreach (var node in xel.Nodes()) {
                            result.Add(node);
                        }

                        return result.ToString();
                    }
                }

                // Input whose root is not html, and html with no body, pass through unchanged.
                return xml;
            } catch {
                return xml;
            }
        }

        /// <summary>
        /// Finds the first element with the given name in the xml.
        /// </summary>
        /// <param name="source">XElement to search in.</param>
        /// <param name="elementName">The name of the elements to find.</param>
        /// <returns>First XElement(if any) with the correct name.</returns>
        public static XElement FindElementIgnoreNamespace(XElement source, string elementName) {
            if (source == null) {
                return null;
            }

            foreach (var element in source.Elements()) {
                if (element.Name.LocalName == elementName) {
                    return element;
                } else {
                    var result = FindElementIgnoreNamespace(element, elementName);

                    if (result != null) {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the given namespace for elements with an empty namespace.
        /// </summary>
        /// <param name="element">The element to set the namespace on.</param>
        /// <param name="xmlNamespace">The namespace to be set.</param>
        public static void SetDefaultXmlNamespace(XElement element, XNamespace xmlNamespace) {
            // Only set the namespace on elements that has not already been set. 
            if (element.Name.NamespaceName == string.Empty) {
                element.Name = xmlNamespace + element.Name.LocalName;
            }

            // Set the namespace for all children.
            foreach (var childElement in element.Elements()) {
                SetDefaultXmlNamespace(childElement, xmlNamespace);
            }
        }

        /// <summary>
        /// Checks if an xml element has a specific attribute.
        /// </summary>
        /// <param name="element">Element to validate.</param>
        /// <param name="attributeName">Attribute to validate.</param>
        /// <returns>Boolean on whether or not the attribute exists.</returns>
        public static bool HasAttribute(XElement element, string attributeName) {
            // The name is a full XName, so an attribute in a namespace only matches when its
            // namespace is part of attributeName.
            return element.Attribute(attributeName) != null;
        }

        /// <summary>
        /// Gets an xml attribute for an element.
        /// </summary>
        /// <param name="element">Element to get value from.</param>
        /// <param name="attributeName">Attribute to get the value for.</param>
        /// <returns>Value of the attribute specified.</returns>
        public static string GetAttributeValue(XElement element, string attributeName) {
            var attribute = element.Attribute(attributeName);
            if (attribute != null) {
                return attribute.Value;
            }

            // A missing attribute and an attribute with an empty value both give string.Empty. Use
            // HasAttribute to tell them apart.
            return string.Empty;
        }
    }
}
