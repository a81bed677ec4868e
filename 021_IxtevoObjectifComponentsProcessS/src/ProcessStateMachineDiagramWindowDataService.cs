/*
 * Converts a process state machine diagram, or a stored revision of one, into window view data,
 * and writes edited view data back onto a live diagram. Both copy-from methods follow the same
 * path. They load extension pairs for the "AdditionalNodes" and "AdditionalEdges" slots, copy the
 * description, and filter each child collection through GetItems. Each collection is then turned
 * into view data with ViewDataServiceFactory.QueryViewDataCollection, and all of those calls share
 * one GrandChildCounts value. CopyToEntity goes the other way: it saves the diagram and then its
 * five owned child lists. CreateEntity builds a new diagram attached to a state machine or an
 * element parent.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The base class is given both the live diagram type and its revision type, which is why this
    /// service overrides a copy method for each.
    /// </summary>
    public class ProcessStateMachineDiagramWindowDataService : EntityAndRevisionViewDataServiceBase<ProcessStateMachineDiagramWindowData, ProcessStateMachineDiagram, ProcessStateMachineDiagramRevision>
    {
        /// <summary>
        /// When sourceEntity is null, only the owner id is filled from parentEntity, so the
        /// returned view data still points at an owner even though it has no diagram content.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ProcessStateMachineDiagramWindowData resultViewData, object parentEntity, ProcessStateMachineDiagram sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starting from an empty list keeps the variable assigned when there is no source
            // entity; it is only read inside the non-null branch further down.
            IEnumerable<KeyValuePair<object, System.Type>> enumerable = new List<KeyValuePair<object, System.Type>>();
            if (sourceEntity != null)
            {
                // Returns object/type pairs for entities registered as extensions of this view
                // data type under the "AdditionalNodes" key; the type in each pair lets the query
                // below build the right view data per item.
                enumerable = ViewDataServiceFactory.LoadExtendingEntities<ProcessStateMachineDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
            }
            IEnumerable<KeyValuePair<object, System.Type>> enumerable2 = new List<KeyValuePair<object, System.Type>>();
            if (sourceEntity != null)
            {
                enumerable2 = ViewDataServiceFactory.LoadExtendingEntities<ProcessStateMachineDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
            }
            // The window name comes from the owning state machine rather than the diagram, and
            // stays unset when the diagram has no state machine.
            if (sourceEntity != null && sourceEntity.StateMachine != null)
            {
                resultViewData.Name = sourceEntity.StateMachine.Name;
            }
            if (sourceEntity != null)
            {
                IEnumerable<ProcessStateMachineInitialNode> entities;
                IEnumerable<ProcessStateMachineFinalNode> enumerable5;
                IEnumerable<ProcessStateMachineStateNode> enumerable6;
                IEnumerable<ProcessStateMachineTransitionLink> enumerable7;
                IEnumerable<ProcessStateMachineAnyStateNode> enumerable8;
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only for a depth 1 query and are otherwise passed
                // on as null. For example, at depth 1 the counts are looked up once for this
                // diagram's entity id, and the same object is then handed to all seven collection
                // queries below.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
                // The description is read from the diagram's Instance, not from the diagram object
                // itself; CopyToEntity writes it back to the same place.
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                // Each GetItems call receives the live collection plus the member name as a
                // string, so the filter list can be matched to that member before the items are
                // converted.
                entities = GetItems<ProcessStateMachineInitialNode>(session, sourceEntity.StateMachineInitialNodes, "StateMachineInitialNodes", filter);
                enumerable5 = GetItems<ProcessStateMachineFinalNode>(session, sourceEntity.StateMachineFinalNodes, "StateMachineFinalNodes", filter);
                enumerable6 = GetItems<ProcessStateMachineStateNode>(session, sourceEntity.StateMachineStateNodes, "StateMachineStateNodes", filter);
                enumerable7 = GetItems<ProcessStateMachineTransitionLink>(session, sourceEntity.StateMachineTransitionLinks, "StateMachineTransitionLinks", filter);
                enumerable8 = GetItems<ProcessStateMachineAnyStateNode>(session, sourceEntity.ProcessStateMachineAnyStateNodes, "ProcessStateMachineAnyStateNodes", filter);
                resultViewData.StateMachineInitialNodes = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineInitialNodeViewData>(session, entities, depth, filter, grandChildCounts);
                resultViewData.StateMachineFinalNodes = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineFinalNodeViewData>(session, enumerable5, depth, filter, grandChildCounts);
                resultViewData.StateMachineStateNodes = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineStateNodeViewData>(session, enumerable6, depth, filter, grandChildCounts);
                resultViewData.StateMachineTransitionLinks = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineTransitionLinkViewData>(session, enumerable7, depth, filter, grandChildCounts);
                resultViewData.ProcessStateMachineAnyStateNodes = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineAnyStateNodeViewData>(session, enumerable8, depth, filter, grandChildCounts);
                // Additional nodes and edges are queried as plain ViewData because their concrete
                // types come from the loaded pairs rather than from a fixed collection type.
                resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, enumerable, depth, filter, grandChildCounts);
                resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, enumerable2, depth, filter, grandChildCounts);
                // The owner is the state machine when there is one; otherwise OwnerEntityId is
                // left untouched here, even if parentEntity was supplied.
                if (sourceEntity.StateMachine != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StateMachine);
                }
            }
            else if (parentEntity != null)
            {
                // Fallback owner for an absent diagram: the parent passed in by the caller.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Only the description and the five typed child collections are written back; Name and the
        /// additional nodes and edges are not copied onto the entity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ProcessStateMachineDiagram targetEntity, ProcessStateMachineDiagramWindowData sourceViewData)
        {
            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
            // The diagram is saved first, so it is already in the session before
            // SaveOwnedEntityList processes the child lists that belong to it.
            session.SaveOrUpdate(targetEntity);
            // Each call receives the owning diagram, its current collection and the incoming view
            // data list, so the persisted children can be brought in line with the edited list.
            ViewDataServiceFactory.SaveOwnedEntityList<ProcessStateMachineInitialNode, ProcessStateMachineInitialNodeViewData>(session, targetEntity, targetEntity.StateMachineInitialNodes, sourceViewData.StateMachineInitialNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<ProcessStateMachineFinalNode, ProcessStateMachineFinalNodeViewData>(session, targetEntity, targetEntity.StateMachineFinalNodes, sourceViewData.StateMachineFinalNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<ProcessStateMachineStateNode, ProcessStateMachineStateNodeViewData>(session, targetEntity, targetEntity.StateMachineStateNodes, sourceViewData.StateMachineStateNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<ProcessStateMachineTransitionLink, ProcessStateMachineTransitionLinkViewData>(session, targetEntity, targetEntity.StateMachineTransitionLinks, sourceViewData.StateMachineTransitionLinks);
            ViewDataServiceFactory.SaveOwnedEntityList<ProcessStateMachineAnyStateNode, ProcessStateMachineAnyStateNodeViewData>(session, targetEntity, targetEntity.ProcessStateMachineAnyStateNodes, sourceViewData.ProcessStateMachineAnyStateNodes);
        }

        /// <summary>
        /// Returns null when parentEntity matches none of the three cases below.
        /// </summary>
        protected override ProcessStateMachineDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            ProcessStateMachineDiagram diagram = null;
            // The IStateMachine test comes first, so a parent that is both a state machine and an
            // element is attached through StateMachine, not Instance.Parent.
            if (parentEntity is IStateMachine)
            {
                IStateMachine stateMachine = (IStateMachine) parentEntity;
                diagram = new ProcessStateMachineDiagram(session);
                diagram.StateMachine = stateMachine;
                return diagram;
            }
            if (parentEntity is IElement)
            {
                IElement element = (IElement) parentEntity;
                diagram = new ProcessStateMachineDiagram(session);
                // An element parent is attached on the underlying Instance, and the diagram's
                // StateMachine stays unset.
                diagram.Instance.Parent = element;
                return diagram;
            }
            // A wrapper is unwrapped and the creation retried on its inner instance. This repeats
            // through nested wrappers until a state machine or element is reached or the result is
            // null.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                diagram = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return diagram;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a stored revision. Each revision child collection is mapped
        /// into the same view data types used for live data. Unlike the live version, it sets
        /// neither Name nor OwnerEntityId, and a null revision leaves resultViewData unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineDiagramWindowData resultViewData, object parentEntity, ProcessStateMachineDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<KeyValuePair<object, System.Type>> enumerable = new List<KeyValuePair<object, System.Type>>();
            if (sourceEntity != null)
            {
                // Extension pairs are looked up against the revision object, so what is found
                // depends on what is registered for revisions, not for the live diagram.
                enumerable = ViewDataServiceFactory.LoadExtendingEntities<ProcessStateMachineDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
            }
            IEnumerable<KeyValuePair<object, System.Type>> enumerable2 = new List<KeyValuePair<object, System.Type>>();
            if (sourceEntity != null)
            {
                enumerable2 = ViewDataServiceFactory.LoadExtendingEntities<ProcessStateMachineDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
            }
            if (sourceEntity != null)
            {
                IEnumerable<ProcessStateMachineInitialNodeRevision> entities;
                IEnumerable<ProcessStateMachineFinalNodeRevision> enumerable5;
                IEnumerable<ProcessStateMachineStateNodeRevision> enumerable6;
                IEnumerable<ProcessStateMachineTransitionLinkRevision> enumerable7;
                IEnumerable<ProcessStateMachineAnyStateNodeRevision> enumerable8;
                GrandChildCounts grandChildCounts = null;
                // Same depth rule as the live path, but the counts are keyed by the revision's own
                // entity id.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
                // The description comes from the revision's Instance, giving the text as stored in
                // that revision.
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                entities = GetItems<ProcessStateMachineInitialNodeRevision>(session, sourceEntity.StateMachineInitialNodes, "StateMachineInitialNodes", filter);
                enumerable5 = GetItems<ProcessStateMachineFinalNodeRevision>(session, sourceEntity.StateMachineFinalNodes, "StateMachineFinalNodes", filter);
                enumerable6 = GetItems<ProcessStateMachineStateNodeRevision>(session, sourceEntity.StateMachineStateNodes, "StateMachineStateNodes", filter);
                enumerable7 = GetItems<ProcessStateMachineTransitionLinkRevision>(session, sourceEntity.StateMachineTransitionLinks, "StateMachineTransitionLinks", filter);
                enumerable8 = GetItems<ProcessStateMachineAnyStateNodeRevision>(session, sourceEntity.ProcessStateMachineAnyStateNodes, "ProcessStateMachineAnyStateNodes", filter);
                resultViewData.StateMachineInitialNodes = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineInitialNodeViewData>(session, entities, depth, filter, grandChildCounts);
                resultViewData.StateMachineFinalNodes = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineFinalNodeViewData>(session, enumerable5, depth, filter, grandChildCounts);
                resultViewData.StateMachineStateNodes = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineStateNodeViewData>(session, enumerable6, depth, filter, grandChildCounts);
                resultViewData.StateMachineTransitionLinks = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineTransitionLinkViewData>(session, enumerable7, depth, filter, grandChildCounts);
                resultViewData.ProcessStateMachineAnyStateNodes = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineAnyStateNodeViewData>(session, enumerable8, depth, filter, grandChildCounts);
                resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, enumerable, depth, filter, grandChildCounts);
                resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, enumerable2, depth, filter, grandChildCounts);
            }
        }
    }
}
