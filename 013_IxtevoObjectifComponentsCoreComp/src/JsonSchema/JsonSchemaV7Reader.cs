/*
 * Parses a draft-07 style JSON schema text into a tree of JsonSchemaProperty objects plus a list
 * of top-level meta properties. ReadSchema creates a root node with id "#", reads the top-level
 * properties recursively through ReadProperties and ReadProperty, and stores the results in the
 * reader's two lists, which GetProperties, GetMetaProperties and GetMetaPropertyValue expose
 * afterwards. Each successful ReadSchema call replaces what an earlier call read. While
 * descending, ReadProperty carries a list of nodes that declared $id so that $ref values can be
 * resolved to one of them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema
{
    public class JsonSchemaV7Reader
    {
        #region Public

        /// <summary>
        /// JObject.Parse throws on text that is not a JSON object, and in that case the lists keep
        /// their earlier contents because they are cleared only after parsing.
        /// </summary>
        public void ReadSchema(string jsonSchema)
        {
            var parent = JObject.Parse(jsonSchema);

            _properties.Clear();
            _metaProperties.Clear();

            // The root node is passed in as referenceable, so a "$ref": "#" anywhere below
            // resolves to it; its type becomes "object" via MapSystemTypeToSchemaType.
            var rootProperty = new JsonSchemaProperty
                {
                    Id = JsonSchemaIdService.GetRootSchemaId(),
                    Type = JsonSchemaService.MapSystemTypeToSchemaType(typeof(object).Name)
                };
            // ToList runs the lazy reader once, so _properties and the root's SubProperties hold
            // the same instances.
            var newProperties = ReadProperties(parent, new[] {rootProperty}).ToList();
            var newMetaProperties = ReadMetaProperties(parent).ToList();

            _properties.AddRange(newProperties);
            _metaProperties.AddRange(newMetaProperties);

            rootProperty.SubProperties = newProperties;
            // Copies the meta pairs with object values to match the type of
            // JsonSchemaProperty.MetaProperties.
            rootProperty.MetaProperties = newMetaProperties.Select(kvp => new KeyValuePair<string, object>(kvp.Key, kvp.Value)).ToList();
        }

        #endregion
        #region JsonSchemaReader

        /// <summary>
        /// Reads an object definition as a sequence of JsonSchemaProperties
        /// </summary>
        /// <param name="jsonParent">
        /// The JSON object to process
        /// </param>
        /// <param name="referenceableProperties">
        /// A list of properties which may be referenced by $ref attributes
        /// </param>
        /// <returns>
        /// The JsonSchemaProperty objects of the object definition
        /// </returns>
        private IEnumerable<JsonSchemaProperty> ReadProperties(JObject jsonParent, ICollection<JsonSchemaProperty> referenceableProperties)
        {
            var requiredPropertyNames = ReadPropertyNames(jsonParent, "required").ToList();
            var editablePropertyNames = ReadPropertyNames(jsonParent, "editable").ToList();

            // A parent without a properties object yields no properties, not an error.
            if (!(jsonParent["properties"] is JObject properties))
                yield break;

            foreach (var property in properties.Properties())
            {
                var schemaProperty = ReadProperty(property, referenceableProperties);

                // Matching is by exact name, so listing only an alias in required does not mark
                // the property required.
                schemaProperty.IsRequired = requiredPropertyNames.Contains(schemaProperty.Name);
                // A property absent from the parent's editable array, or every property when that
                // array is missing, is marked read-only.
                schemaProperty.IsReadOnly = !editablePropertyNames.Contains(schemaProperty.Name);

                yield return schemaProperty;
            }
        }

        /// <summary>
        /// Reads an object definition to a JsonSchemaProperty
        /// </summary>
        /// <param name="jsonProperty">
        /// The JSON object to process
        /// </param>
        /// <param name="referenceableProperties">
        /// A list of properties which may be referenced by $ref attributes
        /// </param>
        private JsonSchemaProperty ReadProperty(JProperty jsonProperty, ICollection<JsonSchemaProperty> referenceableProperties)
        {
            var schemaProperty = new JsonSchemaProperty
                {
                    Name = jsonProperty.Name
                };

            if (jsonProperty.Value is JObject jsonPropertyValue)
            {
                if (jsonPropertyValue.Property("$id") != null)
                {
                    schemaProperty.Id = jsonPropertyValue["$id"].ToString();
                    // A new list is built rather than adding to the caller's, so a node with $id
                    // is referenceable only by itself and its descendants, besides the nodes
                    // passed in; its siblings do not see it.
                    referenceableProperties = referenceableProperties.Concat(new[] {schemaProperty}).ToList();
                }

                if (jsonPropertyValue.Property("$ref") != null)
                {
                    // An unmatched $ref leaves ReferencedSchema null; ids are compared as exact
                    // strings.
                    schemaProperty.ReferencedSchema = referenceableProperties.FirstOrDefault(prop => prop.Id == jsonPropertyValue["$ref"].ToString());
                }

                if (jsonPropertyValue.Property("type") != null)
                    schemaProperty.Type = jsonPropertyValue["type"].ToString();
                
                if (jsonPropertyValue.Property("description") != null)
                    schemaProperty.Description = jsonPropertyValue["description"].ToString();

                if (jsonPropertyValue.Property("properties") != null)
                    schemaProperty.SubProperties = ReadProperties(jsonPropertyValue, referenceableProperties).ToList();

                // The items definition is read as a property named "items", so ItemDefinition.Name
                // is "items".
                if (jsonPropertyValue.Property("items") != null)
                    schemaProperty.ItemDefinition = ReadProperty(jsonPropertyValue.Property("items"), referenceableProperties);

                if (jsonPropertyValue.Property("isSubset") != null)
                {
                    schemaProperty.IsSubset = jsonPropertyValue.Property("isSubset").ToObject<bool>();
                }

                if (jsonPropertyValue.Property("sourceArtifactPropertyName") != null)
                {
                    schemaProperty.SourceArtifactPropertyName = jsonPropertyValue.Property("sourceArtifactPropertyName").ToObject<string>();
                }

                if (jsonPropertyValue.Property("aliases") != null)
                {
                    // Aliases stay a lazy sequence over the JSON array rather than a copied list.
                    schemaProperty.Aliases = ReadPropertyNames(jsonPropertyValue, "aliases");
                }

                ProcessEnumValues(schemaProperty, jsonPropertyValue);
            }

            return schemaProperty;
        }

        /// <summary>
        /// Every top-level key not in reservedPropertyNames becomes a meta property, its value
        /// turned to text with ToString, so a nested object is kept as its JSON text.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> ReadMetaProperties(JObject jsonParent)
        {
            //This is being checked last after all other propertynames are assigned to properties
            return jsonParent.Properties().Where(p => !reservedPropertyNames.Contains(p.Name)).Select(p => new KeyValuePair<string, string>(p.Name, p.Value.ToString()));
        }

        public ReadOnlyCollection<JsonSchemaProperty> GetProperties()
        {
            return _properties.AsReadOnly();
        }

        public ReadOnlyCollection<KeyValuePair<string, string>> GetMetaProperties()
        {
            return _metaProperties.AsReadOnly();
        }

        public string GetMetaPropertyValue(string metaPropertyName)
        {
            var metaProperty = _metaProperties.FirstOrDefault(p => p.Key.Equals(metaPropertyName, StringComparison.InvariantCultureIgnoreCase));

            // Lookup ignores case and returns null when no key matches.
            return metaProperty.Equals(default(KeyValuePair<string, string>)) ? null : metaProperty.Value;
        }

        #endregion
        #region Helper Methods

        /// <summary>
        /// Keys the reader handles itself; "$id" and "$ref" are not listed, so at the top level
        /// they are kept as meta properties.
        /// </summary>
        static readonly string[] reservedPropertyNames = new []{ "$schema", "type", "properties", "required", "enum", "editable", "aliases", "items", "isSubset", "sourceArtifactPropertyName", "description" };

        private IEnumerable<string> ReadPropertyNames(JObject jsonParent, string propertyName)
        {
            // A missing key or a value that is not an array yields an empty sequence.
            return !(jsonParent[propertyName] is JArray jsonArray)
                ? Enumerable.Empty<string>()
                : jsonArray.Values<string>();
        }

        private void ProcessEnumValues(JsonSchemaProperty property, JObject jsonPropertyValue)
        {
            if (jsonPropertyValue.Property("enum") == null)
                return;

            // An enum that is not an array or has no entries leaves ValidValues null.
            if (!(jsonPropertyValue["enum"] is JArray jsonValuesArray) || jsonValuesArray.Count <= 0)
                return;

            property.ValidValues = jsonValuesArray.Select(v => v.ToObject<object>()).ToList();
        }

        #endregion
        #region Properties

        private readonly List<JsonSchemaProperty> _properties = new List<JsonSchemaProperty>();
        private readonly List<KeyValuePair<string, string>> _metaProperties = new List<KeyValuePair<string, string>>();

        #endregion
    }
}
