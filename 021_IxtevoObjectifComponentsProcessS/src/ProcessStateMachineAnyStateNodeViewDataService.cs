/*
 * Maps a diagram node for an "any state" element, meaning its live entity or a stored revision, to
 * view data holding its position, size and z-order. The linked PseudoState is nested as a semantic
 * view data object, which is handled through ViewDataServiceFactory by the semantic service. Reads
 * pass a depth reduced by one to the nested query. Grandchild counts are gathered only at depth 1.
 * On write, the node's geometry is stored and the semantic element is inserted, relinked or
 * updated before the node is saved. New nodes are attached to a diagram or element parent and
 * named "AnyState".
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    public class ProcessStateMachineAnyStateNodeViewDataService :
        EntityAndRevisionViewDataServiceBase<ProcessStateMachineAnyStateNodeViewData,
            ProcessStateMachineAnyStateNode, ProcessStateMachineAnyStateNodeRevision>
    {
        /// <summary>
        /// Nested view data gets one level less depth, clamped at zero. For example, depth 2 gives
        /// the semantic element depth 1, while depth 0 or 1 both give 0.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ProcessStateMachineAnyStateNodeViewData resultViewData, object parentEntity, ProcessStateMachineAnyStateNode sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Prepare depth for children
            var childDepth = System.Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // Query grand children
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are queried only when this node is the last requested level
                // (depth 1) and are handed to the semantic query; at any other depth null is
                // passed.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Copy properties
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                // Copy references
                if (sourceEntity.PseudoState != null)
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ProcessStateMachineAnyStateNodeSemanticViewData>(session, sourceEntity.PseudoState, childDepth, filter, grandChildCounts);

                // The owner id is the diagram's id, so a node with no diagram keeps the default
                // owner id.
                if (sourceEntity.ProcessStateMachineDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProcessStateMachineDiagram);
            }
            else
            {
                // For a node that does not exist yet, the owner comes from the parent and an
                // initialised, empty semantic element is created at child depth, so the client has
                // a nested object to fill in.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                
                // Init views and collections
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ProcessStateMachineAnyStateNodeSemanticViewData>(session, parentEntity, childDepth, filter);
            }
        }

        /// <summary>
        /// Same as CopyFromEntity but for a revision: no owner id is set, and a null revision
        /// leaves the view data untouched, without even an empty semantic element.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineAnyStateNodeViewData resultViewData, object parentEntity, ProcessStateMachineAnyStateNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Prepare depth for children
            var childDepth = System.Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // Query grand children
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Copy properties
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                // Copy references
                if (sourceEntity.PseudoState != null)
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ProcessStateMachineAnyStateNodeSemanticViewData>(session, sourceEntity.PseudoState, childDepth, filter, grandChildCounts);
            }
        }

        /// <summary>
        /// The semantic element has three cases. Null clears the PseudoState link. Transient data
        /// is inserted first and then linked. Existing data is relinked if needed and always
        /// updated.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ProcessStateMachineAnyStateNode targetEntity, ProcessStateMachineAnyStateNodeViewData sourceViewData)
        {
            // Copy properties
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;

            // Copy references
            if (sourceViewData.SemanticElement == null)
                targetEntity.PseudoState = null;
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // The id returned by the insert is used to load the PseudoState so the node
                // references the newly stored entity.
                var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.PseudoState = EntityService.QueryEntity<PseudoState>(session, entityId);
            }
            else
            {
                // The PseudoState is reloaded only when none is linked or its id differs from the
                // view data's EntityId, which avoids a query when the link is unchanged.
                if (targetEntity.PseudoState == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.PseudoState))
                    targetEntity.PseudoState = EntityService.QueryEntity<PseudoState>(session, sourceViewData.SemanticElement.EntityId);

                // Update owned view data
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // Saving comes after the reference assignment so the stored node includes the updated
            // PseudoState link.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Unlike the semantic service, the stereotype here is looked up by the node's CLR type,
        /// not by name.
        /// </summary>
        protected override ProcessStateMachineAnyStateNode CreateEntity(RiaSession session, object parentEntity, ProcessStateMachineAnyStateNodeViewData sourceViewData)
        {
            var entity = CreateEntity(session, parentEntity);
            entity.Name = "AnyState";
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ProcessStateMachineAnyStateNode));

            return entity;
        }

        /// <summary>
        /// A diagram parent sets ProcessStateMachineDiagram, while an IElement parent becomes
        /// Instance.Parent. Wrappers are unwrapped and the method recurses on the inner instance.
        /// Any other parent yields null. The node constructor receives the session.
        /// </summary>
        protected override ProcessStateMachineAnyStateNode CreateEntity(RiaSession session, object parentEntity)
        {
            ProcessStateMachineAnyStateNode result = null;
            if (parentEntity is ProcessStateMachineDiagram)
            {
                var myOwner = (ProcessStateMachineDiagram) parentEntity;
                result = new ProcessStateMachineAnyStateNode(session);
                result.ProcessStateMachineDiagram = myOwner;
            }
            else if (parentEntity is IElement)
            {
                var myOwner = (IElement) parentEntity;
                result = new ProcessStateMachineAnyStateNode(session);
                result.Instance.Parent = myOwner;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapper
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return result;
        }
    }
}
