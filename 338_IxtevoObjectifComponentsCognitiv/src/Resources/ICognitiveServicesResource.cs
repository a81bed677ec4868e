/*
 * Supplies the path a query appends directly after the connection's server URL.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Resources
{
    interface ICognitiveServicesResource
    {
        string Path { get; }
    }
}
