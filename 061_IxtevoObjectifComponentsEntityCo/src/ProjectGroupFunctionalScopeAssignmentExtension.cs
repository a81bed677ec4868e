/*
 * Keeps the stereotype access-scope cache in step with project group functional scope assignments:
 * saving or deleting an assignment calls StereoTypeAccessScope.RefreshCacheForContextElement for
 * the assignment's functional scope.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;

    public class ProjectGroupFunctionalScopeAssignmentExtension : EntityExtensionBase<ProjectGroupFunctionalScopeAssignment>
    {
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // Only the save and delete flags are set, matching the OnSave and OnDelete overrides
            // below; no OnUpdate is provided.
            return EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity;
        }

        public override void OnSave(ISession session, ProjectGroupFunctionalScopeAssignment entity)
        {
            // #852731 - Functional scope projectgroup assignment cache not refreshed
            AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity.FunctionalScope);
        }

        /// <summary>
        /// Deletion refreshes the same functional scope that saving does.
        /// </summary>
        public override void OnDelete(ISession session, ProjectGroupFunctionalScopeAssignment entity)
        {
            // #852731 - Functional scope projectgroup assignment cache not refreshed
            AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity.FunctionalScope);
        }
    }
}
