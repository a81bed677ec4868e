/*
 * Builds a draft-07 JSON schema text from JsonSchemaProperty trees and string meta properties
 * collected through AddProperty, AddMetaProperty and AddOrUpdateMetaProperty, or copied from a
 * JsonSchemaV7Reader. GenerateSchema starts a dictionary with $schema and type object, writes the
 * meta properties, then hands the top-level properties to GenerateProperties, which recurses
 * through GenerateProperty for each definition; the finished dictionary tree is serialized with
 * Json.NET. The protected virtual methods are hooks that a subclass such as
 * JsonSchemaV7AliasWriter overrides to change keys and arrays. GenerateSchema does not change the
 * collected state, so it can be called repeatedly and reflects every addition so far.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema
{
    /// <summary>
    /// Generates a JSON object representing a JSON Schema as described by http://json-schema.org/
    /// </summary>
    public class JsonSchemaV7Writer
    {
        #region Public

        public JsonSchemaV7Writer()
        {
        }

        /// <summary>
        /// Meta properties and properties are copied in the reader's order, so reading then writing
        /// keeps that order; the JsonSchemaProperty objects are shared with the reader, not cloned.
        /// </summary>
        public JsonSchemaV7Writer(JsonSchemaV7Reader schemaReader)
        {
            foreach (var metaProperty in schemaReader.GetMetaProperties())
            {
                AddMetaProperty(metaProperty.Key, metaProperty.Value);
            }

            foreach (var property in schemaReader.GetProperties())
            {
                AddProperty(property);
            }
        }

        public void AddProperty(JsonSchemaProperty jsonSchemaProperty)
        {
            _properties.Add(jsonSchemaProperty);
        }

        public void AddMetaProperty(string key, string value)
        {
            _metaProperties.Add(new KeyValuePair<string, string>(key, value));
        }

        /// <summary>
        /// Replaces the value of the first pair whose key matches exactly, keeping its position so
        /// output order does not change; a missing key is appended instead.
        /// </summary>
        public void AddOrUpdateMetaProperty(string key, string value)
        {
            var existing = _metaProperties.FirstOrDefault(p => p.Key == key);

            // A default pair means no match, since FirstOrDefault returns default for a miss.
            if (existing.Equals(default(KeyValuePair<string, string>)))
            {
                AddMetaProperty(key, value);
                return;
            }

            var index = _metaProperties.IndexOf(existing);

            _metaProperties.Remove(existing);
            _metaProperties.Insert(index, new KeyValuePair<string, string>(key, value));
        }

        /// <summary>
        /// Generates the JSON Schema
        /// </summary>
        /// <returns>
        /// A JSON Schema as a string
        /// </returns>
        public string GenerateSchema()
        {
            var schema = new Dictionary<string, object>
                    {
                        { "$schema", SchemaDefinitionUrl },
                        {"type",  JsonSchemaSimpleTypes.Object.ToString().ToLower()}
                    };

            // Meta properties are written first, so a meta key such as "required" or "properties"
            // is overwritten when properties exist.
            GenerateMetaProperties(schema);
            GenerateProperties(schema, _properties);

            // Formatting.Indented produces multi-line output; the nested dictionaries become JSON
            // objects and the JArrays become arrays.
            return JsonConvert.SerializeObject(schema, Formatting.Indented);
        }

        #endregion
        #region Helper Methods

        protected virtual void GenerateProperties(Dictionary<string, object> jsonParent,
            ICollection<JsonSchemaProperty> properties)
        {
            // With no properties, none of additionalProperties, required, editable or properties
            // is written for this object.
            if (properties == null || properties.Count == 0)
                return;

            GenerateAdditionalProperties(jsonParent);

            jsonParent["required"] = GenerateRequiredPropertiesArray(properties);
            jsonParent["editable"] = GenerateEditablePropertiesArray(properties);
            
            var jsonProperties = new Dictionary<string, object>();
            jsonParent["properties"] = jsonProperties;

            foreach (var property in properties)
            {
                // Two properties with the same key leave only the last definition.
                jsonProperties[GetPropertyKey(property)] = GenerateProperty(property);
            }
        }
        
        /// <summary>
        /// Generates an object definition as a dictionary
        /// </summary>
        /// <param name="property">
        /// The JsonSchemaProperty to process
        /// </param>
        /// <returns>
        /// A Dictionary representation of a JSON Schema object definition
        /// </returns>
        protected virtual Dictionary<string, object> GenerateProperty(JsonSchemaProperty property)
        {
            var schema = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(property.Id))
            {
                schema["$id"] = property.Id;
            }

            //if property is a reference to another schema, then it can only contain other reference-applicable attributes
            if (property.ReferencedSchema != null)
            {
                // A reference keeps only $id, $ref, sourceArtifactPropertyName and aliases; type,
                // description, enum and children are not written.
                schema["$ref"] = property.ReferencedSchema.Id;
                GenerateSourceArtifactPropertyName(schema, property);
                GenerateAliases(schema, property);
                return schema;
            }

            // Type is emitted even when null.
            schema["type"] = property.Type;

            if (!string.IsNullOrWhiteSpace(property.Description))
            {
                schema["description"] = property.Description;
            }

            GenerateEnumValues(schema, property);
            GenerateSourceArtifactPropertyName(schema, property);
            GenerateAliases(schema, property);
            GenerateMetaProperties(schema, property.MetaProperties);

            // Type is compared to "Array" ignoring case, so "array" from the reader matches; an
            // array without ItemDefinition falls through to SubProperties instead.
            if (string.Equals(property.Type, JsonSchemaSimpleTypes.Array.ToString(), System.StringComparison.OrdinalIgnoreCase) && property.ItemDefinition != null)
            {
                schema["isSubset"] = property.IsSubset;
                schema["items"] = GenerateProperty(property.ItemDefinition);
            }
            else
            {
                // Recursion continues through GenerateProperties, so nested objects get their own
                // required, editable and properties keys.
                GenerateProperties(schema, property.SubProperties);
            }

            return schema;
        }

        protected virtual void GenerateEnumValues(Dictionary<string, object> targetJsonObject, JsonSchemaProperty sourceProperty)
        {
            // ValidValues is written as the list itself, which Json.NET serializes as the enum
            // array.
            if (sourceProperty.ValidValues?.Any() == true)
                targetJsonObject["enum"] = sourceProperty.ValidValues;
        }

        protected virtual void GenerateSourceArtifactPropertyName(Dictionary<string, object> targetJsonObject, JsonSchemaProperty sourceProperty)
        {
            if (string.IsNullOrEmpty(sourceProperty.SourceArtifactPropertyName))
                return;

            targetJsonObject["sourceArtifactPropertyName"] = sourceProperty.SourceArtifactPropertyName;
        }

        protected virtual void GenerateAliases(Dictionary<string, object> targetJsonObject, JsonSchemaProperty sourceProperty)
        {
            if (sourceProperty.Aliases?.Any() == true)
                targetJsonObject["aliases"] = sourceProperty.Aliases;
        }

        /// <summary>
        /// A meta value that is itself a JsonSchemaProperty is written as a full definition; other
        /// values are written unchanged, overwriting any key already set on this definition.
        /// </summary>
        protected virtual void GenerateMetaProperties(Dictionary<string, object> targetJsonObject, ICollection<KeyValuePair<string, object>> metaProperties)
        {
            if (metaProperties == null || !metaProperties.Any())
                return;

            foreach (var metaProperty in metaProperties)
            {
                if (metaProperty.Value is JsonSchemaProperty schemaProperty)
                {
                    targetJsonObject[metaProperty.Key] = GenerateProperty(schemaProperty);
                }
                else
                {
                    targetJsonObject[metaProperty.Key] = metaProperty.Value;    
                }
            }
        }

        /// <summary>
        /// Required and editable arrays list keys from GetPropertyKey, so they stay consistent with
        /// the keys under properties.
        /// </summary>
        protected virtual JArray GenerateRequiredPropertiesArray(IEnumerable<JsonSchemaProperty> properties)
        {
            var jsonArray = new JArray();

            var requiredProperties = properties.Where(p => p.IsRequired);
            foreach (var requiredProperty in requiredProperties)
            {
                jsonArray.Add(GetPropertyKey(requiredProperty));
            }

            return jsonArray;
        }

        protected virtual JArray GenerateEditablePropertiesArray(IEnumerable<JsonSchemaProperty> properties)
        {
            var jsonArray = new JArray();

            // The reader marks any property missing from editable as read-only, so properties left
            // out here come back read-only after a round trip.
            var editableProperties = properties.Where(p => !p.IsReadOnly);
            foreach (var editableProperty in editableProperties)
            {
                jsonArray.Add(GetPropertyKey(editableProperty));
            }

            return jsonArray;
        }

        /// <summary>
        /// Top-level meta values are strings, so they are written as JSON strings even when they
        /// held JSON text when read.
        /// </summary>
        private void GenerateMetaProperties(Dictionary<string, object> jsonParent)
        {
            foreach (var metaProperty in _metaProperties)
            {
                jsonParent[metaProperty.Key] = metaProperty.Value;
            }
        }

        /// <summary>
        /// The default key is the property name; a subclass overrides this to publish under another
        /// key.
        /// </summary>
        protected virtual string GetPropertyKey(JsonSchemaProperty property)
        {
            return property.Name;
        }

        #endregion Helper Methods

        /// <summary>
        /// Every object with properties forbids extra keys unless a subclass overrides this.
        /// </summary>
        protected virtual void GenerateAdditionalProperties(Dictionary<string, object> jsonParent)
        {
            jsonParent["additionalProperties"] = false;
        }

        #region Class constants

        private const string SchemaDefinitionUrl = "http://json-schema.org/draft-07/schema#";
        #endregion
        #region Class variables

        private readonly List<JsonSchemaProperty> _properties = new List<JsonSchemaProperty>();
        private readonly List<KeyValuePair<string, string>> _metaProperties = new List<KeyValuePair<string, string>>();
        private readonly JsonSerializerSettings _serializerSettings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };

        #endregion
    }
}
