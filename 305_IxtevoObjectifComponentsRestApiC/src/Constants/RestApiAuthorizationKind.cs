/*
 * Two REST API authorization kinds with explicit values; Basic, value 0, is the default.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants
{
    public enum RestApiAuthorizationKind
    {
        Basic = 0,
        Bearer = 1
    }
}
