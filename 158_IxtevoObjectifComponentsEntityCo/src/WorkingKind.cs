/*
 * Whether time is working, non-working, or custom.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum WorkingKind
    {
        Working,
        NonWorking,
        Custom
    }
}
