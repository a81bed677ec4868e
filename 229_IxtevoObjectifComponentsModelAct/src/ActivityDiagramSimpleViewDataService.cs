/*
 * Fills an ActivityDiagramSimpleViewData from either a live ActivityDiagram or an
 * ActivityDiagramRevision, by overriding the two copy hooks of
 * EntityAndRevisionViewDataServiceBase. Both hooks follow the same order: collect the nine child
 * collections (action, fork/join, decision, final, flow-final, object and initial nodes, plus
 * control and object links) through GetItems with each collection's name and the filter, load
 * extending entities as additional children, then, when a source is present, copy the name and
 * stereotype and map each collection through ViewDataServiceFactory.QueryViewDataCollection.
 * Grandchild counts are looked up only at depth 1 and are shared by all ten mapping calls. Of the
 * two hooks, only the entity hook sets OwnerEntityId.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;


namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Maps a diagram and each of its revisions onto the same view data type, so callers get one
    /// shape whatever the source.
    /// </summary>
    public class ActivityDiagramSimpleViewDataService:
        EntityAndRevisionViewDataServiceBase<ActivityDiagramSimpleViewData, ActivityDiagram, ActivityDiagramRevision>
    {
        /// <summary>
        /// Builds the view data for a live diagram; a null sourceEntity skips every copy step and
        /// at most sets OwnerEntityId from parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            ActivityDiagramSimpleViewData resultViewData, 
            object parentEntity, 
            ActivityDiagram sourceEntity, 
            System.Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            // Each collection starts as an empty list and is replaced only when a source exists;
            // all reads of these variables sit inside the later non-null block.
            IEnumerable<ActivityActionNode> activityActionNodes = new List<ActivityActionNode>();
            if (sourceEntity != null)
            {
                // GetItems receives the raw navigation collection, its property name and the
                // filter, and its result is what later gets mapped into view data.
                activityActionNodes = GetItems(session, sourceEntity.ActivityActionNodes, "ActivityActionNodes", filter);
            }




            // Same pattern as the action nodes: empty default, then the filtered fork/join nodes
            // of the diagram.
            IEnumerable<ActivityForkJoinNode> activityForkJoinNodes = new List<ActivityForkJoinNode>();
            if (sourceEntity != null)
            {
                activityForkJoinNodes = GetItems(session, sourceEntity.ActivityForkJoinNodes, "ActivityForkJoinNodes", filter);
            }




            IEnumerable<ActivityDecisionNode> activityDecisionNodes = new List<ActivityDecisionNode>();
            if (sourceEntity != null)
            {
                activityDecisionNodes = GetItems(session, sourceEntity.ActivityDecisionNodes, "ActivityDecisionNodes", filter);
            }




            IEnumerable<ActivityFinalNode> activityFinalNodes = new List<ActivityFinalNode>();
            if (sourceEntity != null)
            {
                activityFinalNodes = GetItems(session, sourceEntity.ActivityFinalNodes, "ActivityFinalNodes", filter);
            }




            // Flow-final nodes are kept in their own collection, apart from the activity final
            // nodes gathered just above.
            IEnumerable<ActivityFlowFinalNode> activityFlowFinalNodes = new List<ActivityFlowFinalNode>();
            if (sourceEntity != null)
            {
                activityFlowFinalNodes = GetItems(session, sourceEntity.ActivityFlowFinalNodes, "ActivityFlowFinalNodes", filter);
            }




            IEnumerable<ActivityObjectNode> activityObjectNodes = new List<ActivityObjectNode>();
            if (sourceEntity != null)
            {
                activityObjectNodes = GetItems(session, sourceEntity.ActivityObjectNodes, "ActivityObjectNodes", filter);
            }




            // Links are gathered the same way as nodes; control links and object links stay in
            // separate collections and map to separate view data types.
            IEnumerable<ActivityControlLink> activityControlLinks = new List<ActivityControlLink>();
            if (sourceEntity != null)
            {
                activityControlLinks = GetItems(session, sourceEntity.ActivityControlLinks, "ActivityControlLinks", filter);
            }




            IEnumerable<ActivityObjectLink> activityObjectLinks = new List<ActivityObjectLink>();
            if (sourceEntity != null)
            {
                activityObjectLinks = GetItems(session, sourceEntity.ActivityObjectLinks, "ActivityObjectLinks", filter);
            }




            IEnumerable<ActivityInitialNode> activityInitialNodes = new List<ActivityInitialNode>();
            if (sourceEntity != null)
            {
                activityInitialNodes = GetItems(session, sourceEntity.ActivityInitialNodes, "ActivityInitialNodes", filter);
            }



            // Extending entities come back as pairs of an object and its System.Type, because
            // their concrete types are not fixed here; they are later mapped to the base ViewData
            // type.
            IEnumerable<KeyValuePair<object, System.Type>> additionalChildren = new List<KeyValuePair<object, System.Type>>();
            if (sourceEntity != null)
            {
                // The extending entities are looked up by the view data type, the name
                // "AdditionalChildren", the source diagram and the filter.
                additionalChildren =
                    ViewDataServiceFactory.LoadExtendingEntities<ActivityDiagramSimpleViewData>
                        (session, "AdditionalChildren", sourceEntity, filter);
            }


            if (sourceEntity != null)
            {
                // grandChildCounts stays null below depth 1; for example, at depth 1 one
                // GetGrandChildCounts call serves all ten collections, while at depth 2 each of
                // the ten calls gets null.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The counts are keyed by the diagram's own EntityId, so the id is resolved
                    // first.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session,
                                entityId
                            );
                }
                // Instance is dereferenced without a null check, so a non-null source must carry a
                // non-null Instance.
                resultViewData.Name = sourceEntity.Instance.Name;
                // Without a stereotype, StereoTypeId and StereoTypeName are not touched and keep
                // whatever resultViewData already held.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = 
                        EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }


                // Every collection is mapped with the same depth, filter and grandChildCounts; any
                // change to depth across levels happens inside the factory, not here.
                resultViewData.ActivityActionNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityActionNodeSimpleViewData>(session, activityActionNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityForkJoinNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityForkJoinNodeSimpleViewData>(session, activityForkJoinNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityDecisionNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityDecisionNodeSimpleViewData>(session, activityDecisionNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityFinalNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityFinalNodeSimpleViewData>(session, activityFinalNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityFlowFinalNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityFlowFinalNodeSimpleViewData>(session, activityFlowFinalNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityObjectNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityObjectNodeSimpleViewData>(session, activityObjectNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityControlLinks = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityControlLinkSimpleViewData>(session, activityControlLinks, depth, filter, grandChildCounts);
                resultViewData.ActivityObjectLinks = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityObjectLinkSimpleViewData>(session, activityObjectLinks, depth, filter, grandChildCounts);
                resultViewData.ActivityInitialNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityInitialNodeSimpleViewData>(session, activityInitialNodes, depth, filter, grandChildCounts);
                // Additional children go through QueryViewDataCollection<ViewData> because their
                // types vary; the pairs carry the type for each item.
                resultViewData.AdditionalChildren = 
                    ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts);


                    // The owning activity sets OwnerEntityId only when it is non-null; otherwise
                    // OwnerEntityId is not assigned.
                    if (sourceEntity.Activity != null)
                    {
                        resultViewData.OwnerEntityId = 
                            EntityService.GetEntityId(session, sourceEntity.Activity);
                    }
            }
            else if (parentEntity != null)
            {
                // With no source diagram, the owner falls back to the parent entity's id; when
                // both are null, resultViewData is returned unchanged.
                resultViewData.OwnerEntityId =
                    EntityService.GetEntityId(session, parentEntity);
            }

        }

        /// <summary>
        /// Builds the same view data from a revision snapshot; unlike the entity hook, it takes no
        /// entityType argument and never assigns OwnerEntityId.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session, 
            ActivityDiagramSimpleViewData resultViewData, 
            object parentEntity, 
            ActivityDiagramRevision sourceEntity, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            // Revision child collections use the revision types but are mapped below into the same
            // simple view data types as the live entity's children.
            IEnumerable<ActivityActionNodeRevision> activityActionNodes = new List<ActivityActionNodeRevision>();
            if (sourceEntity != null)
            {
                activityActionNodes = GetItems(session, sourceEntity.ActivityActionNodes, "ActivityActionNodes", filter);
            }




            IEnumerable<ActivityForkJoinNodeRevision> activityForkJoinNodes = new List<ActivityForkJoinNodeRevision>();
            if (sourceEntity != null)
            {
                activityForkJoinNodes = GetItems(session, sourceEntity.ActivityForkJoinNodes, "ActivityForkJoinNodes", filter);
            }




            IEnumerable<ActivityDecisionNodeRevision> activityDecisionNodes = new List<ActivityDecisionNodeRevision>();
            if (sourceEntity != null)
            {
                activityDecisionNodes = GetItems(session, sourceEntity.ActivityDecisionNodes, "ActivityDecisionNodes", filter);
            }




            IEnumerable<ActivityFinalNodeRevision> activityFinalNodes = new List<ActivityFinalNodeRevision>();
            if (sourceEntity != null)
            {
                activityFinalNodes = GetItems(session, sourceEntity.ActivityFinalNodes, "ActivityFinalNodes", filter);
            }




            // As in the entity hook, flow-final node revisions are kept apart from activity final
            // node revisions.
            IEnumerable<ActivityFlowFinalNodeRevision> activityFlowFinalNodes = new List<ActivityFlowFinalNodeRevision>();
            if (sourceEntity != null)
            {
                activityFlowFinalNodes = GetItems(session, sourceEntity.ActivityFlowFinalNodes, "ActivityFlowFinalNodes", filter);
            }




            IEnumerable<ActivityObjectNodeRevision> activityObjectNodes = new List<ActivityObjectNodeRevision>();
            if (sourceEntity != null)
            {
                activityObjectNodes = GetItems(session, sourceEntity.ActivityObjectNodes, "ActivityObjectNodes", filter);
            }




            IEnumerable<ActivityControlLinkRevision> activityControlLinks = new List<ActivityControlLinkRevision>();
            if (sourceEntity != null)
            {
                activityControlLinks = GetItems(session, sourceEntity.ActivityControlLinks, "ActivityControlLinks", filter);
            }




            // Object link revisions are gathered separately from control link revisions and become
            // ActivityObjectLinkSimpleViewData below.
            IEnumerable<ActivityObjectLinkRevision> activityObjectLinks = new List<ActivityObjectLinkRevision>();
            if (sourceEntity != null)
            {
                activityObjectLinks = GetItems(session, sourceEntity.ActivityObjectLinks, "ActivityObjectLinks", filter);
            }




            IEnumerable<ActivityInitialNodeRevision> activityInitialNodes = new List<ActivityInitialNodeRevision>();
            if (sourceEntity != null)
            {
                activityInitialNodes = GetItems(session, sourceEntity.ActivityInitialNodes, "ActivityInitialNodes", filter);
            }



            // Extending entities are looked up with the revision itself as the source object, not
            // with a live diagram.
            IEnumerable<KeyValuePair<object, System.Type>> additionalChildren = new List<KeyValuePair<object, System.Type>>();
            if (sourceEntity != null)
            {
                additionalChildren =
                    ViewDataServiceFactory.LoadExtendingEntities<ActivityDiagramSimpleViewData>
                        (session, "AdditionalChildren", sourceEntity, filter);
            }


            // A null revision leaves resultViewData untouched, since this hook has no parentEntity
            // fallback.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The id is taken from the revision object, so grandchild counts at depth 1
                    // are keyed to the revision's own EntityId.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session,
                                entityId
                            );
                }
                // Name and stereotype come from the revision's Instance, which must be non-null
                // here just as in the entity hook.
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = 
                        EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }


                // The mapping calls match the entity hook one for one, so both sources produce the
                // same collection layout in the view data.
                resultViewData.ActivityActionNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityActionNodeSimpleViewData>(session, activityActionNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityForkJoinNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityForkJoinNodeSimpleViewData>(session, activityForkJoinNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityDecisionNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityDecisionNodeSimpleViewData>(session, activityDecisionNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityFinalNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityFinalNodeSimpleViewData>(session, activityFinalNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityFlowFinalNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityFlowFinalNodeSimpleViewData>(session, activityFlowFinalNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityObjectNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityObjectNodeSimpleViewData>(session, activityObjectNodes, depth, filter, grandChildCounts);
                resultViewData.ActivityControlLinks = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityControlLinkSimpleViewData>(session, activityControlLinks, depth, filter, grandChildCounts);
                resultViewData.ActivityObjectLinks = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityObjectLinkSimpleViewData>(session, activityObjectLinks, depth, filter, grandChildCounts);
                resultViewData.ActivityInitialNodes = 
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityInitialNodeSimpleViewData>(session, activityInitialNodes, depth, filter, grandChildCounts);
                // Additional children of the revision are mapped like the entity's, with the same
                // depth, filter and grandChildCounts.
                resultViewData.AdditionalChildren = 
                    ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts);
            }

        }
    }
}
