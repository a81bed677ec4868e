/*
 * Keeps access-scope caches in step with functional scope compositions: saving or deleting a
 * composition calls StereoTypeAccessScope.RefreshCacheForContextElement with the composition's
 * including (parent) functional scope.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;

    public class FunctionalScopeCompositionExtension : EntityExtensionBase<FunctionalScopeComposition>
    {
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // The two combined flags match the OnSave and OnDelete overrides below. No
            // property-update hook is provided, so edits to an existing composition do not trigger
            // a refresh here.
            return EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity;
        }

        public override void OnSave(ISession session, FunctionalScopeComposition entity)
        {
            // #852731 - Functional scope composition cache not refreshed
            AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity.IncludingFunctionalScope);
        }

        public override void OnDelete(ISession session, FunctionalScopeComposition entity)
        {
            // #852731 - Functional scope composition cache not refreshed
            AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity.IncludingFunctionalScope);
        }
    }
}
