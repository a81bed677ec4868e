/*
 * Reorders JSON schema properties into a fixed sequence: known identity and naming keys first,
 * then ordinary properties, then collection-typed properties last. The ordering steps consume a
 * working list, removing each property as it is placed so none appears twice, and Prioritize drops
 * the nulls produced for names that are absent.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Constants;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    public class JsonSchemaPropertyPrioritizer
    {
        public IEnumerable<JsonSchemaProperty> Prioritize(RiaSession session, object propertyOwner, IEnumerable<JsonSchemaProperty> jsonSchemaProperties)
        {
            // ToList makes a new list, so the removals below never touch the caller's sequence.
            var orderedProperties = GetOrderedProperties(session, propertyOwner, jsonSchemaProperties.ToList());
            // The lazy iterator runs here; Where drops the null yielded for each missing name.
            return orderedProperties.Where(prop => prop != null).ToList();
        }

        IEnumerable<JsonSchemaProperty> GetOrderedProperties(RiaSession session, object propertyOwner, IList<JsonSchemaProperty> jsonSchemaProperties)
        {
            yield return GetPropertyByNameAndRemove(jsonSchemaProperties, "Id");
            yield return GetPropertyByNameAndRemove(jsonSchemaProperties, "ID");
            yield return GetPropertyByNameAndRemove(jsonSchemaProperties, "TempId");
            yield return GetPropertyByNameAndRemove(jsonSchemaProperties, ExtensionPropertyName.TempRefId);
            yield return GetPropertyByNameAndRemove(jsonSchemaProperties, "Identifier");
            yield return GetPropertyByNameAndRemove(jsonSchemaProperties, "Name");
            yield return GetPropertyByNameAndRemove(jsonSchemaProperties, "StereoType");
            yield return GetPropertyByNameAndRemove(jsonSchemaProperties, "Owner");
            yield return GetPropertyByNameAndRemove(jsonSchemaProperties, "OwnerPath");
            // Collections are pulled out before CurrentState is looked up, so a collection-typed
            // CurrentState lands at the tail with the other collections and this lookup yields
            // null.
            var enumerableKeys = GetEnumerablePropertiesAndRemove(jsonSchemaProperties);
            yield return GetPropertyByNameAndRemove(jsonSchemaProperties, "CurrentState");
            // Runs after every removal, so it sees only properties not already placed.
            foreach (var jsonSchemaProperty in jsonSchemaProperties)
            {
                yield return jsonSchemaProperty;
            }
            foreach (var enumerableKey in enumerableKeys)
            {
                yield return enumerableKey;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive on the artifact-aware key, hence separate "Id" and
        /// "ID" steps; only the first match is removed, so a duplicate key stays behind and is
        /// emitted later with the ordinary properties.
        /// </summary>
        public JsonSchemaProperty GetPropertyByNameAndRemove(IList<JsonSchemaProperty> jsonSchemaProperties, string propertyName)
        {
            var idProperty = jsonSchemaProperties.FirstOrDefault(prop => prop.GetArtifactAwarePropertyKey().Equals(propertyName));
            if (idProperty != null)
            {
                jsonSchemaProperties.Remove(idProperty);
            }
            return idProperty;
        }

        IEnumerable<JsonSchemaProperty> GetEnumerablePropertiesAndRemove(IList<JsonSchemaProperty> jsonSchemaProperties)
        {
            // ToArray snapshots the matches first, because removing from the list while the Where
            // query still reads it would throw.
            var enumerableProperties = jsonSchemaProperties.Where(prop => prop.IsOfEnumerableType()).ToArray();
            foreach (var enumerableKey in enumerableProperties)
            {
                jsonSchemaProperties.Remove(enumerableKey);
            }
            return enumerableProperties;
        }
    }
}
