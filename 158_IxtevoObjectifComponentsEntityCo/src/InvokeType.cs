/*
 * When an action runs: on transitions, state entry or exit, creation or loading.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum InvokeType
    {
        TransitionAction,
        ExitStateAction,
        EntryStateAction,
        StateAction,
        EventAndState,
        OnEntryAndExit,
        OnCreated,
        OnLoaded
    }
}
