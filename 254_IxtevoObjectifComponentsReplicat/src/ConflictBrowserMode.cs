/*
 * Lists the two formats the conflict browser can work in.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    public enum ConflictBrowserMode
    {
        XMI,
        ReqIF
    }
}
