/*
 * Status values for creating a value stream project; Undefined is first, so it is the default
 * value.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums
{
    public enum ValueStreamProjectCreationStatus
    {
        Undefined,
        Queued,
        InCreation,
        CreationSucceeded,
        CreationFailed
    }
}
