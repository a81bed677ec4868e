/*
 * Writes objects as XML from rules that a subclass registers per type. Each rule has an element
 * name plus either one value reader for text content, or readers for attributes, single children
 * and child collections. CreateElement or CreateSubElement comes first, because the key it returns
 * is what every later Add call files its readers under. Export finds the rule for the object's
 * exact type, writes the element and its attributes, then recurses into children. Each child's
 * rule is chosen by its runtime type and by the XML name of the element it is written inside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport
{
    public abstract class XmlExporter
    {
        /// <summary>
        /// Maps each key to its element name. Sub-element keys map to an empty name, so the name
        /// must come from the parent's export.
        /// </summary>
        private readonly Dictionary<ElementKey, string> _Elements;
        /// <summary>
        /// Per-key rule tables. A key has either a value setter or element and sub-element exports,
        /// never both, while attribute exports can be added to either kind.
        /// </summary>
        private readonly Dictionary<ElementKey, ElementValueSetter> _ElementValueSetters;
        private readonly Dictionary<ElementKey, List<AttributeExport>> _AttributeExports;
        private readonly Dictionary<ElementKey, List<ElementExport>> _ElementExports;
        private readonly Dictionary<ElementKey, List<SubElementsExport>> _SubElementsExports;

        public XmlExporter()
        {
            _Elements = new Dictionary<ElementKey, string>();
            _ElementValueSetters = new Dictionary<ElementKey, ElementValueSetter>();
            _AttributeExports = new Dictionary<ElementKey, List<AttributeExport>>();
            _ElementExports = new Dictionary<ElementKey, List<ElementExport>>();
            _SubElementsExports = new Dictionary<ElementKey, List<SubElementsExport>>();
        }

        /// <summary>
        /// Identifies one rule by target type and an optional parent element name. It does not
        /// override Equals or GetHashCode, so the dictionaries compare keys by reference, and
        /// callers must reuse the exact instance that the create methods returned.
        /// </summary>
        protected class ElementKey
        {
            public Type Type { get; private set; }
            public string ParentElementName { get; private set; }
            /// <summary>
            /// A null parent (as passed by CreateElement without a parent) and an empty parent both
            /// count as no parent.
            /// </summary>
            public bool HasParentElement => !string.IsNullOrEmpty(ParentElementName);

            public ElementKey(Type type) : this(type, string.Empty)
            {
            }

            public ElementKey(Type type, string parentElementName)
            {
                if (type == null)
                {
                    throw new ArgumentNullException(nameof(type));
                }

                Type = type;
                ParentElementName = parentElementName;
            }
        }

        /// <summary>
        /// Registers a top-level rule. Its null parent is what makes it reachable from the public
        /// Export, which only searches keys without a parent.
        /// </summary>
        protected ElementKey CreateElement(Type elementType, string element)
        {
            return CreateElement(null, elementType, element);
        }

        /// <summary>
        /// Registers a rule that applies only beneath an element with this XML name and has no
        /// element name of its own. The export that refers to it must supply a name, or Export
        /// throws "ElementName not found".
        /// </summary>
        protected ElementKey CreateSubElement(string parentElement, Type elementType)
        {
            return CreateElement(parentElement, elementType, string.Empty);
        }

        protected ElementKey CreateElement(string parentElement, Type elementType, string element)
        {
            // The duplicate check needs an exact match on type and parent. A null parent and an
            // empty parent count as different, and a subtype can be registered next to its base
            // type.
            if (GetElementKeyExact(parentElement, elementType) != null)
            {
                throw new ArgumentException("Element already exists.");
            }

            var key = new ElementKey(elementType, parentElement);
            _Elements.Add(key, element);
            return key;
        }


        private ElementKey GetElementKeyExact(string parentElement, Type elementType)
        {
            return _Elements.Keys.FirstOrDefault(cur => cur.Type == elementType && cur.ParentElementName == parentElement);
        }

        /// <summary>
        /// Used for children. It first looks for a key under this parent whose type is the child's
        /// type or a base of it, and otherwise for such a key without a parent. Example: with
        /// (Base, parent "SPEC") and a top-level (Derived), a Derived child inside "SPEC" gets the
        /// Base rule, because the parent-specific search runs first.
        /// </summary>
        private ElementKey GetElementKey(string parentElement, Type elementType)
        {
            return _Elements.Keys.FirstOrDefault(cur => cur.Type.IsAssignableFrom(elementType) && cur.ParentElementName == parentElement)
                ?? _Elements.Keys.FirstOrDefault(cur => cur.Type.IsAssignableFrom(elementType) && !cur.HasParentElement);
        }

        /// <summary>
        /// The entry point needs an exact runtime type match, so an instance of an unregistered
        /// subclass makes Export return false.
        /// </summary>
        private ElementKey GetElementKey(Type elementType)
        {
            return _Elements.Keys.FirstOrDefault(cur => cur.Type == elementType && !cur.HasParentElement);
        }


        /// <summary>
        /// A value setter makes the element a single text element, so it cannot share a key with
        /// element or sub-element exports. A second value setter for the same key throws from
        /// Dictionary.Add.
        /// </summary>
        protected void AddElementValueSetter(ElementKey elementKey, ElementValueSetter setter)
        {
            if (_SubElementsExports.ContainsKey(elementKey) || _ElementExports.ContainsKey(elementKey))
            {
                throw new InvalidOperationException("Element already defines sub elements.");
            }
            _ElementValueSetters.Add(elementKey, setter);
        }

        /// <summary>
        /// Attributes are written in the order they were registered.
        /// </summary>
        protected void AddAttributeSetter(ElementKey elementKey, string attributeName, AttributeSetter setter)
        {
            if (!_AttributeExports.ContainsKey(elementKey))
            {
                _AttributeExports[elementKey] = new List<AttributeExport>();
            }

            _AttributeExports[elementKey].Add(new AttributeExport(attributeName, setter));
        }

        /// <summary>
        /// Single children are written in registration order, after all attributes and before any
        /// collection exports.
        /// </summary>
        protected void AddSubElementSetter(ElementKey elementKey, string elementName, SubElementSetter setter)
        {
            if (_ElementValueSetters.ContainsKey(elementKey))
            {
                throw new InvalidOperationException("Element already defines a value setter.");
            }

            if (!_ElementExports.ContainsKey(elementKey))
            {
                _ElementExports[elementKey] = new List<ElementExport>();
            }

            _ElementExports[elementKey].Add(new ElementExport(elementName, setter));
        }

        protected void AddSubElementsSetter(ElementKey elementKey, SubElementsSetter setter)
        {
            AddSubElementsSetter(elementKey, string.Empty, setter);
        }

        /// <summary>
        /// The name is optional here. When it is empty, every item needs its own rule. When it is
        /// set, it names items written as plain text and renames items that have a rule.
        /// </summary>
        protected void AddSubElementsSetter(ElementKey elementKey, string elementName, SubElementsSetter setter)
        {
            if (_ElementValueSetters.ContainsKey(elementKey))
            {
                throw new InvalidOperationException("Element already defines a value setter.");
            }

            if (!_SubElementsExports.ContainsKey(elementKey))
            {
                _SubElementsExports[elementKey] = new List<SubElementsExport>();
            }

            _SubElementsExports[elementKey].Add(new SubElementsExport(elementName, setter));
        }

        /// <summary>
        /// Writes into an in-memory buffer and parses the result back. Returns null when Export
        /// declines, or when it writes nothing and leaves the writer in WriteState.Start, as
        /// happens for a rule with no setters.
        /// </summary>
        public XElement ExportToXElement(object element)
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(ms))
                {
                    if (!Export(writer, element) || writer.WriteState == WriteState.Start) { return null; }
                    // The flush must come before the seek, or buffered output may not yet be in
                    // the stream when it is parsed.
                    writer.Flush();
                    ms.Seek(0, SeekOrigin.Begin);
                    return XElement.Load(ms);
                }
            }
        }

        /// <summary>
        /// Returns false when the object's exact type has no top-level rule. A null element throws
        /// here at GetType.
        /// </summary>
        public bool Export(XmlWriter writer, object element)
        {
            var key = GetElementKey(element.GetType());
            if (key == null)
            {
                return false;
            }
            return Export(writer, element, key);
        }

        private bool Export(XmlWriter writer, object element, ElementKey elementKey)
        {
            return Export(writer, element, elementKey, string.Empty);
        }

        /// <summary>
        /// elementName overrides the registered name. It is empty at the entry point and is set by
        /// the parent export for children.
        /// </summary>
        private bool Export(XmlWriter writer, object element, ElementKey elementKey, string elementName)
        {
            if (element == null || elementKey == null)
            {
                return false;
            }

            // The veto runs before anything is written, so a cancelled object leaves no partial
            // element behind.
            if (ElementExporting != null)
            {
                var exportingArgs = new ExportingReqIfElementEventArgs(element);
                ElementExporting.Invoke(exportingArgs);
                if (exportingArgs.Cancel) { return false; }
            }


            var hasValueSetter = _ElementValueSetters.ContainsKey(elementKey);
            var hasAttributeExports = _AttributeExports.ContainsKey(elementKey);
            var hasElementExports = _ElementExports.ContainsKey(elementKey);
            // This calls every collection reader once here, and the same readers are called again
            // below when the element is written.
            var hasSubElements = HasSubElements(elementKey, element);

            // A rule with nothing to write reports success without producing any output. For a
            // child, this means it is left out of its parent.
            if (!hasValueSetter
                && !hasAttributeExports
                && !hasElementExports
                && !hasSubElements
                )
            {
                return true;
            }

            if (string.IsNullOrEmpty(elementName))
            {
                elementName = _Elements[elementKey];
            }

            // A sub-element rule reached without a name supplied by its parent ends up at this
            // throw.
            if (string.IsNullOrEmpty(elementName))
            {
                throw new Exception("ElementName not found");
            }

            // This path returns before attributes are written, so attribute exports on the same
            // key are never written. A null value writes nothing but still counts as exported.
            if (hasValueSetter)
            {
                var setElementValue = _ElementValueSetters[elementKey];
                var value = setElementValue(element);
                if (value != null)
                {
                    writer.WriteElementString(elementName, value.ToString());
                }
                return true;
            }

            writer.WriteStartElement(elementName);
            if (hasAttributeExports)
            {
                foreach (var export in _AttributeExports[elementKey])
                {
                    WriteAttribute(writer, export, element);
                }
            }

            if (hasElementExports)
            {
                foreach (var elementExport in _ElementExports[elementKey])
                {
                    var curElement = elementExport.GetValue(element);
                    if (curElement != null)
                    {
                        // The parent passed to the lookup is this element's written XML name,
                        // including any override from above, so nested rules depend on that name.
                        var curElementKey = GetElementKey(elementName, curElement.GetType());
                        if (curElementKey == null)
                        {
                            // With no rule, an XElement is nested whole inside a wrapper named by
                            // the export, and any other value becomes text through ToString.
                            if (curElement is XElement)
                            {
                                writer.WriteStartElement(elementExport.Name);
                                ((XElement)curElement).WriteTo(writer);
                                writer.WriteEndElement();
                            }
                            else
                            {
                                writer.WriteElementString(elementExport.Name, curElement.ToString());
                            }
                        }
                        else
                        {
                            // The child's result is ignored, so a vetoed or empty child just
                            // leaves no output.
                            Export(writer, curElement, curElementKey, elementExport.Name);
                        }
                    }
                }
            }

            if (hasSubElements)
            {
                foreach (var subElementsExport in _SubElementsExports[elementKey])
                {
                    var subElements = subElementsExport.GetSubElements(element);
                    // A null collection is treated as empty.
                    if (subElements == null)
                    {
                        continue;
                    }

                    foreach (var subElement in subElements)
                    {
                        var curSubElementKey = GetElementKey(elementName, subElement.GetType());
                        if (curSubElementKey == null)
                        {
                            // An unnamed collection needs a rule for every item type it contains.
                            if (!subElementsExport.HasName)
                            {
                                throw new InvalidOperationException(string.Format("No element for type '{0}' found.", subElement.GetType().FullName));
                            }
                            writer.WriteElementString(subElementsExport.Name, subElement.ToString());
                        }
                        else
                        {
                            Export(writer, subElement, curSubElementKey, subElementsExport.Name);
                        }
                    }
                }
            }

            writer.WriteEndElement();
            return true;
        }

        /// <summary>
        /// A collection counts only if it has a non-null item, because OfType&lt;object&gt; drops
        /// nulls. A list that holds only nulls does not by itself cause the element to be written.
        /// </summary>
        private bool HasSubElements(ElementKey elementKey, object element)
        {
            if (!_SubElementsExports.ContainsKey(elementKey))
            {
                return false;
            }

            foreach (var subElementsExport in _SubElementsExports[elementKey])
            {
                var subElements = subElementsExport.GetSubElements(element);
                if (subElements != null && subElements.OfType<object>().Any())
                {
                    return true;
                }
            }

            return false;
        }

        private void WriteAttribute(XmlWriter writer, AttributeExport attribute, object element)
        {
            var value = attribute.GetValue(element);
            writer.WriteAttributeString(attribute.Name, value);
        }

        private class AttributeExport
        {
            public AttributeSetter Setter { get; set; }
            public string Name { get; set; }

            public AttributeExport(string name, AttributeSetter setter)
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException(nameof(name));
                }

                if (setter == null)
                {
                    throw new ArgumentNullException(nameof(setter));
                }

                Name = name;
                Setter = setter;
            }

            /// <summary>
            /// Booleans are lowercased, so true gives "true" rather than "True". Null becomes an
            /// empty string, so the attribute is still written with an empty value.
            /// </summary>
            public string GetValue(object element)
            {
                var value = Setter(element);
                if (value is bool)
                {
                    return value.ToString().ToLower();
                }
                return value?.ToString() ?? string.Empty;
            }
        }

        private class ElementExport
        {
            public SubElementSetter Setter { get; set; }
            public string Name { get; set; }

            /// <summary>
            /// Unlike a collection export, a single child always needs a name, which becomes the
            /// wrapper or override element name.
            /// </summary>
            public ElementExport(string name, SubElementSetter setter)
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException(nameof(name));
                }

                if (setter == null)
                {
                    throw new ArgumentNullException(nameof(setter));
                }

                Name = name;
                Setter = setter;
            }

            public object GetValue(object element)
            {
                var value = Setter(element);
                return value;
            }
        }

        private class SubElementsExport
        {
            public SubElementsSetter Setter { get; set; }
            public string Name { get; set; }

            public bool HasName => !string.IsNullOrEmpty(Name);

            public SubElementsExport(string name, SubElementsSetter setter)
            {
                if (setter == null)
                {
                    throw new ArgumentNullException(nameof(setter));
                }

                Name = name;
                Setter = setter;
            }

            public IEnumerable GetSubElements(object element)
            {
                return Setter(element);
            }
        }

        /// <summary>
        /// Each delegate reads a value from the object being exported.
        /// </summary>
        protected delegate object AttributeSetter(object element);
        protected delegate object ElementValueSetter(object element);
        protected delegate object SubElementSetter(object element);
        protected delegate IEnumerable SubElementsSetter(object element);

        /// <summary>
        /// Raised for every object Export visits, top-level or nested, before anything is written
        /// for it.
        /// </summary>
        internal event ExportingElementDelegate ElementExporting;
    }
}
