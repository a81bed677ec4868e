/*
 * The direction in which a property syncs. Both is 0 and so is the default.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants
{
    public enum RestApiSynchronizationDirection
    {
        Both = 0,
        OnlyToRestApi = 1,
        OnlyToObjectif = 2
    }
}
