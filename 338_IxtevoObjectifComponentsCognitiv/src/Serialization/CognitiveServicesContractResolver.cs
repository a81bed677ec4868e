/*
 * Camel-cases property names, turning Query into query, and adds nothing else.
 */
using Newtonsoft.Json.Serialization;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Serialization
{
    internal class CognitiveServicesContractResolver : CamelCasePropertyNamesContractResolver
    {
    }
}
