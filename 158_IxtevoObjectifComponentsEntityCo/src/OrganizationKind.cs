namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum OrganizationKind
    {
        Organization,
        TemplateOrganization,
        Environment,
        Resource,
        /// <summary>
        /// A sandbox organization; exporting one takes administrative rights.
        /// </summary>
        Sandbox,
        Private,
        NotSet
    }
}
