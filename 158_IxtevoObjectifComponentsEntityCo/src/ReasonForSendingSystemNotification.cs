/*
 * Reasons a system notification is sent, with explicit values 0 to 7; NotDefined is 0 and so the
 * default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ReasonForSendingSystemNotification
    {
        NotDefined = 0,
        ElementChanged = 1,
        ElementDeleted = 2,
        ElementAdded = 3,
        ElementMoved = 4,
        StateAction = 5,
        StateChanged = 6,
        AssignedToProject = 7
    }
}
