/*
 * Writes the same draft-07 schema as its base writer, except that a property with aliases is
 * published under each alias instead of its own name. The overrides of GenerateProperties and of
 * the required and editable array builders swap the name for the alias list, and GenerateAliases
 * is emptied so no separate aliases attribute is written. Properties without aliases fall back to
 * the key from GetPropertyKey.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema
{
    public class JsonSchemaV7AliasWriter : JsonSchemaV7Writer
    {
        #region Public

        public JsonSchemaV7AliasWriter() : base()
        {
        }

        public JsonSchemaV7AliasWriter(JsonSchemaV7Reader schemaReader) : base(schemaReader)
        {
        }

        
        #endregion
        #region JsonSchemaWriter

        protected override void GenerateProperties(Dictionary<string, object> jsonParent,
            ICollection<JsonSchemaProperty> properties)
        {
            if (properties == null || properties.Count == 0)
                return;

            GenerateAdditionalProperties(jsonParent);

            jsonParent["required"] = GenerateRequiredPropertiesArray(properties);
            jsonParent["editable"] = GenerateEditablePropertiesArray(properties);

            var jsonProperties = new Dictionary<string, object>();
            jsonParent["properties"] = jsonProperties;

            foreach (var property in properties)
            {
                // For a property named firstName with aliases fn and given, the properties object
                // gets keys fn and given, each with its own definition from a separate
                // GenerateProperty call, and no firstName key.
                if (HasAliases(property))
                {
                    foreach (var alias in property.Aliases)
                    {
                        jsonProperties[alias] = GenerateProperty(property);
                    }
                }
                else
                {
                    jsonProperties[GetPropertyKey(property)] = GenerateProperty(property);
                }
            }
        }

        /// <summary>
        /// A required property with aliases contributes every alias to the required array, so the
        /// array matches the keys written under properties; the editable array below follows the
        /// same rule.
        /// </summary>
        protected override JArray GenerateRequiredPropertiesArray(IEnumerable<JsonSchemaProperty> properties)
        {
            var jsonArray = new JArray();
            var requiredProperties = properties.Where(p => p.IsRequired);
            foreach (var property in requiredProperties)
            {
                if (HasAliases(property))
                {
                    CopyAliases(property, jsonArray);
                }
                else
                {
                    jsonArray.Add(GetPropertyKey(property));
                }
            }
            return jsonArray;
        }

        protected override JArray GenerateEditablePropertiesArray(IEnumerable<JsonSchemaProperty> properties)
        {
            var jsonArray = new JArray();
            var editableProperties = properties.Where(p => !p.IsReadOnly);
            foreach (var property in editableProperties)
            {
                if (HasAliases(property))
                {
                    CopyAliases(property, jsonArray);
                }
                else
                {
                    jsonArray.Add(GetPropertyKey(property));
                }
            }
            return jsonArray;
        }

        #endregion
        #region Helper Methods

        /// <summary>
        /// Writes nothing: aliases already appear as property keys, so the base writer's aliases
        /// attribute is suppressed, also inside $ref definitions.
        /// </summary>
        protected override void GenerateAliases(Dictionary<string, object> targetJsonObject, JsonSchemaProperty sourceProperty)
        {
        }

        private static bool HasAliases(JsonSchemaProperty property)
        {
            // False for null aliases as well as for an empty sequence.
            return property.Aliases?.Any() == true;
        }

        private static void CopyAliases(JsonSchemaProperty sourceProperty, JArray jsonArray)
        {
            foreach (var alias in sourceProperty.Aliases)
            {
                jsonArray.Add(alias);
            }
        }

        #endregion
    }
}
