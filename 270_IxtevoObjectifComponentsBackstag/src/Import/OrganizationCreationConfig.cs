using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Import
{
    /// <summary>
    /// Options for creating an organization from an import. By default it creates a normal
    /// organization.
    /// </summary>
    internal class OrganizationCreationConfig : ContextCreationConfig
    {
        public OrganizationCreationConfig()
        {
            // Template status is not stored separately; IsTemplate is derived from this kind, so
            // change the kind to make a template.
            OrganizationKind = OrganizationKind.Organization;
        }

        /// <summary>
        /// Gets the geographical region to attach to the organization
        /// </summary>
        public EntityId GeographicalRegionId { get; set; }

        /// <summary>
        /// Gets the created <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"/> kind.
        /// By default, set to normal organization
        /// </summary>
        public OrganizationKind OrganizationKind { get; set; }

        /// <summary>
        /// Gets whether the created organization is a template organization or not.
        /// </summary>
        public bool IsTemplate => OrganizationKind == OrganizationKind.TemplateOrganization;
    }
}
