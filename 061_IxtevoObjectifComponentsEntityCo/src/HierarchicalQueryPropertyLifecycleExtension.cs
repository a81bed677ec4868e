/*
 * Each time a HierarchicalQueryProperty is updated, this calls Touch on the HierarchicalQuery that
 * owns it. GetExtensionType reports OnUpdate, so only the OnUpdate callback is used here.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Extend the NHibernate Lifecycle callback method "OnUpdate" for HierarchicalQueryProperty.
    /// </summary>
    public class HierarchicalQueryPropertyLifecycleExtension : EntityExtensionBase<HierarchicalQueryProperty>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnUpdate;
        }

        /// <inheritdoc />
        public override void OnUpdate(ISession session, HierarchicalQueryProperty entity, string propertyName)
        {
            // Returns without calling Touch for a null or non-persistent property, a missing
            // HierarchicalQuery, or a query that is not persistent.
            if (entity == null || !entity.IsEntityPersistent || entity.HierarchicalQuery == null || !entity.HierarchicalQuery.IsEntityPersistent)
            {
                return;
            }

            entity.HierarchicalQuery.Touch();
        }
    }
}
