/*
 * Reasons for a remote conflict; HttpExceptionHelper builds message keys from their names.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Enums
{
    public enum RemoteConflictKind
    {
        ProjectDoesNotExist,
        EntityIsDeleted,
        NoReasonGiven
    }
}
