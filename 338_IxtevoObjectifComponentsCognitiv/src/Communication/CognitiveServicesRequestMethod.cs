/*
 * The HTTP verbs a query can send; GET sends no body.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication
{
    enum CognitiveServicesRequestMethod
    {
        GET,

        PUT,

        POST,

        DELETE
    }
}
