/*
 * Refreshes access caches when a project user is added or removed, or when its administrator flag
 * changes.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class ProjectUserChangedExtensionChangedExtension : EntityExtensionBase<ProjectUser>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnSave | EntityExtensionType.OnUpdate | EntityExtensionType.OnDelete;
        }

        /// <summary>
        /// Deletion runs three refreshes: the element hierarchy access scope as a whole, the
        /// stereotype access scope with this membership as the context element, and the state
        /// access scope for the membership's project.
        /// </summary>
        public override void OnDelete(ISession session, ProjectUser entity)
        {
            RiaFramework.RiaServices.AccessScope.AccessScope.ElementHierarchyAccessScope.RefreshCache();
            RiaFramework.RiaServices.AccessScope.AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity);
            RiaFramework.RiaServices.AccessScope.AccessScope.StateAccessScope.RefreshCache<Project>(entity.Project);
        }

        public override void OnSave(ISession session, ProjectUser entity)
        {
            // Saving runs the same three refreshes, in the same order, as deletion.
            RiaFramework.RiaServices.AccessScope.AccessScope.ElementHierarchyAccessScope.RefreshCache();
            RiaFramework.RiaServices.AccessScope.AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity);
            RiaFramework.RiaServices.AccessScope.AccessScope.StateAccessScope.RefreshCache<Project>(entity.Project);
        }
        
        /// <summary>
        /// On update only IsProjectAdministrator changes matter. Unlike save and delete, this path
        /// does not refresh the stereotype access scope.
        /// </summary>
        public override void OnUpdate(ISession session, ProjectUser entity, string propertyName)
        {
            if (propertyName == "IsProjectAdministrator")
            {
                RiaFramework.RiaServices.AccessScope.AccessScope.ElementHierarchyAccessScope.RefreshCache();
                RiaFramework.RiaServices.AccessScope.AccessScope.StateAccessScope.RefreshCache<Project>(entity.Project);
            }
        }
    }
}
