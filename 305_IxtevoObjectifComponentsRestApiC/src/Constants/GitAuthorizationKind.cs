/*
 * Two authorization kinds for Git configurations, with explicit values; Basic, value 0, is the
 * default.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants
{
    public enum GitAuthorizationKind
    {
        Basic = 0,
        OAuth = 1
    }
}
