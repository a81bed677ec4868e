/*
 * Refreshes the cached element hierarchy when an organization is saved, when a transient one is
 * updated, or when a persistent one gets a new Owner. Deletion is registered as a handled event
 * but does nothing.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class OrganizationLifecycleExtension : EntityExtensionBase<Organization>
    {

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnSave | EntityExtensionType.OnUpdate | EntityExtensionType.OnDelete;
        }

        public override void OnDelete(ISession session, Organization entity)
        {

        }

        public override void OnSave(ISession session, Organization entity)
        {
            RiaContextService.ElementHierarchyContextService.RefreshCache();
        }

        public override void OnUpdate(ISession session, Organization entity, string propertyName)
        {
            // Any property change on a transient organization triggers a refresh. For a persistent
            // organization only a change to Owner does, and updates to other properties leave the
            // cache as it is.
            if (entity.IsEntityTransient)
            {
                RiaContextService.ElementHierarchyContextService.RefreshCache();
            }
            else if (entity.IsEntityPersistent && propertyName == "Owner")
            {
                RiaContextService.ElementHierarchyContextService.RefreshCache();
            }
        }
    }
}
