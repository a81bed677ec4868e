/*
 * Builds the detail view for one replication import conflict by comparing the values an import
 * would write (source) with the values now persisted (target). QueryEntityConflictDetail is the
 * entry point: it reads the active EntitiesExportImport from the session and copies the summary
 * fields from the input. It then adds plain attribute differences from the matching
 * ConflictInformation, runs a property scan for each domain, diagram or dependency interface the
 * entity implements, and finally adds reference differences resolved through the import context's
 * XMI id mappings. Reflection reads property values by name, looking through domain entity
 * wrappers where needed, and CreateAttributeValueData turns each compared value into typed view
 * data.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    /// <summary>
    /// Stateless helper: every method receives the session, import and entities it works on, so
    /// calls share nothing between requests.
    /// </summary>
    public static class ConflictDetailBuilder
    {
        /// <summary>
        /// Requires the session to hold extended data under "ActiveExportImport" and throws
        /// ArgumentException otherwise; the result's Attributes and References hold only rows whose
        /// source and target differ.
        /// </summary>
        internal static ViewData QueryEntityConflictDetail(RiaSession session,
            ConflictEntityInformationData inputViewData)
        {
            EntitiesExportImport import;
            if (!session.TryGetExtendedSessionData("ActiveExportImport", out import))
            {
                throw new ArgumentException("ActiveExportImport is not set.");
            }

            // Both collections are created before any early return, so callers always get
            // non-null, possibly empty lists.
            var result = new ConflictEntityDetailViewData
            {
                Attributes = new ViewDataCollection<ConflictEntityAttributeViewData>(),
                References = new ViewDataCollection<ConflictEntityAttributeViewData>(),
                Name = inputViewData.Name,
                NameLocalizationKey = inputViewData.NameLocalizationKey,
                ConflictKind = inputViewData.ConflictKind,
                ConflictDescription = inputViewData.Description,
                IsInvalid = inputViewData.IsInvalid,
                IsDisabledWithInsufficientRights = inputViewData.IsDisabledWithInsufficientRights,
                ExistingOrCalculatedAccessKind = inputViewData.ExistingOrCalculatedAccessKind
            };

            // Without an identifier, for a General conflict, or when rights are insufficient, only
            // the copied header fields are returned and no entity is loaded.
            if (inputViewData.Identifier == null || result.ConflictKind == ConflictKind.General ||
                result.IsDisabledWithInsufficientRights)
                return result;

            // A missing conflict entry gives null, which skips attribute and reference comparison,
            // while the domain property scans below still run.
            var conflictInfo = import.ImportContext.EntitiesToMerge.FirstOrDefault(ci =>
                ci.ConflictInformationUuid == inputViewData.ConflictInfoUuid);
            if (conflictInfo != null)
            {
                QueryConflictingAttributes(import, conflictInfo, result);
            }

            // Wrappers are unwrapped so that GetType and the reflection lookups below see the
            // underlying instance.
            var conflictEntity = EntityService.QueryEntity(session, inputViewData.Identifier);

            if (conflictEntity is AbstractDomainEntityWrapper)
                conflictEntity = (conflictEntity as AbstractDomainEntityWrapper).GetInstance();

            var entityType = conflictEntity.GetType();
            
            var xmiId = inputViewData.XmiId;
            var parentId = inputViewData.ParentXmiId;

            // These are separate ifs rather than else-ifs, so an entity type that implements
            // several of the interfaces is scanned once for each matching property kind.
            if (ConflictEntityHelper.IsTypeOrSubTypeOf(entityType, typeof(IDomainElement)))
                QueryConflictingDomainProperties<IDomainElementProperty>(
                    session, xmiId, parentId, result, import, conflictEntity);

            if (ConflictEntityHelper.IsTypeOrSubTypeOf(entityType, typeof(IDiagramElement)))
                QueryConflictingDomainProperties<IDiagramElementProperty>(
                    session, xmiId, parentId, result, import, conflictEntity);

            if (ConflictEntityHelper.IsTypeOrSubTypeOf(entityType, typeof(IDomainDependency)))
                QueryConflictingDomainProperties<IDomainDependencyProperty>(
                    session, xmiId, parentId, result, import, conflictEntity);
            
            // Query references
            if(conflictInfo != null)
            {
                // The importer is chosen by the conflict's entity type; wrapper types are first
                // mapped to their wrapped entity type in GetImporter.
                var importer = GetImporter(import, conflictInfo.EntityType);
                var references = importer.GetReferences(
                    conflictInfo.Attributes, import.ImportContext);

                foreach (var referenceAttribute in references)
                {
                    var cdr = new ConflictEntityAttributeViewData
                    {
                        Name = referenceAttribute.Key
                    };

                    string xmiRef = referenceAttribute.Value;
                    NewEntityInformation newEntityInfo;
                    object sourceIdentifierStatus = null;

                    // The part before the first underscore must be a known entity type name, e.g.
                    // a reference "Task_42" gives "Task"; a reference without an underscore is
                    // used whole.
                    var entityTypeParts = xmiRef.Split('_');
                    var type = Ixtevo.RiaFramework.RiaServices.EntityService.GetKnownEntityTypes().FirstOrDefault(et => et.Name == entityTypeParts[0]);
                    if (type == null)
                    {
                        // An unknown type name stops the whole detail query with
                        // ArgumentNullException, the message passed as the parameter name.
                        throw new ArgumentNullException($"Type '{entityTypeParts[0]}' is not a known EntityType.");
                    }

                    // In case of general conflicts
                    if (import.ImportContext.XmiIdToNewEntityMapping.TryGetNewEntityByXmiId(xmiRef, out newEntityInfo))
                    {
                        // An entity created by this import shows its Name attribute; without one,
                        // the source value stays null.
                        if (newEntityInfo.Attributes.ContainsKey("Name"))
                        {
                            sourceIdentifierStatus = newEntityInfo.Attributes["Name"];
                        }
                    }
                    else
                    {
                        object entityId;
                        // An existing entity is loaded through its mapped id and shown by Name or
                        // Id; the mapped id is unboxed with (long), so it must be a boxed long.
                        if (import.ImportContext.XmiIdToEntityIdMapping.TryGetEntityIdByXmiId(xmiRef, out entityId))
                        {
                            sourceIdentifierStatus = GetReferenceValue(ConflictEntityHelper.LoadEntity(session, type, (long)entityId));
                        }
                    }

                    // GetProperty throws ArgumentException if neither the entity nor its wrapped
                    // instance has this property. GetReferenceValue never returns null, so an
                    // unresolved source (null) compared with an empty target ("") still counts as
                    // a difference.
                    var targetIdentifierStatus = GetReferenceValue(GetProperty(conflictEntity, cdr.Name));
                    if (Equals(sourceIdentifierStatus, targetIdentifierStatus))
                        continue;

                    var propertyInfo = GetEntityOrDomainPropertyInfo(conflictEntity, cdr.Name);
                    // The localization key stays null when no property of that name is found on
                    // the entity or its wrapped instance.
                    cdr.LocalizationKey = propertyInfo == null ? null : propertyInfo.ToLocalizationKey();
                    cdr.SourceValue = CreateAttributeValueData(sourceIdentifierStatus);
                    cdr.TargetValue = CreateAttributeValueData(targetIdentifierStatus);
                    result.References.Add(cdr);
                }
            }

            return result;
        }

        /// <summary>
        /// Displays conflicting attribute values of an entity in changeset viewer
        /// </summary>
        /// <param name="import">Import instance</param>
        /// <param name="conflictInfo">Conflict info</param>
        /// <param name="conflictDetail">Conflict details</param>
        private static void QueryConflictingAttributes(EntitiesExportImport import,
                                                       ConflictInformation conflictInfo,
                                                       ConflictEntityDetailViewData conflictDetail)
        {
            // The persisted side is loaded through EntityManager using the conflict's own type and
            // id, not the unwrapped entity used by the caller.
            var entity = EntityManager.Load(conflictInfo.EntityType, conflictInfo.EntityId, import.ImportContext);
            var importer = GetImporter(import, conflictInfo.EntityType);

            // The importer may return null here, meaning no attribute is ignored.
            var ignoreAttributes = importer.GetAttributesToIgnoreByUpdate(entity, import.ImportContext);

            // This is declared outside the loop and passed as out, so TryGetValue sets it anew for
            // each attribute.
            object importValue = null;
            // GetAttributes filters the raw conflict attributes; only the pairs it yields are
            // compared.
            foreach (var attribute in importer.GetAttributes(conflictInfo.Attributes, import.ImportContext))
            {
                var cda = new ConflictEntityAttributeViewData
                {
                    Name = attribute.Key
                };

                if (ignoreAttributes != null && ignoreAttributes.Contains(attribute.Key))
                {
                    // ignore attribute update
                    continue;
                }
                
                // The boolean result is not checked, so whatever the importer assigns to the out
                // value is compared even when conversion fails.
                importer.TryGetValue(attribute.Key, attribute.Value, import.ImportContext, out importValue);

                // Attributes without a public property of the same name on the loaded entity are
                // skipped without a row.
                var propertyInfo = GetPropertyInfo(entity, attribute.Key);
                if (propertyInfo == null)
                {
                    continue;
                }
                
                var persistedValue = propertyInfo.GetValue(entity, null);

                // Both null counts as equal; otherwise Equals is used, so a boxed int 5 against a
                // boxed long 5 is listed as a conflict because the boxed types differ.
                if ((importValue == null && persistedValue != null)
                    || (importValue != null && !importValue.Equals(persistedValue)))
                {
                    cda.LocalizationKey = propertyInfo.ToLocalizationKey();
                    cda.SourceValue = CreateAttributeValueData(importValue, propertyInfo);
                    cda.TargetValue = CreateAttributeValueData(persistedValue, propertyInfo);
                    conflictDetail.Attributes.Add(cda);
                }
            }
        }
        
        /// <summary>
        /// Finds the conflicts of property type T that belong to this entity and compares each one;
        /// the conflicts found depend on both the owner id suffix and the exact XMI path.
        /// </summary>
        private static void QueryConflictingDomainProperties<T>(
            RiaSession session,
            string conflictXmiId,
            string conflictInfoHierarchicalXmi,
            ConflictEntityDetailViewData conflictDetail,
            EntitiesExportImport import,
            object conflictEntity)
        {
            // Throws when the entity has no HierarchicalOwnerId, and the cast throws if that
            // property is not a string.
            var hierarchicalOwnerId = GetProperty<string>(conflictEntity, "HierarchicalOwnerId");
            // The XMI path is the parent's path, then this element's id, then a comma, e.g. parent
            // "A," and id "B" give "A,B,".
            var parentHierarchicalXmiId = conflictInfoHierarchicalXmi + conflictXmiId + ",";
            
            foreach (
                var domainElementPropertyConflictInfo in
                    import.ImportContext.EntitiesToMerge.Where(
                        ci =>
                            ci.EntityType == typeof (T) &&
                            ci.ParentElementHierarchicalEntityId.EndsWith(hierarchicalOwnerId) &&
                            ci.ParentIdentifier.HierarchicalXmiId == parentHierarchicalXmiId)
                        .ToList())
            {
                QueryConflictingDomainElementPropertyAttributes(
                    session,
                    import, conflictEntity,
                    domainElementPropertyConflictInfo,
                    conflictDetail);
            }
        }

        /// <summary>
        /// Displays conflicting attribute values of a domain element property in changeset viewer
        /// </summary>
        /// <param name="session">RiaSession instance</param>
        /// <param name="import">Import instance</param>
        /// <param name="element">an entity element like IDomainElement or IDomainDependency</param>
        /// <param name="conflictInfo">Conflict info</param>
        /// <param name="conflictDetail">Conflict details</param>
        private static void QueryConflictingDomainElementPropertyAttributes(RiaSession session,
                                                                            EntitiesExportImport import,
                                                                            object element,
                                                                            ConflictInformation conflictInfo,
                                                                            ConflictEntityDetailViewData
                                                                            conflictDetail)
        {
            // If the element implements none of the three interfaces, entity and subTypeName stay
            // null.
            object entity = null;
            string subTypeName = null;

            var domainElement = element as IDomainElement;
            if (domainElement != null)
            {
                subTypeName = domainElement.SubtypeName;
                entity = EntityService.GetWrapperInstance(session, subTypeName, domainElement);
            }
            else
            {
                var diagramElement = element as IDiagramElement;
                if (diagramElement != null)
                {
                    subTypeName = diagramElement.SubtypeName;
                    entity = EntityService.GetWrapperInstance(session, subTypeName, diagramElement);
                }
                else
                {
                    var domainDependency = element as IDomainDependency;
                    if (domainDependency != null)
                    {
                        subTypeName = domainDependency.SubtypeName;
                        entity = EntityService.GetWrapperInstance(session, subTypeName, domainDependency);
                    }
                }
            }

            var importer = GetImporter(import, conflictInfo.EntityType);

            string targetPropertyName;
            // A property deleted in the source has no PropertyName attribute, so the name is taken
            // from the persisted property whose Id equals the conflict's EntityId.
            if (conflictInfo.ConflictKind == XmiImportConflictKind.DeletedInSource)
            {
                if (entity == null || !TryGetPropertyName(element, conflictInfo.EntityId, out targetPropertyName))
                {
                    return;
                }
            }
            else if (!conflictInfo.Attributes.TryGetValue("PropertyName", out targetPropertyName))
            {
                return;
            }

            // The ignore list is computed for the wrapper instance, not for the raw element.
            var ignoreAttributes = importer.GetAttributesToIgnoreByUpdate(entity, import.ImportContext);
            if (ignoreAttributes != null && ignoreAttributes.Contains(targetPropertyName))
            {
                return;
            }

            // Null when the wrapper has no such property; both builders below return early on a
            // null PropertyInfo.
            var targetPropertyInfo = GetPropertyInfo(entity, targetPropertyName);

            // Properties that hold a domain reference are compared by the referenced element's
            // name; all others are compared by value.
            if (ConflictEntityHelper.IsDomainReferenceAsValueProperty(targetPropertyInfo))
            {
                CreateReferenceDomainPropertyConflict(
                    session,
                    conflictDetail, import, importer, conflictInfo, entity, subTypeName, targetPropertyInfo);
            }
            else
            {
                CreateDomainPropertyConflict(
                    conflictDetail, import, importer, conflictInfo,
                    entity, subTypeName, targetPropertyInfo);
            }
        }
        
        /// <summary>
        /// Compares the name of the element the import references with the name of the element now
        /// held by the property, and adds a References row when they differ.
        /// </summary>
        private static void CreateReferenceDomainPropertyConflict(
            RiaSession session,
            ConflictEntityDetailViewData conflictDetail,
            EntitiesExportImport import,
            IEntityImport importer,
            ConflictInformation conflictInfo,
            object conflictEntity,
            string subTypeName,
            PropertyInfo targetPropertyInfo)
        {
            if (targetPropertyInfo == null)
            {
                return;
            }

            var cdr = new ConflictEntityAttributeViewData { Name = targetPropertyInfo.Name };

            // Target Entity values
            object targetWrapperValue = null;
            // An absent "ValueAsReference" key gives a default pair whose Value is null, so it is
            // treated like an empty value.
            var refAttribute = conflictInfo.Attributes.FirstOrDefault(i => i.Key == "ValueAsReference");
            // value of AttributeValueAsReference could be empty, ignoring
            if (!string.IsNullOrWhiteSpace(refAttribute.Value))
            {
                string xmiRef = refAttribute.Value;
                
                var entityTypeParts = xmiRef.Split('_');
                var type = EntityService.GetKnownEntityTypes().FirstOrDefault(et => et.Name == entityTypeParts[0]);
                if (type == null)
                {
                    throw new ArgumentNullException($"Type '{entityTypeParts[0]}' is not a known EntityType.");
                }
                // In case of general conflicts
                NewEntityInformation newEntityInfo;
                // Same lookup order as in QueryEntityConflictDetail: new entities by their Name
                // attribute first, then existing entities loaded by mapped id.
                if (import.ImportContext.XmiIdToNewEntityMapping.TryGetNewEntityByXmiId(xmiRef, out newEntityInfo))
                {
                    string name;
                    if (newEntityInfo.Attributes.TryGetValue("Name", out name))
                    {
                        targetWrapperValue = name;
                    }
                }
                else
                {
                    object entityId;
                    if (import.ImportContext.XmiIdToEntityIdMapping.TryGetEntityIdByXmiId(xmiRef, out entityId))
                    {
                        targetWrapperValue =
                            GetReferenceValue(ConflictEntityHelper.LoadEntity(session, type, (long)entityId));
                    }
                }
            }

            // Source Wrapper values
            var sourceValue = targetPropertyInfo.GetValue(conflictEntity, null);
            // Values that cannot be cast to IElement yield a null persisted name.
            IElement sourceElement = null;
            if (sourceValue != null)
                sourceValue.TryCastToIElement(out sourceElement);
            var sourceWrapperValue = sourceElement != null ? sourceElement.Name : null;
            
            // Skips the row when both names are null or the import-side name equals the persisted
            // name.
            if ((targetWrapperValue == null && sourceWrapperValue == null) ||
                (targetWrapperValue != null && targetWrapperValue.Equals(sourceWrapperValue)))
            {
                return;
            }

            cdr.LocalizationKey = MetamodelLocalizationExtension.ToLocalizationKey(subTypeName, targetPropertyInfo.Name);
            // The import-side name fills SourceValue and the persisted name fills TargetValue, the
            // same orientation as the other rows.
            cdr.SourceValue = CreateAttributeValueData(targetWrapperValue, targetPropertyInfo);
            cdr.TargetValue = CreateAttributeValueData(sourceWrapperValue, targetPropertyInfo);
            conflictDetail.References.Add(cdr);
        }
        
        /// <summary>
        /// Compares every importer attribute whose key begins with "ValueAs" with the same
        /// persisted property, so several such keys can add several rows with the same Name.
        /// </summary>
        private static void CreateDomainPropertyConflict(
            ConflictEntityDetailViewData conflictDetail,
            EntitiesExportImport import,
            IEntityImport importer,
            ConflictInformation conflictInfo,
            object conflictEntity,
            string subTypeName,
            PropertyInfo targetPropertyInfo)
        {
            if (targetPropertyInfo == null)
            {
                return;
            }

            var valueAttributes = importer.GetAttributes(conflictInfo.Attributes, import.ImportContext)
                .Where(kvp => kvp.Key.StartsWith("ValueAs"));

            object importValue = null;
            foreach (var valueAttribute in valueAttributes)
            {
                var cda = new ConflictEntityAttributeViewData { Name = targetPropertyInfo.Name };
                // As above, the conversion result is ignored and the out value is compared as
                // assigned.
                importer.TryGetValue(valueAttribute.Key, valueAttribute.Value, import.ImportContext, out importValue);

                // Read inside the loop, but it is the same property on the same entity every time.
                var persistedValue = targetPropertyInfo.GetValue(conflictEntity, null);

                if ((importValue == null && persistedValue != null)
                    || (importValue != null && !importValue.Equals(persistedValue)))
                {
                    cda.LocalizationKey = MetamodelLocalizationExtension.ToLocalizationKey(subTypeName, targetPropertyInfo.Name);
                    cda.SourceValue = CreateAttributeValueData(importValue, targetPropertyInfo);
                    cda.TargetValue = CreateAttributeValueData(persistedValue, targetPropertyInfo);
                    conflictDetail.Attributes.Add(cda);
                }
            }
        }

        /// <summary>
        /// Classifies the value in order: null, bool, DateTime, byte array, then any other value
        /// via ToString. A null value returns an empty view data with no kind or value set.
        /// </summary>
        internal static ConflictEntityAttributeValueViewData CreateAttributeValueData(object value, PropertyInfo property)
        {
            var returnValue = new ConflictEntityAttributeValueViewData();
            if (value == null)
            {
                return returnValue;
            }
            
            if (value is bool)
            {
                var boolValue = (bool) value;
                returnValue.PropertyTypeKind = PropertyTypeKind.Boolean;
                returnValue.ValueAsBool = boolValue;
            }
            else if (value is DateTime)
            {
                var dateTimeValue = (DateTime) value;
                returnValue.PropertyTypeKind = PropertyTypeKind.DateTime;
                returnValue.ValueAsDateTime = dateTimeValue;
            }
            else
            {
                var byteArrayValue = value as byte[];
                if (byteArrayValue != null)
                {
                    // A byte array whose property lacks ByteArrayFormatAttribute is returned with
                    // no kind or value set.
                    if (property != null)
                    {
                        var byteArrayFormatAttribute = ByteArrayFormatAttribute.GetFromType(property);
                        if (byteArrayFormatAttribute != null)
                        {
                            // Enum.Parse throws ArgumentException if the attribute's Type text is
                            // not a ByteArrayFormat name.
                            var byteArrayFormat = (ByteArrayFormat)Enum.Parse(typeof(ByteArrayFormat), byteArrayFormatAttribute.Type);

                            switch (byteArrayFormat)
                            {
                                case ByteArrayFormat.Image:
                                    returnValue.PropertyTypeKind = PropertyTypeKind.Picture;
                                    returnValue.ValueAsByteArray = byteArrayValue;
                                    break;
                                case ByteArrayFormat.Document:
                                    returnValue.PropertyTypeKind = PropertyTypeKind.ByteArray;
                                    returnValue.ValueAsByteArray = byteArrayValue;
                                    break;
                                default:
                                    returnValue.PropertyTypeKind = PropertyTypeKind.LocalizedString;
                                    // The bytes are not passed on; the LocalizedString kind
                                    // carries the fixed text "BinaryFile" instead.
                                    returnValue.ValueAsString = "BinaryFile";
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Without a PropertyInfo, as with the one-argument overload, every byte
                        // array is shown as "BinaryFile".
                        returnValue.PropertyTypeKind = PropertyTypeKind.LocalizedString;
                        returnValue.ValueAsString = "BinaryFile";
                    }
                }
                else
                {
                    var stringValue = value.ToString();
                    // Text beginning with the RTF header marks rich text, e.g. "{\rtf1\ansi x}"
                    // becomes RichText while "plain" becomes Text; the check is case-sensitive.
                    returnValue.PropertyTypeKind = stringValue.StartsWith(@"{\rtf") ? PropertyTypeKind.RichText : PropertyTypeKind.Text;
                    returnValue.ValueAsString = stringValue;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Used for reference values, which have no PropertyInfo, so byte arrays become
        /// "BinaryFile".
        /// </summary>
        private static ConflictEntityAttributeValueViewData CreateAttributeValueData(object value)
        {
            return CreateAttributeValueData(value, null);
        }

        /// <summary>
        /// Returns true only when entityId's text parses as a long and a property with that Id and
        /// a non-null PropertyName exists on the element.
        /// </summary>
        private static bool TryGetPropertyName(object conflictEntity, object entityId, out string propertyName)
        {
            long propertyId;
            propertyName = null;

            // Non-numeric ids, e.g. "abc", fail here; a null entityId throws
            // NullReferenceException on ToString.
            if (!long.TryParse(entityId.ToString(), out propertyId))
            {
                return false;
            }

            var domainElement = conflictEntity as IDomainElement;
            if (domainElement != null)
            {
                var domainElementProperty =
                    domainElement.DomainElementProperties.FirstOrDefault(p => p.Id == propertyId);
                propertyName = domainElementProperty != null ? domainElementProperty.PropertyName : null;
            }
            else
            {
                var diagramElement = conflictEntity as IDiagramElement;
                if (diagramElement != null)
                {
                    var diagramElementProperty =
                        diagramElement.DiagramElementProperties.FirstOrDefault(p => p.Id == propertyId);
                    propertyName = diagramElementProperty != null ? diagramElementProperty.PropertyName : null;
                }
                else
                {
                    var domainDependency = conflictEntity as IDomainDependency;
                    if (domainDependency != null)
                    {
                        var domainDependencyProperty =
                            domainDependency.DomainDependencyProperties.FirstOrDefault(p => p.Id == propertyId);
                        propertyName = domainDependencyProperty != null ? domainDependencyProperty.PropertyName : null;
                    }
                }
            }

            return propertyName != null;
        }

        /// <summary>
        /// Prefers the public Name property, then Id, as text; a null entity, a null value or
        /// neither property gives an empty string, so an entity whose Name is null returns "" even
        /// if it has an Id.
        /// </summary>
        private static string GetReferenceValue(object entity)
        {
            if (entity == null)
            {
                return string.Empty;
            }

            var entityType = entity.GetType();
            var propertyInfo = entityType.GetProperty("Name");

            if (propertyInfo != null)
            {
                var name = propertyInfo.GetValue(entity, null);
                if (name == null)
                {
                    return string.Empty;
                }

                return name.ToString();
            }

            propertyInfo = entityType.GetProperty("Id");

            if (propertyInfo != null)
            {
                var id = propertyInfo.GetValue(entity, null);
                if (id == null)
                {
                    return string.Empty;
                }

                return id.ToString();
            }
            
            return string.Empty;
        }
        
        /// <summary>
        /// Wrapper types are mapped to their wrapped entity type via DomainEntityWrapperAttribute,
        /// because the importer is looked up by that type.
        /// </summary>
        private static IEntityImport GetImporter(EntitiesExportImport import, Type entityType)
        {
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityType))
            {
                var attribute = DomainEntityWrapperAttribute.GetFromType(entityType);
                if (attribute == null)
                {
                    // A wrapper type without the attribute throws ArgumentNullException with this
                    // message as the parameter name.
                    throw new ArgumentNullException("DomainEntityWrapperAttribute on EntityType '" + entityType.FullName + "' not found.");
                }
                
                entityType = attribute.EntityType;
            }
            
            return import.ImportContext.GetImporterInstance(entityType);
        }

        /// <summary>
        /// Looks only at public instance properties of the runtime type; returns null when the name
        /// is not found, and the entity must not be null.
        /// </summary>
        private static PropertyInfo GetPropertyInfo(object entity, string propertyName)
        {
            return entity.GetType().GetProperty(propertyName);
        }

        private static T GetProperty<T>(object entity, string propertyName)
        {
            // Throws InvalidCastException when the value is not a T; a null value casts to null
            // for reference types.
            return (T)GetProperty(entity, propertyName);
        }

        /// <summary>
        /// Looks on the object first, then on a wrapper's instance; throws ArgumentException naming
        /// the property and type when neither has it.
        /// </summary>
        private static object GetProperty(object entity, string propertyName)
        {
            var propertyInfo = entity.GetType().GetProperty(propertyName);
            if (propertyInfo != null)
            {
                return propertyInfo.GetValue(entity, null);
            }
            
            var wrapper = entity as IDomainEntityWrapper;
            if (wrapper != null)
            {
                propertyInfo = wrapper.GetInstance().GetType().GetProperty(propertyName);
                if (propertyInfo != null)
                {
                    return propertyInfo.GetValue(wrapper.GetInstance(), null);
                }
            }

            throw new ArgumentException("Couldn't find property '" + propertyName + "' on entity '" + entity.GetType().Name + "'.");
        }
        
        /// <summary>
        /// Same lookup order as GetProperty, but returns null instead of throwing when the property
        /// is not found.
        /// </summary>
        private static PropertyInfo GetEntityOrDomainPropertyInfo(object entity, string propertyName)
        {
            var propertyInfo = entity.GetType().GetProperty(propertyName);
            if (propertyInfo != null)
            {
                return propertyInfo;
            }
            
            var wrapper = entity as IDomainEntityWrapper;
            if (wrapper != null)
            {
                return wrapper.GetInstance().GetType().GetProperty(propertyName);
            }

            return null;
        }
    }
}
