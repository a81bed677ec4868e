/*
 * Keeps the stereotype access-scope cache in step with functional scope stereotype configurations.
 * It calls StereoTypeAccessScope.RefreshCacheForContextElement for the configuration's functional
 * scope whenever a configuration is saved or deleted, or when one of its access-related properties
 * changes.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;

    public class FunctionalScopeStereotypeConfigurationExtension : EntityExtensionBase<FunctionalScopeStereotypeConfiguration>
    {
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // There are three flags, one for each hook overridden below: save, property update and
            // delete.
            return EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity | EntityExtensionType.UpdateEntityProperty;
        }

        /// <summary>
        /// On save the refresh runs unconditionally, whatever values the configuration carries.
        /// </summary>
        public override void OnSave(ISession session, FunctionalScopeStereotypeConfiguration entity)
        {
            // #852731 - Functional scope stereotypeConfiguration cache not refreshed
            AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity.FunctionalScope);
        }

        /// <summary>
        /// Updates the entity.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="entity">The entity.</param>
        /// <param name="propertyName">Name of the modified property.</param>
        public override void OnUpdate(ISession session, FunctionalScopeStereotypeConfiguration entity, string propertyName)
        {
            // Only changes to FunctionalScopeAccessKind or IsParentAccessKindOverridden trigger a
            // refresh; edits to any other property leave the cache as it is. The names are
            // compared as exact, case-sensitive strings.
            if (propertyName == "FunctionalScopeAccessKind" || propertyName == "IsParentAccessKindOverridden")
            {
                // #852731 - Functional scope stereotypeConfiguration cache not refreshed
                AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity.FunctionalScope);
            }
        }

        public override void OnDelete(ISession session, FunctionalScopeStereotypeConfiguration entity)
        {
            // #852731 - Functional scope stereotypeConfiguration cache not refreshed
            AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity.FunctionalScope);
        }
    }
}
