/*
 * Keeps cached access data current for projects by refreshing the element hierarchy cache on save,
 * on any update while the project is transient, and on an Owner change once it is persisted.
 * Changes to status or kind also refresh the access scopes.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class ProjectLifecycleExtension : EntityExtensionBase<Project>
    {

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnSave | EntityExtensionType.OnUpdate | EntityExtensionType.OnDelete;
        }

        /// <summary>
        /// Deletion is registered among the handled events but does nothing here.
        /// </summary>
        public override void OnDelete(ISession session, Project entity)
        {
        }

        public override void OnSave(ISession session, Project entity)
        {
            RiaContextService.ElementHierarchyContextService.RefreshCache();
        }

        public override void OnUpdate(ISession session, Project entity, string propertyName)
        {
            if (entity.IsEntityTransient)
            {
                RiaContextService.ElementHierarchyContextService.RefreshCache();
            }
            else if (entity.IsEntityPersistent && propertyName == "Owner")
            {
                RiaContextService.ElementHierarchyContextService.RefreshCache();
            }
            // This check runs regardless of the transient/persistent branch above. A transient
            // project whose status changes therefore gets both the hierarchy cache refresh and the
            // access scope refreshes.
            if (propertyName == "ProjectStatus" || propertyName == "ProjectKind")
            {
                RiaFramework.RiaServices.AccessScope.AccessScope.ElementHierarchyAccessScope.RefreshCache();
                RiaFramework.RiaServices.AccessScope.AccessScope.StateAccessScope.RefreshCache<Project>(entity);
            }
        }
    }
}
