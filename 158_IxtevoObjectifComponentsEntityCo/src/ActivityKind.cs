/*
 * Kinds of activity, including local and remote references, actors, WBS, actions and teams.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityKind
    {
        Activity ,
        LocalActivityReference ,
        RemoteActivityReference,
        Actor,
        WBS,
        Action,
        Team
    }
}
