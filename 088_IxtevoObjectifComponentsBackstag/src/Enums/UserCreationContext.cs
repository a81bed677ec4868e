/*
 * The level at which a user is created: database, organization or project, with fixed values 0 to
 * 2.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums
{
    public enum UserCreationContext 
    {
        Database = 0,
        Organization = 1,
        Project = 2,
    }
}
