/*
 * Replaces pattern placeholders in entities that a pattern import has just inserted, and fills
 * date values that the pattern supplies for specific entities. It runs only for CreatePattern or
 * ExtendByPattern imports that are not copy operations, and only while the session holds an
 * ApplyPatternInfo. Each inserted entity gets its name, its text properties and its user-defined
 * properties rewritten. Block aggregation or association entities are held back and handled
 * together after the main loop so that their role names can be made unique. A single
 * ReplacePlaceholderContextInfo is shared across all entities and caches text-field metadata,
 * identifier metadata and per-stereotype property collectors.
 */
#region

using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#endregion

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.PostImportServices;

public class PatternReplacePlaceholderPostImportService : PostImportServiceBase
{
        public override long ExecutionOrder => 9L;

        public override bool RequiresFlush => true;

        /// <summary>
        /// Only the two pattern import types qualify, and copy operations are excluded. The pattern
        /// info must also be present in the session, so a missing or null entry disables the whole
        /// step.
        /// </summary>
        public override bool CanExecutePostSystemMergeOperation(
            RiaSession session,
            ImportContextBase importContextBase)
        {
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.CreatePattern:
                case ImportType.ExtendByPattern:
                    // The copy flag is checked first, so the session lookup only happens for
                    // non-copy imports.
                    return !importContextBase.Configuration.IsCopyOperation &&
                           TryGetApplyPatternInfo(session, out _);
                default:
                    return false;
            }
        }

        public override void ExecutePostSystemMergeOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntityIds,
            IEnumerable<EntityId> updatedEntityIds,
            IEnumerable<EntityId> deletedEntityIds)
        {
            // The info is read again here because the check above throws its result away. If the
            // entry is gone, nothing is changed.
            if (!TryGetApplyPatternInfo(session, out var applyPatternInfo))
            {
                return;
            }

            // ExecuteEntityPropertyLogic is true only when EntityPropertyPlaceholders is non-null
            // and has at least one entry. A null dictionary gives `null == true`, which is false.
            var replacePlaceholderContextInfo = new ReplacePlaceholderContextInfo(applyPatternInfo.EntityPropertyPlaceholders?.Any() == true);

            foreach (var entityId in insertedEntityIds)
            {
                // The query can return either a domain wrapper or the element itself. Ids that no
                // longer resolve are skipped.
                var entityOrWrapper = EntityService.QueryEntity(session, entityId);
                if (entityOrWrapper == null)
                {
                    continue;
                }

                var wrapper = entityOrWrapper as AbstractDomainEntityWrapper;
                // A wrapper is unwrapped to its instance. Anything that is not an IElement is then
                // skipped.
                var entity = wrapper is not null ? wrapper.GetInstance() as IElement : entityOrWrapper as IElement;

                if (entity is null)
                {
                    continue;
                }


                // When the block relationship context accepts the entity, the entity is not
                // processed here. It is picked up later from the context's collected
                // relationships.
                if (replacePlaceholderContextInfo.BlockRelationshipContext.TryAddBlockAggregationOrAssociation(entity, wrapper))
                {
                    continue;
                }

                ProcessPlaceholders(session, entity, wrapper, importContextBase, applyPatternInfo, replacePlaceholderContextInfo);
            }
            // This has to run after the loop, because only then have all block relationships from
            // this import been collected.
            ProcessBlockRelationshipsPlaceholders(session, importContextBase, applyPatternInfo, replacePlaceholderContextInfo);
        }

        /// <summary>
        /// Each block relationship info with at least one collected relationship is handled in
        /// turn. Its relationships get their placeholders replaced, and then their role names are
        /// made unique against a single shared list of names.
        /// </summary>
        private void ProcessBlockRelationshipsPlaceholders(RiaSession session,
            ImportContextBase importContextBase,
            ApplyPatternInfo applyPatternInfo,
            ReplacePlaceholderContextInfo replacePlaceholderContextInfo)
        {
            foreach (var blockRelationshipInfo in replacePlaceholderContextInfo.BlockRelationshipContext.BlockRelationshipInfos.Values)
            {
                if (blockRelationshipInfo.CollectedRelationships.Count == 0)
                {
                    continue;
                }

                // The list is fetched once per block and grows as relationships are renamed. The
                // order of CollectedRelationships therefore decides which relationship keeps a
                // name that is requested twice.
                var existingRoleNames = blockRelationshipInfo.GetExistingRoleNames();

                foreach (var relationshipInfo in blockRelationshipInfo.CollectedRelationships)
                {
                    ProcessPlaceholders(session, relationshipInfo.EntityInstance, relationshipInfo.WrapperInstance,
                        importContextBase, applyPatternInfo, replacePlaceholderContextInfo);
                    // This runs after placeholder replacement, so uniqueness is checked on the
                    // replaced role name and not on the raw placeholder text.
                    EnsureBlockRelationshipUniqueRoleName(relationshipInfo, existingRoleNames);
                }
            }
        }

        /// <summary>
        /// Only wrapper-backed relationships whose role-name property exists and has a non-blank
        /// value are renamed.
        /// </summary>
        private void EnsureBlockRelationshipUniqueRoleName(ReplaceBlockRelationshipInfo relationshipInfo,
            IList<string> existingRoleNames)
        {
            if (relationshipInfo.WrapperInstance is null)
            {
                return;
            }

            if (relationshipInfo.RelationshipRoleName is null)
            {
                return;
            }

            var prop = relationshipInfo.EntityInstance.GetDomainProperty(relationshipInfo.RelationshipRoleName);
            if (prop is null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(prop.ValueAsString))
            {
                return;
            }

            // For example, if the list already holds the value, GetUniqueName picks a name that is
            // not in the list. Adding it afterwards stops a later relationship in the same block
            // from getting that name too.
            var roleName = ImportUpdateNameHelper.GetUniqueName(existingRoleNames, prop.ValueAsString);
            prop.ValueAsString = roleName;
            existingRoleNames.Add(roleName);
        }


        private bool TryGetApplyPatternInfo(RiaSession session, out ApplyPatternInfo applyPatternInfo)
        {
            // A stored null is treated the same as a missing entry.
            return session.TryGetExtendedSessionData("ApplyPatternInfo", out applyPatternInfo) &&
                   (applyPatternInfo != null);
        }

        /// <summary>
        /// The shared metadata dictionaries are filled for the entity and wrapper types first.
        /// Text-field replacement then runs, followed by entity-property placeholder logic when it
        /// is enabled.
        /// </summary>
        private void ProcessPlaceholders(RiaSession session,
            IElement entity,
            AbstractDomainEntityWrapper? wrapper,
            ImportContextBase importContextBase,
            ApplyPatternInfo applyPatternInfo,
            ReplacePlaceholderContextInfo replacePlaceholderContextInfo)
        {
            var entityType = entity.GetType();
            var wrapperType = wrapper?.GetType();

            PatternPlaceholderLoader.CollectTypeTextFields(
                session,
                entityType,
                wrapperType,
                replacePlaceholderContextInfo.TextFieldInfos,
                replacePlaceholderContextInfo.IdentifierFieldInfos,
                replacePlaceholderContextInfo.SpecialEditablePlaceholders
            );

            ProcessTextFields(applyPatternInfo, entity, entityType, wrapper, wrapperType, replacePlaceholderContextInfo);
            
            // When no entity property placeholders exist, the stereotype and property lookups are
            // skipped for every entity.
            if(!replacePlaceholderContextInfo.ExecuteEntityPropertyLogic)
                return;
            
            ProcessEntityPlaceholders(session, importContextBase, wrapper, entity, applyPatternInfo.EntityPropertyPlaceholders, replacePlaceholderContextInfo);
        }

        /// <summary>
        /// The steps must run in this order. The name placeholder context is set from the owner,
        /// then the identifier is resolved, then the name is replaced. Only after that are the
        /// other properties rewritten using the replaced name.
        /// </summary>
        private void ProcessTextFields(
            ApplyPatternInfo applyPatternInfo,
            IElement entity,
            Type entityType,
            AbstractDomainEntityWrapper wrapper,
            Type wrapperType,
            ReplacePlaceholderContextInfo replacePlaceholderContextInfo)
        {
            // An entity without an owner passes null here.
            applyPatternInfo.SetCurrentTargetEntityNamePlaceholderValue(entity.Owner?.HierarchicalOwnerId);

            var identifier = GetIdentifierProperty(entity, entityType, wrapper, wrapperType,
                replacePlaceholderContextInfo.IdentifierFieldInfos);

            applyPatternInfo.ReplaceEntityName(entity, entity.Name, false, identifier);
            // The name is read after ReplaceEntityName so that property placeholders use the
            // already-replaced name.
            var name = entity.Name;

            // The lookup is keyed by the type's full name. If it misses, properties stays null and
            // only user-defined and wrapper properties are processed.
            if (replacePlaceholderContextInfo.TextFieldInfos.TryGetValue(entityType.FullName!, out var properties))
            {
                ProcessEntityProperties(applyPatternInfo, entity, identifier, name, properties);
            }

            ProcessUserDefinedProperties(applyPatternInfo, entity, identifier, name);
            // Wrapper properties are looked up under the wrapper type's own key.
            ProcessWrapperProperties(applyPatternInfo, wrapper, wrapperType, replacePlaceholderContextInfo, identifier, name, ref properties);
        }

        private void ProcessEntityProperties(ApplyPatternInfo applyPatternInfo, IElement entity, string identifier, string name, IList<TextPropertyInfo> properties)
        {
            // Entries flagged as wrapper properties are left for ProcessWrapperProperties, which
            // applies them to the wrapper instance instead.
            foreach (var property in properties.Where(p => !p.IsWrapperProperty))
            {
                UpdatePropertyPlaceholders(applyPatternInfo, entity, name, identifier, property);
            }
        }

        private void ProcessWrapperProperties(
            ApplyPatternInfo applyPatternInfo,
            AbstractDomainEntityWrapper wrapper,
            Type wrapperType,
            ReplacePlaceholderContextInfo replacePlaceholderContextInfo,
            string identifier,
            string name,
            ref IList<TextPropertyInfo> properties)
        {
            // Entities without a wrapper have no wrapper properties to update.
            if (wrapperType?.FullName == null || wrapper == null)
            {
                return;
            }

            if (!replacePlaceholderContextInfo.TextFieldInfos.TryGetValue(wrapperType.FullName, out properties))
            {
                return;
            }

            foreach (var property in properties.Where(p => p.IsWrapperProperty))
            {
                UpdatePropertyPlaceholders(applyPatternInfo, wrapper, name, identifier, property);
            }
        }

        private void ProcessUserDefinedProperties(ApplyPatternInfo applyPatternInfo, IElement entity, string identifier, string name)
        {
            // Context-related placeholder properties also get invalid characters replaced. Plain
            // text properties are updated as-is. Large string properties are touched only when
            // they are in RTF format, and are then handled as RTF. All other property types,
            // including non-RTF large strings, are left unchanged.
            foreach (var property in entity.AllProperties)
            {
                switch (property.PropertyType.Type)
                {
                    case PropertyTypeType.PTT_CONTEXTRELATEDREPLACEABLEPLACEHOLDERPROPERTY:
                        UpdatePropertyPlaceholders(applyPatternInfo, entity, property, name, identifier, false, true);
                        break;

                    case PropertyTypeType.PTT_TEXTPROPERTY:
                        UpdatePropertyPlaceholders(applyPatternInfo, entity, property, name, identifier, false, false);
                        break;

                    case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                        if (property.PropertyType.LargeTextFormat == LargeTextFormat.RTF)
                        {
                            UpdatePropertyPlaceholders(applyPatternInfo, entity, property, name, identifier, true, false);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The identifier comes from the entity type's identifier property if one is registered,
        /// and otherwise from the wrapper's. A missing, non-string or blank value yields an empty
        /// string.
        /// </summary>
        private string GetIdentifierProperty(IElement entity, Type entityType, AbstractDomainEntityWrapper wrapper, Type wrapperType, IDictionary<string, TextPropertyInfo> identifierFieldInfos)
        {
            var identifier = string.Empty;

            if (identifierFieldInfos.TryGetValue(entityType.FullName!, out var identifierProp))
            {
                // If the entity type has an entry, even a null one, the wrapper is never
                // consulted. A null entry gives a null identifier, which becomes empty below.
                identifier = identifierProp?.PropertyInfo.GetValue(entity) as string;
            }
            else if (wrapper != null && identifierFieldInfos.TryGetValue(wrapperType.FullName!, out identifierProp) && identifierProp != null)
            {
                identifier = identifierProp.PropertyInfo.GetValue(wrapper) as string;
            }

            return !string.IsNullOrWhiteSpace(identifier) ? identifier : string.Empty;
        }

        /// <summary>
        /// This reflection-based overload is used for metadata-described fields. Non-string or null
        /// values are left alone. RTF handling follows the field metadata, and invalid characters
        /// are never replaced here.
        /// </summary>
        private void UpdatePropertyPlaceholders(ApplyPatternInfo applyPatternInfo, object entity, string name,
            string identifier, TextPropertyInfo property)
        {
            if (entity == null || property == null || property.PropertyInfo == null)
            {
                return;
            }

            if (property.PropertyInfo.GetValue(entity) is not string value)
            {
                return;
            }

            value = PatternPlaceholderUpdater.UpdateElementPlaceholders(applyPatternInfo, value, name, identifier,
                property.IsRtf, false);
            // The value is written back even when the updater returns it unchanged.
            property.PropertyInfo.SetValue(entity, value);
        }

        /// <summary>
        /// This overload works on IProperty values through their string form. The callers choose
        /// the RTF and character-replacement flags per property type.
        /// </summary>
        private void UpdatePropertyPlaceholders(ApplyPatternInfo applyPatternInfo, IElement entity, IProperty property,
            string name, string identifier, bool isRtf, bool replaceNotValidCharacters)
        {
            if (entity == null || property == null)
            {
                return;
            }

            var value = property.ValueAsString;
            if (value == null)
            {
                return;
            }

            value = PatternPlaceholderUpdater.UpdateElementPlaceholders(applyPatternInfo, value, name, identifier,
                isRtf, replaceNotValidCharacters);
            property.ValueAsString = value;
        }
        
        /// <summary>
        /// The placeholders for an entity are found through a chain of lookups: the entity id as a
        /// string gives the source entity info, and its XMI UUID gives the placeholder list.
        /// Entities without a stereotype, mapping, UUID or list are skipped.
        /// </summary>
        private void ProcessEntityPlaceholders(RiaSession session,
            ImportContextBase importContextBase,
            AbstractDomainEntityWrapper? wrapper,
            IElement entity,
            IDictionary<string, IList<PropertyPlaceholderInfo>> entityPropertyPlaceholders,
            ReplacePlaceholderContextInfo replacePlaceholderContextInfo)
        {
            var stereoType = entity?.StereoType;
            if (stereoType == null || !importContextBase.EntityIdToSourceEntityInfoMapping.TryGetValue(entity.Id.ToString(), out var entityInfo))
            {
                return;
            }

            if (entityInfo == null || string.IsNullOrWhiteSpace(entityInfo.XmiUuid))
            {
                return;
            }

            if (!entityPropertyPlaceholders.TryGetValue(entityInfo.XmiUuid, out var propertyNameCollection) || propertyNameCollection == null)
            {
                return;
            }

            // Collectors are cached per stereotype id. The first entity with a given stereotype
            // builds the collector and later entities with that stereotype reuse it.
            if (!replacePlaceholderContextInfo.StereoTypeToAccessibleProperties.TryGetValue(stereoType.Id, out var entityPropertyCollector))
            {
                // Both the typed properties and the default properties of the stereotype are
                // gathered before the collector is cached. Sub-stereotype defaults are excluded.
                entityPropertyCollector = new EntityPropertyInfoCollector(entity!.GetElementContext(session));
                entityPropertyCollector.FindProperties(session, stereoType.GetObjectifTypeType(), stereoType, false);
                entityPropertyCollector.FindDefaultPropertiesExcludingSubStereoTypes(session, stereoType);
                replacePlaceholderContextInfo.StereoTypeToAccessibleProperties.Add(stereoType.Id, entityPropertyCollector);
            }
            var elementContext = session.GetContext(entity);
            SetEntityPropertyPlaceholders(session, wrapper, entity, entityPropertyCollector, propertyNameCollection, elementContext);
        }

        private void SetEntityPropertyPlaceholders(RiaSession session, AbstractDomainEntityWrapper? wrapper, IElement entity, EntityPropertyInfoCollector entityPropertyCollector, IList<PropertyPlaceholderInfo> propertyNameCollection, IElement elementContext)
        {
            // For activities, the three date placeholders are removed from the shared list so that
            // the loop below does not also set them directly. Because the list belongs to the
            // entityPropertyPlaceholders dictionary, the removal persists for any later entity
            // with the same UUID.
            if (entity is Activity contextActivity)
            {
                var startDateProperty = GetPropertyByName(propertyNameCollection, "StartDate", true);
                var endDateProperty = GetPropertyByName(propertyNameCollection, "EndDate", true);
                var restrictionDateProperty = GetPropertyByName(propertyNameCollection, "RestrictionDate", true);
                ProcessActivityDateProperties(session, contextActivity, startDateProperty, endDateProperty, restrictionDateProperty);
            }

            foreach (var property in propertyNameCollection)
            {
                // Names the collector does not know, and properties that hold entities or
                // wrappers, are ignored.
                if (!entityPropertyCollector.PublicGetters.TryGetValue(property.PropertyName, out var entityPropertyInfo) || entityPropertyInfo.IsEntityOrWrapperType)
                {
                    continue;
                }

                // User-defined properties are set through the element API rather than through
                // reflection.
                if (entityPropertyInfo.IsUserDefinedProperty)
                {
                    TrySetUserDefinedProperty(session, entityPropertyInfo.UserDefinedPropertyType!, entity, property, elementContext);
                    continue;
                }

                // Properties that are not user-defined need a reflection PropertyInfo to be set.
                if (entityPropertyInfo.IsEntityOrWrapperType || entityPropertyInfo.ContextPropertyInfo == null)
                {
                    continue;
                }

                TrySetEntityOrWrapperProperty(session, wrapper, entity, property, entityPropertyInfo.ContextPropertyInfo);
            }
        }

        /// <summary>
        /// Only DateTime values are kept, and any other ValueToSet becomes null. When all three
        /// dates are null, nothing is recorded.
        /// </summary>
        private void ProcessActivityDateProperties(RiaSession session, Activity contextActivity, PropertyPlaceholderInfo? startDateProperty, PropertyPlaceholderInfo? endDateProperty, PropertyPlaceholderInfo? restrictionDateProperty)
        {
            var activityDatePlaceholderInfo = new ActivityDatePlaceholderInfo()
            {
                StartDate = startDateProperty?.ValueToSet as DateTime?,
                EndDate = endDateProperty?.ValueToSet as DateTime?,
                RestrictionDate = restrictionDateProperty?.ValueToSet as DateTime?
            };

            if (activityDatePlaceholderInfo is { StartDate: null, EndDate: null, RestrictionDate: null })
            {
                return;
            }

            // The per-session dictionary is created and stored on first use and keyed by activity
            // id. Dictionary.Add throws if the same activity id is recorded twice in a session.
            if (!session.TryGetExtendedSessionData("ApplyPatternActivityDatePlaceholderInfo", out IDictionary<long, ActivityDatePlaceholderInfo>? activityDatePlaceholderInfoDict))
            {
                activityDatePlaceholderInfoDict = new Dictionary<long, ActivityDatePlaceholderInfo>();
                session.SetExtendedSessionData("ApplyPatternActivityDatePlaceholderInfo", activityDatePlaceholderInfoDict);
            }
            activityDatePlaceholderInfoDict.Add(contextActivity.Id, activityDatePlaceholderInfo);

        }

        /// <summary>
        /// The first placeholder whose name matches exactly is returned. Null is returned when none
        /// match, and the match is optionally removed from the list.
        /// </summary>
        private PropertyPlaceholderInfo? GetPropertyByName(IList<PropertyPlaceholderInfo> propertyNameCollection, string propertyName, bool removePropertyFromCollection)
        {
            var property = propertyNameCollection.FirstOrDefault(p => p.PropertyName == propertyName);
            if (property != null && removePropertyFromCollection)
            {
                propertyNameCollection.Remove(property);
            }

            return property;
        }

        /// <summary>
        /// Only Date and DateTime placeholder kinds are applied. All other kinds are ignored.
        /// </summary>
        private void TrySetUserDefinedProperty(RiaSession session, IPropertyType userDefinedPropertyType, IElement entity, PropertyPlaceholderInfo property, IElement elementContext)
        {
            switch (property.PropertyTypeKind)
            {
                case PropertyTypeKind.Date:
                case PropertyTypeKind.DateTime:
                    TrySetUserDefinedDateTimeProperty(session, userDefinedPropertyType, entity, property, elementContext);
                    break;
            }
        }

        /// <summary>
        /// The target must be a date or date-time property, and the value must be a DateTime.
        /// Otherwise nothing is written.
        /// </summary>
        private void TrySetUserDefinedDateTimeProperty(RiaSession session, IPropertyType userDefinedPropertyType, IElement entity, PropertyPlaceholderInfo property, IElement elementContext)
        {
            if (userDefinedPropertyType.Type != PropertyTypeType.PTT_DATETIMEPROPERTY && userDefinedPropertyType.Type != PropertyTypeType.PTT_DATEPROPERTY)
            {
                // cannot set date time because user defined property is not date time
                return;
            }

            DateTime dateTimeValue;
            var valueToSet = property.ValueToSet;
            switch (valueToSet)
            {
                case DateTime value:
                    dateTimeValue = value;
                    break;
                default:
                    return;
            }

            // For date-only properties the time of day is dropped, so a value at 14:30 is stored
            // as midnight of the same day.
            DateTime dateValueToSet = userDefinedPropertyType.Type == PropertyTypeType.PTT_DATEPROPERTY ? dateTimeValue.Date : dateTimeValue;

            // Any failure while setting the value is swallowed, and the property keeps its
            // previous value.
            try
            {
                entity.SetPropertyValueAsDateTime(session, property.PropertyName, dateValueToSet, elementContext);
                return;
            }
            catch
            {
                // nop
            }
        }

        /// <summary>
        /// The placeholder is applied only when the reflected property type is exactly DateTime or
        /// DateTime?.
        /// </summary>
        private void TrySetEntityOrWrapperProperty(RiaSession session, AbstractDomainEntityWrapper wrapper, IElement entity, PropertyPlaceholderInfo property, PropertyInfo contextPropertyInfo)
        {
            switch (property.PropertyTypeKind)
            {
                case PropertyTypeKind.Date:
                case PropertyTypeKind.DateTime:
                    if (!typeof(DateTime).IsAssignableFrom(contextPropertyInfo.PropertyType) && !typeof(DateTime?).IsAssignableFrom(contextPropertyInfo.PropertyType))
                    {
                        // cannot set date time because property is not date time
                        return;
                    }

                    TrySetEntityOrWrapperPropertyValue(session, wrapper, entity, property, contextPropertyInfo);
                    break;
            }
        }

        /// <summary>
        /// The value goes to the wrapper when there is one, and to the entity otherwise. ValueToSet
        /// is passed unconverted, so any exception from SetValue, such as a type mismatch, is
        /// swallowed and leaves the property unchanged.
        /// </summary>
        private void TrySetEntityOrWrapperPropertyValue(RiaSession session, AbstractDomainEntityWrapper wrapper, IElement entity, PropertyPlaceholderInfo property, PropertyInfo contextPropertyInfo)
        {
            object contextInstance = entity;
            if (wrapper != null)
            {
                contextInstance = wrapper;
            }

            try
            {
                contextPropertyInfo.SetValue(contextInstance, property.ValueToSet);
                return;
            }
            catch
            {
                // nop
            }
        }
    }
