/*
 * Contexts a stereotype can belong to, from global, organization and project to model, metamodel
 * and product-line levels; Global is 0.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum StereoTypeContextKind
    {
        Global,
        Organization,
        GlobalForOrganization,
        Project,
        GlobalForProject,
        Aspect,
        Domain,
        OrganizationModel,
        ProjectModel,
        Meta,
        Metamodel,
        ModelDescription,
        ProductLine,
        Product
    }
}
