/*
 * Imports built-in stereotype definitions from XML documents into the database as global
 * stereotypes, together with their user properties, relationship ends, aggregations and state
 * machine events. The constructor gathers the XML documents from the reader classes that
 * AssemblyReader reports and that have a public parameterless constructor.
 * GenerateStereotypeDefinitions loads the stereotypes that have neither a project nor an
 * organization parent, parses all documents into info lists, and creates or updates stereotypes
 * with parents before children. It then wires relationship ends and aggregations and attaches
 * events. The lists are instance state shared by these steps and are emptied at the end of each
 * run.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using log4net;
    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.StereotypeInfos;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaAssemblyService;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;
    using TypeInfo = Ixtevo.RiaFramework.RiaAssemblyService.TypeInfo;
    using NHibernate;
    using NHibernate.Criterion;

    internal class StereotypeDefinitionGenerator
    {
        /// <summary>
        /// Stereotypes that already existed with neither a project nor an organization parent,
        /// loaded once per run; the create-or-update methods look up entries here by Uuid so a
        /// repeated import updates rows instead of inserting duplicates.
        /// </summary>
        private IList<IStereoType> _globalStereotypes;
        private readonly ILog _logger = LogManager.GetLogger(typeof(StereotypeDefinitionGenerator));
        /// <summary>
        /// Stereotypes created or updated in the current run, in import order; its Count is
        /// compared with the parsed infos to tell when every stereotype has been placed, and it is
        /// the only place events and child stereotypes look for their parents.
        /// </summary>
        private readonly List<IStereoType> _importedStereotypes = new List<IStereoType>();
        /// <summary>
        /// Every StereotypeElement parsed from all documents, in document order; duplicates by Uuid
        /// are kept as separate entries.
        /// </summary>
        private readonly List<StereoTypeInfo> _stereoTypeInfosFromDefinitionFiles = new List<StereoTypeInfo>();
        private readonly List<EventTypeInfo> _remainingEventsToImport = new List<EventTypeInfo>();

        /// <summary>
        /// Filled by the constructor and read by each run; null entries are skipped when parsing.
        /// </summary>
        internal readonly List<XDocument> StereoTypeDefinitionXmlDocs = new List<XDocument>();

        internal StereotypeDefinitionGenerator()
        {
            _logger.Info("Initializing StereotypeDefinitionGenerator ...");

            try
            {
                // Types without a public parameterless constructor are skipped, because
                // GetConstructor with Type.EmptyTypes finds only public instance constructors
                // taking no arguments.
                foreach (TypeInfo type in AssemblyReader.GetExportedNonAbstractClasses(
                    new[] { typeof(StereotypeDefinitionReaderBase) },
                    new[] { default(AssemblySearchOption), AssemblySearchOption.ComponentsDirectories, AssemblySearchOption.ApplicationDirectory }))
                {
                    ConstructorInfo constructorInfo = type.Type.GetConstructor(Type.EmptyTypes);
                    if (constructorInfo == null)
                    {
                        continue;
                    }

                    // A failing cast or constructor throws into the catch below, which ends
                    // discovery; documents collected before the failure stay in the list.
                    XDocument definitionDocument = ((StereotypeDefinitionReaderBase)constructorInfo.Invoke(null)).GetStereotypeDefinitionDocument();
                    if (definitionDocument == null)
                    {
                        continue;
                    }

                    StereoTypeDefinitionXmlDocs.Add(definitionDocument);
                }

                _logger.Info("Initializing StereotypeDefinitionGenerator done.");
            }
            catch (Exception ex)
            {
                // The exception is logged as a warning and not rethrown, so construction succeeds
                // with whatever documents were found.
                _logger.Warn(ex.Message, ex);
            }
        }

        /// <summary>
        /// Convenience overload that runs the same import and discards the list of parsed
        /// stereotype infos.
        /// </summary>
        public void GenerateStereotypeDefinitions()
        {
            List<StereoTypeInfo> stereoTypeInfosFromDefinitionFiles;
            GenerateStereotypeDefinitions(out stereoTypeInfosFromDefinitionFiles);
        }

        /// <summary>
        /// Runs one full import inside a new session and hands back a copy of the parsed stereotype
        /// infos, including any that could not be imported.
        /// </summary>
        public void GenerateStereotypeDefinitions(out List<StereoTypeInfo> stereoTypeInfosFromDefinitionFiles)
        {
            using (RiaSession session = new RiaSession(new SessionInfo()))
            {
                _logger.Info("Starting scanning StereotypeDefinitions.");

                TransactionHelper.Execute(session, _logger, () =>
                {
                    // Only stereotypes with both parent columns null count as global, matching the
                    // state CreateOrUpdateGlobalStereotype and its parented counterpart leave
                    // behind, so stereotypes imported earlier are found again here.
                    ICriteria criteria = session.GetNHibernateSession().CreateCriteria(typeof(IStereoType))
                        .Add(Restrictions.IsNull("ParentAsProject"))
                        .Add(Restrictions.IsNull("ParentAsOrganization"));

                    _globalStereotypes = criteria.List<IStereoType>();

                    // All documents are parsed before anything is imported, so a child may appear
                    // in an earlier document than its parent and still resolve.
                    foreach (XDocument stereoTypeDefinitionXmlDoc in StereoTypeDefinitionXmlDocs)
                    {
                        if (stereoTypeDefinitionXmlDoc == null)
                        {
                            continue;
                        }

                        ReadStereotypes(stereoTypeDefinitionXmlDoc);
                        ReadEvents(stereoTypeDefinitionXmlDoc);
                    }

                    // Stereotypes must be imported before events, since ImportEvents resolves each
                    // event's parent only from _importedStereotypes.
                    ImportStereotypes(session);
                    ImportEvents(session);
                });

                // ToList copies the infos first, because ClearDictionaries empties the working
                // list right after.
                stereoTypeInfosFromDefinitionFiles = _stereoTypeInfosFromDefinitionFiles.ToList();
                ClearDictionaries();
            }
        }

        /// <summary>
        /// Resets all per-run lists; without this the next run would see stale imported stereotypes
        /// and the completion count in ImportStereotypes would start too high.
        /// </summary>
        private void ClearDictionaries()
        {
            _stereoTypeInfosFromDefinitionFiles.Clear();
            _remainingEventsToImport.Clear();
            _importedStereotypes.Clear();
            _globalStereotypes.Clear();
        }

        private void ReadStereotypes(XDocument stereotypeDefinitionXml)
        {
            // A document whose root is not StereotypesRootElement contributes no stereotypes.
            XElement definitionRootElement = stereotypeDefinitionXml.Element("StereotypesRootElement");
            if (definitionRootElement == null)
            {
                return;
            }

            IEnumerable<XElement> definitionStereotypeElements = definitionRootElement.Elements("StereotypeElement");
            foreach (XElement stereotypeElement in definitionStereotypeElements)
            {
                string stereotypeName = XmlHelper.GetAttributeValue(stereotypeElement, "Name");
                bool isGlobal = XmlHelper.TryGetBooleanAttributeValue(stereotypeElement, "IsGlobal");
                bool isAbstract = XmlHelper.TryGetBooleanAttributeValue(stereotypeElement, "Abstract");
                Guid uuid = XmlHelper.GetGuidAttributeValue(stereotypeElement, "Uuid");
                // Optional attributes keep these defaults when absent: an empty string for
                // ObjectifType and null for the three related Uuids.
                string objectifType = string.Empty;
                Guid? parentStereotypeUuid = null;
                Guid? source = null;
                Guid? target = null;

                if (XmlHelper.AttributeExists(stereotypeElement, "ObjectifType"))
                {
                    objectifType = XmlHelper.GetAttributeValue(stereotypeElement, "ObjectifType");
                }

                if (XmlHelper.AttributeExists(stereotypeElement, "ParentStereotype"))
                {
                    parentStereotypeUuid = XmlHelper.GetGuidAttributeValue(stereotypeElement, "ParentStereotype");
                }

                if (XmlHelper.AttributeExists(stereotypeElement, "SourceStereotype"))
                {
                    source = XmlHelper.GetGuidAttributeValue(stereotypeElement, "SourceStereotype");
                }

                if (XmlHelper.AttributeExists(stereotypeElement, "TargetStereotype"))
                {
                    target = XmlHelper.GetGuidAttributeValue(stereotypeElement, "TargetStereotype");
                }

                List<UserPropertyInfo> userProperties = ReadUserPoperties(stereotypeElement);
                var stereotypeInfo = new StereoTypeInfo
                {
                    Name = stereotypeName,
                    IsGlobal = isGlobal,
                    Abstract = isAbstract,
                    ObjectifType = objectifType,
                    Uuid = uuid,
                    ParentUuid = parentStereotypeUuid,
                    SourceStereotypeUuid = source,
                    TargetStereotypeUuid = target,
                    UserProperties = userProperties,
                    VariationAssets = XmlHelper.GetVariationAssetsFromXElement(stereotypeElement),
                    StereotypeAggregationInfos = XmlHelper.GetStereotypeAggregationsFromXElement(stereotypeElement)
                };

                _stereoTypeInfosFromDefinitionFiles.Add(stereotypeInfo);
            }
        }

        /// <summary>
        /// Reads the StateMachineEventElement children of the same root into the event list;
        /// ParentStereotype is read as a plain Guid, unlike the optional attributes in
        /// ReadStereotypes.
        /// </summary>
        private void ReadEvents(XDocument stereotypeDefinitionXml)
        {
            XElement definitionRootElement = stereotypeDefinitionXml.Element("StereotypesRootElement");
            if (definitionRootElement == null)
            {
                return;
            }

            IEnumerable<XElement> definitionEventElements = definitionRootElement.Elements("StateMachineEventElement");
            foreach (XElement eventElement in definitionEventElements)
            {
                string name = XmlHelper.GetAttributeValue(eventElement, "Name");
                Guid uuid = XmlHelper.GetGuidAttributeValue(eventElement, "Uuid");
                Guid parentStereotype = XmlHelper.GetGuidAttributeValue(eventElement, "ParentStereotype");

                var stereotypeInfo = new EventTypeInfo
                {
                    Name = name,
                    Uuid = uuid,
                    ParentStereotypeUuid = parentStereotype
                };

                _remainingEventsToImport.Add(stereotypeInfo);
            }
        }

        /// <summary>
        /// First places stereotypes in repeated passes until each has its parent imported, then
        /// sets relationship ends and aggregations once all lookups can succeed.
        /// </summary>
        private void ImportStereotypes(RiaSession session)
        {
            // Fixed-point loop: with child C listed before its parent P, pass one skips C and
            // imports P (count 0 to 1), pass two imports C, and the loop ends when the counts
            // match.
            while (_stereoTypeInfosFromDefinitionFiles.Count > _importedStereotypes.Count)
            {
                int beforeCount = _importedStereotypes.Count;
                foreach (StereoTypeInfo stereoTypeInfo in _stereoTypeInfosFromDefinitionFiles)
                {
                    // Within one pass a child listed after its parent is imported in that same
                    // pass, because the parent is added to _importedStereotypes as soon as it is
                    // created.
                    if (_importedStereotypes.Any(s => s.Uuid == stereoTypeInfo.Uuid))
                    {
                        continue;
                    }

                    if (!stereoTypeInfo.ParentUuid.HasValue)
                    {
                        this.CreateOrUpdateGlobalStereotype(session, stereoTypeInfo);
                        continue;
                    }

                    this.TryCreateOrUpdateGlobalStereotypeOnAllParentStereotypes(session, stereoTypeInfo);
                }

                // A pass that imports nothing means the remaining parents never resolve. With two
                // infos sharing one Uuid the count can never match, so the loop also stops here,
                // and nothing is logged because both infos match by Uuid.
                if (beforeCount == _importedStereotypes.Count)
                {
                    var unmatchedStereoTypeInfos = _stereoTypeInfosFromDefinitionFiles.Where(sti => !_importedStereotypes.Any(s => s.Uuid == sti.Uuid));
                    foreach (var sti in unmatchedStereoTypeInfos)
                    {
                        _logger.Error($"Coulnd't resolve parent of stereotype '{sti.Name}'. Stereotype not imported.");
                    }

                    break;
                }
            }

            // Lookup list for the wiring phase: pre-existing globals first, then imported ones for
            // which IsGlobal() holds; an updated stereotype is the same object in both lists,
            // since the create-or-update methods reuse the instance from _globalStereotypes.
            List<IStereoType> allGlobalStereotypes = _globalStereotypes.ToList();
            allGlobalStereotypes.AddRange(_importedStereotypes.Where(stereo => stereo.IsGlobal()));

            foreach (StereoTypeInfo stereoTypeInfo in _stereoTypeInfosFromDefinitionFiles)
            {
                // Only infos with a source, a target or at least one aggregation need wiring; all
                // others are already complete.
                if (!(stereoTypeInfo.SourceStereotypeUuid.HasValue || stereoTypeInfo.TargetStereotypeUuid.HasValue || stereoTypeInfo.StereotypeAggregationInfos.Any()))
                {
                    continue;
                }

                IStereoType stereoType = allGlobalStereotypes.FirstOrDefault(s => s.Uuid == stereoTypeInfo.Uuid);
                if (stereoType == null)
                {
                    _logger.Error($"Coulnd't resolve stereotype '{stereoTypeInfo.Name}'. Artifactconfiguration not imported.");
                    continue;
                }

                if (stereoTypeInfo.SourceStereotypeUuid != null)
                {
                    var sourceStereotype = allGlobalStereotypes.FirstOrDefault(s => s.Uuid == stereoTypeInfo.SourceStereotypeUuid);
                    // When a source or target cannot be found the previous reference is left
                    // unchanged and only an error is logged.
                    if (sourceStereotype != null)
                    {
                        stereoType.RshipSourceStereoType = sourceStereotype;
                    }
                    else
                    {
                        _logger.Error($"Coulnd't resolve source stereotype of '{stereoTypeInfo.Name}'.");
                    }
                }

                if (stereoTypeInfo.TargetStereotypeUuid != null)
                {
                    var targetStereotype = allGlobalStereotypes.FirstOrDefault(s => s.Uuid == stereoTypeInfo.TargetStereotypeUuid);
                    if (targetStereotype != null)
                    {
                        stereoType.RshipTargetStereotype = targetStereotype;
                    }
                    else
                    {
                        this._logger.Error($"Coulnd't resolve target stereotype of '{stereoTypeInfo.Name}'.");
                    }
                }

                foreach (StereotypeAggregationInfo stereotypeAggregationInfo in stereoTypeInfo.StereotypeAggregationInfos)
                {
                    // An aggregation with the same Uuid already on the stereotype is kept as is,
                    // so reruns do not add it again.
                    var parentElementStereotypeAggregation = stereoType.ParentElementStereoTypeAggregations.FirstOrDefault(aggr => aggr.Uuid == stereotypeAggregationInfo.Uuid);
                    if (parentElementStereotypeAggregation != null)
                    {
                        continue;
                    }

                    var ownerStereoType = allGlobalStereotypes.FirstOrDefault(s => s.Uuid == stereotypeAggregationInfo.ParentElementStereoTypeUuid);
                    if (ownerStereoType == null)
                    {
                        _logger.Error($"Coulnd't resolve owner stereotype of '{stereoTypeInfo.Name}'.");
                        continue;
                    }

                    // The stereotype being processed becomes the child of the aggregation and the
                    // resolved owner its parent.
                    var stereotypeAggregation = new StereoTypeAggregation
                    {
                        BuildIn = true,
                        ChildElementStereoType = stereoType,
                        ParentElementStereoType = ownerStereoType,
                        Uuid = stereotypeAggregationInfo.Uuid
                    };

                    session.SaveOrUpdate(stereotypeAggregation);
                }

                // Saved even when some of its relationship or aggregation lookups failed.
                session.SaveOrUpdate(stereoType);
            }
        }

        /// <summary>
        /// Creates or updates each parsed event under its parent; an event whose parent was not
        /// imported in this run is logged and skipped, even if that parent exists in the database.
        /// </summary>
        private void ImportEvents(RiaSession session)
        {
            foreach (EventTypeInfo eventTypeInfo in _remainingEventsToImport)
            {
                IStereoType parentStereotype = _importedStereotypes.FirstOrDefault(stereo => stereo.Uuid == eventTypeInfo.ParentStereotypeUuid);
                if (parentStereotype == null)
                {
                    _logger.Error($"Coulnd't resolve parent stereotype of event '{eventTypeInfo.Name}'. Event not imported.");
                    continue;
                }

                // Reuses the parent's static event with the same Uuid when one exists, so a rerun
                // renames it instead of adding a second event.
                IEventType eventType = parentStereotype.StaticEvents.FirstOrDefault(s => s.Uuid == eventTypeInfo.Uuid) ?? new IEventType();
                eventType.Name = eventTypeInfo.Name;
                eventType.Uuid = eventTypeInfo.Uuid;
                eventType.StereoType = parentStereotype;

                session.SaveOrUpdate(eventType);
            }
        }

        /// <summary>
        /// Parses the UserProperty children of one stereotype element; EnumValues always starts as
        /// an empty list so GetPropertyTypeType can test its Count, and DefaultValue stays null
        /// when there is no DefaultValue element.
        /// </summary>
        private List<UserPropertyInfo> ReadUserPoperties(XElement stereotypeElement)
        {
            var userPropertyInfos = new List<UserPropertyInfo>();
            var userPropertyElements = stereotypeElement.Elements("UserProperty");
            foreach (var userPropertyElement in userPropertyElements)
            {
                var userPropertyInfo = new UserPropertyInfo();
                userPropertyInfo.EnumValues = new List<string>();
                userPropertyInfo.Name = XmlHelper.GetAttributeValue(userPropertyElement, "Name");
                userPropertyInfo.Type = XmlHelper.GetAttributeValue(userPropertyElement, "Type");
                userPropertyInfo.Uuid = XmlHelper.GetGuidAttributeValue(userPropertyElement, "Uuid");

                var defaultValueElement = userPropertyElement.Element("DefaultValue");
                if (defaultValueElement != null)
                {
                    userPropertyInfo.DefaultValue = defaultValueElement.Value;
                }

                var enumValueElements = userPropertyElement.Elements("EnumValue");
                foreach (var enumValueElement in enumValueElements)
                {
                    userPropertyInfo.EnumValues.Add(enumValueElement.Value);
                }

                if (XmlHelper.AttributeExists(userPropertyElement, "Format"))
                {
                    userPropertyInfo.Format = XmlHelper.GetAttributeValue(userPropertyElement, "Format");
                }

                userPropertyInfos.Add(userPropertyInfo);
            }

            return userPropertyInfos;
        }

        /// <summary>
        /// Used for stereotypes without a parent; the nulled parents and default ContextKind put it
        /// in the set that the global query loads on the next run.
        /// </summary>
        private void CreateOrUpdateGlobalStereotype(RiaSession session, StereoTypeInfo stereotypeInfo)
        {
            IStereoType stereoType = _globalStereotypes.FirstOrDefault(s => s.Uuid == stereotypeInfo.Uuid) ?? new IStereoType();
            stereoType.SuperStereotype = null;
            stereoType.ParentAsProject = null;
            stereoType.ParentAsOrganization = null;
            stereoType.ContextKind = default(StereoTypeContextKind);

            this.UpdateStereotype(stereoType, stereotypeInfo);
            session.SaveOrUpdate(stereoType);

            CreateProperties(session, stereoType, stereotypeInfo);

            _importedStereotypes.Add(stereoType);
        }

        /// <summary>
        /// Same as CreateOrUpdateGlobalStereotype except that SuperStereotype is set to the already
        /// imported parent; returns false without changes when that parent is not imported yet, and
        /// the caller retries in a later pass.
        /// </summary>
        private bool TryCreateOrUpdateGlobalStereotypeOnAllParentStereotypes(RiaSession session, StereoTypeInfo stereotypeInfo)
        {
            IStereoType parent = _importedStereotypes.FirstOrDefault(stereo => stereo.Uuid == stereotypeInfo.ParentUuid.Value);
            if (parent == null)
            {
                return false;
            }

            IStereoType stereoType = _globalStereotypes.FirstOrDefault(s => s.Uuid == stereotypeInfo.Uuid) ?? new IStereoType();
            stereoType.SuperStereotype = parent;
            stereoType.ParentAsProject = null;
            stereoType.ParentAsOrganization = null;
            stereoType.ContextKind = default(StereoTypeContextKind);

            this.UpdateStereotype(stereoType, stereotypeInfo);
            session.SaveOrUpdate(stereoType);

            CreateProperties(session, stereoType, stereotypeInfo);

            _importedStereotypes.Add(stereoType);

            return true;
        }

        /// <summary>
        /// Copies the parsed values and sets the fixed built-in flags shared by both
        /// create-or-update paths.
        /// </summary>
        private void UpdateStereotype(IStereoType stereoType, StereoTypeInfo stereotypeInfo)
        {
            stereoType.Name = stereotypeInfo.Name;
            stereoType.Uuid = stereotypeInfo.Uuid;
            stereoType.ObjectiFType = stereotypeInfo.ObjectifType;
            stereoType.Abstract = stereotypeInfo.Abstract;
            stereoType.InStepType = string.Empty;
            stereoType.Selectable = true;
            stereoType.Visible = true;
            stereoType.BuildIn = 1;
        }

        /// <summary>
        /// Adds or updates one property type per user property, fills its default value, and saves
        /// the type and its default property.
        /// </summary>
        private void CreateProperties(RiaSession session, IStereoType stereoType, StereoTypeInfo stereotypeInfo)
        {
            List<Guid> propertyTypeUuids = new List<Guid>();
            ISession nHibernateSession = session.GetNHibernateSession();
            foreach (UserPropertyInfo userPropertyInfo in stereotypeInfo.UserProperties)
            {
                IPropertyType propertyType = stereoType.GetOrCreatePropertyType(nHibernateSession, userPropertyInfo.Name, GetPropertyTypeType(userPropertyInfo));

                propertyType.IsBuildIn = true;
                propertyType.Uuid = userPropertyInfo.Uuid;
                IProperty property = propertyType.CreateDefaultValue();
                // Enum types get their default from the value list; every other type goes through
                // SetDefaultValue.
                if (propertyType.Type != PropertyTypeType.PTT_ENUMPROPERTY)
                {
                    SetDefaultValue(property, userPropertyInfo.DefaultValue);
                }
                else
                {
                    IEnumPropertyType enumPropertyType = (IEnumPropertyType)propertyType;
                    // Only values whose name is not yet on the type are created, so rerunning with
                    // the same list adds nothing.
                    foreach (string newVal in userPropertyInfo.EnumValues.Where(newVal => enumPropertyType.Values.All(enumVal => enumVal.Name != newVal)))
                    {
                        enumPropertyType.CreateValue(nHibernateSession, newVal);
                    }

                    // An existing default is kept; otherwise it is matched by name, and it stays
                    // null when DefaultValue is null or names no value.
                    if (property.ValueAsEnumValue == null)
                    {
                        property.ValueAsEnumValue = enumPropertyType.Values.FirstOrDefault(val => val.Name == userPropertyInfo.DefaultValue);
                    }
                }

                if (propertyType.Type == PropertyTypeType.PTT_BYTEARRAYPROPERTY && !string.IsNullOrEmpty(userPropertyInfo.Format))
                {
                    // Enum.Parse throws for a format name that is not a member of the target enum;
                    // an empty or missing Format leaves the format untouched.
                    propertyType.ByteArrayFormat = (ByteArrayFormat)Enum.Parse(typeof(ByteArrayFormat), userPropertyInfo.Format);
                }
                else if (propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY && !string.IsNullOrEmpty(userPropertyInfo.Format))
                {
                    propertyType.LargeTextFormat = (LargeTextFormat)Enum.Parse(typeof(LargeTextFormat), userPropertyInfo.Format);
                }

                propertyTypeUuids.Add(propertyType.Uuid);

                session.SaveOrUpdate(propertyType);
                session.SaveOrUpdate(property);
            }
        }

        /// <summary>
        /// Maps the Type attribute to a property kind. For example, Type "Color" with EnumValues
        /// Red and Green maps to PTT_ENUMPROPERTY, while the same type with no enum values falls
        /// back to PTT_STRINGPROPERTY.
        /// </summary>
        private PropertyTypeType GetPropertyTypeType(UserPropertyInfo userPropertyInfo)
        {
            switch (userPropertyInfo.Type)
            {
                case "Decision":
                    return PropertyTypeType.PTT_BOOLEANPROPERTY;
                case "LargeText":
                    return PropertyTypeType.PTT_LARGESTRINGPROPERTY;
                case "Number":
                    return PropertyTypeType.PTT_NUMERICPROPERTY;
                case "LargeBinary":
                    return PropertyTypeType.PTT_BYTEARRAYPROPERTY;
                case "DateTime":
                    return PropertyTypeType.PTT_DATETIMEPROPERTY;
                case "Text":
                    return PropertyTypeType.PTT_STRINGPROPERTY;
                case "Date":
                    return PropertyTypeType.PTT_DATEPROPERTY;
                case "FloatingPointNumber":
                    return PropertyTypeType.PTT_DOUBLEPROPERTY;
                case "ElementReference":
                    return PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY;
                case "ElementReferences":
                    return PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY;
                case "Link":
                    return PropertyTypeType.PTT_LINKPROPERTY;
                // An unknown or missing Type reaches here, including null, because a switch on a
                // null string goes to default; a listed name such as "Text" wins even when enum
                // values exist.
                default:
                    if (userPropertyInfo.EnumValues.Count > 0)
                    {
                        return PropertyTypeType.PTT_ENUMPROPERTY;
                    }

                    break;
            }

            return PropertyTypeType.PTT_STRINGPROPERTY;
        }

        /// <summary>
        /// Converts the raw DefaultValue string according to the property's type; a null value here
        /// comes from a user property without a DefaultValue element.
        /// </summary>
        private void SetDefaultValue(IProperty property, string value)
        {
            switch (property.PropertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    // bool.Parse accepts "true" or "false" in any case and throws on null or other
                    // text, so Decision properties need a DefaultValue element.
                    property.ValueAsBool = bool.Parse(value);
                    break;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    // long.Parse turns "42" into 42 and throws on null, decimals or out-of-range
                    // text, so Number properties need a whole-number default.
                    property.ValueAsLong = long.Parse(value);
                    break;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                    // These types keep the value produced by CreateDefaultValue.
                    break;
                default:
                    // Text, large text, date, floating point, reference and link types store the
                    // raw string, which may be null.
                    property.ValueAsString = value;
                    break;
            }
        }
    }
}
