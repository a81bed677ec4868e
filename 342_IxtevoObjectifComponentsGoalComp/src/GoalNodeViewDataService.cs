/*
 * Maps goal nodes and their revisions to view data and back. The mapped fields are layout
 * (position, size, z-order, compartment heights, expansion), the stereotype, and a nested semantic
 * view data for the linked goal. Reading recurses into the goal through ViewDataServiceFactory
 * with one less level of depth. At depth 1 it also fetches grandchild counts and passes them down
 * with that query. CopyToEntity rejects stale versions, forces the global "GoalNode" stereotype,
 * and writes the layout. It then inserts, relinks or updates the goal view data before saving the
 * node. CreateEntity attaches a new node to a diagram or an element, and unwraps wrapper parents
 * first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class GoalNodeViewDataService : EntityAndRevisionViewDataServiceBase<GoalNodeViewData, GoalNode, GoalNodeRevision>
    {
        /// <summary>
        /// The nested goal is read one level shallower. For example, depth 3 gives childDepth 2,
        /// and depth 0 stays 0 instead of becoming -1. The entityType parameter is not used.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, GoalNodeViewData resultViewData, object parentEntity, GoalNode sourceEntity,
                                               Type entityType, int depth, IEnumerable<Filter> filter) {

            int childDepth = Math.Max(0, depth - 1);
            // This is the same object as parentEntity. It is only used to initialise the goal view
            // data when the node is not stored yet.
            object childParent = parentEntity;

            if (sourceEntity != null && sourceEntity.Goal != null) {
                // The custom color is read from the goal's instance, only when the node has a goal.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Goal.Instance, session);
            }
            if (sourceEntity != null) {
                GrandChildCounts grandChildCounts = null;
                // The counts are fetched by this node's id only when depth is exactly 1. At any
                // other depth, null is passed on to the goal query.
                if (depth == 1) {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;

                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // At depth 1 the goal is queried with childDepth 0, together with the grandchild
                // counts fetched above.
                if (sourceEntity.Goal != null) {
                    resultViewData.Goal = ViewDataServiceFactory.QueryViewData<GoalNodeSemanticViewData>(session, sourceEntity.Goal, childDepth, filter, grandChildCounts);
                }

                // A node created under an element rather than a diagram has no GoalDiagram, so
                // OwnerEntityId is left as it was.
                if (sourceEntity.GoalDiagram != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
            } else {
                // In this case the entity has not been stored yet Only child ViewData needs
                // to be initialized in memory recursively
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // The goal view data is initialised in memory even when parentEntity is null. It
                // uses the same reduced depth and filter as the stored case.
                resultViewData.Goal = ViewDataServiceFactory.InitViewData<GoalNodeSemanticViewData>(session, childParent, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, GoalNode targetEntity, GoalNodeViewData sourceViewData) {

            // This is an optimistic concurrency check: the stored version must equal the version
            // in the view data. Otherwise the method throws before any field of the entity is
            // changed.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version) {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // Any stereotype id sent by the client is replaced by the global "GoalNode" one. The
            // replacement is also visible in sourceViewData after the call.
            sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GoalNode"));
            targetEntity.Name = String.Empty;
            // The stereotype is set on both the wrapper and its instance. CopyFromEntity reads it
            // back from the instance.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;

            // A null goal view data only clears the link; the Goal entity itself is not removed
            // here.
            if (sourceViewData.Goal == null) {
                targetEntity.Goal = null;
            } else {
                // A transient goal is inserted first, and the id it receives is used to link the
                // stored Goal.
                if (sourceViewData.Goal.IsTransient == true) {
                    var newEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Goal);
                    targetEntity.Goal = EntityService.QueryEntity<Goal>(session, newEntityId);
                } else {
                    // The link is rebuilt only when there is no goal yet or when the ids differ.
                    // Either way the goal view data is then updated, so its edits are saved
                    // together with the node.
                    var needRebuildReference = targetEntity.Goal == null
                                               || sourceViewData.Goal.EntityId != EntityService.GetEntityId(session, targetEntity.Goal);
                    if (needRebuildReference == true) {
                        targetEntity.Goal = EntityService.QueryEntity<Goal>(session, sourceViewData.Goal.EntityId);
                    }

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Goal);
                }
            }

            // The node is saved last, after any goal insert or update, so its Goal link points to
            // a stored entity.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The checks run in order and the first match wins. A GoalDiagram parent becomes the owner
        /// reported as OwnerEntityId. An IElement parent becomes the instance's Parent. A wrapper
        /// is unwrapped and the method is called again with the wrapped instance. Any other parent
        /// type gives null.
        /// </summary>
        protected override GoalNode CreateEntity(RiaSession session, object parentEntity) {
            GoalNode resultEntity = null;

            if (parentEntity is GoalDiagram) {
                var qualifiedParent = (GoalDiagram)parentEntity;
                resultEntity = new GoalNode(session);
                resultEntity.GoalDiagram = qualifiedParent;
            } else if (parentEntity is IElement) {
                var qualifiedParent = (IElement)parentEntity;
                resultEntity = new GoalNode(session);
                resultEntity.Instance.Parent = qualifiedParent;
            } else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper parent is unwrapped and this method is used again with the wrapped
                // instance.
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return resultEntity;
        }

        /// <summary>
        /// This mirrors CopyFromEntity, including childDepth and the depth-1 grandchild counts. It
        /// never sets OwnerEntityId, and a null revision leaves the view data untouched instead of
        /// initialising a goal view data.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, GoalNodeViewData resultViewData, object parentEntity, GoalNodeRevision sourceEntity,
                                                       int depth, IEnumerable<Filter> filter) {

            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null && sourceEntity.Goal != null) {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Goal.Instance, session);
            }
            if (sourceEntity != null) {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1) {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;

                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Goal != null) {
                    resultViewData.Goal = ViewDataServiceFactory.QueryViewData<GoalNodeSemanticViewData>(session, sourceEntity.Goal, childDepth, filter, grandChildCounts);
                }
            }
        }
    }
}
