/*
 * Fills an ActivityBrowserViewData from a Project. Extending entities registered under
 * "AdditionalChildren" are loaded and turned into child view data at the requested depth, and the
 * owner's entity id is stored alongside them. At depth 1, grandchild counts are computed first so
 * that lazily loaded children can report their sizes. The overrides switch that counting on and
 * hand it to ChildCountService. An extra filter is appended that tests package collections against
 * the Templates and Forms stereotypes.
 */
namespace Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewDataServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;

    /// <summary>
    /// ViewData service class for ActivityBrowserViewData.
    /// </summary>
    public class ActivityBrowserViewDataService : EntityViewDataServiceBase<ActivityBrowserViewData, Project>
    {
        #region Overridden methods

        /// <summary>
        /// Copy information from server entity to ViewData for depth 0 and 1 
        /// </summary>
        /// <param name="session">The Session</param>
        /// <param name="resultViewData">the ViewData <see cref="ActivityBrowserViewData"/></param>
        /// <param name="parentEntity">parent Entity as server object</param>
        /// <param name="sourceEntity">the source Entity object</param>
        /// <param name="entityType">the requested type of source entity</param>
        /// <param name="filter">the filter to apply</param>
        /// <param name="depth">loading depth</param>
        protected override void CopyFromEntity(RiaSession session, ActivityBrowserViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                additionalChildren =
                    ViewDataServiceFactory.LoadExtendingEntities<ActivityBrowserViewData>(
                        session, "AdditionalChildren", sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are gathered only at depth 1; at depth 0 grandChildCounts stays null and
                // is passed to the query as null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Each loaded extending entity, paired with its type, becomes child view data
                // using the same depth and filter that this view data was requested with.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(
                    session, 
                    additionalChildren, 
                    depth, 
                    filter,
                    grandChildCounts);
                // The owner id comes from the project's own Owner when there is one; a project
                // without an Owner leaves OwnerEntityId untouched.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no project, the parent entity itself is recorded as owner; if both
                // sourceEntity and parentEntity are null, nothing is set.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

        }

        protected override bool EnableCalculationOfGrandChildCountForLazyLoading
        {
            get
            {
                // Returning true turns on grandchild counting for lazy loading, and
                // CountGrandChildEntities below supplies the counts.
                return true;
            }
        }
        
        protected override GrandChildCounts CountGrandChildEntities(
            RiaSession session, 
            EntityId entityId,
            ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            // Counting is passed unchanged to ChildCountService for the given entity id and
            // grandchild information.
            return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }
        

        #endregion Overridden methods

        /// <summary>
        /// Iterator that yields exactly one filter, SettingsPackageFilter, on every call; none of
        /// the parameters are read, so alreadyExistingFilter does not appear in its output.
        /// </summary>
        protected override IEnumerable<Filter> AppendAdditionalFilter(RiaSession session, object parentEntity, Project sourceEntity, Type entityType, IEnumerable<Filter> alreadyExistingFilter)
        {
            var settingsPackageFilter = new Filter("SettingsPackageFilter")
            {
                CollectionName = "Packages",
                ContextType = typeof(IPackage).FullName
            };

            // Both sub-conditions are negated HasStereoType checks, one for the Templates
            // stereotype and one for Forms.
            var combinatorCondition = new CombinedCondition();
            combinatorCondition.AddSubCondition(new PredicateCondition() { PredicateType = "HasStereoType", Param = "Templates", Negate = true });
            combinatorCondition.AddSubCondition(new PredicateCondition() { PredicateType = "HasStereoType", Param = "Forms", Negate = true });
            settingsPackageFilter.Condition = combinatorCondition;

            yield return settingsPackageFilter;
        }
}
}
