/*
 * Helpers over JsonSchemaProperty that build a property's lookup key, find and remove properties
 * in a list by that key, read a property's value from parsed JSON through its key and aliases, and
 * classify a property as array, object or a given simple type. The key is the property Name or,
 * when a source artifact name is set, that artifact name and the rest of the Name joined by '|',
 * and every lookup here matches against it. The type checks follow a ReferencedSchema first
 * whenever one is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions
{
    internal static class JsonSchemaPropertyExtensions
    {
        /// <summary>
        /// Lazy: each property is looked up and removed from the list only as the result is
        /// enumerated, in the order of the names given, and names with no match are skipped.
        /// </summary>
        public static IEnumerable<JsonSchemaProperty> GetPropertiesByName(
            this IList<JsonSchemaProperty> jsonSchemaProperties, params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                var property = jsonSchemaProperties.GetPropertyByNameAndRemove(propertyName);
                if (property != null)
                {
                    yield return property;
                }
            }
        }

        public static JsonSchemaProperty GetPropertyByNameAndRemove(this IList<JsonSchemaProperty> jsonSchemaProperties, string propertyName)
        {
            return GetPropertyByName(jsonSchemaProperties, propertyName, true);
        }

        /// <summary>
        /// Returns the first property whose artifact-aware key equals propertyName under an
        /// ordinal, case-sensitive comparison, or null; with removeFoundProperty set, only that one
        /// occurrence is removed from the list.
        /// </summary>
        public static JsonSchemaProperty GetPropertyByName(this IList<JsonSchemaProperty> jsonSchemaProperties, string propertyName, bool removeFoundProperty)
        {
            var jsonSchemaProperty = jsonSchemaProperties.FirstOrDefault(prop => prop.GetArtifactAwarePropertyKey().Equals(propertyName));
            if (jsonSchemaProperty != null && removeFoundProperty)
            {
                jsonSchemaProperties.Remove(jsonSchemaProperty);
            }
            return jsonSchemaProperty;
        }
        
        public static string GetPropertyKey(this JsonSchemaProperty schemaProperty)
        {
            return schemaProperty.Name;
        }

        public static string GetArtifactAwarePropertyKey(this JsonSchemaProperty schemaProperty)
        {
            var propertyKey = GetPropertyKey(schemaProperty);
            if (string.IsNullOrEmpty(schemaProperty.SourceArtifactPropertyName))
            {
                return propertyKey;
            }

            // Replace strips every occurrence of the artifact name, not only a leading one: Name
            // "ReqPriority" with artifact "Req" gives "Req|Priority".
            var stereoTypePropertyKey = propertyKey.Replace(schemaProperty.SourceArtifactPropertyName, string.Empty);
            return $"{schemaProperty.SourceArtifactPropertyName}{'|'}{stereoTypePropertyKey}";
        }

        public static IEnumerable<string> GetAliasesIncludingPropertyKey(this JsonSchemaProperty schemaProperty)
        {
            // Aliases come first and the key last; Aliases must be non-null here, since Concat
            // does not accept a null source.
            return schemaProperty.Aliases.Concat(new[] { schemaProperty.GetArtifactAwarePropertyKey() });
        }

        public static Type GetTypeAsSystemType(this JsonSchemaProperty schemaProperty)
        {
            return JsonSchemaService.MapSchemaTypeToSystemType(schemaProperty.ReferencedSchema != null ? schemaProperty.ReferencedSchema.Type : schemaProperty.Type);
        }
        
        public static bool IsOfEnumerableType(this JsonSchemaProperty schemaProperty)
        {
            if (schemaProperty.ReferencedSchema != null)
            {
                // The referenced schema stands in for the property entirely, and the check
                // recurses into it.
                return IsOfEnumerableType(schemaProperty.ReferencedSchema);
            }

            // When the items refer to another schema, the result depends only on whether the items
            // are an object, without looking at this property's own type.
            if (schemaProperty.ItemDefinition?.ReferencedSchema != null)
            {
                return IsOfObjectType(schemaProperty.ItemDefinition);
            }

            return IsOfType(schemaProperty, JsonSchemaSimpleTypes.Array) && schemaProperty.ItemDefinition != null && IsOfObjectType(schemaProperty.ItemDefinition);
        }

        public static bool IsOfObjectType(this JsonSchemaProperty schemaProperty)
        {
            if (schemaProperty.ReferencedSchema != null)
            {
                return IsOfObjectType(schemaProperty.ReferencedSchema);
            }

            // An object type with no sub-properties does not count as an object.
            return IsOfType(schemaProperty, JsonSchemaSimpleTypes.Object) && schemaProperty.SubProperties?.Any() == true;
        }

        public static bool IsOfType(this JsonSchemaProperty schemaProperty, JsonSchemaSimpleTypes expectedType)
        {
            // Compares the schema's type string to the enum name ignoring case, so "array" matches
            // JsonSchemaSimpleTypes.Array.
            return String.Equals(schemaProperty.Type, expectedType.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        internal static IEnumerable<string> GetPropertyKeyCandidates(this JsonSchemaProperty schemaProperty)
        {
            // The artifact-aware key is tried before any alias; null or empty Aliases leave it as
            // the only candidate.
            IEnumerable<string> propertyCandidates = new[] { GetArtifactAwarePropertyKey(schemaProperty) };
            if (schemaProperty.Aliases?.Any() == true)
            {
                propertyCandidates = propertyCandidates.Concat(schemaProperty.Aliases);
            }

            return propertyCandidates;
        }

        public static bool TryGetJsonValue(this JsonSchemaProperty schemaProperty, Dictionary<string, object> parsedJson, out object jsonValue)
        {
            jsonValue = null;
            // The first candidate present in parsedJson wins, and on no match jsonValue stays
            // null; key matching uses the dictionary's own comparer.
            foreach (var propertyCandidate in GetPropertyKeyCandidates(schemaProperty))
            {
                if (parsedJson.TryGetValue(propertyCandidate, out jsonValue))
                {
                    return true;
                }
            }

            return false;
        }

        public static ArtifactAwarePropertyInfo GetArtifactAwarePropertyInfo(this JsonSchemaProperty schemaProperty)
        {
            var propertyKey = GetArtifactAwarePropertyKey(schemaProperty);
            var stereoTypeNameOfPropertyKey = StringExtensions.GetStereoTypeNameFromArtifactAwarePropertyKey(propertyKey);

            return new ArtifactAwarePropertyInfo(propertyKey, stereoTypeNameOfPropertyKey);
        }
    }
}
