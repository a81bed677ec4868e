/*
 * Two view data services for conditions, each supporting both the entity path and the revision
 * path. ConditionViewDataService copies nothing in either override, so a ConditionViewData keeps
 * only what its base class sets. ConditionTargetViewDataService fills a target's Conditions
 * collection through the factory in both paths. Each time it starts from a new empty list, so the
 * collection contains no conditions whatever the source is.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class ConditionViewDataService : EntityAndRevisionViewDataServiceBase<
                            ConditionViewData,
                            object,
                            object>
    {
        /// <summary>
        /// Both overrides have empty bodies, so no field is read from the source entity or
        /// revision.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session, 
            ConditionViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            System.Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
        }
        
        protected override void CopyFromEntityRevision(
            RiaSession session, 
            ConditionViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            int depth, 
            IEnumerable<Filter> filter)
        {
        }
    }

    public class ConditionTargetViewDataService : EntityAndRevisionViewDataServiceBase<
                            ConditionTargetViewData,
                            object,
                            object>
    {
        /// <summary>
        /// Builds Conditions from an empty list while passing depth and filter through to the
        /// factory.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session, 
            ConditionTargetViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            System.Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            IEnumerable<object> conditions = new List<object>();
            resultViewData.Conditions = ViewDataServiceFactory.QueryViewDataCollection<ConditionViewData>(
                session,
                conditions,
                depth,
                filter);
        }

        /// <summary>
        /// Gives the same result as CopyFromEntity. The revision path receives no entity type, and
        /// the revision passed in is not read.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session, 
            ConditionTargetViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            IEnumerable<object> conditions = new List<object>();
            resultViewData.Conditions = ViewDataServiceFactory.QueryViewDataCollection<ConditionViewData>(
                session,
                conditions,
                depth,
                filter);
        }
    }
}
