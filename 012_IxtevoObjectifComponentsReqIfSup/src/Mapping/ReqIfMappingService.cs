/*
 * Builds and maintains a stored mapping document that ties ReqIF spec types, attribute definitions
 * and enum values to project stereotypes, property types, enum property values and state-machine
 * states. For export, the first UpdateMapping overload derives ReqIF spec types and datatypes from
 * the selected stereotypes. For import, the second overload does the reverse: it creates
 * stereotypes, property types, enum values or states in the session for mappings marked new. Both
 * write generated identifiers or uuids back into the mapping view data before serializing it, so
 * that data must be updated before the XML is built. For an already stored mapping, both merge its
 * content with the new data through ReqIfMergeService and return a "ReqIfMapping" element holding
 * IxtevoMappings, DATATYPES and SPEC-TYPES.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using Specification = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification;
using RelationGroup = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Mapping
{
    /// <summary>
    /// Holds one session and one context project for its lifetime. Every stereotype, property type,
    /// state or diagram node it creates is saved through that session and belongs to that project.
    /// </summary>
    internal class ReqIfMappingService
    {
        #region Fields

        /// <summary>
        /// Shared by all instances. It records the underlying exception before
        /// BuildMappingsElement, UpdateStateMachine and UpdateEnumPropertyType replace it with a
        /// message-key exception.
        /// </summary>
        private static readonly log4net.ILog _logger =
            log4net.LogManager.GetLogger(typeof(ReqIfMappingService));

        /// <summary>
        /// The global root stereotypes for requirements, specifications, relation groups,
        /// relationships and domain dependencies. They are resolved once in the constructor.
        /// CreateSpecType walks a stereotype's super chain against them to pick a spec type kind,
        /// and GetOrCreateStereotype uses them as parents of newly created stereotypes.
        /// </summary>
        private IStereoType _RequirementRootStereotype;
        private IStereoType _SpecificationRootStereotype;
        private IStereoType _DomainDependencyStereotype;
        private IStereoType _RelationshipRootStereotype;
        private IStereoType _RelationGroupRootStereotype;
        private RiaFramework.RiaServices.RiaSession _Session;
        private Project _ContextProject;
        /// <summary>
        /// Starts as a snapshot of every stereotype name in the project. CreateSubStereoType
        /// appends each name it creates, so several new stereotypes made by one instance never get
        /// the same name, even before the session is flushed.
        /// </summary>
        private List<string> _ExistingStereotypeNames;

        #endregion

        #region constructor

        /// <summary>
        /// Both arguments are mandatory because every query and save goes through the session and
        /// every lookup is scoped to the project. The constructor already queries the session, so
        /// the session must be usable at construction time.
        /// </summary>
        public ReqIfMappingService(RiaFramework.RiaServices.RiaSession session, Project project)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            _Session = session;
            _ContextProject = project;

            // The names are read only here. Stereotypes added to the project later by other code
            // are not seen by GetUniqueName in CreateSubStereoType; only those created through
            // this instance are appended.
            _ExistingStereotypeNames = _ContextProject.GetAllStereoTypesOfProject(_Session).Select(cur => cur.Name).ToList();

            // Each root is looked up by the wrapper type it stands for. The relationship root
            // (DependsReqRship) and the domain dependency root (IDomainDependency) are kept
            // separately: CreateSpecType tests against the domain dependency root, while
            // GetOrCreateStereotype uses the relationship root as parent for new relation
            // stereotypes.
            _RequirementRootStereotype = _Session.GetGlobalStereoTypeByType(typeof(Requirement));
            _SpecificationRootStereotype = _Session.GetGlobalStereoTypeByType(typeof(Specification));
            _RelationGroupRootStereotype = _Session.GetGlobalStereoTypeByType(typeof(RelationGroup));
            _RelationshipRootStereotype = _Session.GetGlobalStereoTypeByType(typeof(DependsReqRship));
            _DomainDependencyStereotype = _Session.GetGlobalStereoTypeByType(typeof(IDomainDependency));
        }

        #endregion

        #region methods

        /// <summary>
        /// Parses the IxtevoMappings part of a stored mapping into view data, three levels deep:
        /// SpecTypeMapping, then AttributeDefinitionMapping, then EnumValueMapping. Each level
        /// reads its reqifIdentifier and mtId attributes. It is static so it can run without a
        /// session. It returns an empty sequence rather than null for a missing mapping, empty
        /// content, or content without an IxtevoMappings element.
        /// </summary>
        internal static IEnumerable<SpecTypeMappingViewData> ReadMappings(ReqIfMapping mapping)
        {
            // A transient mapping with no content yet falls into this case. The callers then merge
            // against nothing.
            if (mapping == null || string.IsNullOrEmpty(mapping.Content))
            {
                return Enumerable.Empty<SpecTypeMappingViewData>();
            }

            System.Xml.Linq.XElement xMappings = null;

            // The static TextReader overload of GetXElement swallows every parse error and returns
            // null. Malformed content is therefore treated the same as absent content, and no
            // exception escapes here.
            using (var sr = new StringReader(mapping.Content))
            {
                xMappings = GetXElement(sr, "IxtevoMappings");
            }
            if (xMappings == null)
            {
                return Enumerable.Empty<SpecTypeMappingViewData>();
            }
            var mappings = new List<SpecTypeMappingViewData>();

            // Only direct children named SpecTypeMapping are read, and their order in the document
            // is kept in the result.
            foreach (var xSpecTypeMapping in xMappings.Elements("SpecTypeMapping"))
            {
                var specTypeMapping = new SpecTypeMappingViewData
                {
                    SpecTypeIdentifier = XmlHelper.GetAttributeValue(xSpecTypeMapping, "reqifIdentifier"),
                    StereotypeUuid = XmlHelper.GetAttributeValue(xSpecTypeMapping, "mtId"),
                    IsMappingEnabled = AreEqualIgnoreCase(XmlHelper.GetAttributeValue(xSpecTypeMapping, "IsMappingEnabled"), bool.TrueString),
                    AttributeDefinitionMappings = new RiaFramework.RiaViewData.ViewDataCollection<AttributeDefinitionMappingViewData>()
                };

                foreach (var xAttributeDefinitionMapping in xSpecTypeMapping.Elements("AttributeDefinitionMapping"))
                {
                    // The mtId attribute is overloaded. BuildMappingsElement writes a property
                    // type uuid there, or a wrapper property name when PropertyName is set. A
                    // value that parses as a Guid goes to PropertyTypeUuid and anything else to
                    // PropertyName, so exactly one of the two is non-empty. For example "Name"
                    // becomes PropertyName, while a 36-character Guid string becomes
                    // PropertyTypeUuid.
                    var mtId = XmlHelper.GetAttributeValue(xAttributeDefinitionMapping, "mtId");
                    var hasGuid = Guid.TryParse(mtId, out _);

                    var attributeDefinitionMapping = new AttributeDefinitionMappingViewData
                    {
                        AttributeDefinitionIdentifier = XmlHelper.GetAttributeValue(xAttributeDefinitionMapping, "reqifIdentifier"),
                        PropertyTypeUuid = hasGuid ? mtId : string.Empty,
                        PropertyName = hasGuid ? string.Empty : mtId,
                        IsMappingEnabled = AreEqualIgnoreCase(XmlHelper.GetAttributeValue(xAttributeDefinitionMapping, "IsMappingEnabled"), bool.TrueString),
                        EnumValueMappings = new RiaFramework.RiaViewData.ViewDataCollection<EnumValueMappingViewData>()
                    };
                    // IsCurrentState is not stored in the XML. It is recomputed from the attribute
                    // definition identifier, which is why CreateEnumAttributeDefinition gives
                    // current-state attributes an identifier with a fixed prefix.
                    attributeDefinitionMapping.IsCurrentState = ReqIfAttributeHelper.IsCurrentStateAttribute(attributeDefinitionMapping.AttributeDefinitionIdentifier);

                    // Enum value mappings carry no IsMappingEnabled flag. For a current-state
                    // attribute their mtId holds a state uuid rather than an enum property type
                    // value uuid.
                    foreach (var xEnumValueMapping in xAttributeDefinitionMapping.Elements("EnumValueMapping"))
                    {
                        var enumValueMapping = new EnumValueMappingViewData
                        {
                            EnumValueIdentifier = XmlHelper.GetAttributeValue(xEnumValueMapping, "reqifIdentifier"),
                            EnumPropertyTypeValueUuid = XmlHelper.GetAttributeValue(xEnumValueMapping, "mtId")
                        };
                        attributeDefinitionMapping.EnumValueMappings.Add(enumValueMapping);
                    }
                    specTypeMapping.AttributeDefinitionMappings.Add(attributeDefinitionMapping);
                }
                mappings.Add(specTypeMapping);
            }
            return mappings;
        }

        /// <summary>
        /// Export path. It turns the spec type mappings selected in the export dialog into ReqIF
        /// spec types and datatypes and returns the new mapping element. UpdateSpecTypes writes new
        /// identifiers back into mappingViewData, so the returned XML and the view data agree
        /// afterwards. It may throw when a mapped stereotype or property type no longer exists.
        /// </summary>
        internal System.Xml.Linq.XElement UpdateMapping(ReqIfMapping mapping, ReqIfExportDialogMappingViewData mappingViewData)
        {
            System.Xml.Linq.XElement xMapping = null;
            // Only the importer and exporter setup is shared by both branches. The exporter
            // serializes datatypes and spec types, while the importer is used only in the
            // persisted branch to read the stored mapping back as objects.
            var reqifImporter = new ReqIfImporter();
            reqifImporter.InitSpecType();
            var reqifExporter = new ReqIfExporter();
            reqifExporter.InitSpecType();

            // A transient mapping has never been saved, so there is nothing to merge. Every spec
            // type is built from scratch and an empty existing-spec-type sequence is passed in.
            if (mapping.IsEntityTransient)
            {
                // collect data
                var datatypeDefinitions = CreateDefaultDatatypes().ToList();
                // ToList on the defaults is needed because UpdateSpecTypes appends the enumeration
                // datatypes it creates to this list. Those datatypes would otherwise be missing
                // from the DATATYPES element. With no existing spec types, every selected mapping
                // produces a new spec type.
                var specTypes = UpdateSpecTypes(mappingViewData.SelectedSpecTypeMappings.Items, Enumerable.Empty<SpecType>(), datatypeDefinitions).ToList();

                // update active model
                xMapping = BuildMappingElement(mappingViewData.SelectedSpecTypeMappings.Items, datatypeDefinitions, specTypes, reqifExporter);
            }
            else
            {
                // The importer reads the stored mapping content as if it were a ReqIF document.
                // Its DatatypeDefinition and SpecType objects become the existing model that new
                // data is merged into.
                reqifImporter.ClearImportedObjects();
                reqifImporter.Import(mapping);

                // Both lists are materialized before UpdateSpecTypes runs. UpdateSpecTypes changes
                // the existing spec types in place (LastChange, new attributes, default values)
                // but returns only the newly created ones.
                var existingDatatypeDefinitions = reqifImporter.GetImportedObjects<DatatypeDefinition>().ToList();
                var existingSpecTypes = reqifImporter.GetImportedObjects<SpecType>().ToList();

                // collect data
                var datatypeDefinitions = CreateDefaultDatatypes().ToList();
                // The default datatypes are created again with their fixed identifiers, so every
                // run yields the same identifiers for Boolean, Date, Integer, Real, String and
                // XHTML.
                var specTypes = UpdateSpecTypes(mappingViewData.SelectedSpecTypeMappings.Items, existingSpecTypes, datatypeDefinitions).ToList();

                // The stored mappings are read after UpdateSpecTypes, but they come from the saved
                // content. They therefore do not include the identifiers just written into the
                // selected view data; the merge below combines both.
                var specTypeMappings = ReadMappings(mapping).ToList();

                // In each merge the stored data comes first and the newly built data second. The
                // same order is used in the import overload.
                var mergedSpecTypeMappings = ReqIfMergeService.MergeMappings(specTypeMappings, mappingViewData.SelectedSpecTypeMappings.Items).ToList();
                var mergedDatatypeDefinitions = ReqIfMergeService.MergeDatatypeDefinitions(existingDatatypeDefinitions, datatypeDefinitions).ToList();
                var mergedSpecTypes = ReqIfMergeService.MergeSpecTypes(existingSpecTypes, specTypes).ToList();

                // update active model
                xMapping = BuildMappingElement(mergedSpecTypeMappings, mergedDatatypeDefinitions, mergedSpecTypes, reqifExporter);
            }

            return xMapping;
        }

        /// <summary>
        /// Assembles the three children of the stored mapping in a fixed order: the IxtevoMappings
        /// element, then DATATYPES, then SPEC-TYPES. Each datatype and spec type is converted by
        /// the exporter into its ReqIF XML form.
        /// </summary>
        private System.Xml.Linq.XElement BuildMappingElement(IEnumerable<SpecTypeMappingViewData> specTypeMappings, IEnumerable<DatatypeDefinition> datatypeDefinitions, IEnumerable<SpecType> specTypes, ReqIfExporter reqifExporter)
        {
            return new System.Xml.Linq.XElement("ReqIfMapping",
                BuildMappingsElement(specTypeMappings),
                new System.Xml.Linq.XElement("DATATYPES", datatypeDefinitions.Select(datatypeDefinition => reqifExporter.ExportToXElement(datatypeDefinition))),
                new System.Xml.Linq.XElement("SPEC-TYPES", specTypes.Select(specType => reqifExporter.ExportToXElement(specType))));
        }

        /// <summary>
        /// Builds an enumeration datatype whose values get fresh identifiers and a Key equal to
        /// their index in values. The values share one timestamp. For values "Low", "High" this
        /// gives two EnumValues with Key 0 and Key 1. SortEnumValues later orders enum mappings by
        /// this Key.
        /// </summary>
        private DatatypeDefinitionEnumeration CreateDatatypeDefinitionEnumeration(string name, IEnumerable<string> values)
        {
            var date = DateTime.Now;
            var datatypeDefinitionEnumeration = new DatatypeDefinitionEnumeration
            {
                LongName = name,
                LastChange = date,
                Identifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier(),
            };

            // values is enumerated again for Count and for each ElementAt. A lazy sequence such as
            // the Select passed by CreateEnumAttributeDefinition is re-evaluated each time, but
            // the result is the same because it only projects names.
            for (int i = 0; i < values.Count(); i++)
            {
                var value = values.ElementAt(i);
                datatypeDefinitionEnumeration.AddToSpecifiedValues(new EnumValue
                {
                    LongName = value,
                    Identifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier(),
                    LastChange = date,
                    Properties = new EmbeddedValue()
                    {
                        Key = i
                    },
                });
            }
            return datatypeDefinitionEnumeration;
        }

        /// <summary>
        /// Returns one datatype of each of the six kinds. Each has a hard-coded identifier, so
        /// exports and merges across runs refer to the same datatype objects by identifier.
        /// Integer, Real and String are given the full range of int, double and int length
        /// respectively.
        /// </summary>
        private IEnumerable<DatatypeDefinition> CreateDefaultDatatypes()
        {
            List<DatatypeDefinition> datatypes = new List<DatatypeDefinition>();
            DateTime date = DateTime.Now;

            // Both CreateAttributeDefinition overloads pick their datatype with
            // OfType<...>().First(), so this list must contain at least one datatype of each kind.
            // If a kind is removed, those calls throw.
            datatypes.Add(new DatatypeDefinitionBoolean { LongName = "Boolean", Identifier = "id_BF6E24EF-A9F0-4862-8D56-884DCCA6BF17", LastChange = date });
            datatypes.Add(new DatatypeDefinitionDate { LongName = "Date", Identifier = "id_CB15A92D-AA32-44D8-A9E7-F814243F8BA4", LastChange = date });
            datatypes.Add(new DatatypeDefinitionInteger { LongName = "Integer", Identifier = "id_D1808E97-AD0A-4E2E-8B72-6100E7C01FA0", LastChange = date, Min = int.MinValue, Max = int.MaxValue });
            datatypes.Add(new DatatypeDefinitionReal { LongName = "Real", Identifier = "id_75EEC214-2C54-430B-8904-DFD67CCF07CA", LastChange = date, Min = double.MinValue, Max = double.MaxValue });
            datatypes.Add(new DatatypeDefinitionString { LongName = "String", Identifier = "id_7092E3E8-931F-40C9-BA49-DDB52AC9D9E2", LastChange = date, MaxLength = int.MaxValue });
            datatypes.Add(new DatatypeDefinitionXHTML { LongName = "XHTML", Identifier = "id_830DC149-0D69-401B-8E3D-95818769645A", LastChange = date });
            return datatypes;
        }

        /// <summary>
        /// Walks every selected spec type mapping. It reuses the existing spec type with the same
        /// identifier or creates one for the mapped stereotype, then creates or updates its
        /// attribute definitions. Along the way it writes new spec type and attribute identifiers
        /// back into the view data, and sets LastChange from revision times. Only spec types
        /// created here are returned. Enumeration datatypes it creates are appended to datatypes.
        /// </summary>
        private IEnumerable<SpecType> UpdateSpecTypes(IEnumerable<SpecTypeMappingViewData> mappings, IEnumerable<SpecType> existingSpecTypes, IList<DatatypeDefinition> datatypes)
        {
            var newSpecTypes = new List<SpecType>();

            // The revision times are fetched in one pass before the loop, so the loop itself does
            // not query the database per stereotype, property type or enum value.
            var lastChangeData = GetLastChangeData(mappings);

            foreach (var specTypeMapping in mappings)
            {
                // GetStereotypeByUuid uses Guid.Parse, so a malformed uuid throws a
                // FormatException here. A well-formed uuid with no matching stereotype gives the
                // "Stereotype was deleted." exception instead.
                var stereotype = GetStereotypeByUuid(specTypeMapping.StereotypeUuid);
                if (stereotype == null)
                {
                    throw new Exception("Stereotype was deleted.");
                }
                // Identifiers are compared exactly. A new mapping with no identifier, or with one
                // absent from the stored model, leads to a new spec type. The new spec type takes
                // the mapping's NewName as LongName, and its identifier is written back to the
                // mapping.
                var specType = existingSpecTypes.FirstOrDefault(cur => cur.Identifier == specTypeMapping.SpecTypeIdentifier);
                if (specType == null)
                {
                    specType = CreateSpecType(stereotype);
                    newSpecTypes.Add(specType);
                    specType.LongName = specTypeMapping.NewName;
                    specTypeMapping.SpecTypeIdentifier = specType.Identifier;
                }
                // LastChange defaults to now. It is replaced by the stereotype's latest revision
                // time when GetLastChangeData found one under this exact uuid string.
                specType.LastChange = DateTime.Now;
                if (lastChangeData.TryGetValue(specTypeMapping.StereotypeUuid, out DateTime stereoTypeLastChangeTime))
                {
                    specType.LastChange = stereoTypeLastChangeTime;
                }

                // For each attribute mapping, a new definition is created only when the mapping is
                // new. A new definition is added to the spec type only when one was created.
                // Existing definitions are updated in place, and only on the property type path.
                foreach (var attributeDefinitionMapping in specTypeMapping.AttributeDefinitionMappings.Items)
                {
                    AttributeDefinition attributeDefinition = null;

                    // Mappings to a domain element property use reflection on the wrapper class
                    // through the name-based CreateAttributeDefinition. Existing ones of this kind
                    // are left as they are.
                    if (ReqIfAttributeHelper.IsMappedToDomainElementProperty(attributeDefinitionMapping))
                    {
                        if (attributeDefinitionMapping.IsNew)
                        {
                            attributeDefinition = CreateAttributeDefinition(attributeDefinitionMapping.PropertyName, specType, datatypes);
                        }
                    }
                    else
                    {
                        // The property type is searched for from the mapped stereotype. For a
                        // current-state attribute it may be null, because PropertyTypeUuid then
                        // holds a state machine uuid, and that case is allowed through.
                        var propertyType = PropertyHelper.FindStereotypePropertyTypeRecursive(_ContextProject, stereotype, attributeDefinitionMapping.PropertyTypeUuid);
                        if (!attributeDefinitionMapping.IsCurrentState && propertyType == null)
                        {
                            throw new Exception("PropertyType was deleted.");
                        }

                        if (attributeDefinitionMapping.IsNew)
                        {
                            // Current-state attributes and enum property types both become
                            // enumeration attributes. The null check comes first through the ||,
                            // so propertyType.Type is never read when propertyType is null for a
                            // current-state mapping.
                            if (attributeDefinitionMapping.IsCurrentState || propertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY)
                            {
                                var enumAttributeDefinition = CreateEnumAttributeDefinition(propertyType, attributeDefinitionMapping);
                                if (enumAttributeDefinition != null)
                                {
                                    // The new enumeration datatype must be added to the shared
                                    // list so that BuildMappingElement exports it under DATATYPES
                                    // next to the defaults.
                                    datatypes.Add(enumAttributeDefinition.Type);
                                }
                                attributeDefinition = enumAttributeDefinition;
                            }
                            else
                            {
                                attributeDefinition = CreateAttributeDefinition(propertyType, datatypes, attributeDefinitionMapping);
                            }
                        }
                        else
                        {
                            // An existing mapping whose identifier is not on this spec type is
                            // skipped silently.
                            var existingAttributeDefinition = specType.SpecAttributes.FirstOrDefault(cur => cur.Identifier == attributeDefinitionMapping.AttributeDefinitionIdentifier);
                            if (existingAttributeDefinition != null)
                            {
                                UpdateAttributeDefinition(existingAttributeDefinition, propertyType, attributeDefinitionMapping);
                            }
                        }
                    }



                    // Only newly created definitions get here. LongName is set from NewName,
                    // overriding the empty name set at creation. The identifier is written back
                    // before UpdatePropertyTypeLastChange, because that method finds the
                    // definition by this identifier.
                    if (attributeDefinition != null)
                    {
                        attributeDefinition.LongName = attributeDefinitionMapping.NewName;
                        attributeDefinitionMapping.AttributeDefinitionIdentifier = attributeDefinition.Identifier;
                        specType.SpecAttributes.Add(attributeDefinition);
                    }

                    // Runs for every attribute mapping, new or existing, so both kinds get
                    // LastChange from the property type or state machine revision.
                    UpdatePropertyTypeLastChange(specType, attributeDefinitionMapping, lastChangeData);
                }
            }

            // Existing spec types were changed in place and are not part of this result. The
            // persisted branch of UpdateMapping gets them back through the merge.
            return newSpecTypes;
        }

        /// <summary>
        /// Refreshes the default value of an existing attribute definition from the property type's
        /// default, converted by ReqIfEntityConverter. An enumeration definition instead only gains
        /// enum values for mappings marked new. If any argument is null, nothing is done, which
        /// covers the current-state case where no property type exists.
        /// </summary>
        private void UpdateAttributeDefinition(AttributeDefinition attributeDefinition, IPropertyType propertyType, AttributeDefinitionMappingViewData mapping)
        {
            if (attributeDefinition == null || propertyType == null || mapping == null)
            {
                return;
            }

            // Enumerations return early. The other checks are separate ifs rather than else-ifs,
            // so a definition matching more than one of them would have its default set by each in
            // turn.
            if (attributeDefinition is AttributeDefinitionEnumeration)
            {
                UpdateEnumAttributeDefinition((AttributeDefinitionEnumeration)attributeDefinition, mapping);
                return;
            }
            // Each assignment uses "as" on the converter result. When the converter returns a
            // value of another type, or null, the default value becomes null rather than throwing.
            if (attributeDefinition is AttributeDefinitionBoolean)
            {
                ((AttributeDefinitionBoolean)attributeDefinition).DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinition, mapping) as AttributeValueBoolean;
            }
            if (attributeDefinition is AttributeDefinitionInteger)
            {
                ((AttributeDefinitionInteger)attributeDefinition).DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinition, mapping) as AttributeValueInteger;
            }
            if (attributeDefinition is AttributeDefinitionReal)
            {
                ((AttributeDefinitionReal)attributeDefinition).DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinition, mapping) as AttributeValueReal;
            }
            if (attributeDefinition is AttributeDefinitionString)
            {
                ((AttributeDefinitionString)attributeDefinition).DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinition, mapping) as AttributeValueString;
            }
            if (attributeDefinition is AttributeDefinitionDate)
            {
                ((AttributeDefinitionDate)attributeDefinition).DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinition, mapping) as AttributeValueDate;
            }
            if (attributeDefinition is AttributeDefinitionXHTML)
            {
                ((AttributeDefinitionXHTML)attributeDefinition).DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinition, mapping) as AttributeValueXHTML;
            }
        }

        /// <summary>
        /// Sets LastChange on the attribute definition that belongs to a mapping bound to a
        /// property type. For a current-state mapping it also sets LastChange on the attribute's
        /// enum values. Mappings to domain element properties are skipped. LastChange starts at now
        /// and is replaced only when a revision or state machine timestamp is found.
        /// </summary>
        private void UpdatePropertyTypeLastChange(SpecType specType, AttributeDefinitionMappingViewData attributeDefinitionMapping, Dictionary<string, DateTime> lastChangeData)
        {
            if (!ReqIfAttributeHelper.IsMappedToPropertyType(attributeDefinitionMapping))
            {
                return;
            }

            // New definitions are found here because UpdateSpecTypes has already written their
            // identifier back into the mapping.
            var attributeDefinition = specType.SpecAttributes.FirstOrDefault(cur => cur.Identifier == attributeDefinitionMapping.AttributeDefinitionIdentifier);

            if (attributeDefinition == null)
            {
                return;
            }
            attributeDefinition.LastChange = DateTime.Now;

            // A current-state mapping stores a state machine uuid in PropertyTypeUuid. Its
            // timestamps come from the state machine and its states, not from the revision data.
            if (attributeDefinitionMapping.IsCurrentState)
            {
                if (Guid.TryParse(attributeDefinitionMapping.PropertyTypeUuid, out Guid stateMachineUuid))
                {
                    var stateMachine = GetStateMachineByUuid(stateMachineUuid);
                    if (stateMachine != null)
                    {
                        attributeDefinition.LastChange = stateMachine.TimeStamp;
                        if (attributeDefinition is AttributeDefinitionEnumeration enumAttributeDefinition)
                        {
                            foreach (var stateMapping in attributeDefinitionMapping.EnumValueMappings.Items)
                            {
                                // States are matched by comparing each state's uuid string
                                // ignoring case, so the mapping's uuid may differ in letter case.
                                // Enum values are matched by their exact ReqIF identifier. A value
                                // is updated only when both sides are found.
                                var stateNode = stateMachine.States.FirstOrDefault(cur => AreEqualIgnoreCase(cur.Uuid.ToString(), stateMapping.EnumPropertyTypeValueUuid));
                                var enumValue = enumAttributeDefinition.Type.SpecifiedValues.FirstOrDefault(cur => cur.Identifier == stateMapping.EnumValueIdentifier);

                                if (stateNode != null && enumValue != null)
                                {
                                    enumValue.LastChange = stateNode.TimeStamp;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The dictionary uses the default ordinal string comparer, so only a uuid string
                // in exactly the form returned by the query matches.
                if (lastChangeData.TryGetValue(attributeDefinitionMapping.PropertyTypeUuid, out DateTime propertyTypeLastChangeTime))
                {
                    attributeDefinition.LastChange = propertyTypeLastChangeTime;
                }
            }
        }

        /// <summary>
        /// Collects the uuids of the mapped stereotypes, of property types bound to property-type
        /// mappings, and of every enum value mapping. For each, it queries the time of the latest
        /// revision. The result maps a uuid string to that time; a uuid with no revision is absent.
        /// </summary>
        private Dictionary<string, DateTime> GetLastChangeData(IEnumerable<SpecTypeMappingViewData> mappings)
        {
            var stereoTypeIds = new List<string>();
            var propertyTypeIds = new List<string>();
            var stateNodeIds = new List<string>();

            // Nothing is deduplicated. A stereotype mapped twice is sent to the temp table twice,
            // and both result rows write the same key.
            foreach (var specTypeMapping in mappings)
            {
                stereoTypeIds.Add(specTypeMapping.StereotypeUuid);

                foreach (var attributeDefinitionMapping in specTypeMapping.AttributeDefinitionMappings.Items)
                {
                    // Every enum value mapping uuid is collected, including state uuids of
                    // current-state attributes. Those are queried against enum property type value
                    // revisions, and the states' own timestamps are applied later in
                    // UpdatePropertyTypeLastChange.
                    if (ReqIfAttributeHelper.IsMappedToPropertyType(attributeDefinitionMapping))
                    {
                        propertyTypeIds.Add(attributeDefinitionMapping.PropertyTypeUuid);
                    }
                    foreach (var enumAttributeDefinitionMapping in attributeDefinitionMapping.EnumValueMappings.Items)
                    {
                        stateNodeIds.Add(enumAttributeDefinitionMapping.EnumPropertyTypeValueUuid);
                    }
                }
            }

            // CreateTempTable produces SQL that fills #idsTable with the ids. Each query body
            // groups revisions per object, takes the highest RevisionPointID, and returns that
            // revision point's Time with the object's Uuid. It ends by dropping #idsTable, so the
            // next batch can create a table of the same name in the same session.
            var stereoTypeQuery = ReqIfService.CreateTempTable("idsTable", "varchar(max)", stereoTypeIds);
            var stereoTypeQueryBody = "select rp.Time, r.Uuid " +
                "from IStereoTypeRevision r " +
                "join RevisionPoint rp on rp.RevisionPointID = r.IStereoTypeRevisionPointID " +
                "join (select st.IStereoTypeID as id, max(subRP.RevisionPointId) as rpId from #idsTable targetItem " +
                "join IStereoType st on st.Uuid = targetItem.Id " +
                "join IStereoTypeRevision subSTR on subSTR.IStereoTypeID = st.IStereoTypeID " +
                "join RevisionPoint subRP on subRP.RevisionPointID = subSTR.IStereoTypeRevisionPointID " +
                "group by st.IStereoTypeID) maxRP on maxRP.rpId = r.IStereoTypeRevisionPointID and maxRP.id = r.IStereoTypeID " +
                "If(OBJECT_ID('tempdb..#idsTable') Is Not Null) Drop Table #idsTable ";

            var propertyTypeQuery = ReqIfService.CreateTempTable("idsTable", "varchar(max)", propertyTypeIds);
            var propertyTypeQueryBody = "select rp.Time, r.Uuid from IPropertyTypeRevision r " +
                "join RevisionPoint rp on rp.RevisionPointID = r.IPropertyTypeRevisionPointID " +
                "join (select st.IPropertyTypeID as id, max(subRP.RevisionPointId) as rpId from #idsTable targetItem " +
                "join IPropertyType st on st.Uuid = targetItem.Id " +
                "join IPropertyTypeRevision subSTR on subSTR.IPropertyTypeID = st.IPropertyTypeID " +
                "join RevisionPoint subRP on subRP.RevisionPointID = subSTR.IPropertyTypeRevisionPointID " +
                "group by st.IPropertyTypeID) maxRP on maxRP.rpId = r.IPropertyTypeRevisionPointID and maxRP.id = r.IPropertyTypeID " +
                "If(OBJECT_ID('tempdb..#idsTable') Is Not Null) Drop Table #idsTable ";

            var stateNodeQuery = ReqIfService.CreateTempTable("idsTable", "varchar(max)", stateNodeIds);
            var stateNodeQueryBody = "select rp.Time, r.Uuid from IEnumPropertyTypeValueRevision r " +
                "join RevisionPoint rp on rp.RevisionPointID = r.IEnumPropertyTypeValueRevisionPointID " +
                "join (select st.IEnumPropertyTypeValueID as id, max(subRP.RevisionPointId) as rpId from #idsTable targetItem " +
                "join IEnumPropertyTypeValue st on st.Uuid = targetItem.Id " +
                "join IEnumPropertyTypeValueRevision subSTR on subSTR.IEnumPropertyTypeValueID = st.IEnumPropertyTypeValueID " +
                "join RevisionPoint subRP on subRP.RevisionPointID = subSTR.IEnumPropertyTypeValueRevisionPointID " +
                "group by st.IEnumPropertyTypeValueID) maxRP on maxRP.rpId = r.IEnumPropertyTypeValueRevisionPointID and maxRP.id = r.IEnumPropertyTypeValueID " +
                "If(OBJECT_ID('tempdb..#idsTable') Is Not Null) Drop Table #idsTable ";


            // Keys come from row[1].ToString() and values from row[0] cast to DateTime. The cast
            // throws if the Time column comes back as another type.
            var mapping = new Dictionary<string, DateTime>();

            // improve performance in case of many different ids
            var rows = new List<object[]>();
            // An empty string from CreateTempTable skips that batch, for instance when there are
            // no property-type mappings, so no query runs with an empty id list.
            if (!string.IsNullOrEmpty(stereoTypeQuery))
            {
                var query = _Session.GetNHibernateSession().CreateSQLQuery(stereoTypeQuery + stereoTypeQueryBody);
                rows.AddRange(query.List().OfType<object[]>());
            }

            if (!string.IsNullOrEmpty(propertyTypeQuery))
            {
                var query = _Session.GetNHibernateSession().CreateSQLQuery(propertyTypeQuery + propertyTypeQueryBody);
                rows.AddRange(query.List().OfType<object[]>());
            }

            if (!string.IsNullOrEmpty(stateNodeQuery))
            {
                var query = _Session.GetNHibernateSession().CreateSQLQuery(stateNodeQuery + stateNodeQueryBody);
                rows.AddRange(query.List().OfType<object[]>());
            }

            // Rows are applied in batch order: stereotypes, then property types, then enum values.
            // If the same uuid appeared in two batches, the later row wins.
            foreach (var row in rows)
            {
                var timeStamp = (DateTime)row[0];
                var id = row[1].ToString();
                mapping[id] = timeStamp;
            }
            return mapping;
        }

        /// <summary>
        /// Appends an enum value to the definition's datatype for each enum mapping marked new. The
        /// value gets a fresh identifier, which is written back to the mapping. Its Key is the
        /// mapping's index in the list, the same scheme CreateDatatypeDefinitionEnumeration uses.
        /// Existing values are neither changed nor removed.
        /// </summary>
        private void UpdateEnumAttributeDefinition(AttributeDefinitionEnumeration enumAttributeDefinition, AttributeDefinitionMappingViewData mapping)
        {
            if (enumAttributeDefinition == null)
            {
                return;
            }

            // Key is the position in the current mapping list, not one past the largest existing
            // Key. A new mapping at index 0 therefore gets Key 0 even if values with Key 0 already
            // exist.
            for (int i = 0; i < mapping.EnumValueMappings.Items.Count; i++)
            {
                var enumValueMapping = mapping.EnumValueMappings.Items[i];
                if (enumValueMapping.IsNew)
                {
                    var enumValue = new EnumValue
                    {
                        LongName = enumValueMapping.NewName,
                        Identifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier(),
                        LastChange = DateTime.Now,
                        Properties = new EmbeddedValue()
                        {
                            Key = i
                        },
                    };
                    enumValueMapping.EnumValueIdentifier = enumValue.Identifier;
                    enumAttributeDefinition.Type.AddToSpecifiedValues(enumValue);
                }
            }
        }

        /// <summary>
        /// Builds an enumeration attribute and its own new enumeration datatype. The datatype has
        /// one value per enum mapping, named by NewName. Each mapping's EnumValueIdentifier is set
        /// to its value's identifier. A default is converted only when a property type exists,
        /// which is never the case for a current-state mapping without one.
        /// </summary>
        private AttributeDefinitionEnumeration CreateEnumAttributeDefinition(IPropertyType propertyType, AttributeDefinitionMappingViewData mapping)
        {
            var datatypeDefinitionEnumeration = CreateDatatypeDefinitionEnumeration(
                mapping.NewName,
                mapping.EnumValueMappings.Items.Select(cur => cur.NewName)
                );

            // otherwise the enum value may change to another value with same name, as it is not unique
            foreach (var enumValueMapping in mapping.EnumValueMappings.Items)
            {
                // Values are matched by name, and First throws if a name is missing. If two
                // mappings share a NewName, both receive the identifier of the first value with
                // that name.
                var specifiedValue = datatypeDefinitionEnumeration.SpecifiedValues.First(cur => cur.LongName == enumValueMapping.NewName);
                enumValueMapping.EnumValueIdentifier = specifiedValue.Identifier;
            }

            var attributeDefinition = new AttributeDefinitionEnumeration
            {
                Type = datatypeDefinitionEnumeration
            };
            if (propertyType != null)
            {
                attributeDefinition.DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinition, mapping) as AttributeValueEnumeration;
            }

            var identifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
            // The fixed prefix sets a current-state attribute's identifier apart from others,
            // which receive the bare generated identifier. ReadMappings passes this identifier to
            // ReqIfAttributeHelper.IsCurrentStateAttribute to restore the flag.
            if (mapping.IsCurrentState)
            {
                attributeDefinition.Identifier = string.Format("{0}_{1}", "id_8EA6D215-E695-41A8-99A6-8BA79B6B1350", identifier);
            }
            else
            {
                attributeDefinition.Identifier = identifier;
            }

            attributeDefinition.LongName = string.Empty;
            attributeDefinition.LastChange = DateTime.Now;
            return attributeDefinition;
        }

        /// <summary>
        /// Creates an attribute definition for a public property of the wrapper class chosen by the
        /// spec type kind: spec object to Requirement, specification to Specification, relation to
        /// IDomainDependency, relation group to RelationGroup. The property is found by reflection
        /// using its name, which is case-sensitive.
        /// </summary>
        private AttributeDefinition CreateAttributeDefinition(string propertyName, SpecType specType, IEnumerable<DatatypeDefinition> datatypes)
        {
            PropertyInfo propertyInfo = null;
            Type wrapperType = null;

            if (specType is SpecObjectType)
            {
                wrapperType = typeof(Requirement);
            }
            else if (specType is SpecificationType)
            {
                wrapperType = typeof(Specification);
            }
            else if (specType is SpecRelationType)
            {
                wrapperType = typeof(IDomainDependency);
            }
            else if (specType is RelationGroupType)
            {
                wrapperType = typeof(RelationGroup);
            }

            // GetProperty with the plain name only finds public properties. A missing property
            // gives the exception below, which names the wrapper class.
            propertyInfo = wrapperType.GetProperty(propertyName);

            if (propertyInfo == null)
            {
                throw new Exception(string.Format("Property '{0}' not found on '{1}'.", propertyName, wrapperType.FullName));
            }

            AttributeDefinition attributeDefinition = null;
            // The RTF check must come first: an RTF property is turned into XHTML before its CLR
            // type is looked at.
            if (PropertyHelper.IsRtfProperty(propertyInfo))
            {
                attributeDefinition = new AttributeDefinitionXHTML
                {
                    Type = datatypes.OfType<DatatypeDefinitionXHTML>().First()
                };
            }
            else if (propertyInfo.PropertyType == typeof(string))
            {
                attributeDefinition = new AttributeDefinitionString
                {
                    Type = datatypes.OfType<DatatypeDefinitionString>().First()
                };
            }
            else if (propertyInfo.PropertyType == typeof(double))
            {
                attributeDefinition = new AttributeDefinitionReal
                {
                    Type = datatypes.OfType<DatatypeDefinitionReal>().First()
                };
            }
            else if (propertyInfo.PropertyType == typeof(long))
            {
                attributeDefinition = new AttributeDefinitionInteger
                {
                    Type = datatypes.OfType<DatatypeDefinitionInteger>().First()
                };
            }
            else if (propertyInfo.PropertyType == typeof(DateTime))
            {
                attributeDefinition = new AttributeDefinitionDate()
                {
                    Type = datatypes.OfType<DatatypeDefinitionDate>().First()
                };
            }
            else if (propertyInfo.PropertyType == typeof(bool))
            {
                attributeDefinition = new AttributeDefinitionBoolean
                {
                    Type = datatypes.OfType<DatatypeDefinitionBoolean>().First()
                };
            }
            else
            {
                // Only exact CLR types match. For example int or long? (Nullable<long>) are not
                // equal to typeof(long), so such properties throw NotSupportedException.
                throw new NotSupportedException(string.Format("The type '{0}' is not supported.", propertyInfo.PropertyType));
            }
            attributeDefinition.Identifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
            attributeDefinition.LongName = string.Empty;
            attributeDefinition.LastChange = DateTime.Now;

            return attributeDefinition;
        }

        /// <summary>
        /// Maps a property type kind to an attribute definition of the matching ReqIF kind, sets
        /// its datatype from the list, and converts the property type's default. Link properties
        /// become strings, and both date kinds become Date. Large strings become XHTML only in RTF
        /// format. Enum properties are not handled here because UpdateSpecTypes routes them to
        /// CreateEnumAttributeDefinition; they and any other kind throw NotSupportedException.
        /// </summary>
        private AttributeDefinition CreateAttributeDefinition(IPropertyType propertyType, IEnumerable<DatatypeDefinition> datatypes, AttributeDefinitionMappingViewData mapping)
        {
            AttributeDefinition attributeDefinition = null;
            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    var attributeDefinitionBoolean = new AttributeDefinitionBoolean { Type = datatypes.OfType<DatatypeDefinitionBoolean>().First() };
                    attributeDefinitionBoolean.DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinitionBoolean, mapping) as AttributeValueBoolean;
                    attributeDefinition = attributeDefinitionBoolean;
                    break;
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LINKPROPERTY:
                    var attributeDefinitionString = new AttributeDefinitionString { Type = datatypes.OfType<DatatypeDefinitionString>().First() };
                    attributeDefinitionString.DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinitionString, mapping) as AttributeValueString;
                    attributeDefinition = attributeDefinitionString;
                    break;
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    if (propertyType.LargeTextFormat == LargeTextFormat.RTF)
                    {
                        var attributeDefinitionXhtml = new AttributeDefinitionXHTML { Type = datatypes.OfType<DatatypeDefinitionXHTML>().First() };
                        attributeDefinitionXhtml.DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinitionXhtml, mapping) as AttributeValueXHTML;
                        attributeDefinition = attributeDefinitionXhtml;
                    }
                    else
                    {
                        var attributeDefinitionString1 = new AttributeDefinitionString { Type = datatypes.OfType<DatatypeDefinitionString>().First() };
                        attributeDefinitionString1.DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinitionString1, mapping) as AttributeValueString;
                        attributeDefinition = attributeDefinitionString1;
                    }
                    break;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    var attributeDefinitionReal = new AttributeDefinitionReal { Type = datatypes.OfType<DatatypeDefinitionReal>().First() };
                    attributeDefinitionReal.DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinitionReal, mapping) as AttributeValueReal;
                    attributeDefinition = attributeDefinitionReal;
                    break;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    var attributeDefinitionInteger = new AttributeDefinitionInteger { Type = datatypes.OfType<DatatypeDefinitionInteger>().First() };
                    attributeDefinitionInteger.DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinitionInteger, mapping) as AttributeValueInteger;
                    attributeDefinition = attributeDefinitionInteger;
                    break;
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                    var attributeDefinitionXhtml1 = new AttributeDefinitionXHTML { Type = datatypes.OfType<DatatypeDefinitionXHTML>().First() };
                    attributeDefinitionXhtml1.DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinitionXhtml1, mapping) as AttributeValueXHTML;
                    attributeDefinition = attributeDefinitionXhtml1;
                    break;
                case PropertyTypeType.PTT_DATEPROPERTY:
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    var attributeDefinitionDate = new AttributeDefinitionDate { Type = datatypes.OfType<DatatypeDefinitionDate>().First() };
                    attributeDefinitionDate.DefaultValue = ReqIfEntityConverter.ToAttributeValue(propertyType.DefaultValue, attributeDefinitionDate, mapping) as AttributeValueDate;
                    attributeDefinition = attributeDefinitionDate;
                    break;
                default:
                    throw new NotSupportedException();
            }
            attributeDefinition.Identifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
            attributeDefinition.LongName = string.Empty;
            attributeDefinition.LastChange = DateTime.Now;
            return attributeDefinition;
        }

        /// <summary>
        /// Treats null as an empty string before comparing with invariant-culture ignore-case
        /// rules. So (null, "") is equal, and ("true", "True") is equal.
        /// </summary>
        private static bool AreEqualIgnoreCase(string valueA, string valueB)
        {
            if (valueA == null)
            {
                valueA = string.Empty;
            }
            if (valueB == null)
            {
                valueB = string.Empty;
            }

            return string.Equals(valueA, valueB, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Chooses the ReqIF spec type kind from the root the stereotype descends from, testing the
        /// roots in the order requirement, specification, relation group, domain dependency. The
        /// first match wins. A stereotype under none of them throws. The spec type gets a fresh
        /// identifier and an empty name, which the caller replaces.
        /// </summary>
        private SpecType CreateSpecType(IStereoType stereotype)
        {
            SpecType specType = null;
            if (IsSuperStereotype(_RequirementRootStereotype, stereotype))
            {
                specType = new SpecObjectType();
            }
            else if (IsSuperStereotype(_SpecificationRootStereotype, stereotype))
            {
                specType = new SpecificationType();
            }
            else if (IsSuperStereotype(_RelationGroupRootStereotype, stereotype))
            {
                specType = new RelationGroupType();
            }
            else if (IsSuperStereotype(_DomainDependencyStereotype, stereotype))
            {
                specType = new SpecRelationType();
            }
            else
            {
                throw new ArgumentException("Invalid super stereotype.");
            }

            specType.LongName = string.Empty;
            specType.Identifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
            specType.LastChange = DateTime.Now;

            return specType;
        }

        /// <summary>
        /// True when superStereotype is the stereotype itself or any ancestor on its
        /// SuperStereotype chain. The comparison uses ==. For example, a stereotype whose parent's
        /// parent is the requirement root returns true for that root.
        /// </summary>
        private bool IsSuperStereotype(IStereoType superStereotype, IStereoType stereotype)
        {
            if (superStereotype == stereotype)
            {
                return true;
            }
            for (var curSuper = stereotype.SuperStereotype; curSuper != null; curSuper = curSuper.SuperStereotype)
            {
                if (curSuper == superStereotype)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up a stereotype by uuid across the whole session, not only the project. Guid.Parse
        /// throws on a null or malformed string. When several rows match, the first is used.
        /// GetStereoTypeByUuid below is the validating variant used on the import path.
        /// </summary>
        private IStereoType GetStereotypeByUuid(string uuid)
        {
            var stereotype = _Session.GetNHibernateSession().CreateCriteria<IStereoType>()
                .Add(Restrictions.Eq("Uuid", Guid.Parse(uuid)))
                .List<IStereoType>()
                .FirstOrDefault();

            return stereotype;
        }

        /// <summary>
        /// Import path. It maps the spec types of a ReqIF file onto stereotypes and property types,
        /// creating those marked new in the session and writing their uuids into
        /// import.ImportContext.Mappings. It returns the updated mapping element. For a transient
        /// mapping the file's DATATYPES and SPEC-TYPES are copied verbatim; otherwise they are
        /// merged with the stored model.
        /// </summary>
        internal System.Xml.Linq.XElement UpdateMapping(ReqIfMapping mapping, ReqIfImportDialogMappingViewData mappingViewData, string reqifFilePath, ReqIfExportImport import)
        {
            System.Xml.Linq.XElement xMapping = null;
            var reqifImporter = new ReqIfImporter();
            reqifImporter.InitSpecType();

            if (mapping.IsEntityTransient)
            {
                // The importer reads the file only so that UpdateStereoTypes can find the spec
                // type and attribute definitions each mapping refers to.
                reqifImporter.Import(reqifFilePath);
                var existingSpecTypes = reqifImporter.GetImportedObjects<SpecType>().ToList();

                UpdateStereoTypes(import.ImportContext.Mappings, existingSpecTypes, import);

                // GetXElement returns null when the file lacks an element or cannot be read.
                // XElement ignores null content, so that child is simply left out.
                xMapping = new System.Xml.Linq.XElement("ReqIfMapping", BuildMappingsElement(import.ImportContext.Mappings), GetXElement(reqifFilePath, "DATATYPES"), GetXElement(reqifFilePath, "SPEC-TYPES"));
            }
            else
            {
                var reqifExporter = new ReqIfExporter();
                reqifExporter.InitSpecType();

                // The file is imported first, into the same importer that later reads the stored
                // mapping. The file's objects are read into lists before ClearImportedObjects, so
                // they survive the clear.
                reqifImporter.Import(reqifFilePath);
                var existingDatatypeDefinitions = reqifImporter.GetImportedObjects<DatatypeDefinition>().ToList();
                var existingSpecTypes = reqifImporter.GetImportedObjects<SpecType>().ToList();

                // Clearing keeps the stored mapping's datatypes and spec types separate from the
                // file's, because GetImportedObjects returns everything imported since the last
                // clear.
                reqifImporter.ClearImportedObjects();
                reqifImporter.Import(mapping);
                var datatypeDefinitions = reqifImporter.GetImportedObjects<DatatypeDefinition>().ToList();
                var specTypes = reqifImporter.GetImportedObjects<SpecType>().ToList();

                // update stereotypes
                {
                    var specTypeMappings1 = import.ImportContext.Mappings;
                    var specTypeMappings2 = ReadMappings(mapping);

                    // Stereotypes are matched against the file's spec types, not the stored ones,
                    // because the mapping identifiers come from the file being imported.
                    UpdateStereoTypes(specTypeMappings1, existingSpecTypes, import);

                    // As in the export overload, stored data goes first and new data second in
                    // each merge. Here the new data is the import mappings and the file's
                    // datatypes and spec types.
                    var mergedSpecTypeMappings = ReqIfMergeService.MergeMappings(specTypeMappings2, specTypeMappings1).ToList();
                    var mergedDatatypeDefinitions = ReqIfMergeService.MergeDatatypeDefinitions(datatypeDefinitions, existingDatatypeDefinitions).ToList();
                    var mergedSpecTypes = ReqIfMergeService.MergeSpecTypes(specTypes, existingSpecTypes).ToList();

                    xMapping = BuildMappingElement(mergedSpecTypeMappings, mergedDatatypeDefinitions, mergedSpecTypes, reqifExporter);
                }
            }

            return xMapping;
        }

        /// <summary>
        /// Serializes spec type mappings into IxtevoMappings, the format ReadMappings parses. The
        /// attribute mtId takes PropertyName when it is non-empty and PropertyTypeUuid otherwise.
        /// Any failure is logged and rethrown as a message-key exception, without the original as
        /// inner exception.
        /// </summary>
        private System.Xml.Linq.XElement BuildMappingsElement(IEnumerable<SpecTypeMappingViewData> specTypeMappings)
        {
            try
            {
                // The XElement constructor enumerates its content at once, so errors inside the
                // nested Select projections are thrown inside this try and not later.
                return new System.Xml.Linq.XElement("IxtevoMappings",
                    specTypeMappings.Select(curSTM =>
                    new System.Xml.Linq.XElement("SpecTypeMapping",
                    CreateXAttribute("reqifIdentifier", curSTM.SpecTypeIdentifier),
                    CreateXAttribute("mtId", curSTM.StereotypeUuid),
                    CreateXAttribute("IsMappingEnabled", curSTM.IsMappingEnabled),
                    curSTM.AttributeDefinitionMappings.Items.Select(curADM =>
                    new System.Xml.Linq.XElement("AttributeDefinitionMapping",
                    CreateXAttribute("reqifIdentifier", curADM.AttributeDefinitionIdentifier),
                    CreateXAttribute("mtId", string.IsNullOrEmpty(curADM.PropertyName) ? curADM.PropertyTypeUuid : curADM.PropertyName),
                    CreateXAttribute("IsMappingEnabled", curADM.IsMappingEnabled),
                    curADM.EnumValueMappings.Items.Select(curEVM =>
                    new System.Xml.Linq.XElement("EnumValueMapping",
                    CreateXAttribute("reqifIdentifier", curEVM.EnumValueIdentifier),
                    CreateXAttribute("mtId", curEVM.EnumPropertyTypeValueUuid)
                    )))))));
            }
            catch (Exception ex)
            {
                _logger.Error("An error occurred while building the specTypeMappings element", ex);
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_BuildingMappingFailed");
            }
        }

        /// <summary>
        /// Returns null for an empty name or a null value. XElement drops null content, so a
        /// mapping field that is null simply has no attribute. Non-string values such as bools are
        /// formatted by XAttribute.
        /// </summary>
        private System.Xml.Linq.XAttribute CreateXAttribute(string name, object value)
        {
            if (string.IsNullOrEmpty(name) || value == null)
            {
                return null;
            }
            return new System.Xml.Linq.XAttribute(name, value);
        }

        /// <summary>
        /// Streams a file and returns a copy of the first element, at any depth, whose local name
        /// matches; namespace prefixes are ignored. Reading stops at that element. Whitespace,
        /// comments and processing instructions are skipped. A missing file, an XML error or no
        /// match all give null.
        /// </summary>
        private System.Xml.Linq.XElement GetXElement(string path, string xmlElementName)
        {
            var settings = new System.Xml.XmlReaderSettings()
            {
                IgnoreWhitespace = true,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true
            };

            try
            {
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var reader = System.Xml.XmlReader.Create(fs, settings))
                {
                    while (reader.Read())
                    {
                        // A start tag always comes before its end tag, so the first match is a
                        // start element. ReadSubtree then loads that element with all its content.
                        if (reader.LocalName == xmlElementName)
                        {
                            return System.Xml.Linq.XElement.Load(reader.ReadSubtree());
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same search as the file overload but over a caller-owned TextReader. It is static so
        /// that the static ReadMappings can use it. Errors are swallowed and give null.
        /// </summary>
        private static System.Xml.Linq.XElement GetXElement(TextReader reader, string xmlElementName)
        {
            var settings = new System.Xml.XmlReaderSettings()
            {
                IgnoreWhitespace = true,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true
            };

            try
            {
                using (var xmlReader = System.Xml.XmlReader.Create(reader, settings))
                {
                    while (xmlReader.Read())
                    {
                        if (xmlReader.LocalName == xmlElementName)
                        {
                            return System.Xml.Linq.XElement.Load(xmlReader.ReadSubtree());
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// For each enabled spec type mapping, it finds the file's spec type by identifier and gets
        /// or creates its stereotype, writing the uuid back. For each enabled attribute mapped to a
        /// property type, it either updates a state machine (current-state attributes) or gets or
        /// creates a property type, again writing the uuid back. For an enum property type it then
        /// syncs the enum values.
        /// </summary>
        private void UpdateStereoTypes(IEnumerable<SpecTypeMappingViewData> specTypeMappings, IEnumerable<SpecType> specTypes, ReqIfExportImport import)
        {
            foreach (var specTypeMapping in specTypeMappings)
            {
                if (specTypeMapping.IsMappingEnabled)
                {
                    // If no spec type has this identifier, specType is null. GetOrCreateStereotype
                    // then throws "Unknown SpecType." for a mapping marked new.
                    var specType = specTypes.FirstOrDefault(cur => cur.Identifier == specTypeMapping.SpecTypeIdentifier);
                    var stereotype = GetOrCreateStereotype(specType, specTypeMapping);
                    specTypeMapping.StereotypeUuid = stereotype.Uuid.ToString();

                    foreach (var attributeMapping in specTypeMapping.AttributeDefinitionMappings.Items)
                    {
                        if (attributeMapping.IsMappingEnabled)
                        {
                            if (ReqIfAttributeHelper.IsMappedToPropertyType(attributeMapping))
                            {
                                // A true result means the mapping was handled as a state machine,
                                // so no property type is created for it.
                                if (UpdateStateMachine(attributeMapping, stereotype, import))
                                {
                                    continue;
                                }

                                // This flag compares against a fixed identifier. It only changes
                                // what GetPropertyTypeType does when the attribute definition
                                // matches none of the known kinds: it gives a string property
                                // instead of throwing.
                                var isReqIfIdentifiableDesc = attributeMapping.AttributeDefinitionIdentifier == "id_E37F1ED2-19BC-4325-970A-7D3682D0672E";
                                var mappedAttributeDefinition = specType.SpecAttributes.FirstOrDefault(cur => cur.Identifier == attributeMapping.AttributeDefinitionIdentifier);

                                var propertyType = GetOrCreatePropertyType(stereotype, mappedAttributeDefinition, attributeMapping, isReqIfIdentifiableDesc);
                                attributeMapping.PropertyTypeUuid = propertyType.Uuid.ToString();
                                // The cast assumes the mapped attribute definition is an
                                // enumeration whenever the property type is an enum.
                                // UpdateEnumPropertyType reads its DefaultValue and datatype
                                // values.
                                if (propertyType is IEnumPropertyType enumPropertyType)
                                {
                                    UpdateEnumPropertyType(enumPropertyType, (AttributeDefinitionEnumeration)mappedAttributeDefinition, attributeMapping.EnumValueMappings.Items);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a current-state attribute by binding it to a state machine. It returns false,
        /// leaving the caller to treat the mapping as a property type, when the attribute is not
        /// current-state or its uuid does not parse. Otherwise it finds or creates the state
        /// machine and adds states and diagram nodes for new enum mappings. It then makes sure an
        /// initial state and a first transition exist, and returns true.
        /// </summary>
        private bool UpdateStateMachine(AttributeDefinitionMappingViewData attributeMapping, IStereoType stereotype, ReqIfExportImport import)
        {
            if (!attributeMapping.IsCurrentState)
            {
                return false;
            }

            // GetStateMachineByUuid returns null for Guid.Empty, so an all-zero uuid leads to
            // creating a new state machine.
            if (!Guid.TryParse(attributeMapping.PropertyTypeUuid, out Guid stateMachineUuid))
            {
                return false;
            }

            var stateMachine = GetStateMachineByUuid(stateMachineUuid);
            // A new state machine's uuid replaces the mapping's PropertyTypeUuid, so the
            // serialized mapping refers to it from now on.
            bool stateMachineIsNew = stateMachine == null;
            if (stateMachineIsNew)
            {
                stateMachine = CreateStateMachine(stereotype, import);
                attributeMapping.PropertyTypeUuid = stateMachine.Uuid.ToString();
            }

            var stateNodeStereotype = _Session.GetGlobalStereoTypeByType(typeof(IState));
            var stateDiagramNodeStereotype = _Session.GetGlobalStereoTypeByType(typeof(ProcessStateMachineStateNode));
            // First throws if the state machine has no diagram. CreateStateMachine attaches one to
            // every machine it creates.
            var stateMachineDiagram = stateMachine.GetStateMachineDiagrams(_Session).First();
            // Placement starts at x = 0, y = 100. The two values are passed as x and y to
            // GetFreeDiagramPosition and kept across the loop, so each new state node searches
            // downwards from where the previous one was placed.
            var lastDiagramYOffset = 0;
            var diagramYOffsetSteps = 100;

            foreach (var enumMapping in attributeMapping.EnumValueMappings.Items)
            {
                if (enumMapping.IsNew)
                {
                    // Moves y down in steps of 70 until no node is near the point. With one node
                    // at X=0, Y=100, Width=100, Height=50, the point (0,100) is occupied. At y=170
                    // the distance is min(70,20)=20, which is not below 10, so the state goes at
                    // (0,170).
                    GetFreeDiagramPosition(stateMachineDiagram, ref lastDiagramYOffset, ref diagramYOffsetSteps);

                    // State names are made unique among the machine's existing states, ignoring
                    // case. The final name is written back to NewName so the mapping shows what
                    // was created.
                    var enumValueName = GetUniqueName(enumMapping.NewName, stateMachine.States.Select(cur => cur.Name));
                    var stateNode = new IState
                    {
                        StateMachine = stateMachine,
                        Name = enumValueName,
                        StereoType = stateNodeStereotype,
                    };
                    _Session.Save(stateNode);

                    var stateDiagramNode = new ProcessStateMachineStateNode(_Session)
                    {
                        State = stateNode,
                        StateMachineDiagram = stateMachineDiagram,
                        Name = string.Empty,
                        StereoType = stateDiagramNodeStereotype
                    };
                    stateDiagramNode.Instance.X = lastDiagramYOffset;
                    stateDiagramNode.Instance.Y = diagramYOffsetSteps;
                    _Session.Save(stateDiagramNode);

                    enumMapping.NewName = enumValueName;
                    enumMapping.EnumPropertyTypeValueUuid = stateNode.Uuid.ToString();
                }
                else
                {
                    // An existing enum mapping must refer to a state of this machine, compared by
                    // uuid ignoring case. Otherwise the error is logged and a message-key
                    // exception aborts the update.
                    if (!stateMachine.States.Any(cur => AreEqualIgnoreCase(cur.Uuid.ToString(), enumMapping.EnumPropertyTypeValueUuid)))
                    {
                        _logger.ErrorFormat("Mapped state '{0}' not found on statemachine '{1}'.", enumMapping.EnumPropertyTypeValueUuid, stateMachine.Uuid);
                        throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_StateUuidNotFound");
                    }
                }
            }

            // This runs even when no state was added. If the initial state has no outgoing
            // transition, InitStateMachine connects it to the first state node on the diagram.
            InitStateMachine(diagramYOffsetSteps, stateMachine, stateMachineDiagram, stateMachineIsNew);


            return true;
        }

        /// <summary>
        /// Returns null for Guid.Empty without querying. UniqueResult returns null when nothing
        /// matches and throws when several state machines share the uuid.
        /// </summary>
        private IStateMachine GetStateMachineByUuid(Guid stateMachineUuid)
        {
            if (stateMachineUuid == Guid.Empty)
            {
                return null;
            }

            var stateMachine = _Session.GetNHibernateSession().CreateCriteria<IStateMachine>()
                .Add(Restrictions.Eq("Uuid", stateMachineUuid))
                .UniqueResult<IStateMachine>();
            return stateMachine;
        }

        /// <summary>
        /// Only y changes. It grows by 70 until IsOccupied is false. x is passed by reference but
        /// kept as is.
        /// </summary>
        private void GetFreeDiagramPosition(ProcessStateMachineDiagram stateMachineDiagram, ref int x, ref int y)
        {
            while (IsOccupied(stateMachineDiagram, x, y))
            {
                y += 70;
            }
        }

        /// <summary>
        /// Gathers note, final, initial and state nodes of the diagram. A point counts as occupied
        /// when any of them is closer than 10 by the Distance measure.
        /// </summary>
        private bool IsOccupied(ProcessStateMachineDiagram stateMachineDiagram, int x, int y)
        {
            var nodes = new List<IAbstractDiagramNode>();
            nodes.AddRange(stateMachineDiagram.NoteNodes.Select(cur => cur.GetInstance()).OfType<IAbstractDiagramNode>());
            nodes.AddRange(stateMachineDiagram.StateMachineFinalNodes.Select(cur => cur.Instance));
            nodes.AddRange(stateMachineDiagram.StateMachineInitialNodes.Select(cur => cur.Instance));
            nodes.AddRange(stateMachineDiagram.StateMachineStateNodes.Select(cur => cur.Instance));

            return nodes.Any(cur => Distance(cur, x, y) < 10);
        }

        /// <summary>
        /// Measures distance to the nearest edge lines, not to the rectangle. dx is the smaller gap
        /// to the left or right edge line, dy to the top or bottom edge line, and the result is the
        /// larger of the two. For node X=0..200, Y=0..200, point (100,100) gives dx=100 and dy=100,
        /// so it is not occupied.
        /// </summary>
        private double Distance(IAbstractDiagramNode node, int x, int y)
        {
            double dx = Math.Min(Math.Abs(node.X - x), Math.Abs(node.X + node.Width - x));
            double dy = Math.Min(Math.Abs(node.Y - y), Math.Abs(node.Y + node.Height - y));
            return Math.Max(dx, dy);
        }

        /// <summary>
        /// Creates a state machine named after the stereotype in the import context's state machine
        /// package. It binds the stereotype through a StereoTypeBehaviour and attaches a diagram.
        /// CheckStereoTypeAlreadyInUse runs before the binding, so a stereotype already bound to
        /// another state machine in the project aborts the import.
        /// </summary>
        private IStateMachine CreateStateMachine(IStereoType stereotype, ReqIfExportImport import)
        {
            var stateMachine = new IStateMachine { Package = import.ImportContext.QueryStateMachinesPackage() };
            stateMachine.Name = stereotype.Name;
            stateMachine.StereoType = _Session.GetGlobalStereoTypeByType(typeof(IStateMachine));

            CheckStereoTypeAlreadyInUse(stereotype);

            var stb = new StereoTypeBehaviour();
            stb.StereoType = stereotype;

            stateMachine.AddItemToStereoTypeBehaviours(stb);

            // The diagram is linked to the machine but only the machine is saved explicitly here.
            // UpdateStateMachine then reads it back through GetStateMachineDiagrams.
            var diagram = new ProcessStateMachineDiagram(_Session);
            diagram.StateMachine = stateMachine;
            diagram.Name = "StateMachineDiagram";
            diagram.StereoType = _Session.GetGlobalStereoTypeByType(typeof(ProcessStateMachineDiagram));
            _Session.Save(stateMachine);
            return stateMachine;
        }

        /// <summary>
        /// Throws a message-key exception when any state machine in the current project already has
        /// a behaviour for this stereotype. Only a project session context is supported, because
        /// the search matches state machines whose HierarchicalOwnerId starts with the context's.
        /// </summary>
        private void CheckStereoTypeAlreadyInUse(IStereoType stereotype)
        {
            var context = _Session.GetContext();

            if (!(context is Project))
            {
                throw new NotImplementedException("Only project context is supported because HierarchicalOwnerId is used to identify correct StereoTypeBehaviours");
            }

            // The LIKE pattern is the context id followed by %, so it also matches state machines
            // owned by objects nested below the project in the hierarchy.
            var stereoTypeBehaviour = _Session.GetNHibernateSession().CreateCriteria(typeof(StereoTypeBehaviour))
            .CreateAlias("StateMachine", "sm")
            .Add(Restrictions.Eq("StereoType.id", stereotype.Id))
            .Add(Restrictions.Like("sm.HierarchicalOwnerId", string.Format("{0}%", context.HierarchicalOwnerId)))
            .List<StereoTypeBehaviour>()
            .FirstOrDefault();

            if (stereoTypeBehaviour != null)
            {
                throw new Exception(string.Format("_MESSAGE_|ProcessStateMachine_Exception_StereotypeBehaviourAlreadyExists|{0}|{1}", stereotype.Name, stereoTypeBehaviour.StateMachine.Name));
            }
        }

        /// <summary>
        /// Makes sure the machine has a pseudo state with the InitialState stereotype, set as its
        /// InitialState and shown by a diagram node. If that state has no outgoing transition, adds
        /// one to the state of the first state node on the diagram, together with a transition link
        /// on the diagram.
        /// </summary>
        private void InitStateMachine(int yOffset, IStateMachine stateMachine, ProcessStateMachineDiagram stateMachineDiagram, bool isNew)
        {
            var stereoTypeInitialState = _Session.GetGlobalStereoTypeByName("InitialState");
            // The initial state is recognized by its stereotype, not its name, so a renamed
            // initial state is still found.
            var initialStateElement = stateMachine.States.OfType<PseudoState>().FirstOrDefault(cur => cur.StereoType == stereoTypeInitialState);

            ProcessStateMachineInitialNode initialStateNode = null;
            // A new initial state is saved before the machine is updated to point at it. Its
            // diagram node is created at once, so the lookup further down is skipped for it.
            if (initialStateElement == null)
            {
                initialStateElement = new PseudoState
                {
                    Name = "InitialState",
                    StereoType = stereoTypeInitialState,
                    StateMachine = stateMachine
                };
                _Session.Save(initialStateElement);

                stateMachine.InitialState = initialStateElement;
                _Session.SaveOrUpdate(stateMachine);

                initialStateNode = CreateInitialStateNode(stateMachineDiagram, initialStateElement);
            }

            if (initialStateElement.OutgoingTransitions.Count == 0)
            {
                // First throws when the diagram has no state nodes, for example when a new machine
                // got no states because no enum mapping was marked new.
                var firstStateNode = stateMachineDiagram.StateMachineStateNodes.First();

                var transition = new ITransitionType
                {
                    Name = string.Empty,
                    StateMachine = stateMachine,
                    StereoType = _Session.GetGlobalStereoTypeByType(typeof(ITransitionType)),
                    SourceState = initialStateElement,
                    TargetState = firstStateNode.State
                };
                _Session.Save(transition);

                var transitionLink = new ProcessStateMachineTransitionLink(_Session)
                {
                    TransitionType = transition,
                    StereoType = _Session.GetGlobalStereoTypeByType(typeof(ProcessStateMachineTransitionLink)),
                    Name = string.Empty,
                    StateMachineDiagram = stateMachineDiagram,
                    TargetStateNode = firstStateNode
                };
                // For an existing initial state its diagram node is looked up on the diagram, and
                // created there when it is missing.
                if (initialStateNode == null)
                {
                    initialStateNode = stateMachineDiagram.StateMachineInitialNodes.OfType<ProcessStateMachineInitialNode>().FirstOrDefault(cur => cur.PseudoState == initialStateElement);
                }
                if (initialStateNode == null)
                {
                    initialStateNode = CreateInitialStateNode(stateMachineDiagram, initialStateElement);
                }
                // The link's source is the initial node's instance and its target the first state
                // node. The waypoints string gives the path between them.
                transitionLink.Instance.Source = initialStateNode.Instance;
                transitionLink.Instance.WaypointsAsString = BuildTransitionWaypoints(initialStateNode, firstStateNode);
                _Session.Save(transitionLink);
            }
        }

        /// <summary>
        /// Creates and saves an initial node on the diagram for the given pseudo state, with the
        /// diagram-node stereotype looked up by type.
        /// </summary>
        private ProcessStateMachineInitialNode CreateInitialStateNode(ProcessStateMachineDiagram stateMachineDiagram, PseudoState initialStateElement)
        {
            var initialStateNode = new ProcessStateMachineInitialNode(_Session)
            {
                Name = string.Empty,
                StateMachineDiagram = stateMachineDiagram,
                StereoType = _Session.GetGlobalStereoTypeByType(typeof(ProcessStateMachineInitialNode)),
                PseudoState = initialStateElement
            };
            _Session.Save(initialStateNode);
            return initialStateNode;
        }

        /// <summary>
        /// Produces three space-separated "x,y" points: a start offset from the initial node, a
        /// corner, and an end offset from the first state node. The corner shares the end x and the
        /// start y, so the path runs horizontally and then vertically. For an initial node at
        /// (20,30) and a state node at (0,100) the result is "36,38 50,38 50,100".
        /// </summary>
        private string BuildTransitionWaypoints(ProcessStateMachineInitialNode initialStateNode, ProcessStateMachineStateNode firstStateNode)
        {
            var initialStateNodeCenterX = initialStateNode.Instance.X + 16;
            var initialStateNodeCenterY = initialStateNode.Instance.Y + 8;
            var firstStateNodeCenterX = firstStateNode.Instance.X + 50;
            var firstStateNodeCenterY = firstStateNode.Instance.Y;
            var waypointX = firstStateNodeCenterX;
            var waypointY = initialStateNodeCenterY;
            return String.Format("{0},{1} {2},{3} {4},{5}",
                initialStateNodeCenterX,
                initialStateNodeCenterY,
                waypointX,
                waypointY,
                firstStateNodeCenterX,
                firstStateNodeCenterY);
        }

        /// <summary>
        /// For a new mapping, creates a sub-stereotype under the root matching the spec type kind,
        /// named from NewName. Otherwise it loads the stereotype by uuid. A missing stereotype
        /// gives a message-key exception with the uuid. A null spec type, or an unknown spec type
        /// kind, throws for new mappings.
        /// </summary>
        private IStereoType GetOrCreateStereotype(SpecType specType, SpecTypeMappingViewData mapping)
        {
            if (mapping.IsNew)
            {
                IStereoType superStereoType = null;
                if (specType is SpecificationType)
                {
                    superStereoType = _SpecificationRootStereotype;
                }
                else if (specType is SpecObjectType)
                {
                    superStereoType = _RequirementRootStereotype;
                }
                else if (specType is SpecRelationType)
                {
                    superStereoType = _RelationshipRootStereotype;
                }
                else if (specType is RelationGroupType)
                {
                    superStereoType = _RelationGroupRootStereotype;
                }
                else
                {
                    throw new ArgumentException("Unknown SpecType.");
                }

                return CreateSubStereoType(superStereoType, mapping.NewName);
            }
            // GetStereoTypeByUuid throws ArgumentNullException for an empty uuid and returns null
            // for a malformed one, which leads to the message-key exception below.
            var existingStereoType = GetStereoTypeByUuid(mapping.StereotypeUuid);
            if (existingStereoType != null)
            {
                return existingStereoType;
            }
            throw new Exception(string.Format("_MESSAGE_|ReqIfSupportComponent_Exceptions_StereotypeUuidNotFound|{0}", mapping.StereotypeUuid));
        }

        private IPropertyType GetOrCreatePropertyType(IStereoType stereotype, AttributeDefinition mappedAttributeDefinition, AttributeDefinitionMappingViewData mapping)
        {
            return GetOrCreatePropertyType(stereotype, mappedAttributeDefinition, mapping, false);
        }

        /// <summary>
        /// Creates a property type on the stereotype for a new mapping. Otherwise it finds the
        /// mapped one among the property types of the stereotype and all its ancestors, comparing
        /// uuid strings ignoring case. It throws a message-key exception with the uuid and
        /// stereotype name when none matches.
        /// </summary>
        private IPropertyType GetOrCreatePropertyType(IStereoType stereotype, AttributeDefinition mappedAttributeDefinition, AttributeDefinitionMappingViewData mapping, bool isReqIfIdentifiableDesc)
        {
            if (mapping.IsNew)
            {
                return CreatePropertyType(stereotype, mapping.NewName, mappedAttributeDefinition, isReqIfIdentifiableDesc);
            }
            var existingPropertyType = GetAllPropertyTypes(stereotype).FirstOrDefault(cur => AreEqualIgnoreCase(cur.Uuid.ToString(), mapping.PropertyTypeUuid));
            if (existingPropertyType != null)
            {
                return existingPropertyType;
            }
            throw new Exception(string.Format("_MESSAGE_|ReqIfSupportComponent_Exceptions_PropertyTypeUuidNotFound|{0}|{1}", mapping.PropertyTypeUuid, stereotype.Name));
        }

        /// <summary>
        /// Lists the context property types of the stereotype first and then of each ancestor up
        /// the SuperStereotype chain. Inherited property types can therefore be mapped as well.
        /// </summary>
        private IEnumerable<IPropertyType> GetAllPropertyTypes(IStereoType stereotype)
        {
            var result = new List<IPropertyType>();

            for (IStereoType current = stereotype; current != null; current = current.SuperStereotype)
            {
                result.AddRange(current.GetContextPropertyTypes(_ContextProject));
            }

            return result;
        }

        /// <summary>
        /// Creates and saves a property type whose kind follows the attribute definition. Its name
        /// is made unique only among the stereotype's own context property types, not inherited
        /// ones. For non-enum kinds it also saves a default property when the attribute definition
        /// has a default value. Enum defaults are set later by UpdateEnumPropertyType.
        /// </summary>
        private IPropertyType CreatePropertyType(IStereoType stereotype, string name, AttributeDefinition attributeDefinition, bool isReqIfIdentifiableDesc)
        {
            IPropertyType propertyType = null;
            // A null attribute definition matches none of the type checks in GetPropertyTypeType.
            // It becomes a string property only when isReqIfIdentifiableDesc is set and otherwise
            // throws NotSupportedException.
            var type = GetPropertyTypeType(attributeDefinition, isReqIfIdentifiableDesc);
            if (type == PropertyTypeType.PTT_ENUMPROPERTY)
            {
                propertyType = new IEnumPropertyType();
            }
            else
            {
                propertyType = new IPropertyType();
            }
            var propertyTypeNames = stereotype.GetContextPropertyTypes(_ContextProject).Select(cur => cur.Name);

            propertyType.Name = GetUniqueName(name, propertyTypeNames);
            propertyType.Parent = stereotype;
            propertyType.Type = type;
            _Session.Save(propertyType);

            // Enumerations return right after saving the property type. Their values and default
            // depend on the enum mappings, which UpdateStereoTypes passes to
            // UpdateEnumPropertyType next.
            var enumAttributeDefinition = attributeDefinition as AttributeDefinitionEnumeration;
            if (enumAttributeDefinition != null)
            {
                return propertyType;
            }

            // The default property is linked both as a property of the type and as the type's
            // default. It is saved only when changed is true, that is when the attribute
            // definition had a default value.
            var defaultProperty = new IProperty();
            defaultProperty.PropertyType = propertyType;
            defaultProperty.PropertyTypeWhereIAmDefault = propertyType;
            bool changed = false;
            if (attributeDefinition is AttributeDefinitionBoolean)
            {
                var boolAttributeDefinition = (AttributeDefinitionBoolean)attributeDefinition;
                changed = boolAttributeDefinition.DefaultValue != null;
                defaultProperty.ValueAsBool = changed ? boolAttributeDefinition.DefaultValue.TheValue : null;
            }
            else if (attributeDefinition is AttributeDefinitionDate)
            {
                var dateAttributeDefinition = (AttributeDefinitionDate)attributeDefinition;
                changed = dateAttributeDefinition.DefaultValue != null;
                defaultProperty.ValueAsDateTime = changed ? dateAttributeDefinition.DefaultValue.TheValue : null;
            }
            else if (attributeDefinition is AttributeDefinitionInteger)
            {
                var integerAttributeDefinition = (AttributeDefinitionInteger)attributeDefinition;
                changed = integerAttributeDefinition.DefaultValue != null;
                defaultProperty.ValueAsLong = changed ? integerAttributeDefinition.DefaultValue.TheValue : null;
            }
            else if (attributeDefinition is AttributeDefinitionString)
            {
                var stringAttributeDefinition = (AttributeDefinitionString)attributeDefinition;
                changed = stringAttributeDefinition.DefaultValue != null;
                defaultProperty.ValueAsString = changed ? stringAttributeDefinition.DefaultValue.TheValue : null;
            }
            else if (attributeDefinition is AttributeDefinitionReal)
            {
                var realAttributeDefinition = (AttributeDefinitionReal)attributeDefinition;
                changed = realAttributeDefinition.DefaultValue != null;
                defaultProperty.ValueAsDouble = changed ? realAttributeDefinition.DefaultValue.TheValue : null;
            }
            else if (attributeDefinition is AttributeDefinitionXHTML)
            {
                var xhtmlAttributeDefinition = (AttributeDefinitionXHTML)attributeDefinition;
                changed = xhtmlAttributeDefinition.DefaultValue != null;
                if (changed)
                {
                    // The original XHTML value is preferred. The converted value is the fallback.
                    // If both are null, changed is still true and an empty default is saved.
                    if (xhtmlAttributeDefinition.DefaultValue.TheOriginalValue != null)
                    {
                        defaultProperty.ValueAsString = xhtmlAttributeDefinition.DefaultValue.TheOriginalValue.Value;
                    }
                    else if (xhtmlAttributeDefinition.DefaultValue.TheValue != null)
                    {
                        defaultProperty.ValueAsString = xhtmlAttributeDefinition.DefaultValue.TheValue.Value;
                    }
                }
            }

            if (changed)
            {
                _Session.SaveOrUpdate(defaultProperty);
            }
            return propertyType;
        }

        /// <summary>
        /// Maps each ReqIF attribute definition kind to a property type kind, with dates becoming
        /// date-time. An unknown kind, or a null definition, is allowed only for the
        /// identifiable-description case and is then a string; any other case throws.
        /// </summary>
        private PropertyTypeType GetPropertyTypeType(AttributeDefinition attributeDefinition, bool isReqIfIdentifiableDesc)
        {
            if (attributeDefinition is AttributeDefinitionBoolean)
            {
                return PropertyTypeType.PTT_BOOLEANPROPERTY;
            }
            if (attributeDefinition is AttributeDefinitionDate)
            {
                return PropertyTypeType.PTT_DATETIMEPROPERTY;
            }
            if (attributeDefinition is AttributeDefinitionEnumeration)
            {
                return PropertyTypeType.PTT_ENUMPROPERTY;
            }
            if (attributeDefinition is AttributeDefinitionInteger)
            {
                return PropertyTypeType.PTT_NUMERICPROPERTY;
            }
            if (attributeDefinition is AttributeDefinitionReal)
            {
                return PropertyTypeType.PTT_DOUBLEPROPERTY;
            }
            if (attributeDefinition is AttributeDefinitionString)
            {
                return PropertyTypeType.PTT_STRINGPROPERTY;
            }
            if (attributeDefinition is AttributeDefinitionXHTML)
            {
                return PropertyTypeType.PTT_XHTMLPROPERTY;
            }

            if (isReqIfIdentifiableDesc)
            {
                // id and desc attrDef do not have to be mapped.
                // exception for un-mapped attributeDefinitions of identifiables is removed.
                // new attributes will be created as TextType.
                return PropertyTypeType.PTT_STRINGPROPERTY;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Syncs an enum property type with its enum value mappings in Key order. Each new mapping
        /// creates a value at the next position with a unique name, and its uuid and name are
        /// written back. Each existing mapping must match a value by uuid. Finally it saves a
        /// default property if one can be determined.
        /// </summary>
        private void UpdateEnumPropertyType(IEnumPropertyType enumPropertyType, AttributeDefinitionEnumeration attributeDefinition, List<EnumValueMappingViewData> enumValueMappings)
        {
            IEnumPropertyTypeValue valueAsEnumPropertyTypeValue = null;
            var defaultEnumValueIdentifier = string.Empty;
            // The definition's default is taken as its first listed value. Only a newly created
            // enum value whose mapping carries that identifier can become the default below.
            if (attributeDefinition.DefaultValue != null && attributeDefinition.DefaultValue.Values.Any())
            {
                defaultEnumValueIdentifier = attributeDefinition.DefaultValue.Values.First().Identifier;
            }

            foreach (var mapping in SortEnumValues(enumValueMappings, attributeDefinition))
            {
                if (mapping.IsNew)
                {
                    // Positions continue after the largest existing one and start at 1 for an
                    // empty enum. With positions 1, 2 and 5 the new value gets 6.
                    var position = enumPropertyType.Values.Any()
                        ? enumPropertyType.Values.Max(v => v.Position) + 1
                        : 1;

                    var enumPropertyTypeValue = new IEnumPropertyTypeValue();
                    string newValueName = GetUniqueName(mapping.NewName, enumPropertyType.GetSortedValues().Select(cur => cur.Name));
                    enumPropertyTypeValue.Name = newValueName;
                    enumPropertyTypeValue.Parent = enumPropertyType;
                    enumPropertyTypeValue.Position = position;
                    _Session.SaveOrUpdate(enumPropertyTypeValue);

                    mapping.NewName = newValueName;
                    mapping.EnumPropertyTypeValueUuid = enumPropertyTypeValue.Uuid.ToString();

                    if (mapping.EnumValueIdentifier == defaultEnumValueIdentifier)
                    {
                        valueAsEnumPropertyTypeValue = enumPropertyTypeValue;
                    }
                }
                else
                {
                    // An existing mapping must point at a value of this enum type, compared by
                    // uuid ignoring case. Otherwise the error is logged with the enum's and
                    // stereotype's uuids and a message-key exception names them.
                    if (!enumPropertyType.GetSortedValues().Any(cur => AreEqualIgnoreCase(cur.Uuid.ToString(), mapping.EnumPropertyTypeValueUuid)))
                    {
                        _logger.ErrorFormat("EnumValue '{0}' not found on enum '{1}' on stereotype '{2}'.", mapping.EnumPropertyTypeValueUuid, enumPropertyType.Uuid, enumPropertyType.Parent.Uuid);
                        throw new Exception(string.Format("_MESSAGE_|ReqIfSupportComponent_Exceptions_EnumValueUuidNotFound|{0}|{1}", enumPropertyType.Name, enumPropertyType.Parent.Name));
                    }
                }
            }

            // An existing default is kept as it is. A new default takes the value chosen from the
            // ReqIF default, or else the first sorted value. Either way it is saved only when it
            // has a value, so an enum without values gets no default.
            var defaultProperty = enumPropertyType.DefaultValue;
            if (defaultProperty == null)
            {
                defaultProperty = new IProperty();
                defaultProperty.PropertyType = enumPropertyType;
                defaultProperty.PropertyTypeWhereIAmDefault = enumPropertyType;
                defaultProperty.ValueAsEnumValue = valueAsEnumPropertyTypeValue ?? enumPropertyType.GetSortedValues().FirstOrDefault();
            }
            if (defaultProperty.ValueAsEnumValue != null)
            {
                _Session.SaveOrUpdate(defaultProperty);
            }
        }

        /// <summary>
        /// Orders mappings by the Key of the enum value with the same identifier. A mapping with no
        /// such value, or with no Properties, sorts as 0. OrderBy is stable, so equal keys keep
        /// their input order. Keys 2, 0 and an unmatched mapping give the order: 0, unmatched, 2.
        /// </summary>
        private IEnumerable<EnumValueMappingViewData> SortEnumValues(IEnumerable<EnumValueMappingViewData> enumValueMappings, AttributeDefinitionEnumeration attributeDefinition)
        {
            return enumValueMappings.OrderBy(cur =>
            {
                var enumValue = attributeDefinition.Type.SpecifiedValues.FirstOrDefault(val => val.Identifier == cur.EnumValueIdentifier);
                if (enumValue == null || enumValue.Properties == null)
                {
                    return 0;
                }
                return enumValue.Properties.Key;
            });
        }

        /// <summary>
        /// Returns newName unchanged when no existing name equals it ignoring case. Otherwise it
        /// appends " (n)" with n counting up from 1 until the result is free. With "Priority" and
        /// existing "priority" and "Priority (1)", the result is "Priority (2)". existingNames is
        /// enumerated again on every try.
        /// </summary>
        private string GetUniqueName(string newName,IEnumerable<string> existingNames)
        {
            if (existingNames.All(cur => !cur.Equals(newName, StringComparison.InvariantCultureIgnoreCase)))
            {
                return newName;
            }

            var i = 0;
            while (true)
            {
                var curName = string.Format("{0} ({1})", newName, i + 1);
                if (existingNames.All(cur => !cur.Equals(curName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return curName;
                }
                i++;
            }
        }

        /// <summary>
        /// Creates and saves a project-level stereotype below the given root, selectable and
        /// visible, with empty ObjectiFType and InStepType. The name is made unique against
        /// _ExistingStereotypeNames and then added to it, so later calls on this instance avoid it
        /// too.
        /// </summary>
        private IStereoType CreateSubStereoType(IStereoType superStereoType, string name)
        {
            var stereoType = new IStereoType();
            stereoType.Name = GetUniqueName(name, _ExistingStereotypeNames);
            _ExistingStereotypeNames.Add(stereoType.Name);
            stereoType.SuperStereotype = superStereoType;
            stereoType.ObjectiFType = string.Empty;
            stereoType.InStepType = string.Empty;
            stereoType.ContextKind = StereoTypeContextKind.Project;
            stereoType.ParentAsProject = _ContextProject;
            stereoType.Selectable = true;
            stereoType.Visible = true;

            _Session.SaveOrUpdate(stereoType);
            return stereoType;
        }

        /// <summary>
        /// The validating uuid lookup used on the import path. It throws for null or empty input
        /// and returns null for a string that is not a Guid. UniqueResult returns null when nothing
        /// matches and throws when several stereotypes share the uuid.
        /// </summary>
        private IStereoType GetStereoTypeByUuid(string uuid)
        {
            if (string.IsNullOrEmpty(uuid))
            {
                throw new ArgumentNullException("uuid");
            }

            if (Guid.TryParse(uuid, out Guid uuidGuid))
            {
                return _Session.GetNHibernateSession().CreateCriteria(typeof(IStereoType))
               .Add(Restrictions.Eq("Uuid", uuidGuid)).UniqueResult<IStereoType>();
            }

            return null;
        }

        #endregion methods
    }
}
