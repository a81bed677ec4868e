/*
 * Contract that selects, from an array of candidate property keys, the keys to use for a given
 * JSON schema property.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    public interface IJsonSchemaPropertyKeyFilter
    {
        IEnumerable<string> GetPropertyKeys(JsonSchemaProperty schemaProperty, string[] propertyKeyCandidates);
    }
}
