/*
 * Turns an object or a list of objects into a JSON string shaped by a JSON Schema. The string
 * overloads first read the schema into property definitions. The other overloads reset
 * circular-reference tracking and hand each object to GetPropertiesBySchema, which builds one
 * dictionary per object by asking GetPropertyValue for each schema property. GetPropertyValue
 * finds a value through the first matching resolver and recurses into item definitions and
 * sub-properties, so nested objects and lists become nested dictionaries and lists. Leaf values
 * are converted to the schema type before Newtonsoft writes the tree, with enums written as names
 * by StringEnumConverter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    public class JsonSchemaJsonSerializer
    {
        /// <summary>
        /// Resolvers are tried in constructor order, and the first one that accepts an owner and
        /// key supplies the value, so earlier resolvers take priority.
        /// </summary>
        private readonly List<IPropertyResolver> _propertyResolvers;

        public IJsonSchemaPropertyKeyFilter PropertyKeyFilter { get; set; }

        /// <summary>
        /// Replaced at the start of each top-level Serialize call, so what it records lasts for one
        /// serialization; the public GetPropertiesBySchema and GetPropertyValue use it and depend
        /// on a Serialize overload having set it.
        /// </summary>
        private JsonSchemaCircularReferenceProtection _circularReferenceProtection;

        public JsonSchemaJsonSerializer(params IPropertyResolver[] propertyResolvers)
        {
            PropertyKeyFilter = new JsonSchemaPropertyNameOnlyFilter();
            _propertyResolvers = propertyResolvers.ToList();
        }

        public string Serialize(object value, string jsonSchema)
        {
            var schemaReader = new JsonSchemaV7Reader();
            schemaReader.ReadSchema(jsonSchema);

            return Serialize(value, schemaReader.GetProperties());
        }

        public string Serialize(IEnumerable<object> values, string jsonSchema)
        {
            var schemaReader = new JsonSchemaV7Reader();
            schemaReader.ReadSchema(jsonSchema);

            return Serialize(values, schemaReader.GetProperties());
        }

        public string Serialize(object value, IEnumerable<JsonSchemaProperty> schemaProperties)
        {
            _circularReferenceProtection = new JsonSchemaCircularReferenceProtection();

            return JsonConvert.SerializeObject(GetPropertiesBySchema(value, schemaProperties), new StringEnumConverter());
        }

        public string Serialize(IEnumerable<object> values, IEnumerable<JsonSchemaProperty> schemaProperties)
        {
            _circularReferenceProtection = new JsonSchemaCircularReferenceProtection();

            return JsonConvert.SerializeObject(
                values.Select(v => GetPropertiesBySchema(v, schemaProperties)).ToList(),
                new StringEnumConverter());
        }

        /// <summary>
        /// Adds one entry for each output key of each schema property, so a property with aliases
        /// writes the same value under several keys, and a later property with a clashing key
        /// overwrites the earlier entry.
        /// </summary>
        public Dictionary<string, object> GetPropertiesBySchema(object propertiesOwner, IEnumerable<JsonSchemaProperty> schemaProperties)
        {
            var parsedObject = new Dictionary<string, object>();

            foreach (var schemaProperty in schemaProperties)
            {
                // These two names are left out before any resolver is asked, so the owner needs no
                // resolvable value for them.
                if (schemaProperty.Name == "TempId" || schemaProperty.Name == Constants.ExtensionPropertyName.TempRefId)
                {
                    continue;
                }

                var propertyValue = GetPropertyValue(propertiesOwner, schemaProperty);
                var propertyKeys = GetPropertyKeys(schemaProperty);
                foreach (var propertyKey in propertyKeys)
                {
                    parsedObject[propertyKey] = propertyValue;
                }
            }

            return parsedObject;
        }

        /// <summary>
        /// Candidates are the schema name followed by any aliases, narrowed by PropertyKeyFilter.
        /// For example, name "Title" with alias "Caption" gives ["Title", "Caption"]: if the filter
        /// keeps both, both keys get the value, and if it keeps none, "Title" is used alone, so
        /// every property yields at least one key.
        /// </summary>
        private IEnumerable<string> GetPropertyKeys(JsonSchemaProperty schemaProperty)
        {
            IEnumerable<string> propertyKeyCandidates = new[] {schemaProperty.Name};
            if (schemaProperty.Aliases != null && schemaProperty.Aliases.Any())
            {
                propertyKeyCandidates = propertyKeyCandidates.Concat(schemaProperty.Aliases);
            }

            var propertyKeys = PropertyKeyFilter.GetPropertyKeys(schemaProperty, propertyKeyCandidates.ToArray()).ToArray();

            if (propertyKeys.Any())
            {
                return propertyKeys.Distinct();
            }

            return new[] {schemaProperty.Name};
        }

        /// <summary>
        /// The value is looked up by the artifact-aware key, while output keys come from the name
        /// and aliases. When no resolver accepts the key this throws JsonSchemaValidationException,
        /// so with no resolvers every property fails.
        /// </summary>
        public object GetPropertyValue(object propertyOwner, JsonSchemaProperty schemaProperty)
        {
            var propertyKey = schemaProperty.GetArtifactAwarePropertyKey();
            var propertyResolver = _propertyResolvers.FirstOrDefault(pr => pr.CanResolveProperty(propertyOwner, propertyKey));

            if (propertyResolver == null)
            {
                throw new JsonSchemaValidationException(
                    $"_MESSAGE_|ExtensionService_Exceptions_JsonSchemaValidation_PropertyDoesNotExist|{schemaProperty.GetPropertyKey()}|{propertyOwner.GetType().FullName}");
            }

            var propertyValue = propertyResolver.GetPropertyValue(propertyOwner, propertyKey, schemaProperty.GetRtfValueAsPlainText);

            // A null value returns before tracking and conversion, so it stays null whatever the
            // schema type.
            if (propertyValue == null)
            {
                return null;
            }

            _circularReferenceProtection.VisitNode(propertyOwner, schemaProperty, propertyValue);


            // When the item definition has properties (taken from its referenced schema if
            // present), the value becomes a list with one dictionary per element; when they are
            // null, processing falls through to the sub-property and conversion steps.
            if (schemaProperty.ItemDefinition != null)
            {
                var itemDefinitionProperties = schemaProperty.ItemDefinition.ReferencedSchema != null
                    ? schemaProperty.ItemDefinition.ReferencedSchema.SubProperties
                    : schemaProperty.ItemDefinition.SubProperties;

                if (itemDefinitionProperties != null)
                {
                    var childEntities = propertyValue as IEnumerable;
                    if (!(propertyValue is IEnumerable) || (childEntities == null))
                    {
                        throw new JsonSchemaValidationException(
                            $"_MESSAGE_|ExtensionService_Exceptions_JsonSchemaValidation_PropertyIsNotArrayOnEntity|{schemaProperty.GetPropertyKey()}|{propertyOwner.GetType().FullName}|{propertyResolver.GetPropertyType(propertyOwner, propertyKey).FullName}");
                    }

                    return childEntities
                        .Cast<object>()
                        .Select(v => GetPropertiesBySchema(v, itemDefinitionProperties))
                        .ToList();
                }
            }

            // A referenced schema wins over inline sub-properties; if either is set, the value is
            // serialized recursively as an object rather than as a leaf.
            var subProperties = schemaProperty.ReferencedSchema != null
                ? schemaProperty.ReferencedSchema.SubProperties
                : schemaProperty.SubProperties;

            if (subProperties != null)
            {
                return GetPropertiesBySchema(propertyValue, subProperties);
            }

            propertyValue = EnsureValueConformsSpecifiedSchemaType(propertyValue, schemaProperty);

            return propertyValue;
        }

        /// <summary>
        /// Checks if the specified value conforms the specified schema type. If it does not, an attempt is made to convert
        /// the value to be compliant with the specified schema type.
        /// </summary>
        /// <remarks>
        /// This method will throw an exception if the conversion fails.
        /// </remarks>
        private object EnsureValueConformsSpecifiedSchemaType(object propertyValue, JsonSchemaProperty schemaProperty)
        {
            // IsInstanceOfType is false for null, hence the separate null test; a value already of
            // the schema type passes through untouched.
            if (!schemaProperty.GetTypeAsSystemType().IsInstanceOfType(propertyValue) && propertyValue != null)
            {
                try
                {
                    propertyValue = Convert.ChangeType(propertyValue, schemaProperty.GetTypeAsSystemType());
                }
                catch (Exception ex)
                {
                    // The fallback converts the value's text instead, which helps when the value
                    // is not IConvertible: a Guid cannot be changed to string directly, but its
                    // ToString result can. The exception thrown here carries the first failure as
                    // its inner exception.
                    try
                    {
                        propertyValue = Convert.ChangeType(propertyValue.ToString(), schemaProperty.GetTypeAsSystemType());
                    }
                    catch
                    {
                        throw new Exception($"_MESSAGE_|ExtensionService_Exceptions_JsonSchemaTypeConversionFailed|{propertyValue}|{schemaProperty.GetPropertyKey()}|{schemaProperty.Type}", ex);
                    }
                }
            }

            return propertyValue;
        }
    }
}
