using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// ViewDataService for Flow Specification Node
    /// </summary>
    public class FlowSpecificationNodeViewDataService : EntityAndRevisionViewDataServiceBase<FlowSpecificationNodeViewData, FlowSpecificationNode, FlowSpecificationNodeRevision>
    {

        /// <summary>
        /// Creates a new ViewData instance initialized from a given domain entity.
        /// </summary>
        /// <param name="session">The RIA server session object</param>
        /// <param name="resultViewData">The created ViewData instance.</param>
        /// <param name="parentEntity">Parent Entity of the given domain entity</param>
        /// <param name="sourceEntity">The source domain entity.</param>
        /// <param name="entityType">Type of parent entity</param>
        /// <param name="depth">Depth of children included in view data</param>
        /// <param name="filter">Filtering out non-matching entities from Action<FlowSpecificationNode> property</param>
        /// <returns>The created ViewData instance.</returns>
        protected override void CopyFromEntity(
            RiaSession session,
            FlowSpecificationNodeViewData resultViewData,
            object parentEntity,
            FlowSpecificationNode sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Child view data is built one level shallower, never below zero.
            int childDepth = Math.Max(0, depth - 1);
            object temporaryParentEntity = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    // Grandchild counts are fetched only at depth 1, when the children are the
                    // last loaded level.
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // IsExpanded is copied here in addition to the geometry that port nodes carry.
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;

                if (sourceEntity.FlowSpecification != null)
                {
                    resultViewData.FlowSpecification = ViewDataServiceFactory.QueryViewData<FlowSpecificationNodeFlowSpecificationViewData>(session, sourceEntity.FlowSpecification, childDepth, filter, grandChildCounts);
                }

                // Only a block diagram sets the owner; otherwise OwnerEntityId stays unset.
                if (sourceEntity.BlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // A new node still gets a blank flow specification view data, created under the
                // node's parent.
                resultViewData.FlowSpecification = ViewDataServiceFactory.InitViewData<FlowSpecificationNodeFlowSpecificationViewData>(session, temporaryParentEntity, childDepth, filter);
            }
        }


        /// <summary>
        /// Copies the updated ViewData instance to a given domain entity
        /// </summary>
        /// <param name="session">The RIA server session object</param>
        /// <param name="targetEntity">The target domain entity.</param>
        /// <param name="sourceViewData">The updated ViewData instance.</param>
        protected override void CopyToEntity(RiaSession session, FlowSpecificationNode targetEntity, FlowSpecificationNodeViewData sourceViewData)
        {
            // Name and stereotype are always reset on save, whatever the client sent.
            targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("FlowSpecificationNode");
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;

            //Children
            if (sourceViewData.FlowSpecification == null)
            {
                // A null child unlinks the flow specification from the node.
                targetEntity.FlowSpecification = null;
            }
            else if (sourceViewData.FlowSpecification.IsTransient)
            {
                // A transient child is inserted, then queried back by its new id so the node links
                // to the stored entity.
                EntityId newEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.FlowSpecification);
                targetEntity.FlowSpecification = EntityService.QueryEntity<FlowSpecification>(session, newEntityId);
            }
            else
            {
                // The entity is re-queried only when the link is empty or its id differs from the
                // one sent.
                if (targetEntity.FlowSpecification == null || sourceViewData.FlowSpecification.EntityId != EntityService.GetEntityId(session, targetEntity.FlowSpecification))
                {
                    targetEntity.FlowSpecification = EntityService.QueryEntity<FlowSpecification>(session, sourceViewData.FlowSpecification.EntityId);
                }
                // The linked specification is updated even when the link is unchanged.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.FlowSpecification);
            }

            // Saved last so that all child links are set before the node is stored.
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Returns a new entity instance of type BlockEntityWrappers.FlowSpecificationNode that got a
        /// parent entity assigned.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <returns>a new entity instance of type BlockEntityWrappers.FlowSpecificationNode or null, if
        /// there is no connection between the given parent entity and BlockEntityWrappers.FlowSpecificationNode</returns>
        protected override FlowSpecificationNode CreateEntity(RiaSession session, object parentEntity)
        {
            FlowSpecificationNode newEntity = null;
            // BlockDiagram is checked before the general IElement so diagrams get the typed owner
            // link.
            if (parentEntity is BlockDiagram)
            {
                BlockDiagram parent = (BlockDiagram)parentEntity;
                newEntity = new FlowSpecificationNode(session);
                newEntity.BlockDiagram = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                newEntity = new FlowSpecificationNode(session);
                newEntity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }




        /// <summary>
        /// Copies ViewData from a given revision instance.
        /// </summary>
        /// <param name="session">The RIA server session object</param>
        /// <param name="resultViewData">The ViewData instance to be filled</param>
        /// <param name="parentEntity">Parent Entity of the given domain entity</param>
        /// <param name="sourceEntity">The source revision instance.</param>
        /// <param name="depth">Depth of children included in view data.</param>
        /// <param name="filter">Filtering out non-matching entities from Action<FlowSpecificationNode> property</param>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            FlowSpecificationNodeViewData resultViewData,
            object parentEntity,
            FlowSpecificationNodeRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Same depth rule as for live entities: one level less, with a floor of zero.
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;

                // Revisions set no owner and no blank child, so a null revision leaves the view
                // data as it was.
                if (sourceEntity.FlowSpecification != null)
                {
                    resultViewData.FlowSpecification = ViewDataServiceFactory.QueryViewData<FlowSpecificationNodeFlowSpecificationViewData>(session, sourceEntity.FlowSpecification, childDepth, filter, grandChildCounts);
                }

            }
        }
    }
}
