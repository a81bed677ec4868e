/*
 * Builds the window view data for an activity diagram from either a live ActivityDiagram or an
 * ActivityDiagramRevision, and writes edited window data back into a live diagram. Both read paths
 * follow the same order: look up extension entities for the additional nodes and edges, copy the
 * scalar and reference fields, gather eleven typed child collections, and turn every collection
 * into view data with one shared set of grandchild counts. The write path updates the diagram's
 * own fields, settles the diagram context, saves the diagram, and then reconciles each owned
 * collection. CreateEntity decides how a new diagram is attached, depending on the kind of parent
 * it is given.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Overrides the hooks of EntityAndRevisionViewDataServiceBase for ActivityDiagramWindowData.
    /// The live read path and the revision read path are kept in step, so both fill the same
    /// view-data members in the same order.
    /// </summary>
    public class ActivityDiagramWindowDataService : EntityAndRevisionViewDataServiceBase<ActivityDiagramWindowData, ActivityDiagram, ActivityDiagramRevision>
    {
        /// <summary>
        /// With a source diagram, this fills every scalar and collection member, and the owner id
        /// comes only from the diagram's Activity. With no source, only the owner id is set, taken
        /// from parentEntity. With a source but no Activity, the owner id is left unset even if a
        /// parent was passed.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityDiagramWindowData resultViewData, object parentEntity, ActivityDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list and is replaced only when a source exists. The extension
            // lookup is keyed by the view-data type plus the member name "AdditionalNodes", and it
            // yields object/type pairs rather than a typed list.
            IEnumerable<KeyValuePair<object, Type>> allNodes = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                allNodes = ViewDataServiceFactory.LoadExtendingEntities<ActivityDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
            }
            // Same lookup as above, keyed by "AdditionalEdges", so extension edges stay apart from
            // extension nodes.
            IEnumerable<KeyValuePair<object, Type>> allEdges = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                allEdges = ViewDataServiceFactory.LoadExtendingEntities<ActivityDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
            }
            // The null-conditional chain also covers a missing Instance, so the hierarchy is only
            // set when a stereo type is actually reachable.
            if (sourceEntity?.Instance?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1, using the diagram's own id. That
                // single result is then passed to all thirteen collection queries below. At any
                // other depth they all receive null.
                GrandChildCounts gcc = null;
                if (depth == 1)
                {
                    Ixtevo.RiaFramework.RiaViewData.EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    gcc = base.GetGrandChildCounts(session, ownerEntityId);
                }

                // Name and description are copied as they are. A null in the entity shows up as
                // null in the view data.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                // Id and name of the stereo type are set together. When there is no stereo type,
                // both members keep whatever value the view data already had.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType?.Name;
                }

                // An absent refined element leaves RefinedModelActivityElementId untouched instead
                // of setting it to null.
                if (sourceEntity.RefinedModelActivityElement != null)
                {
                    resultViewData.RefinedModelActivityElementId = EntityService.GetEntityId(session, sourceEntity.RefinedModelActivityElement);
                }

                // Context id and context name are taken from the same object, so the pair always
                // describes one element. CopyToEntity relies on this when it decides whether to
                // rename or replace the context.
                if (sourceEntity.DiagramContext != null)
                {
                    resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }

                // Each child collection goes to GetItems together with its member name and the
                // shared filter. The eleven results below map one to one onto the eleven typed
                // view-data lists that follow.
                IEnumerable<ActivityActionNode> activityActionNodes = GetItems(session, sourceEntity.ActivityActionNodes, "ActivityActionNodes", filter);
                IEnumerable<ActivityRegion> activityRegions = GetItems(session, sourceEntity.ActivityRegions, "ActivityRegions", filter);
                IEnumerable<ActivityObjectNode> activityObjectNodes = GetItems(session, sourceEntity.ActivityObjectNodes, "ActivityObjectNodes", filter);
                IEnumerable<ActivityForkJoinNode> activityForkJoinNodes = GetItems(session, sourceEntity.ActivityForkJoinNodes, "ActivityForkJoinNodes", filter);
                IEnumerable<ActivityDecisionNode> activityDecisionNodes = GetItems(session, sourceEntity.ActivityDecisionNodes, "ActivityDecisionNodes", filter);
                IEnumerable<ActivityInitialNode> activityInitialNodes = GetItems(session, sourceEntity.ActivityInitialNodes, "ActivityInitialNodes", filter);
                IEnumerable<ActivityFinalNode> activityFinalNodes = GetItems(session, sourceEntity.ActivityFinalNodes, "ActivityFinalNodes", filter);
                IEnumerable<ActivityFlowFinalNode> activityFlowFinalNodes = GetItems(session, sourceEntity.ActivityFlowFinalNodes, "ActivityFlowFinalNodes", filter);
                IEnumerable<ActivityControlLink> activityControlLinks = GetItems(session, sourceEntity.ActivityControlLinks, "ActivityControlLinks", filter);
                IEnumerable<ActivityObjectLink> activityObjectLinks = GetItems(session, sourceEntity.ActivityObjectLinks, "ActivityObjectLinks", filter);
                IEnumerable<ActivityDiagramNode> childActivityDiagramNodes = GetItems(session, sourceEntity.ChildActivityDiagramNodes, "ChildActivityDiagramNodes", filter);

                // Every typed collection is converted with its matching view-data type. Depth,
                // filter and the counts from above are passed through unchanged.
                resultViewData.ActivityActionNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityActionNodeViewData>(session, activityActionNodes, depth, filter, gcc);
                resultViewData.ActivityRegions = ViewDataServiceFactory.QueryViewDataCollection<ActivityRegionViewData>(session, activityRegions, depth, filter, gcc);
                resultViewData.ActivityObjectNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityObjectNodeViewData>(session, activityObjectNodes, depth, filter, gcc);
                resultViewData.ActivityForkJoinNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityForkJoinNodeViewData>(session, activityForkJoinNodes, depth, filter, gcc);
                resultViewData.ActivityDecisionNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityDecisionNodeViewData>(session, activityDecisionNodes, depth, filter, gcc);
                resultViewData.ActivityInitialNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityInitialNodeViewData>(session, activityInitialNodes, depth, filter, gcc);
                resultViewData.ActivityFinalNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityFinalNodeViewData>(session, activityFinalNodes, depth, filter, gcc);
                resultViewData.ActivityFlowFinalNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityFlowFinalNodeViewData>(session, activityFlowFinalNodes, depth, filter, gcc);
                resultViewData.ActivityControlLinks = ViewDataServiceFactory.QueryViewDataCollection<ActivityControlLinkViewData>(session, activityControlLinks, depth, filter, gcc);
                resultViewData.ActivityObjectLinks = ViewDataServiceFactory.QueryViewDataCollection<ActivityObjectLinkViewData>(session, activityObjectLinks, depth, filter, gcc);
                resultViewData.ChildActivityDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityDiagramNodeViewData>(session, childActivityDiagramNodes, depth, filter, gcc);
                // Extension nodes and edges use the plain ViewData type, because each pair already
                // carries the entity's own runtime type.
                resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, allNodes, depth, filter, gcc);
                resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, allEdges, depth, filter, gcc);

                // The owning activity takes priority as the owner id. A diagram attached only
                // through Instance.Parent gets no owner id on this path.
                if (sourceEntity.Activity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Activity);
                    return;
                }
            }
            else if (parentEntity != null)
            {
                // New-diagram case: no source exists, so the parent passed in supplies the owner
                // id. All other members keep their defaults.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Scalars are written first, then the context is settled, then the diagram is saved, and
        /// only after that are the owned lists reconciled. AdditionalNodes and AdditionalEdges are
        /// not written back: no call here touches them.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ActivityDiagram targetEntity, ActivityDiagramWindowData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // The refined element is reassigned on every save from the incoming id. Whatever
            // QueryEntity returns for that id replaces the current reference.
            targetEntity.RefinedModelActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.RefinedModelActivityElementId);

            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;

            // Captures the id of the context currently stored, or null, so it can be compared with
            // the incoming id.
            EntityId diagramContextId = ((targetEntity.DiagramContext == null) ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext));
            // Three cases. If the incoming id is null, the context is cleared. If it points to
            // another element, that element is loaded and assigned. If it points to the same
            // element, the context is renamed in place.
            if (sourceViewData.DiagramContextId == null)
            {
                targetEntity.DiagramContext = null;
            }
            else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(diagramContextId))
            {
                targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
            }
            else
            {
                // Same element: the stricter == check must also hold. When it fails, the conflict
                // is thrown before any SaveOrUpdate call in this method has run.
                if (!(diagramContextId == sourceViewData.DiagramContextId))
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }

                // DiagramContextName is written back only on this path, and the context is saved
                // on its own because it is a separate entity.
                targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
                session.SaveOrUpdate(targetEntity.DiagramContext);
            }

            // Each SaveOrUpdate below pairs a live owned collection with its edited view-data
            // list, with the diagram as owner. The child lists are the same eleven that the read
            // path fills.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityActionNodes, sourceViewData.ActivityActionNodes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityRegions, sourceViewData.ActivityRegions);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityObjectNodes, sourceViewData.ActivityObjectNodes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityForkJoinNodes, sourceViewData.ActivityForkJoinNodes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityDecisionNodes, sourceViewData.ActivityDecisionNodes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityInitialNodes, sourceViewData.ActivityInitialNodes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityFinalNodes, sourceViewData.ActivityFinalNodes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityFlowFinalNodes, sourceViewData.ActivityFlowFinalNodes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityControlLinks, sourceViewData.ActivityControlLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityObjectLinks, sourceViewData.ActivityObjectLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildActivityDiagramNodes, sourceViewData.ChildActivityDiagramNodes);
        }

        /// <summary>
        /// The checks run in order. A ModelActivity parent becomes the diagram's Activity. Any
        /// other IElement becomes Instance.Parent. A wrapper is unwrapped and tried again. Any
        /// other parent yields null.
        /// </summary>
        protected override ActivityDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityDiagram result = null;
            if (parentEntity is ModelActivity)
            {
                ModelActivity parentModelActivity = (ModelActivity)parentEntity;
                // Only the Activity link is set here; Instance.Parent is left as the constructor
                // made it.
                result = new ActivityDiagram(session);
                result.Activity = parentModelActivity;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                result = new ActivityDiagram(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The inner object goes back through the same checks, so nested wrappers are
                // unwrapped one level per call until an activity or element is reached.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Mirrors CopyFromEntity over revision types and adds the revision time. It sets no owner
        /// id, and parentEntity is not read, so a null source leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityDiagramWindowData resultViewData, object parentEntity, ActivityDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<KeyValuePair<object, Type>> allNodes = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // The extension lookup takes the revision object as its source, with the same
                // member names as the live path.
                allNodes = ViewDataServiceFactory.LoadExtendingEntities<ActivityDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
            }
            IEnumerable<KeyValuePair<object, Type>> allEdges = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                allEdges = ViewDataServiceFactory.LoadExtendingEntities<ActivityDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                // The time comes from GetRevisionTimeOrDefault, so a revision without a recorded
                // time still produces a value instead of skipping the member.
                resultViewData.RevisionDateTime = sourceEntity.Instance.GetRevisionTimeOrDefault(session);
            }
            if (sourceEntity?.Instance?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts gcc = null;
                if (depth == 1)
                {
                    // The id passed to GetGrandChildCounts is the revision's own id, not the id of
                    // a live diagram.
                    Ixtevo.RiaFramework.RiaViewData.EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    gcc = base.GetGrandChildCounts(session, ownerEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType?.Name;
                }

                // As on the live path, an absent refined element or context leaves the matching
                // view-data members untouched.
                if (sourceEntity.RefinedModelActivityElement != null)
                {
                    resultViewData.RefinedModelActivityElementId = EntityService.GetEntityId(session, sourceEntity.RefinedModelActivityElement);
                }

                if (sourceEntity.DiagramContext != null)
                {
                    resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }

                // Revision collections yield revision item types, but each one is converted to the
                // same view-data type as its live counterpart. Clients therefore see one shape for
                // both.
                IEnumerable<ActivityActionNodeRevision> activityActionNodes = GetItems(session, sourceEntity.ActivityActionNodes, "ActivityActionNodes", filter);
                IEnumerable<ActivityRegionRevision> activityRegions = GetItems(session, sourceEntity.ActivityRegions, "ActivityRegions", filter);
                IEnumerable<ActivityObjectNodeRevision> activityObjectNodes = GetItems(session, sourceEntity.ActivityObjectNodes, "ActivityObjectNodes", filter);
                IEnumerable<ActivityForkJoinNodeRevision> activityForkJoinNodes = GetItems(session, sourceEntity.ActivityForkJoinNodes, "ActivityForkJoinNodes", filter);
                IEnumerable<ActivityDecisionNodeRevision> activityDecisionNodes = GetItems(session, sourceEntity.ActivityDecisionNodes, "ActivityDecisionNodes", filter);
                IEnumerable<ActivityInitialNodeRevision> activityInitialNodes = GetItems(session, sourceEntity.ActivityInitialNodes, "ActivityInitialNodes", filter);
                IEnumerable<ActivityFinalNodeRevision> activityFinalNodes = GetItems(session, sourceEntity.ActivityFinalNodes, "ActivityFinalNodes", filter);
                IEnumerable<ActivityFlowFinalNodeRevision> activityFlowFinalNodes = GetItems(session, sourceEntity.ActivityFlowFinalNodes, "ActivityFlowFinalNodes", filter);
                IEnumerable<ActivityControlLinkRevision> activityControlLinks = GetItems(session, sourceEntity.ActivityControlLinks, "ActivityControlLinks", filter);
                IEnumerable<ActivityObjectLinkRevision> activityObjectLinks = GetItems(session, sourceEntity.ActivityObjectLinks, "ActivityObjectLinks", filter);
                IEnumerable<ActivityDiagramNodeRevision> childActivityDiagramNodes = GetItems(session, sourceEntity.ChildActivityDiagramNodes, "ChildActivityDiagramNodes", filter);

                resultViewData.ActivityActionNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityActionNodeViewData>(session, activityActionNodes, depth, filter, gcc);
                resultViewData.ActivityRegions = ViewDataServiceFactory.QueryViewDataCollection<ActivityRegionViewData>(session, activityRegions, depth, filter, gcc);
                resultViewData.ActivityObjectNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityObjectNodeViewData>(session, activityObjectNodes, depth, filter, gcc);
                resultViewData.ActivityForkJoinNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityForkJoinNodeViewData>(session, activityForkJoinNodes, depth, filter, gcc);
                resultViewData.ActivityDecisionNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityDecisionNodeViewData>(session, activityDecisionNodes, depth, filter, gcc);
                resultViewData.ActivityInitialNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityInitialNodeViewData>(session, activityInitialNodes, depth, filter, gcc);
                resultViewData.ActivityFinalNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityFinalNodeViewData>(session, activityFinalNodes, depth, filter, gcc);
                resultViewData.ActivityFlowFinalNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityFlowFinalNodeViewData>(session, activityFlowFinalNodes, depth, filter, gcc);
                resultViewData.ActivityControlLinks = ViewDataServiceFactory.QueryViewDataCollection<ActivityControlLinkViewData>(session, activityControlLinks, depth, filter, gcc);
                resultViewData.ActivityObjectLinks = ViewDataServiceFactory.QueryViewDataCollection<ActivityObjectLinkViewData>(session, activityObjectLinks, depth, filter, gcc);
                resultViewData.ChildActivityDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityDiagramNodeViewData>(session, childActivityDiagramNodes, depth, filter, gcc);
                // Extension nodes and edges are converted last, with the same depth, filter and
                // counts as the typed collections.
                resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, allNodes, depth, filter, gcc);
                resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, allEdges, depth, filter, gcc);
            }
        }
    }
}
