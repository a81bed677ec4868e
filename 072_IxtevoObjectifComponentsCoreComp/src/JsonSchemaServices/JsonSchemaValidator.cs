using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    /// <summary>
    /// Validator that can check if all properties of the provided schema are available in the objectif model.
    /// The validator can either be created for a json schema string or for an already instantiated schema reader.
    /// Only the <see cref="IsValid"/> property should exclusively be used for the validation.
    /// </summary>
    public class JsonSchemaValidator
    {
        private const string MetaLocalizationKey = "_METALOCALIZATIONKEY_";

        private readonly string _jsonSchemaToValidate;
        private JsonSchemaV7Reader _schemaReader;

        /// <summary>
        /// Lazily reads the schema on first access. A validator built from a reader never reads it
        /// again, and one built from a string reads it at most once. The first validation call
        /// therefore throws the empty-schema or unreadable-schema exception.
        /// </summary>
        private JsonSchemaV7Reader SchemaReader
        {
            get
            {
                // Read schema if reader is until now not initialized (but schema string is)
                if (_schemaReader == null)
                {
                    _schemaReader = CreateSchemaReaderAndRead(_jsonSchemaToValidate);
                }

                return _schemaReader;
            }
        }
        
        /// <summary>
        /// Creates a validator for the given json schema string. The validator can be invoked with the desired validation methods.
        /// </summary>
        /// <param name="jsonSchemaToValidate">The schema to validate as a json string.</param>
        public JsonSchemaValidator(string jsonSchemaToValidate)
        {
            _jsonSchemaToValidate = jsonSchemaToValidate;
        }

        /// <summary>
        /// Creates a validator for a schema reader (<see cref="JsonSchemaV7Reader"/>).
        /// The schema has already been read and can be directly checked with the validation methods.
        /// </summary>
        /// <param name="schemaReader"></param>
        public JsonSchemaValidator(JsonSchemaV7Reader schemaReader)
        {
            _schemaReader = schemaReader;
        }

        /// <summary>
        /// Invokes all schema validations (<see cref="ValidateEntityType"/>, <see cref="ValidateStereoTypeHierarchy"/>, <see cref="ValidateSchemaIds"/>,
        /// <see cref="ValidateSchemaReferences"/> and <see cref="ValidateProperties(Ixtevo.RiaFramework.RiaServices.RiaSession,System.Collections.Generic.IEnumerable{Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema.JsonSchemaProperty},Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType)"/>).
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="requiredStereoType">The required stereo type that must be available in the schema</param>
        public void ValidateAll(RiaSession session, IStereoType requiredStereoType)
        {
            // The checks run in this order, and the first failure throws, so later checks never
            // run. The meta properties are checked before ids and references, and the property
            // tree is checked last.
            ValidateEntityType(requiredStereoType.GetObjectifType());
            ValidateStereoTypeHierarchy(requiredStereoType.GetStereoTypeHierarchy(session));
            ValidateSchemaIds();
            ValidateSchemaReferences();
            // The root call looks up the entity type of the required stereo type and throws if it
            // is unknown.
            ValidateProperties(session, SchemaReader.GetProperties(), requiredStereoType);
        }

        /// <summary>
        /// Validates if the schema contains the correct entity type meta property.
        /// The value is checked against the provided <see cref="requiredEntityTypeName"/> if it's set. Otherwise only checked that this property exists.
        /// </summary>
        /// <param name="requiredEntityTypeName">Expected value of the entity type meta property.</param>
        /// <exception cref="JsonSchemaValidationException">Is thrown if the schema is invalid.</exception>
        public void ValidateEntityType(string requiredEntityTypeName = null)
        {
            var entityType = SchemaReader.GetMetaPropertyValue("EntityType");

            if (string.IsNullOrEmpty(entityType))
            {
                throw new JsonSchemaValidationException("_MESSAGE_|JsonSchemaValidation_MissingEntityType");
            }

            if (!string.IsNullOrEmpty(requiredEntityTypeName) && entityType != requiredEntityTypeName)
            {
                throw new JsonSchemaValidationInvalidEntityTypeException("_MESSAGE_|JsonSchemaValidation_EntityTypeIsDifferent")
                {
                    RequiredEntityTypeId = requiredEntityTypeName,
                };
            }
        }

        /// <summary>
        /// Validates if the schema contains the correct stereo type hierarchy meta property.
        /// The value is checked against the provided <see cref="requiredStereoTypeHierarchy"/> if it's set. Otherwise only checked that this property exists.
        /// One can also specify the base stereo type. For this, the endsWith operation is used in the check, so it's valid to only set parts of the stereo type hierarchy.
        /// </summary>
        /// <param name="requiredStereoTypeHierarchy">Expected value of the stereo type hierarchy meta property.</param>
        /// <exception cref="JsonSchemaValidationException">Is thrown if the schema is invalid.</exception>
        public void ValidateStereoTypeHierarchy(string requiredStereoTypeHierarchy = null)
        {
            var stereoType = SchemaReader.GetMetaPropertyValue("StereoTypeHierarchy");

            if (string.IsNullOrEmpty(stereoType))
            {
                throw new JsonSchemaValidationException("_MESSAGE_|JsonSchemaValidation_MissingStereoTypeHierarchy");
            }

            // The required hierarchy must end with the schema's declared value. This means a
            // schema naming only a base stereo type matches any hierarchy that ends in it.
            if (!string.IsNullOrEmpty(requiredStereoTypeHierarchy) &&
                !requiredStereoTypeHierarchy.EndsWith(stereoType))
            {
                throw new JsonSchemaValidationException("_MESSAGE_|JsonSchemaValidation_StereoTypeIsIncompatible");
            }
        }

        /// <summary>
        /// Checks if all custom schema ids in the find properties tree are unique. The find properties tree is created from the provided schema.
        /// </summary>
        /// <exception cref="JsonSchemaValidationException">Is thrown if the schema is invalid.</exception>
        public void ValidateSchemaIds()
        {
            ValidateSchemaIds(SchemaReader.GetProperties(), new List<string>());
        }

        /// <summary>
        /// Ids must be unique across the whole tree, not just among siblings. The list is shared
        /// across recursion, so an id used in a sub property and again in a collection item
        /// definition elsewhere still collides. Properties with a null or empty id are skipped, but
        /// their children are still visited.
        /// </summary>
        private void ValidateSchemaIds(IEnumerable<JsonSchemaProperty> jsonSchemaProperties, List<string> usedSchemaIds)
        {
            foreach (var schemaProperty in jsonSchemaProperties)
            {
                if (!string.IsNullOrEmpty(schemaProperty.Id))
                {
                    if (usedSchemaIds.Contains(schemaProperty.Id))
                    {
                        throw new JsonSchemaValidationException($"_MESSAGE_|JsonSchemaValidation_SchemaIdAlreadyInUse|{schemaProperty.Id}");
                    }

                    usedSchemaIds.Add(schemaProperty.Id);
                }

                if (schemaProperty.SubProperties != null && schemaProperty.SubProperties.Any())
                {
                    ValidateSchemaIds(schemaProperty.SubProperties, usedSchemaIds);
                }

                if (schemaProperty.ItemDefinition?.SubProperties != null && schemaProperty.ItemDefinition.SubProperties.Any())
                {
                    ValidateSchemaIds(schemaProperty.ItemDefinition.SubProperties, usedSchemaIds);
                }
            }
        }

        /// <summary>
        /// Checks if all schema references in the <see cref="JsonSchemaProperty"/> tree of the schema can be resolved.
        /// An unknown schema reference is indicated if the schema id of the referenced schema is not existing.
        /// </summary>
        /// <exception cref="JsonSchemaValidationException">Is thrown if the schema is invalid.</exception>
        public void ValidateSchemaReferences()
        {
            // A reference may only point to the root schema or to the id of an ancestor property.
            // This includes the property itself, because its own id is added before recursing.
            // Sibling or descendant ids are not visible.
            ValidateSchemaReferences(SchemaReader.GetProperties(), new List<string>{JsonSchemaIdService.GetRootSchemaId()});
        }

        private void ValidateSchemaReferences(IEnumerable<JsonSchemaProperty> jsonSchemaProperties, ICollection<string> availableSchemaIds)
        {
            foreach (var schemaProperty in jsonSchemaProperties)
            {
                // The reference is checked against the ids of ancestors only. A property's own id
                // is added afterwards, so it only becomes resolvable for its children.
                if (schemaProperty.ReferencedSchema != null && !availableSchemaIds.Contains(schemaProperty.ReferencedSchema.Id))
                {
                    throw new JsonSchemaValidationException($"_MESSAGE_|JsonSchemaValidation_UnknownSchemaId|{schemaProperty.Name}|{schemaProperty.ReferencedSchema.Id}");
                }

                ICollection<string> itemAvailableSchemaIds;

                // The property's own id takes precedence. The item definition id is added only
                // when the property has none, so at most one id is added per level.
                if (!string.IsNullOrEmpty(schemaProperty.Id))
                {
                    // Copies the list instead of adding to it, so ids added in one branch never
                    // become visible to sibling branches.
                    itemAvailableSchemaIds = availableSchemaIds.Concat(new []{schemaProperty.Id}).ToList();
                }
                else if (schemaProperty.ItemDefinition != null && !string.IsNullOrEmpty(schemaProperty.ItemDefinition.Id))
                {
                    itemAvailableSchemaIds = availableSchemaIds.Concat(new []{schemaProperty.ItemDefinition.Id}).ToList();
                }
                else
                {
                    itemAvailableSchemaIds = availableSchemaIds;
                }

                if (schemaProperty.SubProperties != null && schemaProperty.SubProperties.Any())
                {
                    ValidateSchemaReferences(schemaProperty.SubProperties, itemAvailableSchemaIds);
                }

                if (schemaProperty.ItemDefinition?.SubProperties != null && schemaProperty.ItemDefinition.SubProperties.Any())
                {
                    ValidateSchemaReferences(schemaProperty.ItemDefinition.SubProperties, itemAvailableSchemaIds);
                }
            }
        }

        /// <summary>
        /// Validates the tree structure of the properties tree in the schema to ensure that the structure matches to the real property tree of the object.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="jsonSchemaProperties">The properties to validate.</param>
        /// <param name="contextStereoType">Stereo type that defines the current state of the json schema.</param>
        /// <exception cref="JsonSchemaValidationException">Is thrown if the schema is invalid.</exception>
        private void ValidateProperties(RiaSession session, IEnumerable<JsonSchemaProperty> jsonSchemaProperties, IStereoType contextStereoType)
        {
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextStereoType.GetObjectifType(), out var entityType))
            {
                throw new Exception($"_MESSAGE_|JsonSchemaValidation_EntityTypeNotFound|{contextStereoType.GetObjectifType()}");
            }

            ValidateProperties(session, jsonSchemaProperties, entityType, contextStereoType);
        }

        /// <summary>
        /// Validates the tree structure of the properties tree in the schema to ensure that the structure matches to the real property tree of the object.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="jsonSchemaProperties">The properties to validate.</param>
        /// <param name="contextEntityType">Type of the entity where the properties are validated. Those properties are collected with the <see cref="EntityPropertyInfoCollector"/>.</param>
        /// <param name="contextStereoType">Stereo type that defines the current state of the json schema.</param>
        /// <exception cref="JsonSchemaValidationException">Is thrown if the schema is invalid.</exception>
        private void ValidateProperties(RiaSession session, IEnumerable<JsonSchemaProperty> jsonSchemaProperties, Type contextEntityType, IStereoType contextStereoType)
        {
            // Collects regular, user-defined and wrapper-extension properties of the type. Any of
            // these can satisfy a schema property.
            var entityPropertyInfoCollector = new EntityPropertyInfoCollector(session.GetContextOrDefault());
            entityPropertyInfoCollector.FindProperties(session, contextEntityType, contextStereoType, true);
            entityPropertyInfoCollector.FindUserDefinedProperties(session, contextElement: null, contextStereoType: contextStereoType);
            entityPropertyInfoCollector.FindWrapperExtensionsOfTypeAndBaseTypes(session, contextEntityType);

            // Members whose extension access is restricted to a manipulation method are dropped. A
            // schema naming them falls through to the virtual lookup or fails as non-existent.
            var publicGetter = entityPropertyInfoCollector.PublicGetters
                .Where( p=> p.Value.ExtensionAccessRestriction != QueryAccessRestrictionKind.ManipulationMethod)
                .ToDictionary(x => x.Key, x => x.Value);

            var publicCollections = entityPropertyInfoCollector.PublicCollections
                .Where(p => p.Value.ExtensionAccessRestriction != QueryAccessRestrictionKind.ManipulationMethod)
                .ToDictionary(x => x.Key, x => x.Value);

            var virtualExtensionSchemaProperties = VirtualExtensionSchemaPropertyService.GetVirtualProperties(contextEntityType).ToList();

            foreach (var schemaProperty in jsonSchemaProperties)
            {
                var schemaPropertyIdentifier = GetSchemaPropertyIdentifier(schemaProperty);

                // The lookup order is public getters, then collections, then virtual properties. A
                // name found as a getter is never checked as a virtual property.
                if (publicGetter.ContainsKey(schemaPropertyIdentifier))
                {
                    var publicGetterProperty = publicGetter[schemaPropertyIdentifier];

                    ValidateSchemaProperty(schemaProperty, publicGetterProperty);

                    if (schemaProperty.SubProperties != null && schemaProperty.SubProperties.Any())
                    {
                        // The return value is ignored. If the type name is unknown, propertyType
                        // is null and the nested call runs with a null context type.
                        EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(publicGetterProperty.GetEntityOrWrapperTypeName(), out var propertyType);
                        var stereoType = publicGetterProperty.GetStereoType(session);
                        ValidateProperties(session, schemaProperty.SubProperties, propertyType, stereoType);
                    }
                }
                else if (publicCollections.ContainsKey(schemaPropertyIdentifier))
                {
                    var publicCollectionProperty = publicCollections[schemaPropertyIdentifier];

                    // Collection properties have no type or write-access check of their own. Only
                    // the sub properties of their item definition are validated.
                    if (schemaProperty.ItemDefinition != null && schemaProperty.ItemDefinition.SubProperties != null && schemaProperty.ItemDefinition.SubProperties.Any())
                    {
                        EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(publicCollectionProperty.GetEntityOrWrapperTypeName(), out var collectionItemType);
                        var stereoType = publicCollectionProperty.GetStereoType(session);
                        ValidateProperties(session, schemaProperty.ItemDefinition.SubProperties, collectionItemType, stereoType);
                    }
                }
                else if (TryFindVirtualProperty(schemaPropertyIdentifier, virtualExtensionSchemaProperties, out var foundVirtualSchemaProperty))
                {
                    ValidateSchemaProperty(schemaProperty, foundVirtualSchemaProperty);
                }
                else
                {
                    var schemaPropertyLogIdentifier = schemaProperty.GetPropertyKey();
                    var metaModelLocalizationKey = $"{MetaLocalizationKey}{contextEntityType.FullName}";

                    // If a stereo type is provided, then it's handled as the schema is just for one specific stereo type
                    if (contextStereoType == null)
                    {
                        throw new JsonSchemaValidationException($"_MESSAGE_|JsonSchemaValidation_PropertyDoesNotExist_WithoutStereo|{schemaPropertyLogIdentifier}|{metaModelLocalizationKey}");
                    }

                    throw new JsonSchemaValidationException($"_MESSAGE_|JsonSchemaValidation_PropertyDoesNotExist|{schemaPropertyLogIdentifier}|{metaModelLocalizationKey}|{contextStereoType.Name}");
                }
            }
        }
        
        /// <summary>
        /// Entity or wrapper typed members must be declared as "object" in the schema. All other
        /// members must match the mapped schema type. When the property has a referenced schema,
        /// the type of that referenced schema is compared instead of the property's own type.
        /// </summary>
        private void ValidateSchemaProperty(JsonSchemaProperty schemaProperty, EntityPropertyInfo propertyInfo)
        {
            var schemaPropertyIdentifier = GetSchemaPropertyIdentifier(schemaProperty);
            
            // As we use Json 7 as standard, an enum must be declared as a string. Because of this, we have to map it from this type to the real type.
            var schemaPropertyTypeAsSystemType = propertyInfo.EnumValues != null && propertyInfo.EnumValues.Any()
                ? JsonSchemaService.MapSystemTypeToSchemaType(typeof(Enum).ToString())
                : JsonSchemaService.MapSystemTypeToSchemaType(propertyInfo.TypeAsString);

            var schemaPropertyType =
                schemaProperty.ReferencedSchema != null ? schemaProperty.ReferencedSchema.Type : schemaProperty.Type;

            if (propertyInfo.IsEntityOrWrapperType && schemaPropertyType != "object")
            {
                throw new JsonSchemaValidationException($"_MESSAGE_|JsonSchemaValidation_PropertyTypeIsDifferent|{schemaPropertyIdentifier}|{schemaProperty.Type}|{propertyInfo.TypeAsString}");
            }

            if (!propertyInfo.IsEntityOrWrapperType && schemaPropertyType != schemaPropertyTypeAsSystemType)
            {
                throw new JsonSchemaValidationException($"_MESSAGE_|JsonSchemaValidation_PropertyTypeIsDifferent|{schemaPropertyIdentifier}|{schemaProperty.Type}|{schemaPropertyTypeAsSystemType}");
            }

            // A schema property that is not marked read-only requires a setter. Read-only schema
            // properties are accepted whether or not a setter exists.
            if (!schemaProperty.IsReadOnly && !propertyInfo.HasSetter)
            {
                throw new JsonSchemaValidationException($"_MESSAGE_|JsonSchemaValidation_PropertyIsReadOnly|{schemaPropertyIdentifier}");
            }
        }

        private void ValidateSchemaProperty(JsonSchemaProperty schemaProperty, IVirtualExtensionSchemaProperty virtualProperty)
        {
            var schemaPropertyIdentifier = GetSchemaPropertyIdentifier(schemaProperty);

            // Virtual properties are compared by their own declared type only. A referenced schema
            // is not considered here.
            if (schemaProperty.Type != JsonSchemaService.MapSystemTypeToSchemaType(virtualProperty.PropertyType.FullName))
            {
                throw new JsonSchemaValidationException($"_MESSAGE_|JsonSchemaValidation_PropertyTypeIsDifferent|{schemaPropertyIdentifier}|{schemaProperty.Type}|{JsonSchemaService.MapSystemTypeToSchemaType(virtualProperty.PropertyType.FullName)}");
            }

            if (!schemaProperty.IsReadOnly && !virtualProperty.CanSetValue)
            {
                throw new JsonSchemaValidationException($"_MESSAGE_|JsonSchemaValidation_PropertyIsReadOnly|{schemaPropertyIdentifier}");
            }
        }

        private string GetSchemaPropertyIdentifier(JsonSchemaProperty schemaProperty)
        {
            return schemaProperty.GetPropertyKey();
        }

        private JsonSchemaV7Reader CreateSchemaReaderAndRead(string jsonSchema)
        {
            if (string.IsNullOrEmpty(jsonSchema))
            {
                throw new JsonSchemaValidationException("_MESSAGE_|JsonSchemaValidation_EmptySchema");
            }

            var schemaReader = new JsonSchemaV7Reader();

            try
            {
                schemaReader.ReadSchema(jsonSchema);
            }
            catch (Exception e)
            {
                // Every read failure is wrapped, so callers only need to handle the validation
                // exception type. The original error is kept as the inner exception.
                throw new JsonSchemaValidationException("_MESSAGE_|JsonSchemaValidation_SchemaCannotBeRead", e);
            }

            return schemaReader;
        }

        /// <summary>
        /// Tries to find a virtual property for the schema identifier.
        /// If a virtual property matches this schema identifier, the virtual property is written to the given out parameter.
        /// </summary>
        /// <param name="schemaPropertyIdentifier">Schema identifier to search for.</param>
        /// <param name="virtualSchemaProperties">All available virtual schema properties.</param>
        /// <param name="foundVirtualSchemaProperty">The found virtual schema property.</param>
        /// <returns>True, if a virtual schema property matches the schema identifier, false otherwise.</returns>
        private static bool TryFindVirtualProperty(string schemaPropertyIdentifier, IEnumerable<IVirtualExtensionSchemaProperty> virtualSchemaProperties, out IVirtualExtensionSchemaProperty foundVirtualSchemaProperty)
        {
            // The first match in the virtual property list wins if several match the same
            // identifier.
            foundVirtualSchemaProperty = virtualSchemaProperties.FirstOrDefault(virtualProperty => virtualProperty.IsMatchingPropertyName(schemaPropertyIdentifier));
            return foundVirtualSchemaProperty != null;
        }
    }
}
