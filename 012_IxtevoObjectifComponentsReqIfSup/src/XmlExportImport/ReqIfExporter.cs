/*
 * Builds the table that maps the ReqIF object model to XML element and attribute names for export,
 * on top of the XmlExporter base class. Each Init method registers one group of model types: an
 * element name, its attributes and sub-elements, and a lambda that reads each value from the model
 * object. A private flag per group makes repeated calls return early. InitAll runs the public
 * groups in one fixed order, and InitSpecType also pulls in the datatype, attribute-definition and
 * attribute-value groups. Dates and reals go through FormatValue overloads, and XHTML text is
 * parsed by TryParseXElement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using log4net;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport
{
    /// <summary>
    /// Holds only registrations and formatting helpers; the per-group flags are instance state, so
    /// each exporter instance keeps its own record of which groups it has added.
    /// </summary>
    public class ReqIfExporter : XmlExporter
    {
        /// <summary>
        /// Set to true as the last step of InitHeader. A call that returns early therefore adds no
        /// second set of REQ-IF-HEADER setters.
        /// </summary>
        private bool _isHeaderLoaded;

        /// <summary>
        /// Each flag is tested on entry to, and set at the end of, the Init method for its group,
        /// so each group is registered at most once per instance after it completes.
        /// </summary>
        private bool _isSpecTypeLoaded;
        private bool _isSpecObjectLoaded;
        private bool _isSpecRelationLoaded;
        private bool _isSpecificationLoaded;
        private bool _isRelationGroupLoaded;

        /// <summary>
        /// These three groups are reached through InitSpecType, which calls all three before
        /// registering the spec types. Only InitDatatypeDefinition is public.
        /// </summary>
        private bool _isDatatypeDefinitionLoaded;
        private bool _isAttributeValueLoaded;
        private bool _isAttributeDefinitionLoaded;

        /// <summary>
        /// Registers ALTERNATIVE-ID in the constructor rather than in an Init group, because
        /// AddIdentifiableSetters adds an ALTERNATIVE-ID sub-element to every identifiable element
        /// whichever groups are later initialised.
        /// </summary>
        public ReqIfExporter()
        {
            ElementKey key;
            // The outer ALTERNATIVE-ID entry returns the object itself as its ALTERNATIVE-ID
            // sub-element, so the same AlternativeID is nested one level deeper.
            key = CreateElement(typeof(AlternativeID), "ALTERNATIVE-ID");
            AddSubElementSetter(key, "ALTERNATIVE-ID", o => o);
            // The three-argument form takes a parent element name first. This entry applies to an
            // AlternativeID inside an ALTERNATIVE-ID element and writes its IDENTIFIER attribute
            // there.
            key = CreateElement("ALTERNATIVE-ID", typeof(AlternativeID), "ALTERNATIVE-ID");
            AddAttributeSetter(key, "IDENTIFIER", o => ((AlternativeID)o).Identifier);
        }

        /// <summary>
        /// Registers REQ-IF-HEADER with IDENTIFIER as an XML attribute and all other header fields
        /// as sub-elements.
        /// </summary>
        public void InitHeader()
        {
            if (_isHeaderLoaded) return;

            ElementKey elementKey;
            #region REQ-IF-HEADER

            elementKey = CreateElement(typeof(ReqIFHeader), "REQ-IF-HEADER");
            AddAttributeSetter(elementKey, "IDENTIFIER", o => ((ReqIFHeader)o).Identifier);
            AddSubElementSetter(elementKey, "COMMENT", o => ((ReqIFHeader)o).Comment);
            // CreationTime goes through FormatValue(DateTime), so it is written in UTC with the
            // round-trip "O" pattern rather than in the current culture's date format.
            AddSubElementSetter(elementKey, "CREATION-TIME", o => FormatValue(((ReqIFHeader)o).CreationTime));
            AddSubElementSetter(elementKey, "REPOSITORY-ID", o => ((ReqIFHeader)o).RepositoryId);
            AddSubElementSetter(elementKey, "REQ-IF-TOOL-ID", o => ((ReqIFHeader)o).ReqIFToolId);
            AddSubElementSetter(elementKey, "REQ-IF-VERSION", o => ((ReqIFHeader)o).ReqIFVersion);
            AddSubElementSetter(elementKey, "SOURCE-TOOL-ID", o => ((ReqIFHeader)o).SourceToolId);
            AddSubElementSetter(elementKey, "TITLE", o => ((ReqIFHeader)o).Title);

            #endregion REQ-IF-HEADER

            _isHeaderLoaded = true;
        }

        /// <summary>
        /// Registers SPEC-RELATION together with the entries that turn its Type, Source/Target and
        /// Values into reference elements and value lists.
        /// </summary>
        public void InitSpecRelation()
        {
            if (_isSpecRelationLoaded) return;

            ElementKey elementKey;
            #region SPEC-RELATION

            elementKey = CreateElement(typeof(SpecRelation), "SPEC-RELATION");
            AddIdentifiableSetters(elementKey);
            // Type and Target/Source are model objects, not strings. The CreateSubElement entries
            // below, keyed by "SPEC-RELATION" and the object's type, decide how each is written.
            AddSubElementSetter(elementKey, "TYPE", o => ((SpecRelation)o).Type);
            AddSubElementSetter(elementKey, "TARGET", o => ((SpecRelation)o).Target);
            AddSubElementSetter(elementKey, "SOURCE", o => ((SpecRelation)o).Source);
            AddSubElementSetter(elementKey, "VALUES", o => ((SpecRelation)o).Values);
            // The relation type is written only as a SPEC-RELATION-TYPE-REF carrying its
            // Identifier, not as a full type definition.
            elementKey = CreateSubElement("SPEC-RELATION", typeof(SpecRelationType));
            AddSubElementSetter(elementKey, "SPEC-RELATION-TYPE-REF", o => ((SpecRelationType)o).Identifier);

            // No item element name is passed for the value list. The ATTRIBUTE-VALUE-* entries for
            // its items are registered in InitAttributeValue, which only InitSpecType calls.
            elementKey = CreateSubElement("SPEC-RELATION", typeof(IEnumerable<AttributeValue>));
            AddSubElementsSetter(elementKey, o => (IEnumerable)o);

            // The same SpecObjectReference entry serves both TARGET and SOURCE, since both
            // properties are mapped under the "SPEC-RELATION" parent.
            elementKey = CreateSubElement("SPEC-RELATION", typeof(SpecObjectReference));
            AddSubElementSetter(elementKey, "SPEC-OBJECT-REF", o => ((SpecObjectReference)o).Identifier);

            #endregion SPEC-RELATION

            _isSpecRelationLoaded = true;
        }

        /// <summary>
        /// Registers RELATION-GROUP, its type reference, its list of relation references and its
        /// source and target specification references.
        /// </summary>
        public void InitRelationGroup()
        {
            if (_isRelationGroupLoaded) return;

            ElementKey elementKey;
            #region RELATION-GROUP

            elementKey = CreateElement(typeof(RelationGroup), "RELATION-GROUP");
            AddIdentifiableSetters(elementKey);
            AddSubElementSetter(elementKey, "TYPE", o => ((RelationGroup)o).Type);
            AddSubElementSetter(elementKey, "SOURCE-SPECIFICATION", o => ((RelationGroup)o).SourceSpecification);
            AddSubElementSetter(elementKey, "TARGET-SPECIFICATION", o => ((RelationGroup)o).TargetSpecification);
            AddSubElementSetter(elementKey, "SPEC-RELATIONS", o => ((RelationGroup)o).SpecRelations);
            elementKey = CreateSubElement("RELATION-GROUP", typeof(RelationGroupType));
            AddSubElementSetter(elementKey, "RELATION-GROUP-TYPE-REF", o => ((RelationGroupType)o).Identifier);

            // SpecRelations is written as a list, and each SpecRelationReference in it uses the
            // SPEC-RELATION-REF entry registered just below.
            elementKey = CreateSubElement("RELATION-GROUP", typeof(IEnumerable<SpecRelationReference>));
            AddSubElementsSetter(elementKey, o => (IEnumerable)o);

            // Unlike SPEC-OBJECT-REF, which is added as a named sub-element, SPEC-RELATION-REF is
            // its own element whose text content is the referenced Identifier.
            elementKey = CreateElement(typeof(SpecRelationReference), "SPEC-RELATION-REF");
            AddElementValueSetter(elementKey, o => ((SpecRelationReference)o).Identifier);

            // One entry serves both SOURCE-SPECIFICATION and TARGET-SPECIFICATION, writing each as
            // a SPECIFICATION-REF with the Identifier.
            elementKey = CreateSubElement("RELATION-GROUP", typeof(SpecificationReference));
            AddSubElementSetter(elementKey, "SPECIFICATION-REF", o => ((SpecificationReference)o).Identifier);

            #endregion RELATION-GROUP

            _isRelationGroupLoaded = true;
        }

        /// <summary>
        /// Registers SPEC-OBJECT with a type reference and its attribute value list. Those values
        /// need the entries from InitAttributeValue, which run only through InitSpecType.
        /// </summary>
        public void InitSpecObject()
        {
            if (_isSpecObjectLoaded) return;

            ElementKey elementKey;
            #region SPEC-OBJECT

            // AddIdentifiableSetters adds DESC, IDENTIFIER, LAST-CHANGE, LONG-NAME and
            // ALTERNATIVE-ID before the SPEC-OBJECT-specific setters.
            elementKey = CreateElement(typeof(SpecObject), "SPEC-OBJECT");
            AddIdentifiableSetters(elementKey);
            AddSubElementSetter(elementKey, "TYPE", o => ((SpecObject)o).Type);
            AddSubElementSetter(elementKey, "VALUES", o => ((SpecObject)o).Values);

            elementKey = CreateSubElement("SPEC-OBJECT", typeof(SpecObjectType));
            AddSubElementSetter(elementKey, "SPEC-OBJECT-TYPE-REF", o => ((SpecObjectType)o).Identifier);

            elementKey = CreateSubElement("SPEC-OBJECT", typeof(IEnumerable<AttributeValue>));
            AddSubElementsSetter(elementKey, o => (IEnumerable)o);

            #endregion SPEC-OBJECT

            _isSpecObjectLoaded = true;
        }

        /// <summary>
        /// Registers SPECIFICATION and the recursive SPEC-HIERARCHY tree below it, including the
        /// EDITABLE-ATTS references to attribute definitions.
        /// </summary>
        public void InitSpecification()
        {
            if (_isSpecificationLoaded) return;

            ElementKey elementKey;
            #region SPECIFICATION

            elementKey = CreateElement(typeof(Specification), "SPECIFICATION");
            AddIdentifiableSetters(elementKey);
            AddSubElementSetter(elementKey, "TYPE", o => ((Specification)o).Type);
            AddSubElementSetter(elementKey, "VALUES", o => ((Specification)o).Values);
            AddSubElementSetter(elementKey, "CHILDREN", o => ((Specification)o).Children);
            elementKey = CreateSubElement("SPECIFICATION", typeof(SpecificationType));
            AddSubElementSetter(elementKey, "SPECIFICATION-TYPE-REF", o => ((SpecificationType)o).Identifier);

            elementKey = CreateSubElement("SPECIFICATION", typeof(IEnumerable<AttributeValue>));
            AddSubElementsSetter(elementKey, o => (IEnumerable)o);

            // Here the list setter is given "SPEC-HIERARCHY" as the item name, unlike the
            // attribute value lists, which pass no name.
            elementKey = CreateSubElement("SPECIFICATION", typeof(IEnumerable<SpecHierarchy>));
            AddSubElementsSetter(elementKey, "SPEC-HIERARCHY", o => (IEnumerable)o);

            // SPEC-HIERARCHY is an identifiable element in its own right. Its OBJECT is a spec
            // object reference and its CHILDREN hold further SPEC-HIERARCHY items of the same
            // shape.
            elementKey = CreateElement(typeof(SpecHierarchy), "SPEC-HIERARCHY");
            AddIdentifiableSetters(elementKey);
            // IsTableInternal and IsEditable are handed over unformatted. How these values become
            // attribute text is left to the base class.
            AddAttributeSetter(elementKey, "IS-TABLE-INTERNAL", o => ((SpecHierarchy)o).IsTableInternal);
            AddAttributeSetter(elementKey, "IS-EDITABLE", o => ((SpecHierarchy)o).IsEditable);
            AddSubElementSetter(elementKey, "OBJECT", o => ((SpecHierarchy)o).Object);
            AddSubElementSetter(elementKey, "CHILDREN", o => ((SpecHierarchy)o).Children);
            AddSubElementSetter(elementKey, "EDITABLE-ATTS", o => ((SpecHierarchy)o).EditableAtts);

            elementKey = CreateSubElement("SPEC-HIERARCHY", typeof(SpecObjectReference));
            AddSubElementSetter(elementKey, "SPEC-OBJECT-REF", o => ((SpecObjectReference)o).Identifier);

            // This entry, keyed by the "SPEC-HIERARCHY" parent, makes a hierarchy's CHILDREN a
            // list of SPEC-HIERARCHY items, so the tree can nest to any depth the model holds.
            elementKey = CreateSubElement("SPEC-HIERARCHY", typeof(IEnumerable<SpecHierarchy>));
            AddSubElementsSetter(elementKey, "SPEC-HIERARCHY", o => (IEnumerable)o);

            // EditableAtts is a list of AttributeDefinition. Each item is written by one of the
            // seven EDITABLE-ATTS entries below, chosen by its concrete type.
            elementKey = CreateSubElement("SPEC-HIERARCHY", typeof(IEnumerable<AttributeDefinition>));
            AddSubElementsSetter(elementKey, o => (IEnumerable)o);

            // Inside EDITABLE-ATTS each definition appears only as a *-REF element whose text is
            // its Identifier. The full ATTRIBUTE-DEFINITION-* form comes from the entries without
            // a parent name in InitAttributeDefinition.
            elementKey = CreateElement("EDITABLE-ATTS", typeof(AttributeDefinitionDate), "ATTRIBUTE-DEFINITION-DATE-REF");
            AddElementValueSetter(elementKey, o => ((AttributeDefinitionDate)o).Identifier);

            elementKey = CreateElement("EDITABLE-ATTS", typeof(AttributeDefinitionInteger), "ATTRIBUTE-DEFINITION-INTEGER-REF");
            AddElementValueSetter(elementKey, o => ((AttributeDefinitionInteger)o).Identifier);

            elementKey = CreateElement("EDITABLE-ATTS", typeof(AttributeDefinitionBoolean), "ATTRIBUTE-DEFINITION-BOOLEAN-REF");
            AddElementValueSetter(elementKey, o => ((AttributeDefinitionBoolean)o).Identifier);

            elementKey = CreateElement("EDITABLE-ATTS", typeof(AttributeDefinitionEnumeration), "ATTRIBUTE-DEFINITION-ENUMERATION-REF");
            AddElementValueSetter(elementKey, o => ((AttributeDefinitionEnumeration)o).Identifier);

            elementKey = CreateElement("EDITABLE-ATTS", typeof(AttributeDefinitionReal), "ATTRIBUTE-DEFINITION-REAL-REF");
            AddElementValueSetter(elementKey, o => ((AttributeDefinitionReal)o).Identifier);

            elementKey = CreateElement("EDITABLE-ATTS", typeof(AttributeDefinitionString), "ATTRIBUTE-DEFINITION-STRING-REF");
            AddElementValueSetter(elementKey, o => ((AttributeDefinitionString)o).Identifier);

            elementKey = CreateElement("EDITABLE-ATTS", typeof(AttributeDefinitionXHTML), "ATTRIBUTE-DEFINITION-XHTML-REF");
            AddElementValueSetter(elementKey, o => ((AttributeDefinitionXHTML)o).Identifier);

            #endregion SPECIFICATIONS

            _isSpecificationLoaded = true;
        }

        /// <summary>
        /// Registers the six DATATYPE-DEFINITION kinds and the enum values that enumeration
        /// datatypes own.
        /// </summary>
        public void InitDatatypeDefinition()
        {
            if (_isDatatypeDefinitionLoaded) return;

            ElementKey elementKey;
            #region DATATYPE-DEFINITION-BOOLEAN

            elementKey = CreateElement(typeof(DatatypeDefinitionBoolean), "DATATYPE-DEFINITION-BOOLEAN");
            AddIdentifiableSetters(elementKey);

            #endregion DATATYPE-DEFINITION-BOOLEAN

            #region DATATYPE-DEFINITION-REAL

            elementKey = CreateElement(typeof(DatatypeDefinitionReal), "DATATYPE-DEFINITION-REAL");
            AddIdentifiableSetters(elementKey);
            // Min and Max go through FormatValue and are written in invariant-culture exponent
            // notation, for example 0.5 becomes "5.000000E-001". Accuracy is passed as is.
            AddAttributeSetter(elementKey, "MIN", o => FormatValue(((DatatypeDefinitionReal)o).Min));
            AddAttributeSetter(elementKey, "MAX", o => FormatValue(((DatatypeDefinitionReal)o).Max));
            AddAttributeSetter(elementKey, "ACCURACY", o => ((DatatypeDefinitionReal)o).Accuracy);

            #endregion DATATYPE-DEFINITION-REAL

            #region DATATYPE-DEFINITION-INTEGER

            elementKey = CreateElement(typeof(DatatypeDefinitionInteger), "DATATYPE-DEFINITION-INTEGER");
            AddIdentifiableSetters(elementKey);
            // Integer bounds are passed unformatted, unlike the real bounds above.
            AddAttributeSetter(elementKey, "MIN", o => ((DatatypeDefinitionInteger)o).Min);
            AddAttributeSetter(elementKey, "MAX", o => ((DatatypeDefinitionInteger)o).Max);

            #endregion DATATYPE-DEFINITION-INTEGER

            #region DATATYPE-DEFINITION-DATE

            elementKey = CreateElement(typeof(DatatypeDefinitionDate), "DATATYPE-DEFINITION-DATE");
            AddIdentifiableSetters(elementKey);

            #endregion DATATYPE-DEFINITION-DATE

            #region DATATYPE-DEFINITION-STRING

            elementKey = CreateElement(typeof(DatatypeDefinitionString), "DATATYPE-DEFINITION-STRING");
            AddIdentifiableSetters(elementKey);
            AddAttributeSetter(elementKey, "MAX-LENGTH", o => ((DatatypeDefinitionString)o).MaxLength);

            #endregion DATATYPE-DEFINITION-STRING

            #region DATATYPE-DEFINITION-XHTML

            elementKey = CreateElement(typeof(DatatypeDefinitionXHTML), "DATATYPE-DEFINITION-XHTML");
            AddIdentifiableSetters(elementKey);

            #endregion DATATYPE-DEFINITION-XHTML

            #region DATATYPE-DEFINITION-ENUMERATION

            // The enumeration datatype is the only datatype here with a sub-element:
            // SPECIFIED-VALUES, listing full ENUM-VALUE elements.
            elementKey = CreateElement(typeof(DatatypeDefinitionEnumeration), "DATATYPE-DEFINITION-ENUMERATION");
            AddIdentifiableSetters(elementKey);
            AddSubElementSetter(elementKey, "SPECIFIED-VALUES", o => ((DatatypeDefinitionEnumeration)o).SpecifiedValues);

            elementKey = CreateSubElement("DATATYPE-DEFINITION-ENUMERATION", typeof(IEnumerable<EnumValue>));
            AddSubElementsSetter(elementKey, "ENUM-VALUE", o => (IEnumerable)o);

            // EnumValue is registered under two parents. Under SPECIFIED-VALUES it is a full
            // identifiable ENUM-VALUE with PROPERTIES. Under VALUES, in InitAttributeValue, only
            // its Identifier is written as text.
            elementKey = CreateElement("SPECIFIED-VALUES", typeof(EnumValue), "ENUM-VALUE");
            AddIdentifiableSetters(elementKey);
            AddSubElementSetter(elementKey, "PROPERTIES", o => ((EnumValue)o).Properties);

            // The two EmbeddedValue entries differ only in their parent name. Under ENUM-VALUE the
            // value is nested in an EMBEDDED-VALUE element; under PROPERTIES it supplies the KEY
            // and OTHER-CONTENT attributes.
            elementKey = CreateSubElement("ENUM-VALUE", typeof(EmbeddedValue));
            AddSubElementSetter(elementKey, "EMBEDDED-VALUE", o => (EmbeddedValue)o);

            elementKey = CreateSubElement("PROPERTIES", typeof(EmbeddedValue));
            AddAttributeSetter(elementKey, "KEY", o => ((EmbeddedValue)o).Key);
            AddAttributeSetter(elementKey, "OTHER-CONTENT", o => ((EmbeddedValue)o).OtherContent);

            #endregion DATATYPE-DEFINITION-ENUMERATION

            _isDatatypeDefinitionLoaded = true;
        }

        /// <summary>
        /// Registers the four spec type elements, each with a SPEC-ATTRIBUTES list of attribute
        /// definitions.
        /// </summary>
        public void InitSpecType()
        {
            if (_isSpecTypeLoaded) return;

            // These three calls come first because SPEC-ATTRIBUTES lists hold attribute
            // definitions, whose TYPE and DEFAULT-VALUE refer to datatypes and attribute values.
            // Each call returns early if its group is already loaded.
            InitDatatypeDefinition();
            InitAttributeValue();
            InitAttributeDefinition();

            ElementKey elementKey;
            #region SPECIFICATION-TYPE

            elementKey = CreateElement(typeof(RelationGroupType), "RELATION-GROUP-TYPE");
            AddIdentifiableSetters(elementKey);
            AddSubElementSetter(elementKey, "SPEC-ATTRIBUTES", o => ((RelationGroupType)o).SpecAttributes);

            // As with the other three spec types, the definition list has no item name. Each
            // definition is written by its ATTRIBUTE-DEFINITION-* entry.
            elementKey = CreateSubElement("RELATION-GROUP-TYPE", typeof(IEnumerable<AttributeDefinition>));
            AddSubElementsSetter(elementKey, o => (IEnumerable)o);

            elementKey = CreateElement(typeof(SpecObjectType), "SPEC-OBJECT-TYPE");
            AddIdentifiableSetters(elementKey);
            AddSubElementSetter(elementKey, "SPEC-ATTRIBUTES", o => ((SpecObjectType)o).SpecAttributes);

            elementKey = CreateSubElement("SPEC-OBJECT-TYPE", typeof(IEnumerable<AttributeDefinition>));
            AddSubElementsSetter(elementKey, o => (IEnumerable)o);

            elementKey = CreateElement(typeof(SpecRelationType), "SPEC-RELATION-TYPE");
            AddIdentifiableSetters(elementKey);
            AddSubElementSetter(elementKey, "SPEC-ATTRIBUTES", o => ((SpecRelationType)o).SpecAttributes);

            elementKey = CreateSubElement("SPEC-RELATION-TYPE", typeof(IEnumerable<AttributeDefinition>));
            AddSubElementsSetter(elementKey, o => (IEnumerable)o);

            elementKey = CreateElement(typeof(SpecificationType), "SPECIFICATION-TYPE");
            AddIdentifiableSetters(elementKey);
            AddSubElementSetter(elementKey, "SPEC-ATTRIBUTES", o => ((SpecificationType)o).SpecAttributes);

            elementKey = CreateSubElement("SPECIFICATION-TYPE", typeof(IEnumerable<AttributeDefinition>));
            AddSubElementsSetter(elementKey, o => (IEnumerable)o);

            #endregion SPECIFICATION-TYPE

            _isSpecTypeLoaded = true;
        }

        /// <summary>
        /// Registers the seven ATTRIBUTE-VALUE kinds, each with a DEFINITION sub-element that
        /// refers to its attribute definition by Identifier.
        /// </summary>
        private void InitAttributeValue()
        {
            if (_isAttributeValueLoaded) return;

            ElementKey elementKey;
            #region ATTRIBUTE-VALUE-BOOLEAN

            elementKey = CreateElement(typeof(AttributeValueBoolean), "ATTRIBUTE-VALUE-BOOLEAN");
            AddAttributeSetter(elementKey, "THE-VALUE", o => ((AttributeValueBoolean)o).TheValue);
            AddSubElementSetter(elementKey, "DEFINITION", o => ((AttributeValueBoolean)o).Definition);

            elementKey = CreateSubElement("ATTRIBUTE-VALUE-BOOLEAN", typeof(AttributeDefinitionBoolean));
            AddSubElementSetter(elementKey, "ATTRIBUTE-DEFINITION-BOOLEAN-REF", o => ((AttributeDefinitionBoolean)o).Identifier);

            #endregion ATTRIBUTE-VALUE-BOOLEAN

            #region ATTRIBUTE-VALUE-DATE

            elementKey = CreateElement(typeof(AttributeValueDate), "ATTRIBUTE-VALUE-DATE");
            // Dates use the round-trip UTC format, the same as LAST-CHANGE and CREATION-TIME.
            AddAttributeSetter(elementKey, "THE-VALUE", o => FormatValue(((AttributeValueDate)o).TheValue));
            AddSubElementSetter(elementKey, "DEFINITION", o => ((AttributeValueDate)o).Definition);

            elementKey = CreateSubElement("ATTRIBUTE-VALUE-DATE", typeof(AttributeDefinitionDate));
            AddSubElementSetter(elementKey, "ATTRIBUTE-DEFINITION-DATE-REF", o => ((AttributeDefinitionDate)o).Identifier);

            #endregion ATTRIBUTE-VALUE-DATE

            #region ATTRIBUTE-VALUE-INTEGER

            elementKey = CreateElement(typeof(AttributeValueInteger), "ATTRIBUTE-VALUE-INTEGER");
            AddAttributeSetter(elementKey, "THE-VALUE", o => ((AttributeValueInteger)o).TheValue);
            AddSubElementSetter(elementKey, "DEFINITION", o => ((AttributeValueInteger)o).Definition);

            elementKey = CreateSubElement("ATTRIBUTE-VALUE-INTEGER", typeof(AttributeDefinitionInteger));
            AddSubElementSetter(elementKey, "ATTRIBUTE-DEFINITION-INTEGER-REF", o => ((AttributeDefinitionInteger)o).Identifier);

            #endregion ATTRIBUTE-VALUE-INTEGER

            #region ATTRIBUTE-VALUE-REAL

            elementKey = CreateElement(typeof(AttributeValueReal), "ATTRIBUTE-VALUE-REAL");
            // The whole value object is passed, not just TheValue, so that
            // FormatValue(AttributeValueReal) can read the accuracy from the definition's
            // datatype.
            AddAttributeSetter(elementKey, "THE-VALUE", o => FormatValue(((AttributeValueReal)o)));
            AddSubElementSetter(elementKey, "DEFINITION", o => ((AttributeValueReal)o).Definition);

            elementKey = CreateSubElement("ATTRIBUTE-VALUE-REAL", typeof(AttributeDefinitionReal));
            AddSubElementSetter(elementKey, "ATTRIBUTE-DEFINITION-REAL-REF", o => ((AttributeDefinitionReal)o).Identifier);

            #endregion ATTRIBUTE-VALUE-REAL

            #region ATTRIBUTE-VALUE-STRING

            elementKey = CreateElement(typeof(AttributeValueString), "ATTRIBUTE-VALUE-STRING");
            AddAttributeSetter(elementKey, "THE-VALUE", o => ((AttributeValueString)o).TheValue);
            AddSubElementSetter(elementKey, "DEFINITION", o => ((AttributeValueString)o).Definition);

            elementKey = CreateSubElement("ATTRIBUTE-VALUE-STRING", typeof(AttributeDefinitionString));
            AddSubElementSetter(elementKey, "ATTRIBUTE-DEFINITION-STRING-REF", o => ((AttributeDefinitionString)o).Identifier);

            #endregion ATTRIBUTE-VALUE-STRING

            #region ATTRIBUTE-VALUE-XHTML

            // XHTML values are written as sub-elements, not attributes, so that parsed markup can
            // be embedded as XML. IS-SIMPLIFIED stays an attribute.
            elementKey = CreateElement(typeof(AttributeValueXHTML), "ATTRIBUTE-VALUE-XHTML");
            AddAttributeSetter(elementKey, "IS-SIMPLIFIED", o => ((AttributeValueXHTML)o).IsSimplified);
            AddSubElementSetter(elementKey, "THE-VALUE", o =>
                {
                    // A missing wrapper or empty content hands null to the exporter and skips
                    // parsing. The same check guards THE-ORIGINAL-VALUE below.
                    if (((AttributeValueXHTML)o).TheValue == null || string.IsNullOrEmpty(((AttributeValueXHTML)o).TheValue.Value))
                        return null;

                    // The result is either a parsed XElement or, if the content is not
                    // well-formed, the raw string as returned by TryParseXElement.
                    return TryParseXElement(((AttributeValueXHTML)o).TheValue.Value, (AttributeValueXHTML)o);
                });
            AddSubElementSetter(elementKey, "DEFINITION", o => ((AttributeValueXHTML)o).Definition);
            AddSubElementSetter(elementKey, "THE-ORIGINAL-VALUE", o =>
                {
                    if (((AttributeValueXHTML)o).TheOriginalValue == null ||
                        string.IsNullOrEmpty(((AttributeValueXHTML)o).TheOriginalValue.Value))
                        return null;

                    return TryParseXElement(((AttributeValueXHTML)o).TheOriginalValue.Value, (AttributeValueXHTML)o);
                });

            elementKey = CreateSubElement("ATTRIBUTE-VALUE-XHTML", typeof(AttributeDefinitionXHTML));
            AddSubElementSetter(elementKey, "ATTRIBUTE-DEFINITION-XHTML-REF", o => ((AttributeDefinitionXHTML)o).Identifier);

            #endregion ATTRIBUTE-VALUE-XHTML

            #region ATTRIBUTE-VALUE-ENUMERATION

            // An enumeration value has no THE-VALUE attribute. Its selection is the VALUES list of
            // ENUM-VALUE-REF items.
            elementKey = CreateElement(typeof(AttributeValueEnumeration), "ATTRIBUTE-VALUE-ENUMERATION");
            AddSubElementSetter(elementKey, "DEFINITION", o => ((AttributeValueEnumeration)o).Definition);
            AddSubElementSetter(elementKey, "VALUES", o => ((AttributeValueEnumeration)o).Values);

            elementKey = CreateSubElement("ATTRIBUTE-VALUE-ENUMERATION", typeof(AttributeDefinitionEnumeration));
            AddSubElementSetter(elementKey, "ATTRIBUTE-DEFINITION-ENUMERATION-REF", o => ((AttributeDefinitionEnumeration)o).Identifier);
            // ENUM-VALUE-REF is the item name for the list. The VALUES-parented EnumValue entry
            // below writes each referenced value's Identifier as text, not the full ENUM-VALUE
            // definition.
            elementKey = CreateSubElement("ATTRIBUTE-VALUE-ENUMERATION", typeof(IEnumerable<EnumValue>));
            AddSubElementsSetter(elementKey, "ENUM-VALUE-REF", o => (IEnumerable)o);

            elementKey = CreateSubElement("VALUES", typeof(EnumValue));
            AddElementValueSetter(elementKey, o => ((EnumValue)o).Identifier);
            #endregion ATTRIBUTE-VALUE-ENUMERATION

            _isAttributeValueLoaded = true;
        }

        /// <summary>
        /// Returns null for null or empty content, an XElement when the text parses as one XML
        /// element, and otherwise the original string after logging the definition's Identifier, or
        /// "unknown" if there is no definition. For example, "&lt;div&gt;a&lt;/div&gt;" parses;
        /// plain "a" or two sibling elements do not, and are returned unchanged.
        /// </summary>
        private object TryParseXElement(string content, AttributeValueXHTML source)
        {
            if (string.IsNullOrEmpty(content))
                return null;

            try
            {
                return System.Xml.Linq.XElement.Parse(content);
            }
            catch
            {
                _logger.ErrorFormat("Invalid xhtml value for attribute type '{0}'. The value will be exported as text.",
                    source.Definition != null ? source.Definition.Identifier : "unknown");
                return content;
            }
        }

        /// <summary>
        /// Picks the exponent format from the definition's datatype Accuracy. With Accuracy 3,
        /// 1234.5 becomes "1.235E+003". When there is no definition, no type, or Accuracy 0, plain
        /// "E" gives six decimals: "1.234500E+003".
        /// </summary>
        private string FormatValue(AttributeValueReal value)
        {
            // A null value object gives an empty string, not an exception.
            if (value == null)
                return string.Empty;

            string format = "E";
            if (value.Definition != null && value.Definition.Type != null && value.Definition.Type.Accuracy != 0)
                format = string.Format("E{0}", value.Definition.Type.Accuracy);

            return FormatValue(value.TheValue, format);
        }

        /// <summary>
        /// Registers the seven ATTRIBUTE-DEFINITION kinds. Each has IS-EDITABLE, a TYPE reference
        /// to its datatype, and a DEFAULT-VALUE that nests a full attribute value element.
        /// </summary>
        private void InitAttributeDefinition()
        {
            if (_isAttributeDefinitionLoaded) return;

            ElementKey elementKey;
            #region ATTRIBUTE-DEFINITION-BOOLEAN

            elementKey = CreateElement(typeof(AttributeDefinitionBoolean), "ATTRIBUTE-DEFINITION-BOOLEAN");
            AddIdentifiableSetters(elementKey);
            AddAttributeSetter(elementKey, "IS-EDITABLE", o => ((AttributeDefinitionBoolean)o).IsEditable);
            AddSubElementSetter(elementKey, "TYPE", o => ((AttributeDefinitionBoolean)o).Type);
            AddSubElementSetter(elementKey, "DEFAULT-VALUE", o => ((AttributeDefinitionBoolean)o).DefaultValue);

            // Under an attribute definition, the datatype is written as a *-REF carrying its
            // Identifier, not as the full definition registered in InitDatatypeDefinition.
            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-BOOLEAN", typeof(DatatypeDefinitionBoolean));
            AddSubElementSetter(elementKey, "DATATYPE-DEFINITION-BOOLEAN-REF", o => ((DatatypeDefinitionBoolean)o).Identifier);
            // The default value object is returned unchanged as its own sub-element, so it is
            // written with the same ATTRIBUTE-VALUE-BOOLEAN form that InitAttributeValue
            // registers.
            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-BOOLEAN", typeof(AttributeValueBoolean));
            AddSubElementSetter(elementKey, "ATTRIBUTE-VALUE-BOOLEAN", o => (AttributeValueBoolean)o);

            #endregion ATTRIBUTE-DEFINITION-BOOLEAN

            #region ATTRIBUTE-DEFINITION-DATE

            elementKey = CreateElement(typeof(AttributeDefinitionDate), "ATTRIBUTE-DEFINITION-DATE");
            AddIdentifiableSetters(elementKey);
            AddAttributeSetter(elementKey, "IS-EDITABLE", o => ((AttributeDefinitionDate)o).IsEditable);
            AddSubElementSetter(elementKey, "TYPE", o => ((AttributeDefinitionDate)o).Type);
            AddSubElementSetter(elementKey, "DEFAULT-VALUE", o => ((AttributeDefinitionDate)o).DefaultValue);

            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-DATE", typeof(DatatypeDefinitionDate));
            AddSubElementSetter(elementKey, "DATATYPE-DEFINITION-DATE-REF", o => ((DatatypeDefinitionDate)o).Identifier);
            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-DATE", typeof(AttributeValueDate));
            AddSubElementSetter(elementKey, "ATTRIBUTE-VALUE-DATE", o => (AttributeValueDate)o);

            #endregion ATTRIBUTE-DEFINITION-DATE

            #region ATTRIBUTE-DEFINITION-ENUMERATION

            elementKey = CreateElement(typeof(AttributeDefinitionEnumeration), "ATTRIBUTE-DEFINITION-ENUMERATION");
            AddIdentifiableSetters(elementKey);
            AddAttributeSetter(elementKey, "IS-EDITABLE", o => ((AttributeDefinitionEnumeration)o).IsEditable);
            // The enumeration definition is the only one with MULTI-VALUED besides the shared
            // IS-EDITABLE.
            AddAttributeSetter(elementKey, "MULTI-VALUED", o => ((AttributeDefinitionEnumeration)o).MultiValued);
            AddSubElementSetter(elementKey, "TYPE", o => ((AttributeDefinitionEnumeration)o).Type);
            AddSubElementSetter(elementKey, "DEFAULT-VALUE", o => ((AttributeDefinitionEnumeration)o).DefaultValue);

            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-ENUMERATION", typeof(DatatypeDefinitionEnumeration));
            AddSubElementSetter(elementKey, "DATATYPE-DEFINITION-ENUMERATION-REF", o => ((DatatypeDefinitionEnumeration)o).Identifier);

            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-ENUMERATION", typeof(AttributeValueEnumeration));
            AddSubElementSetter(elementKey, "ATTRIBUTE-VALUE-ENUMERATION", o => (AttributeValueEnumeration)o);

            #endregion ATTRIBUTE-DEFINITION-ENUMERATION

            #region ATTRIBUTE-DEFINITION-INTEGER

            elementKey = CreateElement(typeof(AttributeDefinitionInteger), "ATTRIBUTE-DEFINITION-INTEGER");
            AddIdentifiableSetters(elementKey);
            AddAttributeSetter(elementKey, "IS-EDITABLE", o => ((AttributeDefinitionInteger)o).IsEditable);
            AddSubElementSetter(elementKey, "TYPE", o => ((AttributeDefinitionInteger)o).Type);
            AddSubElementSetter(elementKey, "DEFAULT-VALUE", o => ((AttributeDefinitionInteger)o).DefaultValue);

            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-INTEGER", typeof(DatatypeDefinitionInteger));
            AddSubElementSetter(elementKey, "DATATYPE-DEFINITION-INTEGER-REF", o => ((DatatypeDefinitionInteger)o).Identifier);

            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-INTEGER", typeof(AttributeValueInteger));
            AddSubElementSetter(elementKey, "ATTRIBUTE-VALUE-INTEGER", o => (AttributeValueInteger)o);

            #endregion ATTRIBUTE-DEFINITION-INTEGER

            #region ATTRIBUTE-DEFINITION-REAL

            elementKey = CreateElement(typeof(AttributeDefinitionReal), "ATTRIBUTE-DEFINITION-REAL");
            AddIdentifiableSetters(elementKey);
            AddAttributeSetter(elementKey, "IS-EDITABLE", o => ((AttributeDefinitionReal)o).IsEditable);
            AddSubElementSetter(elementKey, "TYPE", o => ((AttributeDefinitionReal)o).Type);
            AddSubElementSetter(elementKey, "DEFAULT-VALUE", o => ((AttributeDefinitionReal)o).DefaultValue);

            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-REAL", typeof(DatatypeDefinitionReal));
            AddSubElementSetter(elementKey, "DATATYPE-DEFINITION-REAL-REF", o => ((DatatypeDefinitionReal)o).Identifier);

            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-REAL", typeof(AttributeValueReal));
            AddSubElementSetter(elementKey, "ATTRIBUTE-VALUE-REAL", o => (AttributeValueReal)o);

            #endregion ATTRIBUTE-DEFINITION-REAL

            #region ATTRIBUTE-DEFINITION-STRING

            elementKey = CreateElement(typeof(AttributeDefinitionString), "ATTRIBUTE-DEFINITION-STRING");
            AddIdentifiableSetters(elementKey);
            AddAttributeSetter(elementKey, "IS-EDITABLE", o => ((AttributeDefinitionString)o).IsEditable);
            AddSubElementSetter(elementKey, "TYPE", o => ((AttributeDefinitionString)o).Type);
            AddSubElementSetter(elementKey, "DEFAULT-VALUE", o => ((AttributeDefinitionString)o).DefaultValue);

            // This entry is keyed by the base DatatypeDefinition type, while the other six
            // definitions key their datatype reference by the concrete datatype class.
            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-STRING", typeof(DatatypeDefinition));
            AddSubElementSetter(elementKey, "DATATYPE-DEFINITION-STRING-REF", o => ((DatatypeDefinition)o).Identifier);

            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-STRING", typeof(AttributeValueString));
            AddSubElementSetter(elementKey, "ATTRIBUTE-VALUE-STRING", o => (AttributeValueString)o);

            #endregion ATTRIBUTE-DEFINITION-STRING

            #region ATTRIBUTE-DEFINITION-XHTML

            elementKey = CreateElement(typeof(AttributeDefinitionXHTML), "ATTRIBUTE-DEFINITION-XHTML");
            AddIdentifiableSetters(elementKey);
            AddAttributeSetter(elementKey, "IS-EDITABLE", o => ((AttributeDefinitionXHTML)o).IsEditable);
            AddSubElementSetter(elementKey, "TYPE", o => ((AttributeDefinitionXHTML)o).Type);
            AddSubElementSetter(elementKey, "DEFAULT-VALUE", o => ((AttributeDefinitionXHTML)o).DefaultValue);

            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-XHTML", typeof(DatatypeDefinitionXHTML));
            AddSubElementSetter(elementKey, "DATATYPE-DEFINITION-XHTML-REF", o => ((DatatypeDefinitionXHTML)o).Identifier);

            elementKey = CreateSubElement("ATTRIBUTE-DEFINITION-XHTML", typeof(AttributeValueXHTML));
            AddSubElementSetter(elementKey, "ATTRIBUTE-VALUE-XHTML", o => (AttributeValueXHTML)o);

            #endregion ATTRIBUTE-DEFINITION-XHTML

            _isAttributeDefinitionLoaded = true;
        }

        /// <summary>
        /// Adds the attributes shared by every identifiable element. LAST-CHANGE is formatted as a
        /// UTC round-trip date, and ALTERNATIVE-ID uses the entries registered in the constructor.
        /// </summary>
        private void AddIdentifiableSetters(ElementKey key)
        {
            AddAttributeSetter(key, "DESC", o => ((Identifiable)o).Desc);
            AddAttributeSetter(key, "IDENTIFIER", o => ((Identifiable)o).Identifier);
            AddAttributeSetter(key, "LAST-CHANGE", o => FormatValue(((Identifiable)o).LastChange));
            AddAttributeSetter(key, "LONG-NAME", o => ((Identifiable)o).LongName);
            AddSubElementSetter(key, "ALTERNATIVE-ID", o => ((Identifiable)o).AlternativeID);
        }

        /// <summary>
        /// Registers every group in a fixed order. Because each Init checks its flag, calling this
        /// after some groups are already loaded only adds the missing ones.
        /// </summary>
        internal void InitAll()
        {
            InitHeader();
            InitSpecType();
            InitSpecObject();
            InitSpecification();
            InitSpecRelation();
            InitRelationGroup();
        }

        /// <summary>
        /// Converts to UTC before formatting. Under .NET rules an Unspecified kind is treated as
        /// local time. The "O" pattern writes seven fractional-second digits and a trailing Z.
        /// </summary>
        private string FormatValue(DateTime dateTime)
        {
            return dateTime.ToUniversalTime().ToString("O");
        }

        private string FormatValue(double value)
        {
            // Default precision for reals with no accuracy: "E" gives six digits after the decimal
            // point and a three-digit signed exponent.
            return FormatValue(value, "E");
        }

        private string FormatValue(double value, string format)
        {
            // Invariant culture keeps '.' as the decimal separator whatever the machine's locale,
            // so the text is the same on every system.
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One logger shared by all instances. Only TryParseXElement writes to it here.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ReqIfExporter));
    }
}
