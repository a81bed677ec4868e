/*
 * Builds the detail view of one XMI merge conflict. It reads the active compare context from the
 * session, finds the matching conflict and adds attribute and reference rows only where the two
 * sides differ. The conflicting entity's persistent attributes and references are compared first.
 * For ChildChanged conflicts it also compares embedded values, such as an element's position, and
 * the values held by domain, diagram or dependency property child entities. Raw XMI strings are
 * parsed by the importer registered for the type before they are compared. In every row,
 * SourceValue comes from the XmiDictionaryOfRevision side and TargetValue from the conflict's own
 * attributes or the XmiDictionaryOfOriginalOrRevision side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare
{
    internal static class XmiConflictDetailBuilder
    {
        /// <summary>
        /// Needs the compare context stored in the session under "ActiveXmiConflictInformation" and
        /// throws ArgumentException when it is absent. Header fields are copied unchanged from the
        /// input, and the helpers only append rows. An entity with no differences therefore yields
        /// a detail whose Attributes and References collections are empty.
        /// </summary>
        internal static ViewData QueryEntityConflictDetail(RiaSession session, ConflictEntityInformationData inputViewData)
        {
            var sessionExtSuccess = session.TryGetExtendedSessionData("ActiveXmiConflictInformation", out ActiveXmiConflictInformation compareContext);
            if (!sessionExtSuccess)
            {
                throw new ArgumentException("ActiveXmiConflictInformation is not set.");
            }

            var conflictDetail = new ConflictEntityDetailViewData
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
            // The conflict is matched by ConflictInfoUuid. The as-cast yields null both when no
            // entry matches and when the match is not an XmiConflictInformation, and then the
            // attribute and reference rows are skipped.
            var conflictInfo = compareContext.Import.ImportContext.EntitiesToMerge
                .FirstOrDefault(ci => ci.ConflictInformationUuid == inputViewData.ConflictInfoUuid) as XmiConflictInformation;
            if (conflictInfo != null)
            {
                QueryConflictPersistentAttributes(compareContext, conflictInfo, conflictDetail);
                QueryConflictReferences(compareContext, conflictInfo, conflictDetail);
            }

            // Runs even without a matching conflict, because it looks up the entity by the input's
            // XmiId rather than through the conflict.
            QueryConflictDomainProperties(compareContext, inputViewData, conflictDetail);

            return conflictDetail;
        }

        /// <summary>
        /// Compares each raw attribute on the conflict with the same attribute on the entity stored
        /// under the conflict's RevisionXmiId in XmiDictionaryOfRevision. If that entity is
        /// missing, no rows are added.
        /// </summary>
        private static void QueryConflictPersistentAttributes(ActiveXmiConflictInformation compareContext, XmiConflictInformation conflictInfo,
            ConflictEntityDetailViewData conflictDetail)
        {
            if (conflictInfo == null || !compareContext.XmiDictionaryOfRevision.TryGetEntityByXmiId(conflictInfo.RevisionXmiId, out XmiEntityInformation revisionContextEntityInfo))
            {
                return;
            }

            // The importer is looked up by the entity's CLR type name and turns raw attribute
            // strings into typed property values.
            var revisionImporter = compareContext.Import.ImportContext.GetImporterInstanceByName(conflictInfo.EntityType.Name);

            foreach (var attribute in conflictInfo.Attributes)
            {
                // Attributes with no matching public property on the entity type are skipped, so
                // only real properties get a row and a localization key.
                var propInfo = conflictInfo.EntityType.GetProperty(attribute.Key);
                if (propInfo == null)
                {
                    continue;
                }

                var attrViewData = new ConflictEntityAttributeViewData { Name = attribute.Key };
                object originalEntityPropertyValue = null;
                object revisionEntityPropertyValue = null;

                // Conflict information contains parsed raw attribute values as strings
                revisionImporter.TryGetValue(attribute.Key, attribute.Value, compareContext.Import.ImportContext, out revisionEntityPropertyValue);

                // Try to resolve the original entity property value by parsing raw attribute value as string
                if (revisionContextEntityInfo.Attributes.TryGetValue(attribute.Key, out string originalAttributeValue))
                {
                    // If the revision entity lacks the attribute, originalEntityPropertyValue
                    // stays null. The bool returned by TryGetValue is not checked, so the
                    // comparison uses whatever each out parameter holds.
                    revisionImporter.TryGetValue(attribute.Key, originalAttributeValue, compareContext.Import.ImportContext, out originalEntityPropertyValue);
                }

                // Parsed values are compared with object.Equals, so only the parsed values matter,
                // not their raw text. For example, null against 3 adds a row, 3 against 3 adds
                // none, and null against null adds none.
                if ((originalEntityPropertyValue == null && revisionEntityPropertyValue != null) ||
                    (originalEntityPropertyValue != null && !originalEntityPropertyValue.Equals(revisionEntityPropertyValue)))
                {
                    attrViewData.LocalizationKey = propInfo.ToLocalizationKey();
                    // SourceValue receives the value read from the revision dictionary entity, and
                    // TargetValue receives the value parsed from the conflict's own attributes.
                    attrViewData.SourceValue = ConflictDetailBuilder.CreateAttributeValueData(originalEntityPropertyValue, propInfo);
                    attrViewData.TargetValue = ConflictDetailBuilder.CreateAttributeValueData(revisionEntityPropertyValue, propInfo);
                    conflictDetail.Attributes.Add(attrViewData);
                }
            }
        }

        /// <summary>
        /// Compares every reference name the importer reports. One side is the revision entity
        /// found by RevisionXmiId, the other the entity found by the conflict's XmiId in
        /// XmiDictionaryOfOriginalOrRevision. Both lookups must succeed, or no rows are added.
        /// </summary>
        private static void QueryConflictReferences(ActiveXmiConflictInformation compareContext, XmiConflictInformation conflictInfo,
            ConflictEntityDetailViewData conflictDetail)
        {
            if (conflictInfo == null || !compareContext.XmiDictionaryOfRevision.TryGetEntityByXmiId(conflictInfo.RevisionXmiId, out XmiEntityInformation revisionContextEntityInfo)
                                     || !compareContext.XmiDictionaryOfOriginalOrRevision.TryGetEntityByXmiId(conflictInfo.XmiId, out XmiEntityInformation originalOrRevisionContextEntityInfo))
            {
                return;
            }

            // The domain type serves only as a fallback source of the localization key for
            // references that the entity type itself does not declare.
            var domainEntityType = compareContext.GetDomainType(conflictInfo.Attributes);
            var importer = compareContext.Import.ImportContext.GetImporterInstanceByName(conflictInfo.EntityType.Name);
            var referenceNames = importer.GetReferenceNames(compareContext.Import.ImportContext);
            foreach (var referenceName in referenceNames)
            {
                var revisionReferenceEntiity = XmiHelper.GetReference(compareContext.XmiDictionaryOfRevision, revisionContextEntityInfo.Attributes, referenceName);
                var originalReferenceEntiity = XmiHelper.GetReference(compareContext.XmiDictionaryOfOriginalOrRevision, originalOrRevisionContextEntityInfo.Attributes, referenceName);
                // Neither side points at an entity, so there is nothing to compare for this
                // reference.
                if (revisionReferenceEntiity == null && originalReferenceEntiity == null)
                {
                    continue;
                }

                string revisionReferenceId = null;
                string revisionReferenceDetail = null;
                if (revisionReferenceEntiity != null)
                {
                    revisionReferenceId = revisionReferenceEntiity.Uuid;
                    revisionReferenceDetail = XmiAttributeHelper.GetNameAttribute(revisionReferenceEntiity.Attributes);
                }

                string originalReferenceId = null;
                string originalReferenceDetail = null;
                if (originalReferenceEntiity != null)
                {
                    originalReferenceId = originalReferenceEntiity.Uuid;
                    originalReferenceDetail = XmiAttributeHelper.GetNameAttribute(originalReferenceEntiity.Attributes);
                }

                // References are compared by the Uuid of the referenced entity, not by its name. A
                // reference present on one side only (an id against null) counts as a change, and
                // the row shows the name attributes of both targets.
                if (revisionReferenceId != originalReferenceId)
                {
                    var refAttrViewData = new ConflictEntityAttributeViewData
                    {
                        Name = referenceName,
                        LocalizationKey = GetReferenceLocalizationKey(conflictInfo.EntityType, domainEntityType, referenceName),
                        SourceValue = ConflictDetailBuilder.CreateAttributeValueData(revisionReferenceDetail, null),
                        TargetValue = ConflictDetailBuilder.CreateAttributeValueData(originalReferenceDetail, null),
                    };
                    conflictDetail.References.Add(refAttrViewData);
                }
            }
        }

        private static void QueryConflictDomainProperties(ActiveXmiConflictInformation compareContext, ConflictEntityInformationData inputViewData,
            ConflictEntityDetailViewData conflictDetail)
        {
            // Only ChildChanged conflicts are examined here. The entity is found by the input's
            // XmiId in XmiDictionaryOfOriginalOrRevision and must have a resolved EntityType.
            if (inputViewData.ConflictKind != ConflictKind.ChildChanged)
            {
                return;
            }

            if (!compareContext.XmiDictionaryOfOriginalOrRevision.TryGetEntityByXmiId(inputViewData.XmiId, out XmiEntityInformation contextEntityInfo))
            {
                return;
            }

            if (contextEntityInfo.EntityType == null)
            {
                return;
            }

            // Query embedded properties such as Element.Position
            if (ConflictEntityHelper.IsTypeOrSubTypeOf(contextEntityInfo.EntityType, typeof(IElement)))
            {
                // This check runs independently of the domain checks below, so an IElement that is
                // also a domain element can get both a position row and domain property rows.
                QueryConflictingEmbeddedProperty<ElementPosition>(compareContext, contextEntityInfo, conflictDetail, "Position");
            }

            var isDomainElementChildEntity = ConflictEntityHelper.IsTypeOrSubTypeOf(contextEntityInfo.EntityType, typeof(IDomainElement));
            var isDomainDependencyChildEntity = ConflictEntityHelper.IsTypeOrSubTypeOf(contextEntityInfo.EntityType, typeof(IDomainDependency));
            var isDiagramElementChildEntity = ConflictEntityHelper.IsTypeOrSubTypeOf(contextEntityInfo.EntityType, typeof(IDiagramElement));
            // Not a domain property relevant entity
            if (!(isDomainElementChildEntity || isDomainDependencyChildEntity || isDiagramElementChildEntity))
            {
                return;
            }

            // Resolve the domain entity type as wrapper type
            var domainEntityType = compareContext.GetDomainType(contextEntityInfo.Attributes);
            if (domainEntityType == null)
            {
                return;
            }

            // Query specific domain properties of an IDomainElement, i.e. IDomainElementProperty
            if (isDomainElementChildEntity)
            {
                // The checks run in a fixed order: domain element, then diagram element, then
                // dependency. Because of the early returns, a type that implements several of
                // these interfaces is queried only as its first match.
                QueryConflictingDomainProperties<IDomainElementProperty>(compareContext, contextEntityInfo, domainEntityType, conflictDetail);
                return;
            }

            // Query specific diagram element properties of an IDiagramElement, i.e. IDiagramElementProperty
            if (isDiagramElementChildEntity)
            {
                QueryConflictingDomainProperties<IDiagramElementProperty>(compareContext, contextEntityInfo, domainEntityType, conflictDetail);
                return;
            }

            // Query specific domain properties of an IDomainDependency, i.e. IDomainDependencyProperty
            QueryConflictingDomainProperties<IDomainDependencyProperty>(compareContext, contextEntityInfo, domainEntityType, conflictDetail);
        }

        /// <summary>
        /// Checks if the embedded property has changed, enriches <see cref="ConflictEntityDetailViewData"/> with property meta information, original and revision value
        /// in case of a change.
        /// </summary>
        /// <typeparam name="T">The embedded type; e.g. ElementPosition.</typeparam>
        /// <param name="compareContext">Defines the compare context.</param>
        /// <param name="contextParentEntityInfo">Defines the parent context entity information.</param>
        /// <param name="conflictDetail">Defines the conflict detail view data model to preserve the compare result.</param>
        /// <param name="embeddedPropertyName">Defines the embedded property name to check.</param>
        private static void QueryConflictingEmbeddedProperty<T>(ActiveXmiConflictInformation compareContext, XmiEntityInformation contextParentEntityInfo,
            ConflictEntityDetailViewData conflictDetail, string embeddedPropertyName)
        {
            // The simple name of T serves both for the importer lookup and as the type part of the
            // localization key.
            var conflictEntityType = typeof(T).Name;
            var conflictEntityWrapper = typeof(T).Name;
            var importer = compareContext.Import.ImportContext.GetImporterInstanceByName(conflictEntityType);
            // If no importer is registered under that name, the embedded type is not handled and
            // nothing is compared.
            if (importer == null)
            {
                return;
            }

            var childConflicts = GetChildConflicts<T>(compareContext, contextParentEntityInfo);
            if (childConflicts.Count == 0)
            {
                return;
            }

            string revisionEntityEmbeddedPropertyValue = null;
            string originalEmbeddedPropertyValue = null;
            // A DeletedInTarget conflict (the first, if there are several) supplies both values
            // from one child. The revision value comes from its RevisionXmiId in the revision map,
            // and the original value from its XmiId in the original-or-revision map.
            var createConflict = childConflicts.FirstOrDefault(c => c.ConflictKind == XmiImportConflictKind.DeletedInTarget);
            if (createConflict != null)
            {
                // There is a create conflict, that means query both values of the create conflict
                revisionEntityEmbeddedPropertyValue =
                    GetEmbeddedPropertyValue(createConflict.RevisionXmiId, compareContext.XmiDictionaryOfRevision, embeddedPropertyName);
                originalEmbeddedPropertyValue =
                    GetEmbeddedPropertyValue(createConflict.XmiId, compareContext.XmiDictionaryOfOriginalOrRevision, embeddedPropertyName);
            }
            else
            {
                // Update or error conflict only, that means query both values
                revisionEntityEmbeddedPropertyValue = GetEmbeddedPropertyValue(compareContext, childConflicts, true, embeddedPropertyName);
                // Here the two values may come from different conflicts: the first one with a
                // non-blank RevisionXmiId, and the first one with a non-blank XmiId.
                originalEmbeddedPropertyValue = GetEmbeddedPropertyValue(compareContext, childConflicts, false, embeddedPropertyName);
            }

            // If both have the same value or both have no value it is not a conflict
            if ((revisionEntityEmbeddedPropertyValue == null && originalEmbeddedPropertyValue == null) ||
                (revisionEntityEmbeddedPropertyValue != null && revisionEntityEmbeddedPropertyValue.Equals(originalEmbeddedPropertyValue)))
            {
                return;
            }

            // The comparison is plain string equality on raw XMI text. Both helpers return
            // string.Empty rather than null for anything missing, so a value absent on both sides
            // adds no row, while an empty string against a non-empty value adds one.
            var embeddedAttrViewData = new ConflictEntityAttributeViewData
            {
                Name = embeddedPropertyName,
                LocalizationKey = MetamodelLocalizationExtension.ToLocalizationKey(conflictEntityWrapper, embeddedPropertyName),
                SourceValue = ConflictDetailBuilder.CreateAttributeValueData(revisionEntityEmbeddedPropertyValue, null),
                TargetValue = ConflictDetailBuilder.CreateAttributeValueData(originalEmbeddedPropertyValue, null),
            };
            conflictDetail.Attributes.Add(embeddedAttrViewData);
        }

        /// <summary>
        /// Checks if the domain wrapper property has changed, enriches <see cref="ConflictEntityDetailViewData"/> with domain property meta
        /// information, original and revision value in case of a change.
        /// </summary>
        /// <typeparam name="T">
        /// The specific domain wrapper type; e.g. IDomainElementProperty, IDomainDependencyProperty or IDiagramElementProperty.
        /// </typeparam>
        /// <param name="compareContext">Defines the compare context.</param>
        /// <param name="contextParentEntityInfo">Defines the parent context entity information.</param>
        /// <param name="domainEntityWrapperType">Defines the domain wrapper type.</param>
        /// <param name="conflictDetail">Defines the conflict detail view data model to preserve the compare result.</param>
        private static void QueryConflictingDomainProperties<T>(ActiveXmiConflictInformation compareContext, XmiEntityInformation contextParentEntityInfo,
            Type domainEntityWrapperType, ConflictEntityDetailViewData conflictDetail)
        {
            // The importer gates the whole query and is also used below to parse the "ValueAs"
            // attributes.
            var importer = compareContext.Import.ImportContext.GetImporterInstanceByName(typeof(T).Name);
            if (importer == null)
            {
                return;
            }

            // Each direct child conflict of type T stands for one property of the parent entity.
            // The property's name is read from the child's property-name attribute and skipped
            // when blank.
            foreach (var childConflict in GetChildConflicts<T>(compareContext, contextParentEntityInfo))
            {
                var domainElementPropertyName = XmiAttributeHelper.GetPropertyNameAttribute(childConflict.Attributes);
                if (string.IsNullOrWhiteSpace(domainElementPropertyName))
                {
                    continue;
                }

                // Determine the property info of the domain wrapper property; e.g. IDomainBusinessObject.IsFrameworkType
                var domainPropInfo = domainEntityWrapperType.GetProperty(domainElementPropertyName);
                if (domainPropInfo == null)
                {
                    continue;
                }

                // Properties of the reference-as-value kind keep an entity reference in the
                // "ValueAsReference" attribute and are compared by target Uuid, as in
                // QueryConflictReferences. All other properties are compared value by value.
                var domainReferenceAsValue = ConflictEntityHelper.IsDomainReferenceAsValueProperty(domainPropInfo);
                XmiEntityInformation revisionContextEntityInfo = null;
                // The revision side is resolved only when the child conflict has a RevisionXmiId.
                // Otherwise revisionContextEntityInfo stays null.
                if (!string.IsNullOrWhiteSpace(childConflict.RevisionXmiId))
                {
                    compareContext.XmiDictionaryOfRevision.TryGetEntityByXmiId(childConflict.RevisionXmiId, out revisionContextEntityInfo);
                }

                if (domainReferenceAsValue)
                {
                    // ValueAsReference reference needs to be resolved
                    var revisionValueAsReferenceEntity = revisionContextEntityInfo != null
                        ? XmiHelper.GetReference(compareContext.XmiDictionaryOfRevision, revisionContextEntityInfo.Attributes, "ValueAsReference")
                        : null;
                    // The original side is resolved from the conflict's own attributes against the
                    // original-or-revision map, so it works even when no revision entity exists.
                    var originalValueAsReferenceEntity = XmiHelper.GetReference(compareContext.XmiDictionaryOfOriginalOrRevision, childConflict.Attributes, "ValueAsReference");
                    if (revisionValueAsReferenceEntity == null && originalValueAsReferenceEntity == null)
                    {
                        continue;
                    }

                    string revisionReferenceId = null;
                    string revisionReferenceDetail = null;
                    if (revisionValueAsReferenceEntity != null)
                    {
                        revisionReferenceId = revisionValueAsReferenceEntity.Uuid;
                        revisionReferenceDetail = XmiAttributeHelper.GetNameAttribute(revisionValueAsReferenceEntity.Attributes);
                    }

                    string originalReferenceId = null;
                    string originalReferenceDetail = null;
                    if (originalValueAsReferenceEntity != null)
                    {
                        originalReferenceId = originalValueAsReferenceEntity.Uuid;
                        originalReferenceDetail = XmiAttributeHelper.GetNameAttribute(originalValueAsReferenceEntity.Attributes);
                    }

                    // As with ordinary references, a target present on one side only counts as a
                    // change.
                    if (revisionReferenceId != originalReferenceId)
                    {
                        var refAttrViewData = new ConflictEntityAttributeViewData
                        {
                            Name = domainPropInfo.Name,
                            LocalizationKey = GetReferenceLocalizationKey(childConflict.EntityType, domainEntityWrapperType, domainPropInfo.Name),
                            SourceValue = ConflictDetailBuilder.CreateAttributeValueData(revisionReferenceDetail, null),
                            TargetValue = ConflictDetailBuilder.CreateAttributeValueData(originalReferenceDetail, null),
                        };
                        conflictDetail.References.Add(refAttrViewData);
                    }
                }
                else if (revisionContextEntityInfo != null)
                {
                    // General comparison using the Xmi attribute value
                    foreach (var xmiValueAsAttribute in childConflict.Attributes.Where(kvp => kvp.Key.StartsWith("ValueAs")))
                    {
                        // Reached only when a revision entity was found, so a non-reference
                        // property with no revision side adds no rows. Every attribute whose key
                        // starts with "ValueAs" is parsed by the importer for T. The conflict's
                        // value becomes the original, and the revision entity's value for the same
                        // key becomes the revision, or null if that key is absent.
                        importer.TryGetValue(xmiValueAsAttribute.Key, xmiValueAsAttribute.Value, compareContext.Import.ImportContext, out object originalValue);
                        object revisionValue = null;
                        if (revisionContextEntityInfo.Attributes.TryGetValue(xmiValueAsAttribute.Key, out string revisionAttributeValueAsString))
                        {
                            importer.TryGetValue(xmiValueAsAttribute.Key, revisionAttributeValueAsString, compareContext.Import.ImportContext, out revisionValue);
                        }

                        // Same rule as for persistent attributes, with the null check on the
                        // revision side. A row is added for null against non-null, non-null
                        // against null, or two unequal values. Two nulls add nothing.
                        if ((revisionValue == null && originalValue != null) || (revisionValue != null && !revisionValue.Equals(originalValue)))
                        {
                            var domAttrViewData = new ConflictEntityAttributeViewData
                            {
                                Name = domainElementPropertyName,
                                LocalizationKey = domainPropInfo.ToLocalizationKey(),  // Use specific domain element property wrapper localization key
                                SourceValue = ConflictDetailBuilder.CreateAttributeValueData(revisionValue, domainPropInfo),
                                TargetValue = ConflictDetailBuilder.CreateAttributeValueData(originalValue, domainPropInfo),
                            };
                            conflictDetail.Attributes.Add(domAttrViewData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prefers a property declared on the entity type and falls back to the domain type.
        /// Returns null when neither declares the name or the domain type is null.
        /// </summary>
        private static string GetReferenceLocalizationKey(Type entityType, Type domainEntityType, string propertyName)
        {
            var propInfo = entityType.GetProperty(propertyName);
            if (propInfo != null)
            {
                return propInfo.ToLocalizationKey();
            }

            propInfo = domainEntityType == null ? null : domainEntityType.GetProperty(propertyName);
            return propInfo?.ToLocalizationKey();
        }

        /// <summary>
        /// EntityType must equal T exactly, so conflicts for subtypes of T are not returned. The
        /// parent is matched by EndsWith on the context entity's hierarchical id. The result is
        /// materialized so callers can count it and enumerate it again.
        /// </summary>
        private static IList<XmiConflictInformation> GetChildConflicts<T>(ActiveXmiConflictInformation compareContext, XmiEntityInformation contextParentEntityInfo)
        {
            // Query direct child element conflicts not deeper recursive conflicts
            return compareContext.Import.ImportContext.EntitiesToMerge
                .Where(ci => ci.EntityType == typeof(T) && ci.ParentElementHierarchicalEntityId.EndsWith(contextParentEntityInfo.HierarchicalEntityId))
                .OfType<XmiConflictInformation>()
                .ToList();
        }

        /// <summary>
        /// Chooses one conflict and reads its embedded property from the matching map. The revision
        /// side uses the first conflict with a non-blank RevisionXmiId, looked up in
        /// XmiDictionaryOfRevision. The original side uses the first conflict with a non-blank
        /// XmiId, looked up in XmiDictionaryOfOriginalOrRevision. Returns string.Empty when no
        /// conflict qualifies.
        /// </summary>
        private static string GetEmbeddedPropertyValue(ActiveXmiConflictInformation compareContext, IList<XmiConflictInformation> conflicts, bool processRevisionConflict,
            string embeddedPropertyName)
        {
            var conflict = processRevisionConflict
                    // Can be multiple conflicts of the same kind; e.g. update conflicts; just use first one to check the property value
                    ? conflicts.FirstOrDefault(c => !string.IsNullOrWhiteSpace(c.RevisionXmiId))
                    : conflicts.FirstOrDefault(c => !string.IsNullOrWhiteSpace(c.XmiId))
                ;
            if (conflict == null)
            {
                return string.Empty;
            }

            var contextXmiId = processRevisionConflict ? conflict.RevisionXmiId : conflict.XmiId;
            var contextEntityMap = processRevisionConflict ? compareContext.XmiDictionaryOfRevision : compareContext.XmiDictionaryOfOriginalOrRevision;
            return GetEmbeddedPropertyValue(contextXmiId, contextEntityMap, embeddedPropertyName);
        }

        /// <summary>
        /// Returns the raw attribute text of the entity with the given id. Returns string.Empty
        /// when the entity is not in the map or the attribute value is null.
        /// </summary>
        private static string GetEmbeddedPropertyValue(string contextXmiId, XmiEntityMap contextEntityMap, string embeddedPropertyName)
        {
            if (contextEntityMap.TryGetEntityByXmiId(contextXmiId, out XmiEntityInformation entityInfo))
            {
                return entityInfo.Attributes[embeddedPropertyName] ?? string.Empty;
            }

            return string.Empty;
        }
    }
}
