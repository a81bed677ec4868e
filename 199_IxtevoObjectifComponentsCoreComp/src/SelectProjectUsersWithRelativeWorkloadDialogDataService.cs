using System.Linq;
using Collections = System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ria = Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// This class is responsible for the import and export of SelectProjectUsersWithRelativeWorkloadDialogData.
    /// </summary>
    /// <remarks>
    /// The import method is called to fill a detached SelectProjectUsersWithRelativeWorkloadDialogData with data from the entity.
    /// The export method is called to transfer data from the detached SelectProjectUsersWithRelativeWorkloadDialogData to the entity.
    /// </remarks>
    public class SelectProjectUsersWithRelativeWorkloadDialogDataService : EntityViewDataServiceBase<SelectProjectUsersWithRelativeWorkloadDialogData, Project>
    {
        /// <summary>
        /// Fills the project user list and the owner id. With no project, only the owner id is
        /// taken from the parent, and the user list stays unset rather than empty.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectProjectUsersWithRelativeWorkloadDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, Collections.IEnumerable<Filter> filter)
        {
            // childDepth is never read. The user collection below is queried with the full depth.
            var childDepth = Math.Max(0, depth - 1);

            if (sourceEntity is object)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are looked up only for a depth of exactly one, which saves a query at
                // deeper or zero depths.
                if (depth == 1L)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, sourceEntityId);
                }
                // GetItems gets the filter list, which also holds the active-user filter from
                // AppendAdditionalFilter when the base class merges it in.
                var projectUsersSource = GetItems(session, sourceEntity.ProjectUsers, "ProjectUsers", filter);
                resultViewData.ProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectUserWithRelativeWorkloadViewData>(session, projectUsersSource, depth, filter, grandChildCounts);

                if (sourceEntity.Owner is object)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity is object)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Appends a filter which restricts the project users to the active ones.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source object.</param>
        /// <param name="entityType">The entity type.</param>
        /// <param name="alreadyExistingFilter">The existing filter.</param>
        /// <returns>The new filters.</returns>
        protected override System.Collections.Generic.IEnumerable<Filter> AppendAdditionalFilter(RiaSession session, object parentEntity, Project sourceEntity, Type entityType, Collections.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> alreadyExistingFilter)
        {
            // The filter name, collection name and context type must match the "ProjectUsers"
            // collection and the ProjectUser entity type. If they don't, the filter is not applied
            // to that collection.
            var activeProjectUserFilter = new Filter("IsActiveProjectUserFilter");
            activeProjectUserFilter.CollectionName = "ProjectUsers";
            activeProjectUserFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";

            var condition = new PredicateCondition();
            // "IsActiveProjectUser" names a predicate resolved elsewhere. Renaming it here without
            // the handler breaks the lookup.
            condition.PredicateType = "IsActiveProjectUser";
            activeProjectUserFilter.Condition = condition;

            // Only the new filter is yielded and alreadyExistingFilter is never read, so what the
            // caller gets back depends on how the base class combines the two.
            yield return activeProjectUserFilter;
        }
    }
}
