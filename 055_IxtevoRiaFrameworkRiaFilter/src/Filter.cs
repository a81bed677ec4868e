/*
 * Models a filter made of a context type, a collection name, an id and one root condition, and
 * converts it to and from XML. Parsing goes from a string or node through GetFilter, which copies
 * the Filter element's attributes and hands its first child element to
 * ConditionBase.TryGetCondition. The list methods do the same for every Filter child of a root
 * element. Serialization builds a Filter element with only the non-empty attributes, lets the
 * condition tree append itself, and wraps several filters in a Filters element. Equality, for
 * single filters and for collections alike, is decided by comparing this serialized XML text.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    using System;

    public class Filter
    {
        public const string FILTER = "Filter";

        public const string FILTERS = "Filters";

        public const string CONTEXT_TYPE = "ContextType";

        public const string COLLECTION_NAME = "CollectionName";

        public const string ID = "Id";

        /// <summary>
        /// The collection name that applies a filter to every collection of its context type.
        /// </summary>
        public const string All = "*";

        public string ContextType { get; set; }

        public string CollectionName { get; set; }

        public ConditionBase Condition { get; set; }

        public string Id { get; set; }

        public Filter()
        {
        }

        public Filter(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Returns false for null or empty text. Exceptions raised in GetFilter, for example for a
        /// root element not named Filter, become a false result with filter left null.
        /// </summary>
        public static bool TryGetFilter(string filterAsString, out Filter filter)
        {
            filter = null;
            if (string.IsNullOrEmpty(filterAsString))
            {
                return false;
            }

            var xmlTextReader = new XmlTextReader(new StringReader(filterAsString));
            var xmlFilter = new XmlDocument().ReadNode(xmlTextReader);

            try
            {
                filter = GetFilter(xmlFilter);
            }
            catch (Exception)
            {
                // ignored
            }

            return filter != null;
        }

        /// <summary>
        /// Throws rather than returning null, both for a null node and for one not named Filter.
        /// Absent attributes leave the matching properties null.
        /// </summary>
        internal static Filter GetFilter(XmlNode filterAsXml)
        {
            if (filterAsXml == null)
            {
                throw new ArgumentNullException("filterAsXml");
            }

            if (filterAsXml.Name != FILTER)
            {
                throw new Exception("XmlNode is not a Filter Node.");
            }

            var filter = new Filter();

            if (filterAsXml.Attributes != null)
            {
                var contextTypeAttribute = filterAsXml.Attributes[CONTEXT_TYPE];
                if (contextTypeAttribute != null)
                {
                    filter.ContextType = contextTypeAttribute.Value;
                }

                var collectionNameAttribute = filterAsXml.Attributes[COLLECTION_NAME];
                if (collectionNameAttribute != null)
                {
                    filter.CollectionName = collectionNameAttribute.Value;
                }

                var idAttribute = filterAsXml.Attributes[ID];
                if (idAttribute != null)
                {
                    filter.Id = idAttribute.Value;
                }
            }

            // Only the first child element is read as the condition; whitespace and comment
            // nodes are skipped.
            if (ConditionBase.TryGetCondition(filterAsXml.ChildNodes.OfType<XmlElement>().FirstOrDefault(), out var condition))
            {
                filter.Condition = condition;
            }

            // When the first child element is not a known condition type, the filter is still
            // returned, with Condition null.
            return filter;
        }

        /// <summary>
        /// Builds a fresh document whose root is the Filter element, so the result is a single
        /// Filter element with no XML declaration.
        /// </summary>
        public string ToXml()
        {
            var document = new XmlDocument();
            AppendToXmlNode(document, document);

            return document.OuterXml;
        }

        /// <summary>
        /// Null or empty values are not written as attributes, so parsing the output gives null for
        /// them rather than empty strings.
        /// </summary>
        public void AppendToXmlNode(XmlDocument document, XmlNode parentNode)
        {
            var filterElement = document.CreateElement(FILTER);

            if (!string.IsNullOrEmpty(ContextType))
            {
                filterElement.SetAttribute(CONTEXT_TYPE, ContextType);
            }

            if (!string.IsNullOrEmpty(CollectionName))
            {
                filterElement.SetAttribute(COLLECTION_NAME, CollectionName);
            }

            if (!string.IsNullOrEmpty(Id))
            {
                filterElement.SetAttribute(ID, Id);
            }

            // Condition must be set, since it is called without a null check. It writes into the
            // still empty filter element, so no CombinationOperator precedes it.
            Condition.AppendToXml(document, filterElement);
            parentNode.AppendChild(filterElement);
        }

        /// <summary>
        /// Two filters are equal when their serialized XML texts match, so only values that
        /// AppendToXmlNode writes take part in the comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as Filter);
        }

        private bool Equals(Filter other)
        {
            return other != null
                   && other.ToXml() == ToXml();
        }

        /// <summary>
        /// Null collections are treated as empty, so null and an empty collection compare equal.
        /// </summary>
        public static bool AreEqual(IEnumerable<Filter> filterCollection1, IEnumerable<Filter> filterCollection2)
        {
            if (filterCollection1 == null)
            {
                filterCollection1 = new List<Filter>();
            }

            if (filterCollection2 == null)
            {
                filterCollection2 = new List<Filter>();
            }

            // Each filter is serialized with ToXml, which needs its Condition set.
            return AreEqual(filterCollection1.Select(f => f.ToXml()), filterCollection2.Select(f => f.ToXml()));
        }

        public static bool AreEqual(IEnumerable<Filter> filterCollection1, IEnumerable<string> filterCollection2)
        {
            if (filterCollection1 == null)
            {
                filterCollection1 = new List<Filter>();
            }

            if (filterCollection2 == null)
            {
                filterCollection2 = new List<string>();
            }

            return AreEqual(filterCollection1.Select(f => f.ToXml()), filterCollection2);
        }

        public static bool AreEqual(IEnumerable<string> filterCollection1, IEnumerable<Filter> filterCollection2)
        {
            if (filterCollection1 == null)
            {
                filterCollection1 = new List<string>();
            }

            if (filterCollection2 == null)
            {
                filterCollection2 = new List<Filter>();
            }

            return AreEqual(filterCollection1, filterCollection2.Select(f => f.ToXml()));
        }

        /// <summary>
        /// Order is ignored: the counts must match, and every string of the first collection must
        /// occur in the second. Duplicates are checked only for presence, not for how often they
        /// occur.
        /// </summary>
        private static bool AreEqual(IEnumerable<string> filterCollection1, IEnumerable<string> filterCollection2)
        {
            return filterCollection1.Count() == filterCollection2.Count()
                   && filterCollection1.All(filter => filterCollection2.Contains(filter));
        }

        /// <summary>
        /// Null or empty input gives an empty string rather than an empty Filters element.
        /// </summary>
        public static string SerializeFiltersToXml(IEnumerable<Filter> filters)
        {
            if (filters == null || !filters.Any())
            {
                return string.Empty;
            }

            return SerializeFiltersToXmlDocument(filters).OuterXml;
        }

        /// <summary>
        /// Always produces a Filters root, which is empty when there are no filters; filters itself
        /// must not be null.
        /// </summary>
        public static XmlDocument SerializeFiltersToXmlDocument(IEnumerable<Filter> filters)
        {
            var document = new XmlDocument();
            var filtersElement = document.CreateElement(FILTERS);
            document.AppendChild(filtersElement);

            foreach (var filter in filters)
            {
                filter.AppendToXmlNode(document, filtersElement);
            }

            return document;
        }

        /// <summary>
        /// Returns false on any failure. The out list is a new empty list when the text is empty or
        /// cannot be loaded.
        /// </summary>
        public static bool TryGetFiltersFromXml(string filtersAsString, out List<Filter> filters)
        {
            filters = new List<Filter>();
            if (string.IsNullOrEmpty(filtersAsString))
            {
                return false;
            }

            try
            {
                var xmlDocument = new XmlDocument();
                // Keeps whitespace between elements as nodes, which
                // GetCombinationOperatorToPreviousCondition skips when looking back for an
                // operator.
                xmlDocument.PreserveWhitespace = true;
                xmlDocument.LoadXml(filtersAsString);

                if (xmlDocument.DocumentElement != null)
                {
                    // The root element's name is not checked; only its Filter children are read.
                    return TryGetFiltersFromXmlElement(xmlDocument.DocumentElement, out filters);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Reads every direct child element named Filter, in document order. If one throws, false
        /// is returned and filters still holds the filters read before it. A node with no Filter
        /// children gives true and an empty list.
        /// </summary>
        public static bool TryGetFiltersFromXmlElement(XmlNode filtersAsXmlNode, out List<Filter> filters)
        {
            filters = new List<Filter>();

            try
            {
                foreach (XmlNode filterNode in filtersAsXmlNode.SelectNodes(FILTER))
                {
                    var filter = GetFilter(filterNode);
                    if (filter == null)
                    {
                        return false;
                    }

                    filters.Add(filter);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
