/*
 * Holds the base server URL that each query puts in front of its resource path.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication
{
    class CognitiveServicesConnection
    {
        internal string ServerUrl { get; private set; }

        internal CognitiveServicesConnection(string serverUrl)
        {
            this.ServerUrl = serverUrl;
        }
    }
}
