/*
 * Where an hourly rate's default comes from: project, user, or none.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum HourlyRateDefaultKind
    {
        Project,
        User,
        None
    }
}
