namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum OrganizationKind
    {
        Organization,
        TemplateOrganization,
        Environment,
        Resource
    }
}
