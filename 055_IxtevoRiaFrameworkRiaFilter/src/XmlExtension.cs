/*
 * Small helpers for XML nodes: a LINQ filter over the non-generic XmlNodeList and an attribute
 * lookup with a fallback value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System;

namespace Ixtevo.RiaFramework.RiaFilter
{
    internal static class XmlExtension
    {
        internal static IEnumerable<XmlNode> Where(this XmlNodeList xmlNodeList, Func<XmlNode, bool> predicate)
        {
            return xmlNodeList.Cast<XmlNode>().Where(predicate);
        }

        /// <summary>
        /// Returns defaultValue when the attribute is absent; the node must have an attribute
        /// collection, as an element does.
        /// </summary>
        internal static string AttributeValue(this XmlNode xmlNode, string attributeName, string defaultValue = "")
        {
            var attribute = xmlNode.Attributes[attributeName];
            return attribute?.Value ?? defaultValue;
        }
    }
}
