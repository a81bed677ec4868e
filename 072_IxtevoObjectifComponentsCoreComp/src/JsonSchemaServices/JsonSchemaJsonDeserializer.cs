/*
 * Deserializes a JSON document onto an entity graph. A JSON Schema, read with JsonSchemaV7Reader,
 * decides which properties are touched and how. ApplyJson updates an existing entity in place;
 * ApplyJsonForCopyOperation creates a fresh instance of the target's type and fills it from the
 * JSON. Both feed the schema properties through InternalApplyJson, which sends each property to an
 * array, object or scalar branch and recurses into nested entities through ApplyJsonToEntity.
 * Nested entities are matched by id, found through EntityIdentificationService or a temp reference
 * id, or else created through the injected factories and enumerable processors. Most assignments
 * to owners are deferred as dependencies on one shared ExtensionEntityHandler, whose scopes must
 * be entered and ended in matching pairs before FinalizeProcessing is called, while listeners are
 * notified around each step and every touched entity is collected for GetModifiedEntities.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Constants;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.EntityIdentification;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.GenericFactories;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PropertyProcessors;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.SerializationListeners;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    /// <summary>
    /// An instance keeps its stereotype, state machine and owner-property caches for its whole
    /// lifetime. Each public apply call resets only the modified-entity list, so the caches fill up
    /// across calls.
    /// </summary>
    public class JsonSchemaJsonDeserializer
    {
        /// <summary>
        /// Localization keys passed to ValidationExtensions.GetValidationException together with
        /// the property key and the type names that are formatted into the validation message.
        /// </summary>
        private const string SchemaValidationError_PropertyDoesNotExist_LocalizationKey = "ExtensionService_Exceptions_JsonSchemaValidation_PropertyDoesNotExist";
        private const string SchemaValidationError_PropertyIsNotArrayOnEntity_LocalizationKey = "ExtensionService_Exceptions_JsonSchemaValidation_PropertyIsNotArrayOnEntity";
        private const string SchemaValidationError_PropertyIsNotArrayInJson_LocalizationKey = "ExtensionService_Exceptions_JsonSchemaValidation_PropertyIsNotArrayInJson";
        private const string SchemaValidationError_PropertyIsNotObjectOnEntity_LocalizationKey = "ExtensionService_Exceptions_JsonSchemaValidation_PropertyIsNotObjectOnEntity";
        private const string SchemaValidationError_PropertyIsRequired_LocalizationKey = "ExtensionService_Exceptions_JsonSchemaValidation_PropertyIsRequired";

        private readonly SubsetsAttributeEnumerablePropertyProcessor _subsetsEnumerableProcessor;
        /// <summary>
        /// Used together with ListWithNameProperty by IdentifyStereoTypeByName to ask the
        /// identification service for a stereotype that is identified by its Name property.
        /// </summary>
        private static readonly Type StereoTypeType = typeof(IStereoType);
        private static readonly IList<string> ListWithNameProperty = new List<string> {"Name"};
        private readonly RiaSession _session;
        /// <summary>
        /// Keys are either "type full name/type name", for a type's default stereotype, or "type
        /// full name/stereotype name", for a named stereotype. Only successful lookups are stored,
        /// and entries are never evicted.
        /// </summary>
        private readonly IDictionary<string, IStereoType> _elementTypeToStereoType = new Dictionary<string, IStereoType>();
        /// <summary>
        /// Keyed by "entity type full name/stereotype name". A null state machine is cached too, so
        /// a stereotype without one is not queried again.
        /// </summary>
        private readonly IDictionary<string, IStateMachine> _elementTypeToStateMachine = new Dictionary<string, IStateMachine>();

        private readonly List<IPropertyResolver> _propertyResolvers;
        private readonly List<IGenericFactory> _genericFactories;
        private readonly List<IEnumerablePropertyProcessor> _enumerablePropertyProcessors;
        /// <summary>
        /// Caches the owner property names per entity type full name, so that GetOwnerProperties
        /// reflects over a type only once.
        /// </summary>
        private readonly Dictionary<string, IList<string>> _elementOwnerProperties = new Dictionary<string, IList<string>>();
        /// <summary>
        /// Can receive the same entity more than once, for example from CreateObjectEntity and
        /// again from AddItemsToEnumerableProperty; GetModifiedEntities removes the duplicates.
        /// </summary>
        private readonly List<object> _modifiedEntities = new List<object>();
        private readonly EntityIdentificationService _entityIdentificationService;
        /// <summary>
        /// One handler is shared by the whole recursive pass. Its active entity context is the
        /// scope most recently entered, so every Enter… call below must be paired with
        /// EndEntityScope, or later owners and dependencies are attached to the wrong entity.
        /// </summary>
        private readonly ExtensionEntityHandler _extensionEntityHandler = new ExtensionEntityHandler();
        /// <summary>
        /// Decides the order in which schema properties are applied in InternalApplyJson, and also
        /// supplies the TempId lookup in SafeGetTempId. It can be replaced after construction.
        /// </summary>
        public JsonSchemaPropertyPrioritizer PropertyPrioritizer { get; set; }
        public List<IDeserializationListener> Listeners { get; set; }

        /// <summary>
        /// The injected sequences are materialized once. Their order matters because resolvers,
        /// factories and processors are tried in sequence and the first one that accepts wins.
        /// </summary>
        public JsonSchemaJsonDeserializer(
            RiaSession session,
            IEnumerable<IPropertyResolver> propertyResolvers,
            IEnumerable<IGenericFactory> entityFactories,
            IEnumerable<IEnumerablePropertyProcessor> enumerablePropertyProcessors,
            EntityIdentificationService identificationService)
        {
            _session = session;
            _propertyResolvers = propertyResolvers.ToList();
            _genericFactories = entityFactories.ToList();
            _enumerablePropertyProcessors = enumerablePropertyProcessors.ToList();
            _entityIdentificationService = identificationService;
            PropertyPrioritizer = new JsonSchemaPropertyPrioritizer();
            Listeners = new List<IDeserializationListener>();
            // Reuses an injected SubsetsAttributeEnumerablePropertyProcessor when one was
            // supplied, so both refer to the same instance. It builds its own from the session
            // only otherwise.
            _subsetsEnumerableProcessor = _enumerablePropertyProcessors.OfType<SubsetsAttributeEnumerablePropertyProcessor>().FirstOrDefault() ?? new SubsetsAttributeEnumerablePropertyProcessor(session);
        }

        /// <summary>
        /// Applies the specified object json on an existing entity instance when copying.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="json">The json.</param>
        /// <param name="jsonSchema">The json schema.</param>
        public void ApplyJsonForCopyOperation(object target, string json, string jsonSchema)
        {
            // The list is cleared first, so GetModifiedEntities reports only what this call
            // touched.
            _modifiedEntities.Clear();
            var schemaReader = new JsonSchemaV7Reader();
            schemaReader.ReadSchema(jsonSchema);

            // Deserializing to a dictionary of objects leaves nested JSON objects and arrays as
            // JObject and JArray. The object branch casts to JObject and the array branch reads a
            // JArray, so both rely on this.
            var obj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json, new StringEnumConverter());

            var targetType = target.GetType();

            Listeners.ForEach(l => l.OnObjectCreating(_extensionEntityHandler, targetType));
            // The copy is a brand-new instance of the source's runtime type, built by the first
            // generic factory that can create it. Property values from the source are not copied
            // here; only what the JSON carries is applied.
            var copiedTargetInstance = CreateObject(targetType);
            Listeners.ForEach(l => l.OnObjectCreated(_extensionEntityHandler, target));
            // The source must be castable to IElement. Its stereotype name becomes the artifact
            // stereotype passed down, and its owner serves as the fallback owner of the copy.
            var clonedTargetInstance = target.CastToIElement();

            // A new-entity scope with isNew true lets ApplyJsonToEntity assign a default
            // stereotype and an initial state to the copy.
            _extensionEntityHandler.EnterNewEntityScope(copiedTargetInstance);

            ApplyJsonToEntity(clonedTargetInstance.StereoType.Name, true, copiedTargetInstance, obj, schemaReader.GetProperties(),
                l => l.OnObjectUpdating(_extensionEntityHandler, copiedTargetInstance),
                l => l.OnObjectUpdated(_extensionEntityHandler, copiedTargetInstance));

            // The root scope has to be closed before FinalizeProcessing, so that every deferred
            // dependency registered during the pass is already known to the handler.
            _extensionEntityHandler.EndEntityScope();
            _extensionEntityHandler.FinalizeProcessing(_session);

            Listeners.ForEach(l => l.OnObjectProcessed(_extensionEntityHandler, target, null, copiedTargetInstance));
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(_session, copiedTargetInstance);
            var result = copiedTargetInstance.CastToIElement();
            // When the JSON has not set an owner, the copy is placed under the same owner as the
            // source.
            if (result.Owner == null)
            {
                result.Owner = clonedTargetInstance.Owner;
            }

            // The copy is recorded unconditionally, even when no property was updated.
            _modifiedEntities.Add(copiedTargetInstance);
        }

        /// <summary>
        /// Applies the specified object json.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="json">The json.</param>
        /// <param name="jsonSchema">The json schema.</param>
        public void ApplyJson(object target, string json, string jsonSchema)
        {
            // Unlike the copy path, the root entity goes straight into InternalApplyJson rather
            // than ApplyJsonToEntity. Stereotype, owner and current state therefore get no special
            // ordering or defaults at the root; they are applied like any other schema property.
            _modifiedEntities.Clear();
            var schemaReader = new JsonSchemaV7Reader();
            schemaReader.ReadSchema(jsonSchema);

            var obj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json, new StringEnumConverter());
            Listeners.ForEach(l => l.OnObjectUpdating(_extensionEntityHandler, target));
            // The root is opened as a persistent scope, so GetExistingValuesOfCollection reads its
            // current collection contents and removes items that the JSON no longer lists.
            _extensionEntityHandler.EnterPersistentEntityScope(target);

            InternalApplyJson(target, obj, schemaReader.GetProperties());

            _extensionEntityHandler.EndEntityScope();
            _extensionEntityHandler.FinalizeProcessing(_session);

            Listeners.ForEach(l => l.OnObjectUpdated(_extensionEntityHandler, target));
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(_session, target);
        }

        /// <summary>
        /// Applies every given schema property to the target in prioritized order. The target is
        /// added to the modified list only when at least one branch reports a change. The property
        /// list is materialized before the loop so that nested calls cannot change the sequence
        /// being iterated.
        /// </summary>
        private void InternalApplyJson(object target, Dictionary<string, object> parsedJson, IEnumerable<JsonSchemaProperty> jsonSchemaProperties)
        {
            var targetType = target.GetType();
            var valueHasBeenUpdated = false;
            foreach (var jsonProperty in PropertyPrioritizer.Prioritize(_session, target, jsonSchemaProperties).ToList())
            {
                // Resolve the entity json property.
                if (!TryResolveProperty(target, jsonProperty, out var propertyResolver, out var resolvedPropertyKey))
                {
                    // When no resolver accepts any candidate key, resolvedPropertyKey still holds
                    // the schema property name, and that name is reported in the error.
                    throw ValidationExtensions.GetValidationException(SchemaValidationError_PropertyDoesNotExist_LocalizationKey, resolvedPropertyKey, targetType.FullName);
                }

                var propertyResolverInfo = InitPropertyResolverInfo(target, targetType, jsonProperty, propertyResolver, resolvedPropertyKey);

                // jsonValueExists separates an absent key from an explicit null. Only the scalar
                // branch uses it; the array and object branches treat a null value as empty or
                // cleared.
                var jsonValueExists = jsonProperty.TryGetJsonValue(parsedJson, out var jsonValue);
                // Apply json to target's property.
                if (jsonProperty.IsOfEnumerableType())
                {
                    // The process call is placed before || so it always runs. Writing
                    // valueHasBeenUpdated || Process… would skip every later property once one had
                    // updated.
                    valueHasBeenUpdated = ProcessEnumerableProperty(target, jsonValue, jsonProperty, propertyResolverInfo) || valueHasBeenUpdated;
                }
                else if (jsonProperty.IsOfObjectType())
                {
                    valueHasBeenUpdated = ProcessObjectProperty(target, jsonValue, jsonProperty, propertyResolverInfo) || valueHasBeenUpdated;
                }
                else
                {
                    valueHasBeenUpdated = ProcessProperty(target, jsonValue, jsonValueExists, jsonProperty, propertyResolverInfo) || valueHasBeenUpdated;
                }
            }

            // The target is recorded when any processed property reported an update.
            if (valueHasBeenUpdated)
            {
                _modifiedEntities.Add(target);
            }
        }

        /// <summary>
        /// Works out the CLR type the property maps to. Ordinary resolvers report it directly.
        /// User-defined properties go through their IPropertyType: element references with no
        /// accepted stereotype become IElement, and otherwise the stereotype's mapped type is used,
        /// falling back to IElement. Because CreateObject rejects IElement, such a property can
        /// only be filled with an identified entity, not a new one.
        /// </summary>
        private PropertyResolverInfo InitPropertyResolverInfo(object target, Type targetType, JsonSchemaProperty schemaProperty, IPropertyResolver propertyResolver, string resolvedPropertyKey)
        {
            if (!(propertyResolver is UserDefinedPropertyResolver userDefinedPropertyResolver))
            {
                return new PropertyResolverInfo(propertyResolver, resolvedPropertyKey, targetType, propertyResolver.GetPropertyType(target, resolvedPropertyKey));
            }

            var iPropertyType = userDefinedPropertyResolver.GetIPropertyType(target, resolvedPropertyKey, null);
            if (iPropertyType == null)
            {
                // A user-defined property whose type cannot be determined stops the whole apply,
                // rather than being skipped.
                throw new InvalidOperationException($"Could not determine '{resolvedPropertyKey}' property type.");
            }

            if (iPropertyType.Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                return new PropertyResolverInfo(propertyResolver, resolvedPropertyKey, targetType, userDefinedPropertyResolver.GetPropertyType(iPropertyType));
            }

            if (iPropertyType.AcceptedStereoType == null)
            {
                return new PropertyResolverInfo(propertyResolver, resolvedPropertyKey, targetType, typeof(IElement));
            }

            var objectiType = iPropertyType.AcceptedStereoType.GetObjectifTypeType();
            return new PropertyResolverInfo(propertyResolver, resolvedPropertyKey, targetType, objectiType ?? typeof(IElement));
        }

        private bool ProcessEnumerableProperty(object target, object jsonValue, JsonSchemaProperty schemaProperty, PropertyResolverInfo propertyResolverInfo)
        {
            // A JSON array is accepted only for an entity property whose type is enumerable;
            // otherwise it raises a validation error.
            if (!propertyResolverInfo.TargetPropertyType.IsTypeEnumerable())
            {
                throw ValidationExtensions.GetValidationException(SchemaValidationError_PropertyIsNotArrayOnEntity_LocalizationKey, propertyResolverInfo.ResolvedPropertyKey, propertyResolverInfo.TargetType.FullName, propertyResolverInfo.TargetPropertyType.FullName);
            }

            // A null JSON value is accepted and handled as an empty array downstream. Any other
            // non-enumerable value, or a string, is rejected.
            if (jsonValue != null && (!(jsonValue is IEnumerable) || jsonValue is string))
            {
                throw ValidationExtensions.GetValidationException(SchemaValidationError_PropertyIsNotArrayInJson_LocalizationKey, propertyResolverInfo.ResolvedPropertyKey, propertyResolverInfo.TargetType.FullName);
            }

            // A null value is passed on as a null JArray, and ApplyJsonToEnumerableProperty turns
            // it into an empty array.
            ApplyJsonToEnumerableProperty(target, propertyResolverInfo.PropertyResolver, jsonValue as JArray, schemaProperty);

            // Always reports an update, even when the collection ends up unchanged.
            return true;
        }

        private bool ProcessObjectProperty(object target, object jsonValue, JsonSchemaProperty schemaProperty, PropertyResolverInfo propertyResolverInfo)
        {
            // A JSON object is accepted only for a property whose type counts as an object type.
            if (!propertyResolverInfo.TargetPropertyType.IsTypeObject())
            {
                throw ValidationExtensions.GetValidationException(SchemaValidationError_PropertyIsNotObjectOnEntity_LocalizationKey, propertyResolverInfo.ResolvedPropertyKey, propertyResolverInfo.TargetType.FullName, propertyResolverInfo.TargetPropertyType.FullName);
            }

            ApplyJsonToObjectProperty(target, propertyResolverInfo, jsonValue, schemaProperty);

            // Always counts as an update, including the read-only case that
            // ApplyJsonToObjectProperty skips.
            return true;
        }

        private bool ProcessProperty(object target, object jsonValue, bool jsonValueExists, JsonSchemaProperty schemaProperty, PropertyResolverInfo propertyResolverInfo)
        {
            // Read-only scalars are skipped entirely and do not count as updates.
            if (schemaProperty.IsReadOnly)
            {
                return false;
            }

            // Missing and explicit-null values are both rejected for required properties.
            if (jsonValue == null && schemaProperty.IsRequired)
            {
                throw ValidationExtensions.GetValidationException(SchemaValidationError_PropertyIsRequired_LocalizationKey, propertyResolverInfo.ResolvedPropertyKey, propertyResolverInfo.TargetType.FullName);
            }

            // A present null is written to the property. An absent key leaves the current value
            // untouched and reports no change.
            if (jsonValueExists)
            {
                propertyResolverInfo.PropertyResolver.SetPropertyValue(target, propertyResolverInfo.ResolvedPropertyKey, jsonValue);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries the schema property's key candidates in order and, for each candidate, the
        /// resolvers in registration order. The first pair that accepts wins. For example, if
        /// candidate one is rejected by every resolver and candidate two is accepted by the third
        /// resolver, that resolver and candidate two are returned.
        /// </summary>
        private bool TryResolveProperty(object propertyOwner, JsonSchemaProperty schemaProperty, out IPropertyResolver propertyResolver, out string propertyKey)
        {
            propertyKey = schemaProperty.Name;
            propertyResolver = null;

            foreach (var propertyKeyCandidate in schemaProperty.GetPropertyKeyCandidates())
            {
                propertyResolver = _propertyResolvers
                    .FirstOrDefault(pr => pr.CanResolveProperty(propertyOwner, propertyKeyCandidate));

                if (propertyResolver != null)
                {
                    propertyKey = propertyKeyCandidate;
                    break;
                }
            }

            return propertyResolver != null;
        }

        private void ApplyJsonToEnumerableProperty(object target, IPropertyResolver propertyResolver, JArray jsonValue, JsonSchemaProperty schemaProperty)
        {
            // Whether each item's assignment to the owner is a required dependency comes from the
            // entity's property metadata. It is false when no metadata is found.
            var shouldProcessAsRequiredDependency = RequiresProcessingAsRequiredDependency(target.ResolveEntityTypePropertyInfo(schemaProperty), propertyResolver);
            var artifactAwarePropertyInfo = schemaProperty.GetArtifactAwarePropertyInfo();
            // Items may be declared through a referenced schema; the item definition itself is
            // used only when there is none.
            var artifactSchemaProperty = schemaProperty.ItemDefinition.ReferencedSchema ?? schemaProperty.ItemDefinition;
            var enumerablePropertyType = propertyResolver.GetPropertyType(target, artifactAwarePropertyInfo.PascalCasePropertyName);
            var targetEnumerableItemType = enumerablePropertyType.GetItemTypeOfEnumerable(target, artifactAwarePropertyInfo.PascalCasePropertyName);

            // A null array is handled as empty. On a persistent owner this means every existing
            // item is removed below, unless the property is a subset.
            jsonValue = jsonValue ?? new JArray();
            // This call also removes items that the JSON no longer lists, before any item is
            // processed.
            var currentValues = GetExistingValuesOfCollection(target, artifactAwarePropertyInfo, schemaProperty, propertyResolver, jsonValue);

            foreach (var jsonItem in jsonValue)
            {
                // Captured per item, because entering the item's own scope below changes the
                // active context.
                var ownerEntitScope = _extensionEntityHandler.GetActiveEntityContext();

                // Only arrays of objects are supported; both checks are made for every item.
                if (targetEnumerableItemType.AreAllEnumerable(jsonItem, artifactSchemaProperty))
                {
                    throw new NotImplementedException("Updating lists of lists is currently not supported.");
                }

                if (!targetEnumerableItemType.AreAllObject(jsonItem, artifactSchemaProperty))
                {
                    throw new NotImplementedException("Updating lists of primitive values is currently not supported.");
                }

                var jsonValueAsDictionary = jsonItem.ToObject<Dictionary<string, object>>();

                // Check if the enumerable item already exists.
                var itemToUpdate = currentValues.FirstOrDefault(v => v.IsIdEqual(jsonItem as JObject));

                // Try to identify reference from within the enumerable for better reference resolution performance rather than resolving from root entity node.
                IEntityIdentificator identificator = null;
                // Otherwise the item is looked up through the identification service.
                // identificator stays null when the match came from the id comparison.
                if (itemToUpdate == null && TryIdentifyEntity(target, targetEnumerableItemType, jsonValueAsDictionary, artifactSchemaProperty.SubProperties, out var entityFromReference, out identificator))
                {
                    itemToUpdate = entityFromReference;
                }

                if (itemToUpdate != null)
                {
                    _entityIdentificationService.OnIdentifiedEntityReferencing(identificator, _extensionEntityHandler, target, artifactAwarePropertyInfo.PascalCasePropertyName, itemToUpdate, null);

                    // The assignment into the collection is deferred. The item's scope id is
                    // registered as the depending side and the owner's scope as the main side. The
                    // deferred assignment also runs for items already in the collection.
                    var enumerableItemEntityScope = _extensionEntityHandler.EnterPersistentEntityScope(itemToUpdate);
                    Action assignEnumerableEntityAction = () => AssignEnumerableEntity(target, artifactAwarePropertyInfo, propertyResolver, currentValues, itemToUpdate);
                    _extensionEntityHandler.RegisterDependency(enumerableItemEntityScope.EntityIdOrTempId, ownerEntitScope.EntityIdOrTempId, assignEnumerableEntityAction, shouldProcessAsRequiredDependency);
                    _entityIdentificationService.OnIdentifiedEntityReferenced(identificator, _extensionEntityHandler, target, artifactAwarePropertyInfo.PascalCasePropertyName, itemToUpdate, null);

                    // isNew is false here, so an existing item keeps its stereotype and state
                    // unless the JSON sets them.
                    ApplyJsonToEntity(artifactAwarePropertyInfo.ArtifactPropertyStereoType, false, itemToUpdate, jsonValueAsDictionary, artifactSchemaProperty.SubProperties,
                        l => l.OnEnumerableItemUpdating(_extensionEntityHandler, itemToUpdate),
                        l => l.OnEnumerableItemUpdated(_extensionEntityHandler, itemToUpdate));
                    _extensionEntityHandler.EndEntityScope();
                }
                else
                {
                    var subProperties = artifactSchemaProperty.SubProperties.ToList();

                    // Reads the item's TempId and removes that schema property from subProperties,
                    // so it is not applied later as an ordinary property.
                    var enumerableItemTempId = SafeGetTempId(subProperties, jsonValueAsDictionary);
                    Listeners.ForEach(l => l.OnEnumerableItemCreating(_extensionEntityHandler, targetEnumerableItemType));
                    itemToUpdate = CreateEnumerableItem(target, artifactAwarePropertyInfo.PascalCasePropertyName, enumerablePropertyType);
                    if (itemToUpdate == null)
                    {
                        throw new Exception($"_MESSAGE_|ExtensionService_Exceptions_CollectionItemCreationFailed|{artifactAwarePropertyInfo.PascalCasePropertyName}|{target.GetType().FullName}");
                    }

                    Listeners.ForEach(l => l.OnEnumerableItemCreated(_extensionEntityHandler, itemToUpdate));
                    // With a temp id, other parts of the JSON can refer to this new item through
                    // TempRefId before it has a real id.
                    var enumerableItemEntityScope = _extensionEntityHandler.EnterNewOrTempIdEntityScope(enumerableItemTempId, itemToUpdate);
                    Action assignEnumerableEntityAction = () => AssignEnumerableEntity(target, artifactAwarePropertyInfo, propertyResolver, currentValues, itemToUpdate);
                    _extensionEntityHandler.RegisterDependency(enumerableItemEntityScope.EntityIdOrTempId, ownerEntitScope.EntityIdOrTempId, assignEnumerableEntityAction, shouldProcessAsRequiredDependency);

                    ApplyJsonToEntity(artifactAwarePropertyInfo.ArtifactPropertyStereoType, true, itemToUpdate, jsonValueAsDictionary, subProperties,
                        l => l.OnEnumerableItemUpdating(_extensionEntityHandler, itemToUpdate),
                        l => l.OnEnumerableItemUpdated(_extensionEntityHandler, itemToUpdate));
                    _extensionEntityHandler.EndEntityScope();
                }

                Listeners.ForEach(l => l.OnEnumerableItemProcessed(_extensionEntityHandler, target, artifactAwarePropertyInfo.PascalCasePropertyName, itemToUpdate));
            }
        }

        /// <summary>
        /// Reads the collection's current items only when the active scope belongs to a persistent
        /// owner; a new owner starts with none. A null value becomes an empty list. The returned
        /// snapshot still holds items removed by RemoveEnumerableDeletedItems, but those cannot
        /// match any JSON id later.
        /// </summary>
        private ICollection<object> GetExistingValuesOfCollection(object target, ArtifactAwarePropertyInfo artifactAwarePropertyInfo, JsonSchemaProperty schemaProperty, IPropertyResolver propertyResolver, JArray jsonValue)
        {
            var currentValues = new List<object>();
            if (_extensionEntityHandler.GetActiveEntityContext().IsEntityPersistent)
            {
                currentValues = (propertyResolver.GetPropertyValue(target, artifactAwarePropertyInfo.PascalCasePropertyName) as IEnumerable ?? new List<object>()).Cast<object>().ToList();
            }

            // There might be some items in the enumerable that are not defined anymore in the json, therefore we have to delete them.
            RemoveEnumerableDeletedItems(target, artifactAwarePropertyInfo.PascalCasePropertyName, propertyResolver, schemaProperty, jsonValue, currentValues);
            return currentValues;

        }

        private void ApplyJsonToObjectProperty(object target, PropertyResolverInfo propertyResolverInfo, object jsonValue, JsonSchemaProperty schemaProperty)
        {
            // A read-only object property is skipped together with all of its nested properties.
            if (schemaProperty.IsReadOnly)
            {
                return;
            }

            var artifactAwarePropertyInfo = schemaProperty.GetArtifactAwarePropertyInfo();
            // Null clears the reference, unless the property is required, in which case it throws.
            if (jsonValue == null)
            {
                if (schemaProperty.IsRequired)
                {
                    throw ValidationExtensions.GetValidationException(SchemaValidationError_PropertyIsRequired_LocalizationKey, artifactAwarePropertyInfo.PascalCasePropertyName, target.GetType().FullName);
                }

                propertyResolverInfo.PropertyResolver.SetPropertyValue(target, artifactAwarePropertyInfo.PascalCasePropertyName, jsonValue);
                return;
            }

            var entityTypePropertyInfo = target.ResolveEntityTypePropertyInfo(schemaProperty);
            // Two independent flags: whether the assignment is deferred at all, and whether that
            // deferral is a required dependency.
            var shouldProcessAsDependency = RequiresProcessingAsDependency(entityTypePropertyInfo, propertyResolverInfo.PropertyResolver);
            var isRequiredDependency = RequiresProcessingAsRequiredDependency(entityTypePropertyInfo, propertyResolverInfo.PropertyResolver);
            // This decides which side of a registered dependency is the main one; see
            // TryIdentifyObjectEntity.
            var isWrappingMetaCollection = entityTypePropertyInfo?.IsMappingPersistentCollection ?? false;
            var jsonValueAsDictionary = ((JObject) jsonValue).ToObject<Dictionary<string, object>>();

            // For user-defined reference properties the accepted stereotype's type wins over the
            // declared property type.
            var targetObjectType = propertyResolverInfo.UserDefinedReferencePropertyAcceptedType ?? propertyResolverInfo.TargetPropertyType;
            var artifactSchemaProperty = schemaProperty.ReferencedSchema != null ? schemaProperty.ReferencedSchema.SubProperties : schemaProperty.SubProperties;
            var oldPropertyValue = propertyResolverInfo.PropertyResolver.GetPropertyValue(target, artifactAwarePropertyInfo.PascalCasePropertyName);
            object targetPropertyValue = oldPropertyValue;
            // A TempRefId in the JSON takes precedence over everything else. Only a deferred
            // assignment is registered, and the object's other JSON properties are not applied.
            if (TryIdentifyEntityByTempRefId(target, targetObjectType, artifactSchemaProperty, jsonValueAsDictionary, propertyResolverInfo.PropertyResolver, artifactAwarePropertyInfo, isRequiredDependency))
            {
                // If the temp ref could be identified, it has already been applied.
                return;
            }

            // If the JSON identifies an existing entity, that entity replaces the current value as
            // the target of the nested update.
            if (TryIdentifyObjectEntity(target, targetObjectType, artifactSchemaProperty, jsonValueAsDictionary, propertyResolverInfo.PropertyResolver, artifactAwarePropertyInfo, oldPropertyValue, isWrappingMetaCollection, shouldProcessAsDependency, isRequiredDependency, out var identifiedPropertyValue))
            {
                targetPropertyValue = identifiedPropertyValue;
            }

            // With no identification, the current value is updated in place with isNew false. A
            // new entity is created only when the property was null.
            if (targetPropertyValue != null)
            {
                // Quick fix: Explicity names for handling artifact-relationship-members to overcome the missing support of stereotype handling on properties.
                ApplyJsonToEntity(artifactAwarePropertyInfo.ArtifactPropertyStereoType, false, targetPropertyValue, jsonValueAsDictionary, artifactSchemaProperty.ToList(),
                    l => l.OnObjectUpdating(_extensionEntityHandler, targetPropertyValue),
                    l => l.OnObjectUpdated(_extensionEntityHandler, targetPropertyValue));
            }
            else
            {
                // The property value was probably null. Lets create an entity for it.
                targetPropertyValue = CreateObjectEntity(target, targetObjectType, artifactSchemaProperty, jsonValueAsDictionary, propertyResolverInfo.PropertyResolver, artifactAwarePropertyInfo, isWrappingMetaCollection, isRequiredDependency);
            }

            Listeners.ForEach(l => l.OnObjectProcessed(_extensionEntityHandler, target, artifactAwarePropertyInfo.PascalCasePropertyName, targetPropertyValue));
        }


        /// <summary>
        /// Looks up the referenced entity and arranges its assignment. References that are not
        /// dependencies are assigned at once. Dependencies get a scope and a deferred assignment.
        /// In both cases the identification service is told before and after. The caller applies
        /// the nested JSON after this returns, outside the entity's scope.
        /// </summary>
        private bool TryIdentifyObjectEntity(object target, Type targetPropertyType, IEnumerable<JsonSchemaProperty> subProperties, Dictionary<string, object> jsonValueAsDictionary, IPropertyResolver propertyResolver, ArtifactAwarePropertyInfo schemaPropertyKey, object oldPropertyValue, bool isWrappingMetaCollection, bool processAsDependency, bool isRequiredDependency, out object targetPropertyValue)
        {
            targetPropertyValue = null;
            if (!TryIdentifyEntity(target, targetPropertyType, jsonValueAsDictionary, subProperties, out var identifiedEntity, out var identificator))
            {
                return false;
            }

            targetPropertyValue = identifiedEntity;
            if (!processAsDependency)
            {
                // Identified entity can be available longtermn in our context (we don't need to wait untiö everything else is processed, therefore we can assign it right away).
                _entityIdentificationService.OnIdentifiedEntityReferencing(identificator, _extensionEntityHandler, target, schemaPropertyKey.PascalCasePropertyName, identifiedEntity, oldPropertyValue);
                AssignObjectEntity(target, schemaPropertyKey, propertyResolver, identifiedEntity);
                _entityIdentificationService.OnIdentifiedEntityReferenced(identificator, _extensionEntityHandler, target, schemaPropertyKey.PascalCasePropertyName, identifiedEntity, oldPropertyValue);
                return true;
            }

            // Identified entity will be available soon, therefore we have to wait until it is processed before we can assign it.
            _entityIdentificationService.OnIdentifiedEntityReferencing(identificator, _extensionEntityHandler, target, schemaPropertyKey.PascalCasePropertyName, identifiedEntity, oldPropertyValue);
            var ownerEntitScope = _extensionEntityHandler.GetActiveEntityContext();
            var propertyEntitScope = _extensionEntityHandler.EnterPersistentEntityScope(identifiedEntity);
            Action assignObjectEntityAction = () => AssignObjectEntity(target, schemaPropertyKey, propertyResolver, identifiedEntity);
            // Example: with isWrappingMetaCollection false, the owner's id is the depending side
            // and the identified entity's id is the main side. With it true, the two are swapped.
            var mainEntityId = isWrappingMetaCollection ? ownerEntitScope.EntityIdOrTempId : propertyEntitScope.EntityIdOrTempId;
            var dependingEntityId = isWrappingMetaCollection ? propertyEntitScope.EntityIdOrTempId : ownerEntitScope.EntityIdOrTempId;

            _extensionEntityHandler.RegisterDependency(dependingEntityId, mainEntityId, assignObjectEntityAction, isRequiredDependency);
            _entityIdentificationService.OnIdentifiedEntityReferenced(identificator, _extensionEntityHandler, target, schemaPropertyKey.PascalCasePropertyName, identifiedEntity, oldPropertyValue);
            // This closes the scope entered above, so the nested JSON applied later by the caller
            // runs in the owner's scope.
            _extensionEntityHandler.EndEntityScope();

            return true;
        }

        /// <summary>
        /// Creates a new entity for an object property and returns it. Its TempId is taken first
        /// and removed from the schema list. The entity is built by the generic factories and
        /// opened in a new or temp-id scope. Its assignment to the owner is deferred with the same
        /// main and depending choice as TryIdentifyObjectEntity, and its own JSON is applied with
        /// isNew true, so the default stereotype and state apply.
        /// </summary>
        private object CreateObjectEntity(object target, Type targetPropertyType, IEnumerable<JsonSchemaProperty> subProperties, Dictionary<string, object> jsonValueAsDictionary, IPropertyResolver propertyResolver, ArtifactAwarePropertyInfo schemaPropertyKey, bool isWrappingMetaCollection, bool isRequiredDependency)
        {
            // Extract json values from json schema.
            var subPropertiesList = subProperties.ToList();
            var objectTempId = SafeGetTempId(subPropertiesList, jsonValueAsDictionary);

            Listeners.ForEach(l => l.OnObjectCreating(_extensionEntityHandler, targetPropertyType));
            // Create a new object instance.
            var targetPropertyValue = CreateObject(targetPropertyType);
            Listeners.ForEach(l => l.OnObjectCreated(_extensionEntityHandler, targetPropertyValue));

            var ownerEntityScope = _extensionEntityHandler.GetActiveEntityContext();
            var propertyEntityScope = _extensionEntityHandler.EnterNewOrTempIdEntityScope(objectTempId, targetPropertyValue);
            Action assignObjectEntityAction = () => AssignObjectEntity(target, schemaPropertyKey, propertyResolver, targetPropertyValue);
            var mainEntityId = isWrappingMetaCollection ? ownerEntityScope.EntityIdOrTempId : propertyEntityScope.EntityIdOrTempId;
            var dependingEntityId = isWrappingMetaCollection ? propertyEntityScope.EntityIdOrTempId : ownerEntityScope.EntityIdOrTempId;
            _extensionEntityHandler.RegisterDependency(dependingEntityId, mainEntityId, assignObjectEntityAction, isRequiredDependency);
            ApplyJsonToEntity(schemaPropertyKey.ArtifactPropertyStereoType, true, targetPropertyValue, jsonValueAsDictionary, subPropertiesList,
                l => l.OnObjectUpdating(_extensionEntityHandler, targetPropertyValue),
                l => l.OnObjectUpdated(_extensionEntityHandler, targetPropertyValue));
            _extensionEntityHandler.EndEntityScope();
            // The new entity is recorded as modified now, even though its assignment to the owner
            // runs later.
            _modifiedEntities.Add(targetPropertyValue);

            return targetPropertyValue;
        }


        /// <summary>
        /// Runs as a deferred dependency action. It adds one item through
        /// AddItemsToEnumerableProperty, which throws if no processor manages to add it.
        /// </summary>
        private void AssignEnumerableEntity(object target, ArtifactAwarePropertyInfo artifactAwarePropertyInfo, IPropertyResolver propertyResolver, ICollection<object> currentValues, object enumerableEntity)
        {
            Listeners.ForEach(l => l.OnEnumerableItemAssigning(_extensionEntityHandler, target, artifactAwarePropertyInfo.PascalCasePropertyName, enumerableEntity));
            AddItemsToEnumerableProperty(target, artifactAwarePropertyInfo.PascalCasePropertyName, currentValues, propertyResolver, new Collection<object>{enumerableEntity});
            Listeners.ForEach(l => l.OnEnumerableItemAssigned(_extensionEntityHandler, target, artifactAwarePropertyInfo.PascalCasePropertyName, enumerableEntity));
        }

        /// <summary>
        /// Used for TempRefId references. The id is resolved to an instance only when the deferred
        /// action runs. If the handler knows no entity under that id, nothing is assigned and no
        /// error is raised.
        /// </summary>
        private void AssignObjectEntity(object target, ArtifactAwarePropertyInfo artifactAwarePropertyInfo, IPropertyResolver propertyResolver, string refEntityId)
        {
            if (!_extensionEntityHandler.TryGetEntityInstance(refEntityId, out var referenceEntity))
            {
                return;
            }

            AssignObjectEntity(target, artifactAwarePropertyInfo, propertyResolver, referenceEntity);
        }

        private void AssignObjectEntity(object target, ArtifactAwarePropertyInfo artifactAwarePropertyInfo, IPropertyResolver propertyResolver, object referenceToAssign)
        {
            Listeners.ForEach(l => l.OnObjectAssigning(_extensionEntityHandler, target, artifactAwarePropertyInfo.PascalCasePropertyName, referenceToAssign));
            propertyResolver.SetPropertyValue(target, artifactAwarePropertyInfo.PascalCasePropertyName, referenceToAssign);
            Listeners.ForEach(l => l.OnObjectAssigned(_extensionEntityHandler, target, artifactAwarePropertyInfo.PascalCasePropertyName, referenceToAssign));
        }

        /// <summary>
        /// For IElement targets the order is fixed: Id, ID, Identifier and Name first, then
        /// stereotype, owner and current state, then all remaining properties. The stereotype must
        /// come before the state, because the default state machine is looked up from the
        /// stereotype. The stereotype, current state and type-derived owner properties are removed
        /// from the list, so the final pass does not apply them again. Other targets get a single
        /// pass.
        /// </summary>
        private void ApplyJsonToEntity(string artifactPropertyStereoType, bool isNew, object target, Dictionary<string, object> entityFromJsonAsDictionary, IEnumerable<JsonSchemaProperty> subProperties, Action<IDeserializationListener> listenerStartAction, Action<IDeserializationListener> listenerEndAction)
        {
            Listeners.ForEach(listenerStartAction);
            if (target.TryCastToIElement(out var entityFromJsonAsElement))
            {
                var subPropertiesList = subProperties.ToList();
                InternalApplyJson(target, entityFromJsonAsDictionary, subPropertiesList.GetPropertiesByName("Id", "ID", "Identifier", "Name"));
                ApplyJsonStereoType(artifactPropertyStereoType, target, entityFromJsonAsElement, entityFromJsonAsDictionary, subPropertiesList, isNew);
                ApplyJsonOwner(target, entityFromJsonAsElement, entityFromJsonAsDictionary, subPropertiesList, isNew);
                ApplyJsonCurrentState(target, entityFromJsonAsElement, entityFromJsonAsDictionary, subPropertiesList, isNew);
                InternalApplyJson(target, entityFromJsonAsDictionary, subPropertiesList);
            }
            else
            {
                InternalApplyJson(target, entityFromJsonAsDictionary, subProperties);
            }

            Listeners.ForEach(listenerEndAction);
        }

        private void ApplyJsonStereoType(string artifactPropertyStereoType, object target, IElement entityFromJsonAsElement, Dictionary<string, object> entityFromJsonAsDictionary, IList<JsonSchemaProperty> subProperties, bool isNew = false)
        {
            var entityFromJsonType = target.GetType();
            var elementEntityTypeFullName = entityFromJsonType.FullName;
            // Removing the property here keeps the final InternalApplyJson pass from applying the
            // stereotype a second time.
            var artifactSchemaStereoTypeProperty = subProperties.GetPropertyByNameAndRemove("StereoType");
            // If this is an existing entity -> json-schema contains stereotype -> set from json.
            // If this is an existing entity -> json-schema does not contain stereotype only the default stereotype of the entity will be used.
            if (artifactSchemaStereoTypeProperty != null)
            {
                InternalApplyJson(target, entityFromJsonAsDictionary, new[] { artifactSchemaStereoTypeProperty });
                ValidationExtensions.AssertStereoTypeValid(elementEntityTypeFullName, entityFromJsonAsElement.StereoType);
                return;
            }

            // If this is a new entity -> json-schema does not contain stereotype -> set default stereotype for entity.
            if (!isNew || entityFromJsonAsElement.StereoType != null)
            {
                return;
            }

            // Example: a type Ns.Task gives the key "Ns.Task/Task".
            var cacheEntryKey = $"{elementEntityTypeFullName}/{entityFromJsonType.Name}";
            // Only a successful lookup is cached. A failed one leaves stereoType null, which is
            // rejected just below.
            if (!_elementTypeToStereoType.TryGetValue(cacheEntryKey, out var stereoType)
                && IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(_session, elementEntityTypeFullName, out stereoType))
            {
                // Cache the stereotype. They will never or only rarely change in a productline, therefore we can cache them in memory.
                _elementTypeToStereoType.Add(cacheEntryKey, stereoType);
            }

            if (stereoType == null)
            {
                throw new Exception($"_MESSAGE_|ExtensionService_Exceptions_IdentifyingStandardStereoTypeFailed|_METALOCALIZATIONKEY_{elementEntityTypeFullName}");
            }

            // Artifacts take only the named stereotype from the calling property. When no name is
            // given, SetCustomStereoType sets nothing and the type's default is not applied. Other
            // elements use the default unless a name is given.
            if (entityFromJsonAsElement.IsArtifact())
            {
                SetCustomStereoType(target, entityFromJsonAsElement, artifactPropertyStereoType, elementEntityTypeFullName);
            }
            else if (string.IsNullOrEmpty(artifactPropertyStereoType))
            {
                entityFromJsonAsElement.StereoType = stereoType;
            }
            else
            {
                SetCustomStereoType(target, entityFromJsonAsElement, artifactPropertyStereoType, elementEntityTypeFullName);
            }

            ValidationExtensions.AssertStereoTypeValid(elementEntityTypeFullName, entityFromJsonAsElement.StereoType);
        }

        /// <summary>
        /// Sets the stereotype named by the calling property, looked up by name and cached under
        /// "type full name/name". It does nothing when no name is given. If the name cannot be
        /// identified, StereoType is set to null.
        /// </summary>
        private void SetCustomStereoType(object target, IElement entityFromJsonAsElement, string artifactPropertyStereoType, string elementEntityTypeFullName)
        {
            if (string.IsNullOrEmpty(artifactPropertyStereoType))
            {
                return;
            }

            var cacheEntryKey = elementEntityTypeFullName + "/" + artifactPropertyStereoType;
            if (!_elementTypeToStereoType.TryGetValue(cacheEntryKey, out var stereoType)
                && IdentifyStereoTypeByName(target, artifactPropertyStereoType, out stereoType))
            {
                // Cache the stereotype. They will never or only rarely change in a productline, therefore we can cache them in memory.
                _elementTypeToStereoType.Add(cacheEntryKey, stereoType);
            }

            entityFromJsonAsElement.StereoType = stereoType;
        }

        private void ApplyJsonOwner(object target, IElement entityFromJsonAsElement, Dictionary<string, object> entityFromJsonAsDictionary, IList<JsonSchemaProperty> subProperties, bool isNew = false)
        {
            // Explicit Owner or OwnerPath properties take precedence. Only when neither is present
            // are the type's owner properties looked up.
            var artifactSchemaOwnerProperty = subProperties.GetPropertiesByName("Owner", "OwnerPath").ToList();
            if (!artifactSchemaOwnerProperty.Any())
            {
                // Owner property is not defined on the json schema (e.g. as owner property path.
                var ownerProperties = GetOwnerProperties(target, subProperties);
                foreach (var ownerProperty in ownerProperties)
                {
                    artifactSchemaOwnerProperty.Add(ownerProperty);
                }
            }

            InternalApplyJson(target, entityFromJsonAsDictionary, artifactSchemaOwnerProperty);
        }


        private void ApplyJsonCurrentState(object target, IElement entityFromJsonAsElement, Dictionary<string, object> entityFromJsonAsDictionary, IList<JsonSchemaProperty> subProperties, bool isNew = false)
        {
            // Removed from the list so that the final pass in ApplyJsonToEntity does not apply the
            // current state again.
            var artifactSchemaCurrentStateProperty = subProperties.GetPropertyByNameAndRemove("CurrentState");
            if (artifactSchemaCurrentStateProperty != null)
            {
                InternalApplyJson(target, entityFromJsonAsDictionary, new[] { artifactSchemaCurrentStateProperty });
                return;
            }

            // If this is a new entity -> json-schema does not contain current state -> set default current state for entity if the elements state machine is defined.
            if (!isNew || entityFromJsonAsElement.CurrentState != null)
            {
                return;
            }

            // Without a stereotype there is no state machine to look up, so the state stays unset.
            if (entityFromJsonAsElement.StereoType == null)
            {
                return;
            }

            var entityType = target.GetType();
            var cacheEntryKey = $"{entityType.FullName}/{entityFromJsonAsElement.StereoType.Name}";
            if (!_elementTypeToStateMachine.TryGetValue(cacheEntryKey, out var stateMachine))
            {
                // The state machine is looked up for the session's current context or its default.
                stateMachine = entityFromJsonAsElement.StereoType.GetContextStateMachine(_session, _session.GetContextOrDefault());
                // Cache the default state. They will never or only rarely change in a productline, therefore we can cache them in memory.
                _elementTypeToStateMachine.Add(cacheEntryKey, stateMachine);
            }

            if (stateMachine == null)
            {
                return;
            }

            // A new element whose stereotype has a state machine starts in that machine's initial
            // state.
            entityFromJsonAsElement.CurrentState = stateMachine.GetInitialState();
        }


        /// <summary>
        /// Keeps the schema properties whose key or one of whose aliases appears in the JSON
        /// object, and offers their artifact-aware keys to the identification service. The
        /// identifying value is then read under the matching JSON key, compared case-insensitively.
        /// A null identifying value returns false, so the caller updates the existing value or
        /// creates a new entity.
        /// </summary>
        private bool TryIdentifyEntity(object target, Type entityType, Dictionary<string, object> jsonValueAsDictionary, IEnumerable<JsonSchemaProperty> schemaProperties, out object identifiedEntity, out IEntityIdentificator identificator)
        {
            identifiedEntity = null;
            identificator = null;

            // This query is lazy and is only evaluated inside CanIdentifyEntity.
            var aliasesIncludingSchemaKeys = schemaProperties
                .Where(p => p.GetAliasesIncludingPropertyKey().Any(a => jsonValueAsDictionary.Keys.Contains(a)))
                .Select(p => p.GetArtifactAwarePropertyKey());

            if (_entityIdentificationService.CanIdentifyEntity(entityType, aliasesIncludingSchemaKeys, out var succeedingIdentificator))
            {
                var givenIdentifierProperty = jsonValueAsDictionary[jsonValueAsDictionary.Keys.First(k => string.Equals(k, succeedingIdentificator.PropertyName, StringComparison.OrdinalIgnoreCase))];
                if (givenIdentifierProperty != null)
                {
                    identifiedEntity = _entityIdentificationService.IdentifyAndQueryEntity(succeedingIdentificator, _extensionEntityHandler, target, entityType, givenIdentifierProperty);
                    identificator = succeedingIdentificator;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Factories are tried in registration order and the first non-null instance is returned.
        /// IElement is rejected before any factory is asked, and a type no factory handles throws.
        /// </summary>
        private object CreateObject(Type targetType)
        {
            if (targetType == typeof(IElement))
            {
                throw new ArgumentException("The type '" + typeof(IElement).FullName + "' must not be instantiated.", nameof(targetType));
            }

            foreach (var genericFactory in _genericFactories)
            {
                var instance = genericFactory.CreateInstanceOfType(targetType);
                if (instance != null)
                {
                    return instance;
                }
            }

            throw new Exception($"_MESSAGE_|ExtensionService_Exceptions_EntityCreationFailed|{targetType.FullName}");
        }

        /// <summary>
        /// Each processor creates the item in the context of the owner and the property. As with
        /// CreateObject, the first non-null result wins and none at all throws.
        /// </summary>
        private object CreateEnumerableItem(object target, string enumerablePropertyName, Type enumerablePropertyType)
        {
            if (enumerablePropertyType == typeof(IElement))
            {
                throw new ArgumentException("The type '" + typeof(IElement).FullName + "' must not be instantiated.", nameof(enumerablePropertyType));
            }

            foreach (var collectionDeserializer in _enumerablePropertyProcessors)
            {
                var instance = collectionDeserializer.CreateItemForEnumerableProperty(target, enumerablePropertyName, enumerablePropertyType);
                if (instance != null)
                {
                    return instance;
                }
            }

            throw new Exception($"_MESSAGE_|ExtensionService_Exceptions_CollectionItemCreationFailed|{enumerablePropertyName}|{target.GetType().FullName}");
        }

        /// <summary>
        /// Asks the processors in order to remove the items until none of them is left in the
        /// property. The lambda is true as soon as any item to remove is still present. If any
        /// remains after all processors have run, it throws.
        /// </summary>
        private void RemoveItemsFromEnumerableProperty(object target, string propertyName, IEnumerable<object> currentValues, IPropertyResolver propertyResolver, ICollection<object> itemsToRemove)
        {
            Func<IEnumerable, IEnumerable, bool> allItemsOfCollectionHavePassed = (items, collection) => items.Cast<object>().Any(item => collection.Cast<object>().Any(collectionItem => collectionItem.IsEqual(item)));

            foreach (var enumerableProcessor in _enumerablePropertyProcessors)
            {
                // Each processor gets its own copy of the items, so one cannot change the list
                // seen by the next.
                enumerableProcessor.RemoveItemsFromEnumerableProperty(target, propertyName, currentValues, itemsToRemove.ToList());
                // When the property does not currently hold an enumerable, the next processor is
                // tried.
                if (!(propertyResolver.GetPropertyValue(target, propertyName) is IEnumerable actualResult))
                {
                    continue;
                }

                // Stop if the operation has been executed by current enumerable processor.
                if (!allItemsOfCollectionHavePassed(itemsToRemove, actualResult))
                {
                    break;
                }
            }

            if (propertyResolver.GetPropertyValue(target, propertyName) is IEnumerable result && allItemsOfCollectionHavePassed(itemsToRemove, result))
            {
                throw new Exception($"_MESSAGE_|ExtensionService_Exceptions_CollectionItemRemovalFailed|{propertyName}|{target.GetType().FullName}");
            }
        }

        /// <summary>
        /// Asks the processors in order until every item is present in the property. The lambda is
        /// true only when all items are found. The first processor that achieves this ends the loop
        /// and marks the items as modified. If some item is still missing afterwards, it throws.
        /// </summary>
        private void AddItemsToEnumerableProperty(object propertyOwner, string propertyName, IEnumerable<object> currentValues, IPropertyResolver propertyResolver, ICollection<object> itemsToAdd)
        {
            Func<IEnumerable, IEnumerable, bool> allItemsOfCollectionHavePassed = (items, collection) => items.Cast<object>().All(item => collection.Cast<object>().Any(collectionItem => collectionItem.IsEqual(item)));

            foreach (var enumerableProcessor in _enumerablePropertyProcessors)
            {
                // Execute specific enumerable processor.
                enumerableProcessor.AddItemsToEnumerableProperty(propertyOwner, propertyName, currentValues, itemsToAdd.ToList());
                if (!(propertyResolver.GetPropertyValue(propertyOwner, propertyName) is IEnumerable actualResult))
                {
                    continue;
                }

                // Stop if the operation has been executed by current enumerable processor.
                if (allItemsOfCollectionHavePassed(itemsToAdd, actualResult))
                {
                    _modifiedEntities.AddRange(itemsToAdd);
                    break;
                }

            }

            if (propertyResolver.GetPropertyValue(propertyOwner, propertyName) is IEnumerable result && !allItemsOfCollectionHavePassed(itemsToAdd, result))
            {
                throw new Exception($"_MESSAGE_|ExtensionService_Exceptions_CollectionItemAdditionFailed|{propertyName}|{propertyOwner.GetType().FullName}");
            }
        }

        /// <summary>
        /// Subset properties never lose items here. Otherwise every current item whose id matches
        /// no JSON item is removed. Example: current items with ids 1 and 2 and JSON [{id:1}]
        /// remove the item with id 2. JSON items without an id match nothing and so protect no
        /// existing item.
        /// </summary>
        private void RemoveEnumerableDeletedItems(object target, string pascalCasePropertyName, IPropertyResolver propertyResolver, JsonSchemaProperty schemaProperty, JArray jsonValue, ICollection<object> currentValues)
        {
            if (schemaProperty.IsSubset)
            {
                return;
            }

            var itemsToRemove = currentValues
                .Where(v => !jsonValue.Any(jValue => v.IsIdEqual(jValue as JObject)))
                .ToList();

            if (!itemsToRemove.Any())
            {
                return;
            }

            RemoveItemsFromEnumerableProperty(target, pascalCasePropertyName, currentValues, propertyResolver, itemsToRemove);
        }

        /// <summary>
        /// Returns the list of modified entities if called after ApplyJson is executed.
        /// </summary>
        public ReadOnlyCollection<object> GetModifiedEntities()
        {
            // Duplicates are removed by default equality, and the caller receives a read-only
            // snapshot that later apply calls do not change.
            return _modifiedEntities.Distinct().ToList().AsReadOnly();
        }

        /// <summary>
        /// Returns false when the name is empty or when the service has no way to identify a
        /// stereotype by Name. Otherwise it succeeds only if the query returns an IStereoType.
        /// </summary>
        private bool IdentifyStereoTypeByName(object target, string stereoTypeName, out IStereoType identifiedStereoType)
        {
            identifiedStereoType = null;
            if (string.IsNullOrEmpty(stereoTypeName))
            {
                return false;
            }

            if (!_entityIdentificationService.CanIdentifyEntity(StereoTypeType, ListWithNameProperty, out var succeedingIdentificator))
            {
                return false;
            }

            identifiedStereoType = _entityIdentificationService.IdentifyAndQueryEntity(succeedingIdentificator, _extensionEntityHandler, target, StereoTypeType, stereoTypeName) as IStereoType;
            return identifiedStereoType != null;
        }

        /// <summary>
        /// Artifacts, artifact relationships, and objects that are neither IElement nor
        /// IDomainEntityWrapper have no derived owner properties. For the other types, each owner
        /// property name that the schema defines is yielded and removed from the list.
        /// </summary>
        private IEnumerable<JsonSchemaProperty> GetOwnerProperties(object target, IList<JsonSchemaProperty> jsonSchemaProperties)
        {
            if (target is Artifact || target is ArtifactRelationship || (!(target is IElement) && !(target is IDomainEntityWrapper)))
            {
                yield break;
            }

            var targetEntityType = target.GetType();
            var targetEntityTypeFullName = targetEntityType.FullName;
            if (!_elementOwnerProperties.TryGetValue(targetEntityTypeFullName, out var elementOwnerProperties))
            {
                elementOwnerProperties = targetEntityType.GetOwnerPropertyNames();
                _elementOwnerProperties[targetEntityTypeFullName] = elementOwnerProperties;
            }

            foreach (var ownerProperty in elementOwnerProperties)
            {
                var ownerPathSchemaProperty = jsonSchemaProperties.GetPropertyByNameAndRemove(ownerProperty);
                if (ownerPathSchemaProperty != null)
                {
                    yield return ownerPathSchemaProperty;
                }
            }
        }

        /// <summary>
        /// Returns null when there is no TempId schema property, when the JSON lacks it, or when
        /// its value is not a non-empty string. The schema property is removed from the list
        /// whenever it exists, even if null is returned.
        /// </summary>
        private string SafeGetTempId(IList<JsonSchemaProperty> jsonSchemaProperties, Dictionary<string, object> properties)
        {
            var tempIdSchemaProperty = PropertyPrioritizer.GetPropertyByNameAndRemove(jsonSchemaProperties, "TempId");
            if (tempIdSchemaProperty == null)
            {
                return null;
            }

            if (!tempIdSchemaProperty.TryGetJsonValue(properties, out var jsonTempIdValue))
            {
                return null;
            }

            if (!(jsonTempIdValue is string propertyTempId) || string.IsNullOrEmpty(propertyTempId))
            {
                return null;
            }

            return propertyTempId;
        }

        /// <summary>
        /// Looks for a TempRefId among the schema properties present in the JSON. When one is
        /// found, the active entity registers a dependency on that temp id, and the assignment
        /// resolves the instance only when it runs. No entity is looked up now.
        /// </summary>
        private bool TryIdentifyEntityByTempRefId(object target, Type targetPropertyType, IEnumerable<JsonSchemaProperty> subProperties, Dictionary<string, object> jsonValueAsDictionary, IPropertyResolver propertyResolver, ArtifactAwarePropertyInfo schemaPropertyKey, bool isRequiredDependency)
        {
            // Check if the json contains a tempIdPropertyKey on the root level.
            var tempRefId = default(string);
            var hasTempRefReference = false;
            foreach (var subProperty in subProperties)
            {
                if (ProcessTempIdProperty(ExtensionPropertyName.TempRefId, subProperty, jsonValueAsDictionary, out tempRefId))
                {
                    hasTempRefReference = true;
                    break;
                }
            }

            if (!hasTempRefReference)
            {
                return false;
            }

            // The raw temp id is turned into the handler's id form, so that it can be matched
            // against temp-id scopes when the dependency is resolved.
            var extensionEntityPersistenceContextCmpatibleTempRefId = _extensionEntityHandler.CreateTempIdEntityId(tempRefId);
            var extensionEntityPersistenceContext = _extensionEntityHandler.GetActiveEntityContext();
            Action assignObjectEntityAction = () => AssignObjectEntity(target, schemaPropertyKey, propertyResolver, extensionEntityPersistenceContextCmpatibleTempRefId);
            _extensionEntityHandler.RegisterDependency(extensionEntityPersistenceContext.EntityIdOrTempId, extensionEntityPersistenceContextCmpatibleTempRefId, assignObjectEntityAction, isRequiredDependency);
            return true;
        }

        /// <summary>
        /// Returns false when the schema property is not the requested key or is absent from the
        /// JSON. A value that is present but is not a non-empty string throws, for example a
        /// TempRefId of 5.
        /// </summary>
        private bool ProcessTempIdProperty(string tempIdPropertyKey, JsonSchemaProperty schemaProperty, Dictionary<string, object> parsedJson, out string tempId)
        {
            tempId = null;
            if (schemaProperty.GetPropertyKey() != tempIdPropertyKey)
            {
                return false;
            }

            if (!schemaProperty.TryGetJsonValue(parsedJson, out var jsonValue))
            {
                return false;
            }

            tempId = jsonValue as string;
            if (string.IsNullOrEmpty(tempId))
            {
                throw new Exception("If specified '" + tempIdPropertyKey + "' property must be string.");
            }

            return true;
        }

        /// <summary>
        /// Reference and collection properties are deferred, except CurrentState on IState and
        /// StereoType on IStereoType, which are assigned at once. For example, another property
        /// whose type is IState is still deferred. Properties without metadata, or those that are
        /// neither references nor collections, are never deferred.
        /// </summary>
        private static bool RequiresProcessingAsDependency(EntityTypePropertyInfo entityTypePropertyInfo, IPropertyResolver propertyResolver)
        {
            if (!IsValidReferenceProperty(entityTypePropertyInfo))
            {
                return false;
            }

            switch (entityTypePropertyInfo.ContextType.FullName)
            {
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.IState":
                    return entityTypePropertyInfo.Name != "CurrentState";
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType":
                    return entityTypePropertyInfo.Name != "StereoType";
            }

            return true;
        }

        /// <summary>
        /// A non-nullable reference or collection is always a required dependency. A nullable one
        /// is required only when it subsets the owner or the owned elements.
        /// </summary>
        private static bool RequiresProcessingAsRequiredDependency(EntityTypePropertyInfo entityTypePropertyInfo, IPropertyResolver propertyResolver)
        {
            if (!IsValidReferenceProperty(entityTypePropertyInfo))
            {
                return false;
            }

            if (!entityTypePropertyInfo.IsNullableProperty)
            {
                return true;
            }

            return entityTypePropertyInfo.SubsetsPropertyKind.SubsetsOwner()
                || entityTypePropertyInfo.SubsetsPropertyKind.SubsetsOwnedElements();
        }

        /// <summary>
        /// Only collection and reference properties with known metadata can become dependencies;
        /// null metadata counts as neither.
        /// </summary>
        private static bool IsValidReferenceProperty(EntityTypePropertyInfo entityTypePropertyInfo)
        {
            if (entityTypePropertyInfo == null)
            {
                return false;
            }

            return (entityTypePropertyInfo.IsCollectionProperty || entityTypePropertyInfo.IsReferenceProperty);
        }
    }
}
