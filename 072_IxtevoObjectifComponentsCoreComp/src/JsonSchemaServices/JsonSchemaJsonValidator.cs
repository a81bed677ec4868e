/*
 * Checks a JSON string against a JSON Schema. The text is parsed into a dictionary, and each
 * schema property is looked up by its key or aliases. Required properties must be present, and
 * present values of a known simple type are checked against that type. Objects and arrays recurse
 * back into the dictionary walk, carrying the parent schema id for error messages. JSON keys
 * absent from the schema are ignored, and the first problem found raises
 * JsonSchemaValidationException, so only one error is reported per call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    public class JsonSchemaJsonValidator
    {
        public void ValidateJson(string json, string jsonSchema)
        {
            var schemaReader = new JsonSchemaV7Reader();
            schemaReader.ReadSchema(jsonSchema);

            // Parsing into Dictionary<string, object> leaves nested objects as JObject, arrays as
            // JArray, whole numbers as long and fractions as double, which is what
            // ValidatePropertyType tests for.
            var parsedJson = JsonConvert.DeserializeObject<Dictionary<string, object>>(json, new StringEnumConverter());

            // start validating recursively the schema properties, starting on the root level
            ValidateJson(parsedJson, schemaReader.GetProperties(), JsonSchemaIdService.GetRootSchemaId());
        }

        /// <summary>
        /// parentSchemaPropertyId feeds only the required-property message, naming the object that
        /// the missing property belongs to.
        /// </summary>
        private void ValidateJson(Dictionary<string, object> parsedJson, IEnumerable<JsonSchemaProperty> jsonSchemaProperties, string parentSchemaPropertyId)
        {
            foreach (var schemaProperty in jsonSchemaProperties)
            {
                var schemaPropertyIdentifier = GetSchemaPropertyIdentifier(schemaProperty);
                var propertyValue = GetJsonValue(parsedJson, schemaProperty);

                // Optional properties whose own or referenced type isn't a known simple type are
                // skipped entirely.
                if (!Enum.TryParse((schemaProperty.ReferencedSchema ?? schemaProperty).Type, true, out JsonSchemaSimpleTypes schemaPropertyType) && !schemaProperty.IsRequired)
                {
                    continue;
                }

                // A required property with an unknown type also reaches this point, and for it
                // only presence is enforced, since ValidatePropertyType ignores unknown types.
                if (propertyValue == null)
                {
                    // if json value is not set, make sure it is not required
                    if (schemaProperty.IsRequired)
                    {
                        throw new JsonSchemaValidationException($"_MESSAGE_|ExtensionService_Exceptions_JsonSchemaValidation_PropertyIsRequiredButNull|{schemaPropertyIdentifier}|{parentSchemaPropertyId}");
                    }

                    continue;
                }

                ValidatePropertyType(schemaProperty, propertyValue);
            }
        }

        /// <summary>
        /// The artifact-aware key is tried before the aliases, and the first key present wins; a
        /// key present with a JSON null gives null, which counts as missing.
        /// </summary>
        private object GetJsonValue(Dictionary<string, object> parsedJson, JsonSchemaProperty schemaProperty)
        {
            object jsonValue = null;
            foreach (var propertyKeyCandidate in GetPropertyKeyCandidates(schemaProperty))
            {
                if (parsedJson.TryGetValue(propertyKeyCandidate, out jsonValue))
                {
                    break;
                }
            }

            return jsonValue;
        }

        private IEnumerable<string> GetPropertyKeyCandidates(JsonSchemaProperty schemaProperty)
        {
            IEnumerable<string> propertyKeyCandidates = new[] { schemaProperty.GetArtifactAwarePropertyKey() };
            if (schemaProperty.Aliases != null && schemaProperty.Aliases.Any())
            {
                propertyKeyCandidates = propertyKeyCandidates.Concat(schemaProperty.Aliases);
            }

            return propertyKeyCandidates;
        }

        /// <summary>
        /// Type checks use the referenced schema when there is one, so a $ref property is checked
        /// against the target's type and item definition.
        /// </summary>
        private void ValidatePropertyType(JsonSchemaProperty schemaProperty, object jsonValue)
        {
            var schemaPropertyIdentifier = GetSchemaPropertyIdentifier(schemaProperty);
            // usually $refs are resolved before init, but this can only be done for the core framework schema.
            // ProductlineExtension are loaded dynamically from their respective productline, and thus it cannot be
            // known in advance which schema files they reference.
            var treatedSchemaProperty = schemaProperty.ReferencedSchema ?? schemaProperty;

            if (!Enum.TryParse(treatedSchemaProperty.Type, true, out JsonSchemaSimpleTypes schemaType))
            {
                // type is not from known simple types (e.g. enum), do not check anything right now
                return;
            }

            switch (schemaType)
            {
                case JsonSchemaSimpleTypes.Array:
                    if (treatedSchemaProperty.ItemDefinition == null)
                    {
                        // A missing item definition is raised before the value's type is examined,
                        // so it is reported even for a well-formed array.
                        throw new JsonSchemaValidationException($"_MESSAGE_|ExtensionService_Exceptions_JsonSchemaValidation_MissingItemDefinition");
                    }

                    if (!(jsonValue is JArray))
                    {
                        throw new JsonSchemaValidationException(GetInvalidPropertyTypeErrorMessage(schemaPropertyIdentifier, "array", jsonValue));
                    }

                    ValidateEnumerableProperty(jsonValue as JArray, treatedSchemaProperty);
                    break;

                case JsonSchemaSimpleTypes.Object:
                    if (!(jsonValue is JObject))
                    {
                        throw new JsonSchemaValidationException(GetInvalidPropertyTypeErrorMessage(schemaPropertyIdentifier, "object", jsonValue));
                    }

                    ValidateObjectProperty(jsonValue as JObject, treatedSchemaProperty);
                    break;

                // Whole numbers arrive as long, so 3 passes while 3.5 or 3.0, both read as double,
                // are rejected.
                case JsonSchemaSimpleTypes.Integer:
                    if (!(jsonValue is int || (jsonValue is long && (long) jsonValue >= long.MinValue && (long) jsonValue <= long.MaxValue)))
                    {
                        throw new JsonSchemaValidationException(GetInvalidPropertyTypeErrorMessage(schemaPropertyIdentifier, "integer", jsonValue));
                    }

                    break;

                // Number accepts both whole and fractional values, so 3 and 3.5 both pass.
                case JsonSchemaSimpleTypes.Number:
                    if (!(jsonValue is long || jsonValue is int || jsonValue is double))
                    {
                        throw new JsonSchemaValidationException(GetInvalidPropertyTypeErrorMessage(schemaPropertyIdentifier, "number", jsonValue));
                    }

                    break;

                case JsonSchemaSimpleTypes.Boolean:
                    if (!(jsonValue is bool))
                    {
                        throw new JsonSchemaValidationException(GetInvalidPropertyTypeErrorMessage(schemaPropertyIdentifier, "boolean", jsonValue));
                    }

                    break;

                // Strings, and any other parsed simple type, are accepted without a check.
                case JsonSchemaSimpleTypes.String:
                default:
                    break;
            }
        }

        /// <summary>
        /// Each element is checked against the item definition, or against its referenced schema
        /// when there is one. Object elements are converted to dictionaries and walked like the
        /// root, with the item schema id as the parent id; other elements go to
        /// ValidatePropertyType.
        /// </summary>
        private void ValidateEnumerableProperty(JArray jsonValue, JsonSchemaProperty schemaProperty)
        {
            var enumerableSchemaProperty = schemaProperty.ItemDefinition.ReferencedSchema ?? schemaProperty.ItemDefinition;
            foreach (var jToken in jsonValue)
            {
                if (enumerableSchemaProperty.Type.Equals(
                    JsonSchemaSimpleTypes.Array.ToString(),
                    StringComparison.OrdinalIgnoreCase))
                {
                    throw new NotImplementedException("Validating lists of lists is currently not supported.");
                }

                if (enumerableSchemaProperty.Type.Equals(
                    JsonSchemaSimpleTypes.Object.ToString(),
                    StringComparison.OrdinalIgnoreCase))
                {
                    ValidateJson(
                        jToken.ToObject<Dictionary<string, object>>(),
                        enumerableSchemaProperty.SubProperties,
                        enumerableSchemaProperty.Id);
                }
                else
                {
                    // A JValue is unwrapped to its CLR value so the type checks see long, double
                    // or bool. Other tokens stay as they are, and a JSON null element keeps its
                    // JValue, which the integer, number and boolean checks reject.
                    ValidatePropertyType(enumerableSchemaProperty, (jToken as JValue)?.Value ?? jToken);
                }
            }
        }

        /// <summary>
        /// Sub-properties come from a referenced schema when present, and the object is turned into
        /// a dictionary and validated against them with this property's id as the parent.
        /// </summary>
        private void ValidateObjectProperty(JObject jsonValue, JsonSchemaProperty schemaProperty)
        {
            var subProperties = schemaProperty.ReferencedSchema != null
                ? schemaProperty.ReferencedSchema.SubProperties
                : schemaProperty.SubProperties;

            var parsedObject = jsonValue.ToObject<Dictionary<string, object>>();

            ValidateJson(parsedObject, subProperties, schemaProperty.Id);
        }

        /// <summary>
        /// The message is pipe-separated: a message key, then the property key, the expected type
        /// name and the offending value's text.
        /// </summary>
        private string GetInvalidPropertyTypeErrorMessage(string propertyName, string expectedPropertyType, object jsonValue)
        {
            return $"_MESSAGE_|ExtensionService_Exceptions_JsonSchemaValidation_PropertyIsOfWrongType|{propertyName}|{expectedPropertyType}|{jsonValue}";
        }

        private string GetSchemaPropertyIdentifier(JsonSchemaProperty schemaProperty)
        {
            return schemaProperty.GetArtifactAwarePropertyKey();
        }
    }
}
