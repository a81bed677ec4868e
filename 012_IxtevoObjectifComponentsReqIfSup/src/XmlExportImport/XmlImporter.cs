/*
 * Builds objects from XML using tables that a subclass fills: constructors by element name,
 * reference constructors by reference element name, and attribute setters keyed by element and
 * attribute. Import hands each element accepted by IsImportElementName to ImportObject.
 * ImportObject creates or reuses an object by its id, then passes each XML attribute and each item
 * inside each child element to the matching setter. A reference to an id not yet seen creates a
 * cached placeholder that the full element fills later. When OrderedImportSections is non-empty,
 * Import makes repeated passes over the stream so those sections are imported in list order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport
{
    public abstract class XmlImporter
    {
        /// <summary>
        /// Setter keys take the form "Element.Attribute", so a FOO element with a NAME attribute
        /// uses "FOO.NAME". The element part is the qualified name, including any prefix.
        /// </summary>
        protected readonly Dictionary<string, AttributeSetter> AttributeSetters;
        protected readonly Dictionary<string, Constructor> Constructors;
        protected readonly Dictionary<string, ReferenceConstructor> ReferenceConstructors;
        /// <summary>
        /// Objects are stored by their IDENTIFIER attribute. Objects without an id are never stored
        /// here.
        /// </summary>
        private Dictionary<string, object> _objectsById;
        private Dictionary<string, object> _referenceObjectsById;
        /// <summary>
        /// Reset at the start of each Import. Setting it, for example from HandleObjectImported,
        /// makes Import return after the current object.
        /// </summary>
        protected bool CancelImport { get; set; }

        public XmlImporter()
        {
            AttributeSetters = new Dictionary<string, AttributeSetter>();
            Constructors = new Dictionary<string, Constructor>();
            ReferenceConstructors = new Dictionary<string, ReferenceConstructor>();
            _objectsById = new Dictionary<string, object>();
            _referenceObjectsById = new Dictionary<string, object>();
        }

        /// <summary>
        /// Read afresh every time it is used, so an override must return the same names on each
        /// call. An empty list means a single pass with no section handling.
        /// </summary>
        protected virtual List<string> OrderedImportSections
        {
            get { return new List<string>(); }
        }
        /// <summary>
        /// Sections found in the current pass before their turn, and sections already imported,
        /// which later passes skip.
        /// </summary>
        private List<string> _skippedImportSections = new List<string>();
        private List<string> _importedImportSections = new List<string>();

        protected void RemoveObjects(IEnumerable<object> values)
        {
            foreach (var v in values)
            {
                RemoveObject(v);
            }
        }

        /// <summary>
        /// Searches by reference. When nothing matches, FirstOrDefault yields a pair with a null
        /// key, which the check then filters out.
        /// </summary>
        protected void RemoveObject(object value)
        {
            var keyValuePair = _objectsById.FirstOrDefault(cur => cur.Value == value);
            if(!string.IsNullOrEmpty(keyValuePair.Key))
            {
                _objectsById.Remove(keyValuePair.Key);
            }
        }

        /// <summary>
        /// Clears only the object cache. Reference objects stay cached.
        /// </summary>
        public void ClearImportedObjects()
        {
            _objectsById.Clear();
        }

        /// <summary>
        /// A FileStream can seek, which the multi-pass section import needs.
        /// </summary>
        public void Import(string path)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                Import(fs);
            }
        }

        /// <summary>
        /// Each pass opens a new XmlReader on the same stream, and the stream is rewound for the
        /// next pass. The settings leave CloseInput at its default of false, so disposing a reader
        /// does not close the stream.
        /// </summary>
        public void Import(Stream inputStream)
        {
            if (inputStream == null) { return; }
            CancelImport = false;

            var settings = new XmlReaderSettings
            {
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
                IgnoreWhitespace = true
            };

            _skippedImportSections.Clear();
            _importedImportSections.Clear();
            // This is empty when there are no sections. Otherwise it is the first listed name,
            // because IndexOf("") gives -1.
            string nextImportSection = GetNextImportSection(string.Empty);
            bool processImportSelection = !string.IsNullOrEmpty(nextImportSection);
            bool finishObject = false;
            do
            {
                using (var xmlReader = XmlReader.Create(inputStream, settings))
                {
                    do
                    {
                        finishObject = false;
                        // Non-element nodes, and every node when no sections are defined, go
                        // straight to the import check.
                        if (!processImportSelection || xmlReader.NodeType != XmlNodeType.Element)
                        {
                            //Just break into the element import part
                        }
                        else if (_importedImportSections.Contains(xmlReader.Name))
                        {
                            // Skip and ImportObject both leave the reader on the next node.
                            // finishObject stops the loop condition from calling Read and losing
                            // that node.
                            xmlReader.Skip();
                            finishObject = true;
                            continue;
                        }
                        else if (xmlReader.Name == nextImportSection)
                        {
                            // Taking a section moves on to the next expected name, so further
                            // sections in the right order are imported in this same pass.
                            _importedImportSections.Add(nextImportSection);
                            _skippedImportSections.Remove(nextImportSection);
                            nextImportSection = GetNextImportSection(nextImportSection);
                            //Just break into the element import part
                        }
                        else if (IsInvalidImportSection(xmlReader.Name, nextImportSection))
                        {
                            // A listed section found before its turn is recorded and skipped now,
                            // so that a later pass can read it.
                            _skippedImportSections.Add(xmlReader.Name);
                            xmlReader.Skip();
                            finishObject = true;
                            continue;
                        }

                        // Only accepted local names become objects, and ImportObject consumes the
                        // whole element.
                        if (xmlReader.NodeType == XmlNodeType.Element && IsImportElementName(xmlReader.LocalName))
                        {
                            var importedObject = ImportObject(xmlReader);
                            HandleObjectImported(importedObject);
                            finishObject = true;
                            if (CancelImport) { return; }
                        }
                    } while (finishObject || xmlReader.Read());

                    // Example with sections [A, B, C] and file order C, A, B: pass one skips C,
                    // imports A then B, and ends expecting C. C is in the skipped list, so the
                    // stream is rewound and pass two imports C while skipping A and B. An expected
                    // section that was never found is dropped, and the following name is tried
                    // instead.
                    if (!String.IsNullOrEmpty(nextImportSection))
                    {
                        if (!_skippedImportSections.Contains(nextImportSection))
                        {
                            nextImportSection = GetNextImportSection(nextImportSection);
                        }
                        processImportSelection = !String.IsNullOrEmpty(nextImportSection);
                        if (processImportSelection)
                        {
                            inputStream.Seek(0, SeekOrigin.Begin);
                        }
                    }
                    else
                    {
                        processImportSelection = false;
                    }
                }
            } while (processImportSelection);
        }

        private bool IsInvalidImportSection(string curElementName, string nextImportSection)
        {
            return curElementName != nextImportSection && OrderedImportSections.Contains(curElementName);
        }

        private string GetNextImportSection(string lastImportSection)
        {
            if (!OrderedImportSections.Any())
            {
                return string.Empty;
            }
            var curIndex = OrderedImportSections.IndexOf(lastImportSection);
            // Past the end of the list ElementAtOrDefault returns null, which callers treat as
            // empty, so importing the last section ends the passes.
            return OrderedImportSections.ElementAtOrDefault(curIndex + 1);
        }

        /// <summary>
        /// Returns the filled object, or the element's raw outer XML as a string when no object is
        /// found or built for its name. In both cases the reader ends after the element.
        /// </summary>
        private object ImportObject(XmlReader xmlReader)
        {
            var typeName = xmlReader.Name;
            var id = GetId(xmlReader);
            var element = GetOrCreateObject(id, typeName);

            if (element == null)
            {
                return xmlReader.ReadOuterXml();
            }

            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    // Attributes in a namespace, such as namespace declarations, are ignored.
                    // Every other attribute needs a registered setter, or SetValue throws
                    // KeyNotFoundException.
                    if (string.IsNullOrEmpty(xmlReader.NamespaceURI))
                    {
                        string attName = xmlReader.Name;
                        string attValue = xmlReader.Value;
                        SetValue(element, typeName, attName, attValue);
                    }
                }

                // Moves back from the attributes to the element node so that IsEmptyElement and
                // ReadStartElement act on the element.
                xmlReader.MoveToElement();
            }

            if (!xmlReader.IsEmptyElement)
            {
                xmlReader.ReadStartElement();
                while (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Each child element names a property, and each element or text node inside it
                    // is a separate value. A child holding three items calls the same setter three
                    // times.
                    var attName = xmlReader.Name;
                    if (!xmlReader.IsEmptyElement)
                    {
                        xmlReader.ReadStartElement();
                        while (xmlReader.NodeType == XmlNodeType.Element ||
                               xmlReader.NodeType == XmlNodeType.Text)
                        {
                            // ReadValue advances past the node it reads, which keeps this loop
                            // moving.
                            var attValue = ReadValue(xmlReader);
                            SetValue(element, typeName, attName, attValue);
                        }

                        xmlReader.ReadEndElement();
                    }
                    else
                    {
                        // An empty child is consumed as a single tag, and no setter is called.
                        xmlReader.ReadStartElement();
                    }
                }

                xmlReader.ReadEndElement();
            }
            else
            {
                xmlReader.ReadStartElement();
            }
            return element;
        }

        protected void AddAttributeSetter(string elementName, string attributeName, AttributeSetter setter)
        {
            var key = CreateAttributeSetterKey(elementName, attributeName);
            AttributeSetters.Add(key, setter);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an element and attribute pair that has no registered
        /// setter.
        /// </summary>
        private void SetValue(object element, string typeName, string attributeName, object attributeValue)
        {
            var key = CreateAttributeSetterKey(typeName, attributeName);
            AttributeSetters[key](element, attributeValue);
        }

        private object GetOrCreateReferenceObject(string id, string referenceTypeName)
        {
            return GetReferenceObjectInternal(id) ?? CreateReferenceObject(id, referenceTypeName);
        }

        /// <summary>
        /// Looked up by the full reference element name, suffix included.
        /// </summary>
        private object CreateReferenceObject(string id, string referenceTypeName)
        {
            if (!ReferenceConstructors.ContainsKey(referenceTypeName))
            {
                return null;
            }

            var newElement = ReferenceConstructors[referenceTypeName](id);
            if (!string.IsNullOrEmpty(id))
            {
                SaveReferenceObject(id, newElement);
            }
            return newElement;
        }

        private object GetOrCreateObject(string id, string typeName)
        {
            return GetObjectInternal(id) ?? CreateObject(id, typeName);
        }

        /// <summary>
        /// Hook for a subclass to supply objects from outside this import. It is asked even when
        /// the id is null or empty.
        /// </summary>
        protected virtual object GetObject(string id)
        {
            return null;
        }

        private object GetObjectInternal(string id)
        {
            object element = null;
            if (!string.IsNullOrEmpty(id))
            {
                _objectsById.TryGetValue(id, out element);
            }

            return element ?? GetObject(id);
        }

        private object GetReferenceObjectInternal(string id)
        {
            object element = null;
            if (!string.IsNullOrEmpty(id))
            {
                _referenceObjectsById.TryGetValue(id, out element);
            }

            return element ?? GetObject(id);
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated id. CreateObject calls this only after the lookup
        /// for that id found nothing.
        /// </summary>
        protected virtual void SaveObject(string id, object element)
        {
            _objectsById.Add(id, element);
        }

        protected virtual void SaveReferenceObject(string id, object element)
        {
            _referenceObjectsById.Add(id, element);
        }

        /// <summary>
        /// An unknown name returns null, so ImportObject falls back to returning raw XML.
        /// </summary>
        private object CreateObject(string id, string typeName)
        {
            Constructor constructor;
            if (!Constructors.TryGetValue(typeName, out constructor))
            {
                return null;
            }

            var newElement = constructor();
            if (!string.IsNullOrEmpty(id))
            {
                SaveObject(id, newElement);
            }
            return newElement;
        }

        /// <summary>
        /// Returns only objects stored by id, including placeholders created from references that
        /// have not been filled yet.
        /// </summary>
        public IEnumerable<T> GetImportedObjects<T>()
        {
            return _objectsById.Values.OfType<T>();
        }

        /// <summary>
        /// The checks run in a fixed order: text first, then element names ending in "-REF", then
        /// nested objects.
        /// </summary>
        private object ReadValue(XmlReader xmlReader)
        {
            object value;
            if (xmlReader.NodeType == XmlNodeType.Text)
            {
                value = xmlReader.ReadContentAsString();
            }
            else if (IsReference(xmlReader))
            {
                value = ReadElementReference(xmlReader);
            }
            else
            {
                value = ImportObject(xmlReader);
            }

            return value;
        }

        /// <summary>
        /// Example: &lt;FOO-REF&gt;x1&lt;/FOO-REF&gt; gives reference type FOO-REF, type FOO and id
        /// x1. A reference object is tried first. Failing that, an object of type FOO with id x1 is
        /// fetched or created, so a later FOO element with IDENTIFIER x1 fills that same instance.
        /// </summary>
        private object ReadElementReference(XmlReader xmlReader)
        {
            var referenceTypeName = xmlReader.Name;
            var typeName = GetReferenceTypeName(xmlReader);

            var referenceId = xmlReader.ReadElementString();
            return GetOrCreateReferenceObject(referenceId, referenceTypeName)
                ?? GetOrCreateObject(referenceId, typeName);
        }

        private static string CreateAttributeSetterKey(string elementname, string attributeName)
        {
            return string.Format("{0}.{1}", elementname, attributeName);
        }

        protected virtual bool ParseBoolean(string v)
        {
            return bool.Parse(v);
        }

        protected virtual DateTime ParseDateTime(string v)
        {
            return DateTime.Parse(v);
        }

        protected virtual int ParseInt(string v)
        {
            return int.Parse(v);
        }

        protected virtual long ParseLong(string v)
        {
            return long.Parse(v);
        }

        protected virtual double ParseDouble(string v)
        {
            double outValue;
            // AllowThousands is removed so that a comma cannot count as a group separator. With
            // it, "1,5" would parse as 15 instead of falling through to the next parse.
            if (Double.TryParse(v, System.Globalization.NumberStyles.Any & ~System.Globalization.NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out outValue))
            {
                return outValue;
            }

            // Workaround: If a comma is used as decimal separator instead of a dot,
            // CultureInfo.InvariantCulture will fail. Trying parsing with the current culture
            // will work.
            return Double.Parse(v, System.Globalization.NumberStyles.Any);
        }

        private const string REFERENCE_SUFFIX = "-REF";
        private static readonly int REFERENCE_SUFFIX_LENGTH = REFERENCE_SUFFIX.Length;

        protected virtual string GetReferenceTypeName(XmlReader xmlReader)
        {
            // Assumes IsReference returned true, and strips the four-character suffix.
            return xmlReader.Name.Substring(0, xmlReader.Name.Length - REFERENCE_SUFFIX_LENGTH);
        }

        protected virtual bool IsReference(XmlReader xmlReader)
        {
            return xmlReader.Name.EndsWith(REFERENCE_SUFFIX);
        }

        /// <summary>
        /// Returns null when the attribute is missing, in which case the object is built but not
        /// cached.
        /// </summary>
        protected virtual string GetId(XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("IDENTIFIER");
        }

        /// <summary>
        /// Called after each top-level import, including the raw XML strings returned for elements
        /// with no constructor.
        /// </summary>
        protected virtual void HandleObjectImported(object importedObject) { }

        /// <summary>
        /// Decides, by local name without a prefix, which elements Import turns into top-level
        /// objects.
        /// </summary>
        protected abstract bool IsImportElementName(string localElementName);

        protected delegate void AttributeSetter(object element, object value);

        protected delegate object Constructor();

        protected delegate object ReferenceConstructor(string identifier);
    }

    /// <summary>
    /// Carries an imported object with Discard and Cancel flags that a handler can set.
    /// </summary>
    internal class ElementImportedArgs
    {
        public bool Discard { get; set; }

        public object Element { get; private set; }

        internal ElementImportedArgs(object element)
        {
            Element = element;
        }

        public bool Cancel { get; set; }
    }
}
