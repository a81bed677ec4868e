/*
 * Keeps the project state-access cache current for StateAccess entities: after a delete, a save,
 * or a change to StateAccessKind, it refreshes the cache for the owning project. GetContext
 * resolves that project from the project group, then the project user, then the state.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class StateAccessLifecycleExtension : EntityExtensionBase<StateAccess>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // Registers for three events; OnUpdate receives the changed property name and filters
            // on it.
            return EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity | EntityExtensionType.UpdateEntityProperty;
        }

        public override void OnDelete(ISession session, StateAccess entity)
        {
            AccessScope.StateAccessScope.RefreshCache<Project>(GetContext(entity));
        }

        public override void OnSave(ISession session, StateAccess entity)
        {
            AccessScope.StateAccessScope.RefreshCache<Project>(GetContext(entity));
        }

        public override void OnUpdate(ISession session, StateAccess entity, string propertyName)
        {
            // A change to any other property skips the refresh.
            if (propertyName != "StateAccessKind")
            {
                return;
            }

            AccessScope.StateAccessScope.RefreshCache<Project>(GetContext(entity));
        }

        /// <summary>
        /// The first non-null source wins, so an entity with both a group and a user uses the
        /// group's project; with none set, null is passed to RefreshCache.
        /// </summary>
        private static Project GetContext(StateAccess entity)
        {
            if (entity.ProjectGroup != null)
            {
                return entity.ProjectGroup.Project;
            }

            if (entity.ProjectUser != null)
            {
                return entity.ProjectUser.Project;
            }

            if (entity.State != null)
            {
                return entity.State.GetProject();
            }

            return null;
        }
    }
}
