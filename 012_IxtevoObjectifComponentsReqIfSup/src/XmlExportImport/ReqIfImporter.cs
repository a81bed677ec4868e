/*
 * Turns ReqIF XML text into model objects by filling the name-keyed tables inherited from
 * XmlImporter. For each element name it registers a factory that creates the model object, plus
 * per-child setters that copy parsed text or already-built objects onto it. Registration is lazy
 * and split into families, and each Init method guards itself with a flag. The spec-level methods
 * first pull in spec types, which in turn pull in datatype definitions, attribute values and
 * attribute definitions. Import wraps the mapping's string content in a rewound memory stream for
 * the base import, and each imported object is offered to ElementImported subscribers, who can
 * discard it or cancel the import.
 */
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Specification = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.Specification;
using SpecHierarchy = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.SpecHierarchy;
using RelationGroup = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.RelationGroup;
using SpecRelationReference = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.SpecRelationReference;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport
{
    /// <summary>
    /// All registration state belongs to the instance: the Init flags and the valid-name list. A
    /// new importer therefore starts with only ALTERNATIVE-ID registered and accepts no element
    /// name as an import element until an Init method runs.
    /// </summary>
    internal class ReqIfImporter : XmlImporter
    {       
        /// <summary>
        /// ALTERNATIVE-ID gets its factory and IDENTIFIER setter here, outside the lazy Init
        /// methods. The ALTERNATIVE-ID setters registered by every family cast their value to the
        /// AlternativeID this factory creates. The name is never added to _ValidImportElementNames,
        /// so IsImportElementName returns false for it.
        /// </summary>
        public ReqIfImporter()
        {

            Constructors.Add("ALTERNATIVE-ID", () => { return new AlternativeID(); });


            // Each setter receives the target object and the value typed as object. This one casts
            // the value to string, so a value of any other type throws InvalidCastException when
            // the setter runs.
            AddAttributeSetter("ALTERNATIVE-ID", "IDENTIFIER", (o, v) => { ((AlternativeID)o).Identifier = (string)v; });
        }

        /// <summary>
        /// One guard flag per Init method. Each flag is set true only as the last statement of its
        /// method, after all of its registrations, and nothing resets it. After one completed call,
        /// later calls return at once instead of registering the same names a second time.
        /// </summary>
        private bool _isHeaderLoaded = false;
        private bool _isSpecTypeLoaded = false;
        private bool _isSpecObjectLoaded = false;
        private bool _isSpecRelationLoaded = false;
        private bool _isSpecificationLoaded = false;
        private bool _isRelationGroupLoaded = false;
        private bool _isDatatypeDefinitionLoaded = false;
        private bool _isAttributeValueLoaded = false;
        private bool _isAttributeDefinitionLoaded = false;

        /// <summary>
        /// The mapping's Content is taken as one string, copied into memory and passed to
        /// base.Import. The using block disposes the stream when base.Import returns or throws. The
        /// Init methods need to have run first, since IsImportElementName only knows the names they
        /// register.
        /// </summary>
        internal void Import(ReqIfMapping mapping)
        {
            var settings = new XmlReaderSettings
            {
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
                IgnoreWhitespace = true
            };
            using (Stream stream = TextTostream(mapping.Content))
            {
                base.Import(stream);
            }
        }

        /// <summary>
        /// Writes the text into a MemoryStream through a StreamWriter, which uses its default UTF-8
        /// encoding. Flush pushes the buffered characters into the stream. Disposing the writer
        /// would also close the MemoryStream, so only Flush is called before the stream is handed
        /// back.
        /// </summary>
        private Stream TextTostream(string text)
        {
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(text);
            writer.Flush();
            // Without rewinding, the position stays after the last written byte and a reader would
            // find nothing left to read.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Subscribers get one shared ElementImportedArgs per imported object. They answer through
        /// its Discard and Cancel flags rather than through a return value.
        /// </summary>
        internal delegate void ElementImportedDelegate(ElementImportedArgs args);
        internal event ElementImportedDelegate ElementImported;

        #region Lazy Initialization for elements

        /// <summary>
        /// REQ-IF-HEADER depends on no other family, so unlike the spec-level Init methods this one
        /// calls no other Init method. CREATION-TIME is the only header value passed through
        /// ParseDateTime; every other header setter stores the text as given.
        /// </summary>
        public void InitHeader()
        {
            if (_isHeaderLoaded) return;

            AddValidImportElementName("REQ-IF-HEADER");

            Constructors.Add("REQ-IF-HEADER", () => { return new ReqIFHeader(); });
            AddAttributeSetter("REQ-IF-HEADER", "COMMENT", (o, v) => { ((ReqIFHeader)o).Comment = (string)v; });
            AddAttributeSetter("REQ-IF-HEADER", "CREATION-TIME", (o, v) => { ((ReqIFHeader)o).CreationTime = ParseDateTime((string)v); });
            AddAttributeSetter("REQ-IF-HEADER", "IDENTIFIER", (o, v) => { ((ReqIFHeader)o).Identifier = (string)v; });
            AddAttributeSetter("REQ-IF-HEADER", "REPOSITORY-ID", (o, v) => { ((ReqIFHeader)o).RepositoryId = (string)v; });
            AddAttributeSetter("REQ-IF-HEADER", "REQ-IF-TOOL-ID", (o, v) => { ((ReqIFHeader)o).ReqIFToolId = (string)v; });
            AddAttributeSetter("REQ-IF-HEADER", "REQ-IF-VERSION", (o, v) => { ((ReqIFHeader)o).ReqIFVersion = (string)v; });
            AddAttributeSetter("REQ-IF-HEADER", "SOURCE-TOOL-ID", (o, v) => { ((ReqIFHeader)o).SourceToolId = (string)v; });
            AddAttributeSetter("REQ-IF-HEADER", "TITLE", (o, v) => { ((ReqIFHeader)o).Title = (string)v; });
            _isHeaderLoaded = true;
        }

        /// <summary>
        /// Calls InitSpecType first, which registers SPEC-RELATION-TYPE and the attribute value
        /// family that the TYPE and VALUES setters below cast to. TARGET and SOURCE arrive as
        /// SpecObjectReference objects, whose reference factory is registered at the end of this
        /// method.
        /// </summary>
        public void InitSpecRelation()
        {
            if (_isSpecRelationLoaded) return;

            InitSpecType();

            AddValidImportElementName("SPEC-RELATION");

            Constructors.Add("SPEC-RELATION", () => { return new SpecRelation(); });
            AddAttributeSetter("SPEC-RELATION", "TARGET", (o, v) => { ((SpecRelation)o).Target = (SpecObjectReference)v; });
            AddAttributeSetter("SPEC-RELATION", "SOURCE", (o, v) => { ((SpecRelation)o).Source = (SpecObjectReference)v; });
            AddAttributeSetter("SPEC-RELATION", "TYPE", (o, v) => { ((SpecRelation)o).Type = (SpecRelationType)v; });
            // VALUES appends, so each attribute value child adds one entry to Values. Scalar
            // setters such as DESC or LONG-NAME overwrite, so a repeated child keeps only the last
            // value.
            AddAttributeSetter("SPEC-RELATION", "VALUES", (o, v) => { ((SpecRelation)o).Values.Add((AttributeValue)v); });
            AddAttributeSetter("SPEC-RELATION", "DESC", (o, v) => { ((SpecRelation)o).Desc = (string)v; });
            AddAttributeSetter("SPEC-RELATION", "IDENTIFIER", (o, v) => { ((SpecRelation)o).Identifier = (string)v; });
            AddAttributeSetter("SPEC-RELATION", "LAST-CHANGE", (o, v) => { ((SpecRelation)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("SPEC-RELATION", "LONG-NAME", (o, v) => { ((SpecRelation)o).LongName = (string)v; });
            AddAttributeSetter("SPEC-RELATION", "ALTERNATIVE-ID", (o, v) => { ((SpecRelation)o).AlternativeID = (AlternativeID)v; });
            // The reference factory receives only the identifier text and builds a new
            // SpecObjectReference from it.
            ReferenceConstructors.Add("SPEC-OBJECT-REF", (id) => { return new SpecObjectReference(id); });
            _isSpecRelationLoaded = true;
        }

        /// <summary>
        /// Registers SPECIFICATION and SPEC-HIERARCHY in one step. Specification CHILDREN and
        /// hierarchy CHILDREN both append SpecHierarchy objects, so the tree below a specification
        /// can nest to any depth. InitSpecType runs first so SpecificationType and the attribute
        /// families have their factories.
        /// </summary>
        public void InitSpecification()
        {
            if (_isSpecificationLoaded) return;

            InitSpecType();

            AddValidImportElementName("SPECIFICATION");
            AddValidImportElementName("SPEC-HIERARCHY");

            // SPECIFICATION and SPEC-HIERARCHY each have both a factory and a valid-name entry, so
            // both can be created and recognised as import elements.
            Constructors.Add("SPECIFICATION", () => { return new Specification(); });
            AddAttributeSetter("SPECIFICATION", "TYPE", (o, v) => { ((Specification)o).Type = (SpecificationType)v; });
            AddAttributeSetter("SPECIFICATION", "CHILDREN", (o, v) => { ((Specification)o).Children.Add((SpecHierarchy)v); });
            AddAttributeSetter("SPECIFICATION", "VALUES", (o, v) => { ((Specification)o).Values.Add((AttributeValue)v); });
            AddAttributeSetter("SPECIFICATION", "DESC", (o, v) => { ((Specification)o).Desc = (string)v; });
            AddAttributeSetter("SPECIFICATION", "IDENTIFIER", (o, v) => { ((Specification)o).Identifier = (string)v; });
            AddAttributeSetter("SPECIFICATION", "LAST-CHANGE", (o, v) => { ((Specification)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("SPECIFICATION", "LONG-NAME", (o, v) => { ((Specification)o).LongName = (string)v; });
            AddAttributeSetter("SPECIFICATION", "ALTERNATIVE-ID", (o, v) => { ((Specification)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("SPEC-HIERARCHY", () => { return new SpecHierarchy(); });
            // IS-TABLE-INTERNAL and IS-EDITABLE are text parsed through ParseBoolean. OBJECT, ROOT
            // and PARENT must already be the model objects named by their casts, a
            // SpecObjectReference, a Specification and a SpecHierarchy.
            AddAttributeSetter("SPEC-HIERARCHY", "IS-TABLE-INTERNAL", (o, v) => { ((SpecHierarchy)o).IsTableInternal = ParseBoolean((string)v); });
            AddAttributeSetter("SPEC-HIERARCHY", "OBJECT", (o, v) => { ((SpecHierarchy)o).Object = (SpecObjectReference)v; });
            AddAttributeSetter("SPEC-HIERARCHY", "ROOT", (o, v) => { ((SpecHierarchy)o).Root = (Specification)v; });
            AddAttributeSetter("SPEC-HIERARCHY", "PARENT", (o, v) => { ((SpecHierarchy)o).Parent = (SpecHierarchy)v; });
            // EDITABLE-ATTS appends, so a hierarchy node collects one AttributeDefinition per
            // child instead of keeping only the last.
            AddAttributeSetter("SPEC-HIERARCHY", "EDITABLE-ATTS", (o, v) => { ((SpecHierarchy)o).EditableAtts.Add((AttributeDefinition)v); });
            AddAttributeSetter("SPEC-HIERARCHY", "CHILDREN", (o, v) => { ((SpecHierarchy)o).Children.Add((SpecHierarchy)v); });
            AddAttributeSetter("SPEC-HIERARCHY", "IS-EDITABLE", (o, v) => { ((SpecHierarchy)o).IsEditable = ParseBoolean((string)v); });
            AddAttributeSetter("SPEC-HIERARCHY", "DESC", (o, v) => { ((SpecHierarchy)o).Desc = (string)v; });
            AddAttributeSetter("SPEC-HIERARCHY", "IDENTIFIER", (o, v) => { ((SpecHierarchy)o).Identifier = (string)v; });
            AddAttributeSetter("SPEC-HIERARCHY", "LAST-CHANGE", (o, v) => { ((SpecHierarchy)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("SPEC-HIERARCHY", "LONG-NAME", (o, v) => { ((SpecHierarchy)o).LongName = (string)v; });
            AddAttributeSetter("SPEC-HIERARCHY", "ALTERNATIVE-ID", (o, v) => { ((SpecHierarchy)o).AlternativeID = (AlternativeID)v; });
            _isSpecificationLoaded = true;
        }

        /// <summary>
        /// SPEC-OBJECT relies on the type and attribute families from InitSpecType and registers no
        /// reference factory of its own. Its TYPE setter casts to SpecObjectType, which
        /// InitSpecType registers.
        /// </summary>
        public void InitSpecObject()
        {
            if (_isSpecObjectLoaded) return;

            InitSpecType();

            AddValidImportElementName("SPEC-OBJECT");

            Constructors.Add("SPEC-OBJECT", () => { return new SpecObject(); });
            AddAttributeSetter("SPEC-OBJECT", "TYPE", (o, v) => { ((SpecObject)o).Type = (SpecObjectType)v; });
            // Each attribute value child appends one entry, so an object's Values keeps every
            // value in the order the setter is called.
            AddAttributeSetter("SPEC-OBJECT", "VALUES", (o, v) => { ((SpecObject)o).Values.Add((AttributeValue)v); });
            AddAttributeSetter("SPEC-OBJECT", "DESC", (o, v) => { ((SpecObject)o).Desc = (string)v; });
            AddAttributeSetter("SPEC-OBJECT", "IDENTIFIER", (o, v) => { ((SpecObject)o).Identifier = (string)v; });
            AddAttributeSetter("SPEC-OBJECT", "LAST-CHANGE", (o, v) => { ((SpecObject)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("SPEC-OBJECT", "LONG-NAME", (o, v) => { ((SpecObject)o).LongName = (string)v; });
            AddAttributeSetter("SPEC-OBJECT", "ALTERNATIVE-ID", (o, v) => { ((SpecObject)o).AlternativeID = (AlternativeID)v; });
            _isSpecObjectLoaded = true;
        }

        /// <summary>
        /// Calls InitSpecType first so RelationGroupType has a factory. SPEC-RELATIONS appends one
        /// SpecRelationReference per child. SOURCE-SPECIFICATION and TARGET-SPECIFICATION take
        /// SpecificationReference objects, and both reference kinds get their factories at the end
        /// of this method.
        /// </summary>
        public void InitRelationGroup()
        {
            if (_isRelationGroupLoaded) return;

            InitSpecType();

            AddValidImportElementName("RELATION-GROUP");

            Constructors.Add("RELATION-GROUP", () => { return new RelationGroup(); });
            AddAttributeSetter("RELATION-GROUP", "SPEC-RELATIONS", (o, v) => { ((RelationGroup)o).SpecRelations.Add((SpecRelationReference)v); });
            AddAttributeSetter("RELATION-GROUP", "TYPE", (o, v) => { ((RelationGroup)o).Type = (RelationGroupType)v; });
            AddAttributeSetter("RELATION-GROUP", "SOURCE-SPECIFICATION", (o, v) => { ((RelationGroup)o).SourceSpecification = (SpecificationReference)v; });
            AddAttributeSetter("RELATION-GROUP", "TARGET-SPECIFICATION", (o, v) => { ((RelationGroup)o).TargetSpecification = (SpecificationReference)v; });
            AddAttributeSetter("RELATION-GROUP", "DESC", (o, v) => { ((RelationGroup)o).Desc = (string)v; });
            AddAttributeSetter("RELATION-GROUP", "IDENTIFIER", (o, v) => { ((RelationGroup)o).Identifier = (string)v; });
            AddAttributeSetter("RELATION-GROUP", "LAST-CHANGE", (o, v) => { ((RelationGroup)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("RELATION-GROUP", "LONG-NAME", (o, v) => { ((RelationGroup)o).LongName = (string)v; });
            AddAttributeSetter("RELATION-GROUP", "ALTERNATIVE-ID", (o, v) => { ((RelationGroup)o).AlternativeID = (AlternativeID)v; });

            // SPEC-RELATION-REF feeds the SPEC-RELATIONS setter and SPECIFICATION-REF feeds the
            // two specification setters. Each factory turns the identifier text into a new
            // reference of the type those casts expect.
            ReferenceConstructors.Add("SPEC-RELATION-REF", (id) => { return new SpecRelationReference(id); });
            ReferenceConstructors.Add("SPECIFICATION-REF", (id) => { return new SpecificationReference(id); });
            _isRelationGroupLoaded = true;
        }


		/// <summary>
		/// Registers the three lower families first, in this order, then the four spec types. All
		/// four types share the same six setters, and SPEC-ATTRIBUTES appends AttributeDefinition
		/// objects, so a type collects its attribute definitions one child at a time. Every
		/// spec-level Init method calls this, and the flag makes the repeated calls return at once.
		/// </summary>
		public void InitSpecType()
		{
			if (_isSpecTypeLoaded) return;

            InitDatatypeDefinition();
            InitAttributeValue();
            InitAttributeDefinition();

            AddValidImportElementName("RELATION-GROUP-TYPE");
            AddValidImportElementName("SPEC-OBJECT-TYPE");
            AddValidImportElementName("SPEC-RELATION-TYPE");
            AddValidImportElementName("SPECIFICATION-TYPE");

			Constructors.Add("RELATION-GROUP-TYPE", () => { return new ReqIfModel.RelationGroupType(); });
			// SPEC-ATTRIBUTES appends instead of replacing. A type with three attribute definition
			// children ends with three entries in SpecAttributes.
			AddAttributeSetter("RELATION-GROUP-TYPE", "SPEC-ATTRIBUTES", (o, v) => { ((ReqIfModel.RelationGroupType)o).SpecAttributes.Add((AttributeDefinition)v); });
			AddAttributeSetter("RELATION-GROUP-TYPE", "DESC", (o, v) => { ((ReqIfModel.RelationGroupType)o).Desc = (string)v; });
			AddAttributeSetter("RELATION-GROUP-TYPE", "IDENTIFIER", (o, v) => { ((ReqIfModel.RelationGroupType)o).Identifier = (string)v; });
			AddAttributeSetter("RELATION-GROUP-TYPE", "LAST-CHANGE", (o, v) => { ((ReqIfModel.RelationGroupType)o).LastChange = ParseDateTime((string)v); });
			AddAttributeSetter("RELATION-GROUP-TYPE", "LONG-NAME", (o, v) => { ((ReqIfModel.RelationGroupType)o).LongName = (string)v; });
			AddAttributeSetter("RELATION-GROUP-TYPE", "ALTERNATIVE-ID", (o, v) => { ((ReqIfModel.RelationGroupType)o).AlternativeID = (AlternativeID)v; });

			Constructors.Add("SPEC-OBJECT-TYPE", () => { return new ReqIfModel.SpecObjectType(); });
			AddAttributeSetter("SPEC-OBJECT-TYPE", "SPEC-ATTRIBUTES", (o, v) => { ((ReqIfModel.SpecObjectType)o).SpecAttributes.Add((AttributeDefinition)v); });
			AddAttributeSetter("SPEC-OBJECT-TYPE", "DESC", (o, v) => { ((ReqIfModel.SpecObjectType)o).Desc = (string)v; });
			AddAttributeSetter("SPEC-OBJECT-TYPE", "IDENTIFIER", (o, v) => { ((ReqIfModel.SpecObjectType)o).Identifier = (string)v; });
			AddAttributeSetter("SPEC-OBJECT-TYPE", "LAST-CHANGE", (o, v) => { ((ReqIfModel.SpecObjectType)o).LastChange = ParseDateTime((string)v); });
			AddAttributeSetter("SPEC-OBJECT-TYPE", "LONG-NAME", (o, v) => { ((ReqIfModel.SpecObjectType)o).LongName = (string)v; });
			AddAttributeSetter("SPEC-OBJECT-TYPE", "ALTERNATIVE-ID", (o, v) => { ((ReqIfModel.SpecObjectType)o).AlternativeID = (AlternativeID)v; });

			Constructors.Add("SPEC-RELATION-TYPE", () => { return new ReqIfModel.SpecRelationType(); });
			AddAttributeSetter("SPEC-RELATION-TYPE", "SPEC-ATTRIBUTES", (o, v) => { ((ReqIfModel.SpecRelationType)o).SpecAttributes.Add((AttributeDefinition)v); });
			AddAttributeSetter("SPEC-RELATION-TYPE", "DESC", (o, v) => { ((ReqIfModel.SpecRelationType)o).Desc = (string)v; });
			AddAttributeSetter("SPEC-RELATION-TYPE", "IDENTIFIER", (o, v) => { ((ReqIfModel.SpecRelationType)o).Identifier = (string)v; });
			AddAttributeSetter("SPEC-RELATION-TYPE", "LAST-CHANGE", (o, v) => { ((ReqIfModel.SpecRelationType)o).LastChange = ParseDateTime((string)v); });
			AddAttributeSetter("SPEC-RELATION-TYPE", "LONG-NAME", (o, v) => { ((ReqIfModel.SpecRelationType)o).LongName = (string)v; });
			AddAttributeSetter("SPEC-RELATION-TYPE", "ALTERNATIVE-ID", (o, v) => { ((ReqIfModel.SpecRelationType)o).AlternativeID = (AlternativeID)v; });

			Constructors.Add("SPECIFICATION-TYPE", () => { return new ReqIfModel.SpecificationType(); });
			AddAttributeSetter("SPECIFICATION-TYPE", "SPEC-ATTRIBUTES", (o, v) => { ((ReqIfModel.SpecificationType)o).SpecAttributes.Add((AttributeDefinition)v); });
			AddAttributeSetter("SPECIFICATION-TYPE", "DESC", (o, v) => { ((ReqIfModel.SpecificationType)o).Desc = (string)v; });
			AddAttributeSetter("SPECIFICATION-TYPE", "IDENTIFIER", (o, v) => { ((ReqIfModel.SpecificationType)o).Identifier = (string)v; });
			AddAttributeSetter("SPECIFICATION-TYPE", "LAST-CHANGE", (o, v) => { ((ReqIfModel.SpecificationType)o).LastChange = ParseDateTime((string)v); });
			AddAttributeSetter("SPECIFICATION-TYPE", "LONG-NAME", (o, v) => { ((ReqIfModel.SpecificationType)o).LongName = (string)v; });
			AddAttributeSetter("SPECIFICATION-TYPE", "ALTERNATIVE-ID", (o, v) => { ((ReqIfModel.SpecificationType)o).AlternativeID = (AlternativeID)v; });
            _isSpecTypeLoaded = true;
		}

        /// <summary>
        /// Registers seven datatype definitions plus EMBEDDED-VALUE and ENUM-VALUE, which the
        /// enumeration definition uses. SPECIFIED-VALUES appends EnumValue objects, and each
        /// ENUM-VALUE takes its EmbeddedValue through PROPERTIES. It calls no other Init method.
        /// </summary>
        public void InitDatatypeDefinition()
        {
            if (_isDatatypeDefinitionLoaded) return;

            AddValidImportElementName("DATATYPE-DEFINITION-BOOLEAN");
            AddValidImportElementName("DATATYPE-DEFINITION-DATE");
            AddValidImportElementName("DATATYPE-DEFINITION-ENUMERATION");
            AddValidImportElementName("DATATYPE-DEFINITION-INTEGER");
            AddValidImportElementName("DATATYPE-DEFINITION-REAL");
            AddValidImportElementName("DATATYPE-DEFINITION-STRING");
            AddValidImportElementName("DATATYPE-DEFINITION-XHTML");
            AddValidImportElementName("EMBEDDED-VALUE");
            AddValidImportElementName("ENUM-VALUE");

            Constructors.Add("DATATYPE-DEFINITION-BOOLEAN", () => { return new DatatypeDefinitionBoolean(); });
            AddAttributeSetter("DATATYPE-DEFINITION-BOOLEAN", "DESC", (o, v) => { ((DatatypeDefinitionBoolean)o).Desc = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-BOOLEAN", "IDENTIFIER", (o, v) => { ((DatatypeDefinitionBoolean)o).Identifier = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-BOOLEAN", "LAST-CHANGE", (o, v) => { ((DatatypeDefinitionBoolean)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-BOOLEAN", "LONG-NAME", (o, v) => { ((DatatypeDefinitionBoolean)o).LongName = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-BOOLEAN", "ALTERNATIVE-ID", (o, v) => { ((DatatypeDefinitionBoolean)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("DATATYPE-DEFINITION-DATE", () => { return new DatatypeDefinitionDate(); });
            AddAttributeSetter("DATATYPE-DEFINITION-DATE", "DESC", (o, v) => { ((DatatypeDefinitionDate)o).Desc = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-DATE", "IDENTIFIER", (o, v) => { ((DatatypeDefinitionDate)o).Identifier = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-DATE", "LAST-CHANGE", (o, v) => { ((DatatypeDefinitionDate)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-DATE", "LONG-NAME", (o, v) => { ((DatatypeDefinitionDate)o).LongName = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-DATE", "ALTERNATIVE-ID", (o, v) => { ((DatatypeDefinitionDate)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("DATATYPE-DEFINITION-ENUMERATION", () => { return new DatatypeDefinitionEnumeration(); });
            // SPECIFIED-VALUES is the only collection setter of the datatype definitions. An
            // enumeration with four ENUM-VALUE children gets four entries.
            AddAttributeSetter("DATATYPE-DEFINITION-ENUMERATION", "SPECIFIED-VALUES", (o, v) => { ((DatatypeDefinitionEnumeration)o).SpecifiedValues.Add((EnumValue)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-ENUMERATION", "DESC", (o, v) => { ((DatatypeDefinitionEnumeration)o).Desc = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-ENUMERATION", "IDENTIFIER", (o, v) => { ((DatatypeDefinitionEnumeration)o).Identifier = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-ENUMERATION", "LAST-CHANGE", (o, v) => { ((DatatypeDefinitionEnumeration)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-ENUMERATION", "LONG-NAME", (o, v) => { ((DatatypeDefinitionEnumeration)o).LongName = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-ENUMERATION", "ALTERNATIVE-ID", (o, v) => { ((DatatypeDefinitionEnumeration)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("DATATYPE-DEFINITION-INTEGER", () => { return new DatatypeDefinitionInteger(); });
            // Integer bounds are read with ParseInt, while ATTRIBUTE-VALUE-INTEGER values are read
            // with ParseLong in InitAttributeValue.
            AddAttributeSetter("DATATYPE-DEFINITION-INTEGER", "MAX", (o, v) => { ((DatatypeDefinitionInteger)o).Max = ParseInt((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-INTEGER", "MIN", (o, v) => { ((DatatypeDefinitionInteger)o).Min = ParseInt((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-INTEGER", "DESC", (o, v) => { ((DatatypeDefinitionInteger)o).Desc = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-INTEGER", "IDENTIFIER", (o, v) => { ((DatatypeDefinitionInteger)o).Identifier = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-INTEGER", "LAST-CHANGE", (o, v) => { ((DatatypeDefinitionInteger)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-INTEGER", "LONG-NAME", (o, v) => { ((DatatypeDefinitionInteger)o).LongName = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-INTEGER", "ALTERNATIVE-ID", (o, v) => { ((DatatypeDefinitionInteger)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("DATATYPE-DEFINITION-REAL", () => { return new DatatypeDefinitionReal(); });
            // ACCURACY goes through ParseInt, while MAX and MIN of a real definition go through
            // ParseDouble.
            AddAttributeSetter("DATATYPE-DEFINITION-REAL", "ACCURACY", (o, v) => { ((DatatypeDefinitionReal)o).Accuracy = ParseInt((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-REAL", "MAX", (o, v) => { ((DatatypeDefinitionReal)o).Max = ParseDouble((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-REAL", "MIN", (o, v) => { ((DatatypeDefinitionReal)o).Min = ParseDouble((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-REAL", "DESC", (o, v) => { ((DatatypeDefinitionReal)o).Desc = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-REAL", "IDENTIFIER", (o, v) => { ((DatatypeDefinitionReal)o).Identifier = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-REAL", "LAST-CHANGE", (o, v) => { ((DatatypeDefinitionReal)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-REAL", "LONG-NAME", (o, v) => { ((DatatypeDefinitionReal)o).LongName = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-REAL", "ALTERNATIVE-ID", (o, v) => { ((DatatypeDefinitionReal)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("DATATYPE-DEFINITION-STRING", () => { return new DatatypeDefinitionString(); });
            // MAX-LENGTH is the only setter specific to string definitions and is read with
            // ParseInt.
            AddAttributeSetter("DATATYPE-DEFINITION-STRING", "MAX-LENGTH", (o, v) => { ((DatatypeDefinitionString)o).MaxLength = ParseInt((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-STRING", "DESC", (o, v) => { ((DatatypeDefinitionString)o).Desc = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-STRING", "IDENTIFIER", (o, v) => { ((DatatypeDefinitionString)o).Identifier = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-STRING", "LAST-CHANGE", (o, v) => { ((DatatypeDefinitionString)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-STRING", "LONG-NAME", (o, v) => { ((DatatypeDefinitionString)o).LongName = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-STRING", "ALTERNATIVE-ID", (o, v) => { ((DatatypeDefinitionString)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("DATATYPE-DEFINITION-XHTML", () => { return new DatatypeDefinitionXHTML(); });
            AddAttributeSetter("DATATYPE-DEFINITION-XHTML", "DESC", (o, v) => { ((DatatypeDefinitionXHTML)o).Desc = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-XHTML", "IDENTIFIER", (o, v) => { ((DatatypeDefinitionXHTML)o).Identifier = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-XHTML", "LAST-CHANGE", (o, v) => { ((DatatypeDefinitionXHTML)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("DATATYPE-DEFINITION-XHTML", "LONG-NAME", (o, v) => { ((DatatypeDefinitionXHTML)o).LongName = (string)v; });
            AddAttributeSetter("DATATYPE-DEFINITION-XHTML", "ALTERNATIVE-ID", (o, v) => { ((DatatypeDefinitionXHTML)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("EMBEDDED-VALUE", () => { return new EmbeddedValue(); });
            // KEY is parsed as an integer and OTHER-CONTENT is kept as plain text.
            AddAttributeSetter("EMBEDDED-VALUE", "KEY", (o, v) => { ((EmbeddedValue)o).Key = ParseInt((string)v); });
            AddAttributeSetter("EMBEDDED-VALUE", "OTHER-CONTENT", (o, v) => { ((EmbeddedValue)o).OtherContent = (string)v; });

            Constructors.Add("ENUM-VALUE", () => { return new EnumValue(); });
            // PROPERTIES replaces rather than appends, so an enum value holds a single
            // EmbeddedValue.
            AddAttributeSetter("ENUM-VALUE", "PROPERTIES", (o, v) => { ((EnumValue)o).Properties = (EmbeddedValue)v; });
            AddAttributeSetter("ENUM-VALUE", "DESC", (o, v) => { ((EnumValue)o).Desc = (string)v; });
            AddAttributeSetter("ENUM-VALUE", "IDENTIFIER", (o, v) => { ((EnumValue)o).Identifier = (string)v; });
            AddAttributeSetter("ENUM-VALUE", "LAST-CHANGE", (o, v) => { ((EnumValue)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("ENUM-VALUE", "LONG-NAME", (o, v) => { ((EnumValue)o).LongName = (string)v; });
            AddAttributeSetter("ENUM-VALUE", "ALTERNATIVE-ID", (o, v) => { ((EnumValue)o).AlternativeID = (AlternativeID)v; });
            _isDatatypeDefinitionLoaded = true;
        }


        /// <summary>
        /// Registers the seven attribute value kinds, each with a DEFINITION cast to the matching
        /// AttributeDefinition subtype. Boolean, date, integer, real and string values parse their
        /// THE-VALUE text to their own type. Enumeration collects VALUES, and XHTML wraps its
        /// content. Being private, it is reached only through InitSpecType.
        /// </summary>
        private void InitAttributeValue()
        {
            if (_isAttributeValueLoaded) return;

            AddValidImportElementName("ATTRIBUTE-VALUE-BOOLEAN");
            AddValidImportElementName("ATTRIBUTE-VALUE-DATE");
            AddValidImportElementName("ATTRIBUTE-VALUE-ENUMERATION");
            AddValidImportElementName("ATTRIBUTE-VALUE-INTEGER");
            AddValidImportElementName("ATTRIBUTE-VALUE-REAL");
            AddValidImportElementName("ATTRIBUTE-VALUE-STRING");
            AddValidImportElementName("ATTRIBUTE-VALUE-XHTML");

            Constructors.Add("ATTRIBUTE-VALUE-BOOLEAN", () => { return new AttributeValueBoolean(); });
            // Boolean, date, integer and real values pass their THE-VALUE text through the parser
            // for their type. A string value stores the text unchanged.
            AddAttributeSetter("ATTRIBUTE-VALUE-BOOLEAN", "THE-VALUE", (o, v) => { ((AttributeValueBoolean)o).TheValue = ParseBoolean((string)v); });
            AddAttributeSetter("ATTRIBUTE-VALUE-BOOLEAN", "DEFINITION", (o, v) => { ((AttributeValueBoolean)o).Definition = (AttributeDefinitionBoolean)v; });

            Constructors.Add("ATTRIBUTE-VALUE-DATE", () => { return new AttributeValueDate(); });
            AddAttributeSetter("ATTRIBUTE-VALUE-DATE", "THE-VALUE", (o, v) => { ((AttributeValueDate)o).TheValue = ParseDateTime((string)v); });
            AddAttributeSetter("ATTRIBUTE-VALUE-DATE", "DEFINITION", (o, v) => { ((AttributeValueDate)o).Definition = (AttributeDefinitionDate)v; });

            Constructors.Add("ATTRIBUTE-VALUE-ENUMERATION", () => { return new AttributeValueEnumeration(); });
            // An enumeration value holds a list, so each VALUES child appends one EnumValue
            // instead of replacing the previous one.
            AddAttributeSetter("ATTRIBUTE-VALUE-ENUMERATION", "VALUES", (o, v) => { ((AttributeValueEnumeration)o).Values.Add((EnumValue)v); });
            AddAttributeSetter("ATTRIBUTE-VALUE-ENUMERATION", "DEFINITION", (o, v) => { ((AttributeValueEnumeration)o).Definition = (AttributeDefinitionEnumeration)v; });

            Constructors.Add("ATTRIBUTE-VALUE-INTEGER", () => { return new AttributeValueInteger(); });
            // Integer attribute values go through ParseLong, unlike the integer bounds in
            // InitDatatypeDefinition, which go through ParseInt.
            AddAttributeSetter("ATTRIBUTE-VALUE-INTEGER", "THE-VALUE", (o, v) => { ((AttributeValueInteger)o).TheValue = ParseLong((string)v); });
            AddAttributeSetter("ATTRIBUTE-VALUE-INTEGER", "DEFINITION", (o, v) => { ((AttributeValueInteger)o).Definition = (AttributeDefinitionInteger)v; });

            Constructors.Add("ATTRIBUTE-VALUE-REAL", () => { return new AttributeValueReal(); });
            AddAttributeSetter("ATTRIBUTE-VALUE-REAL", "THE-VALUE", (o, v) => { ((AttributeValueReal)o).TheValue = ParseDouble((string)v); });
            AddAttributeSetter("ATTRIBUTE-VALUE-REAL", "DEFINITION", (o, v) => { ((AttributeValueReal)o).Definition = (AttributeDefinitionReal)v; });

            Constructors.Add("ATTRIBUTE-VALUE-STRING", () => { return new AttributeValueString(); });
            AddAttributeSetter("ATTRIBUTE-VALUE-STRING", "THE-VALUE", (o, v) => { ((AttributeValueString)o).TheValue = (string)v; });
            AddAttributeSetter("ATTRIBUTE-VALUE-STRING", "DEFINITION", (o, v) => { ((AttributeValueString)o).Definition = (AttributeDefinitionString)v; });

            Constructors.Add("ATTRIBUTE-VALUE-XHTML", () => { return new AttributeValueXHTML(); });
            AddAttributeSetter("ATTRIBUTE-VALUE-XHTML", "IS-SIMPLIFIED", (o, v) => { ((AttributeValueXHTML)o).IsSimplified = ParseBoolean((string)v); });
            AddAttributeSetter("ATTRIBUTE-VALUE-XHTML", "DEFINITION", (o, v) => { ((AttributeValueXHTML)o).Definition = (AttributeDefinitionXHTML)v; });
            // XHTML content arrives as a string and is wrapped in a new XhtmlContent.
            // THE-ORIGINAL-VALUE and THE-VALUE each get their own wrapper object.
            AddAttributeSetter("ATTRIBUTE-VALUE-XHTML", "THE-ORIGINAL-VALUE", (o, v) => { ((AttributeValueXHTML)o).TheOriginalValue = new XhtmlContent() { Value = (string)v }; });
            AddAttributeSetter("ATTRIBUTE-VALUE-XHTML", "THE-VALUE", (o, v) => { ((AttributeValueXHTML)o).TheValue = new XhtmlContent() { Value = (string)v }; });
            _isAttributeValueLoaded = true;
        }


        /// <summary>
        /// Registers seven attribute definitions. Each TYPE setter casts to a datatype definition
        /// and each DEFAULT-VALUE setter to the matching attribute value, so a definition links to
        /// objects built by the two families InitSpecType registers just before this one.
        /// </summary>
        private void InitAttributeDefinition()
        {
            if (_isAttributeDefinitionLoaded) return;

            AddValidImportElementName("ATTRIBUTE-DEFINITION-BOOLEAN");
            AddValidImportElementName("ATTRIBUTE-DEFINITION-DATE");
            AddValidImportElementName("ATTRIBUTE-DEFINITION-ENUMERATION");
            AddValidImportElementName("ATTRIBUTE-DEFINITION-INTEGER");
            AddValidImportElementName("ATTRIBUTE-DEFINITION-REAL");
            AddValidImportElementName("ATTRIBUTE-DEFINITION-STRING");
            AddValidImportElementName("ATTRIBUTE-DEFINITION-XHTML");

            Constructors.Add("ATTRIBUTE-DEFINITION-BOOLEAN", () => { return new AttributeDefinitionBoolean(); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-BOOLEAN", "TYPE", (o, v) => { ((AttributeDefinitionBoolean)o).Type = (DatatypeDefinitionBoolean)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-BOOLEAN", "DEFAULT-VALUE", (o, v) => { ((AttributeDefinitionBoolean)o).DefaultValue = (AttributeValueBoolean)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-BOOLEAN", "IS-EDITABLE", (o, v) => { ((AttributeDefinitionBoolean)o).IsEditable = ParseBoolean((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-BOOLEAN", "DESC", (o, v) => { ((AttributeDefinitionBoolean)o).Desc = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-BOOLEAN", "IDENTIFIER", (o, v) => { ((AttributeDefinitionBoolean)o).Identifier = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-BOOLEAN", "LAST-CHANGE", (o, v) => { ((AttributeDefinitionBoolean)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-BOOLEAN", "LONG-NAME", (o, v) => { ((AttributeDefinitionBoolean)o).LongName = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-BOOLEAN", "ALTERNATIVE-ID", (o, v) => { ((AttributeDefinitionBoolean)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("ATTRIBUTE-DEFINITION-DATE", () => { return new AttributeDefinitionDate(); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-DATE", "TYPE", (o, v) => { ((AttributeDefinitionDate)o).Type = (DatatypeDefinitionDate)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-DATE", "DEFAULT-VALUE", (o, v) => { ((AttributeDefinitionDate)o).DefaultValue = (AttributeValueDate)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-DATE", "IS-EDITABLE", (o, v) => { ((AttributeDefinitionDate)o).IsEditable = ParseBoolean((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-DATE", "DESC", (o, v) => { ((AttributeDefinitionDate)o).Desc = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-DATE", "IDENTIFIER", (o, v) => { ((AttributeDefinitionDate)o).Identifier = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-DATE", "LAST-CHANGE", (o, v) => { ((AttributeDefinitionDate)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-DATE", "LONG-NAME", (o, v) => { ((AttributeDefinitionDate)o).LongName = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-DATE", "ALTERNATIVE-ID", (o, v) => { ((AttributeDefinitionDate)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("ATTRIBUTE-DEFINITION-ENUMERATION", () => { return new AttributeDefinitionEnumeration(); });
            // MULTI-VALUED exists only on enumeration definitions and is parsed through
            // ParseBoolean.
            AddAttributeSetter("ATTRIBUTE-DEFINITION-ENUMERATION", "MULTI-VALUED", (o, v) => { ((AttributeDefinitionEnumeration)o).MultiValued = ParseBoolean((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-ENUMERATION", "TYPE", (o, v) => { ((AttributeDefinitionEnumeration)o).Type = (DatatypeDefinitionEnumeration)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-ENUMERATION", "DEFAULT-VALUE", (o, v) => { ((AttributeDefinitionEnumeration)o).DefaultValue = (AttributeValueEnumeration)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-ENUMERATION", "IS-EDITABLE", (o, v) => { ((AttributeDefinitionEnumeration)o).IsEditable = ParseBoolean((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-ENUMERATION", "DESC", (o, v) => { ((AttributeDefinitionEnumeration)o).Desc = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-ENUMERATION", "IDENTIFIER", (o, v) => { ((AttributeDefinitionEnumeration)o).Identifier = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-ENUMERATION", "LAST-CHANGE", (o, v) => { ((AttributeDefinitionEnumeration)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-ENUMERATION", "LONG-NAME", (o, v) => { ((AttributeDefinitionEnumeration)o).LongName = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-ENUMERATION", "ALTERNATIVE-ID", (o, v) => { ((AttributeDefinitionEnumeration)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("ATTRIBUTE-DEFINITION-INTEGER", () => { return new AttributeDefinitionInteger(); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-INTEGER", "TYPE", (o, v) => { ((AttributeDefinitionInteger)o).Type = (DatatypeDefinitionInteger)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-INTEGER", "DEFAULT-VALUE", (o, v) => { ((AttributeDefinitionInteger)o).DefaultValue = (AttributeValueInteger)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-INTEGER", "IS-EDITABLE", (o, v) => { ((AttributeDefinitionInteger)o).IsEditable = ParseBoolean((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-INTEGER", "DESC", (o, v) => { ((AttributeDefinitionInteger)o).Desc = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-INTEGER", "IDENTIFIER", (o, v) => { ((AttributeDefinitionInteger)o).Identifier = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-INTEGER", "LAST-CHANGE", (o, v) => { ((AttributeDefinitionInteger)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-INTEGER", "LONG-NAME", (o, v) => { ((AttributeDefinitionInteger)o).LongName = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-INTEGER", "ALTERNATIVE-ID", (o, v) => { ((AttributeDefinitionInteger)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("ATTRIBUTE-DEFINITION-REAL", () => { return new AttributeDefinitionReal(); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-REAL", "TYPE", (o, v) => { ((AttributeDefinitionReal)o).Type = (DatatypeDefinitionReal)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-REAL", "DEFAULT-VALUE", (o, v) => { ((AttributeDefinitionReal)o).DefaultValue = (AttributeValueReal)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-REAL", "IS-EDITABLE", (o, v) => { ((AttributeDefinitionReal)o).IsEditable = ParseBoolean((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-REAL", "DESC", (o, v) => { ((AttributeDefinitionReal)o).Desc = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-REAL", "IDENTIFIER", (o, v) => { ((AttributeDefinitionReal)o).Identifier = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-REAL", "LAST-CHANGE", (o, v) => { ((AttributeDefinitionReal)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-REAL", "LONG-NAME", (o, v) => { ((AttributeDefinitionReal)o).LongName = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-REAL", "ALTERNATIVE-ID", (o, v) => { ((AttributeDefinitionReal)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("ATTRIBUTE-DEFINITION-STRING", () => { return new AttributeDefinitionString(); });
            // String definitions cast TYPE to the general DatatypeDefinition, so any datatype
            // definition object passes this cast. The other six definitions cast TYPE to their
            // exact subtype.
            AddAttributeSetter("ATTRIBUTE-DEFINITION-STRING", "TYPE", (o, v) => { ((AttributeDefinitionString)o).Type = (DatatypeDefinition)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-STRING", "DEFAULT-VALUE", (o, v) => { ((AttributeDefinitionString)o).DefaultValue = (AttributeValueString)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-STRING", "IS-EDITABLE", (o, v) => { ((AttributeDefinitionString)o).IsEditable = ParseBoolean((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-STRING", "DESC", (o, v) => { ((AttributeDefinitionString)o).Desc = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-STRING", "IDENTIFIER", (o, v) => { ((AttributeDefinitionString)o).Identifier = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-STRING", "LAST-CHANGE", (o, v) => { ((AttributeDefinitionString)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-STRING", "LONG-NAME", (o, v) => { ((AttributeDefinitionString)o).LongName = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-STRING", "ALTERNATIVE-ID", (o, v) => { ((AttributeDefinitionString)o).AlternativeID = (AlternativeID)v; });

            Constructors.Add("ATTRIBUTE-DEFINITION-XHTML", () => { return new AttributeDefinitionXHTML(); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-XHTML", "TYPE", (o, v) => { ((AttributeDefinitionXHTML)o).Type = (DatatypeDefinitionXHTML)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-XHTML", "DEFAULT-VALUE", (o, v) => { ((AttributeDefinitionXHTML)o).DefaultValue = (AttributeValueXHTML)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-XHTML", "IS-EDITABLE", (o, v) => { ((AttributeDefinitionXHTML)o).IsEditable = ParseBoolean((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-XHTML", "DESC", (o, v) => { ((AttributeDefinitionXHTML)o).Desc = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-XHTML", "IDENTIFIER", (o, v) => { ((AttributeDefinitionXHTML)o).Identifier = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-XHTML", "LAST-CHANGE", (o, v) => { ((AttributeDefinitionXHTML)o).LastChange = ParseDateTime((string)v); });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-XHTML", "LONG-NAME", (o, v) => { ((AttributeDefinitionXHTML)o).LongName = (string)v; });
            AddAttributeSetter("ATTRIBUTE-DEFINITION-XHTML", "ALTERNATIVE-ID", (o, v) => { ((AttributeDefinitionXHTML)o).AlternativeID = (AlternativeID)v; });
            _isAttributeDefinitionLoaded = true;
        }

        #endregion

        #region Members

        /// <summary>
        /// Field initializers run before the constructor body, so the list exists before any Init
        /// call even though it is declared after them. Strings are compared with ordinal equality,
        /// so a name matches only with the exact same case.
        /// </summary>
        private List<string> _ValidImportElementNames = new List<string>();

        #endregion



        #region Methods

        /// <summary>
        /// Only the Init methods call this. Their flags keep each family's names from being
        /// appended twice.
        /// </summary>
        private void AddValidImportElementName(string name)
        {
            _ValidImportElementNames.Add(name);
        }

        /// <summary>
        /// A linear Contains over the registered names. Until an Init method runs the list is empty
        /// and every name is rejected; after InitAll it holds 33 names: 1 header, 1 relation, 2
        /// specification, 1 object, 1 group, 4 spec types, 9 datatype, 7 value and 7 definition
        /// names.
        /// </summary>
        protected override bool IsImportElementName(string localElementName)
        {
            return _ValidImportElementNames.Contains(localElementName);
        }

        /// <summary>
        /// Runs the base handling first, then offers the object to subscribers. All handlers share
        /// one args object, and Discard and Cancel are checked only after the event call returns,
        /// so the flag values left by the last handler to touch them decide. Discard removes just
        /// this object through RemoveObject, and Cancel sets CancelImport; both can apply to the
        /// same object, discard first.
        /// </summary>
        protected override void HandleObjectImported(object importedObject)
        {
            base.HandleObjectImported(importedObject);

            // With no subscriber attached, no args object is created and only the base handling
            // runs.
            if (ElementImported != null)
            {
                ElementImportedArgs args = new ElementImportedArgs(importedObject);
                ElementImported(args);
                if (args.Discard)
                {
                    RemoveObject(importedObject);
                }
                if (args.Cancel)
                {
                    CancelImport = true;
                }
            }
        }

        /// <summary>
        /// Registers every family. InitSpecType runs once through its direct call here, and the
        /// InitSpecType calls inside the later spec-level methods return through its flag. Calling
        /// InitAll a second time registers nothing new.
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

        #endregion
        /// <summary>
        /// Builds a new list on every read, so a caller that changes the returned list affects
        /// nothing later.
        /// </summary>
        protected override List<string> OrderedImportSections
        {
            get
            {
                // Seven section names. Datatypes come before the spec types whose attributes use
                // them, and spec objects come before the relations and specifications whose
                // setters take references to them. Relation groups, which refer to both relations
                // and specifications, come last.
                return new List<string>(new string[]{ "THE-HEADER", "DATATYPES", "SPEC-TYPES", "SPEC-OBJECTS", "SPEC-RELATIONS", "SPECIFICATIONS", "SPEC-RELATION-GROUPS"});
            }
        }
    }

}
