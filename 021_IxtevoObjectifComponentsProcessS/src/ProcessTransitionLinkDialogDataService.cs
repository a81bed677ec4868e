/*
 * Maps a transition link of a process state machine diagram to and from its dialog data, whose
 * semantic element is the link's transition type. Reading copies the transition type through the
 * factory and uses the diagram as owner. For a link not yet created, reading uses the parent as
 * owner and initialises an empty transition. Writing inserts a new transition, rebinds to an
 * existing one or clears it, then saves the link. Creating attaches a new link to a diagram or
 * element parent, unwrapping domain entity wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    /// <summary>
    /// Implementation class for ProcessTransitionLinkDialogDataService
    /// </summary>
    public class ProcessTransitionLinkDialogDataService : EntityViewDataServiceBase<ProcessTransitionLinkDialogData, ProcessStateMachineTransitionLink>
    {

        #region Overridden ProcessTransitionLinkDialogDataService methods

        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, ProcessTransitionLinkDialogData resultViewData,
                                                               object parentEntity, ProcessStateMachineTransitionLink sourceEntity,
                                                               Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Children are loaded one level shallower, never below zero: depth 2 gives 1, and
            // depth 0 gives 0.
            var childDepth = Math.Max(0, depth - 1);
            var effectiveSemanticContainer = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Only a depth-1 query computes grandchild counts from the link's id; they go with
                // the transition-type query, and otherwise null is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.TransitionType != null)
                {
                    resultViewData.SemanticElement =
                        ViewDataServiceFactory.QueryViewData<ProcessTransitionDialogData>(session, sourceEntity.TransitionType, childDepth, filter, grandChildCounts);
                }

                if (sourceEntity.StateMachineDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StateMachineDiagram);
                }
            }
            else 
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // A link that does not exist yet still gets a fresh transition view data,
                // initialised by the factory against the parent entity.
                resultViewData.SemanticElement =
                    ViewDataServiceFactory.InitViewData<ProcessTransitionDialogData>(session, effectiveSemanticContainer, childDepth, filter);
            }
        }

        /// <inheritdoc/>
        protected override void CopyToEntity(RiaSession session, ProcessStateMachineTransitionLink targetEntity, ProcessTransitionLinkDialogData sourceViewData)
        {
            // A missing semantic element unlinks the transition type from the link; the transition
            // entity itself is not touched here.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.TransitionType = null;
            }
            else
            {
                // A transient element has no stored entity yet, so it is inserted first, and the
                // link is bound to the entity loaded back by the returned id.
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    EntityId semanticElementId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.TransitionType = EntityService.QueryEntity<ITransitionType>(session, semanticElementId);
                }
                else
                {
                    // The link is only rebound when it has no transition or its transition has a
                    // different id than the dialog's element; in both cases the element's own
                    // edits are then written through UpdateViewData.
                    if (targetEntity.TransitionType == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.TransitionType))
                    {
                        targetEntity.TransitionType = EntityService.QueryEntity<ITransitionType>(session, sourceViewData.SemanticElement.EntityId);
                    }

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }

            // The link is saved in every branch, including when its transition type was cleared.
            session.SaveOrUpdate(targetEntity);
        }

        /// <inheritdoc/>
        protected override ProcessStateMachineTransitionLink CreateEntity(RiaSession session, object parentEntity)
        {
            ProcessStateMachineTransitionLink result = null;
            // Check the parent entity
            if (parentEntity is ProcessStateMachineDiagram)
            {
                // The diagram check comes before the IElement check, so a diagram parent sets
                // StateMachineDiagram rather than Instance.Parent.
                var semanticContainer = (ProcessStateMachineDiagram)parentEntity;
                result = new ProcessStateMachineTransitionLink(session);
                result.StateMachineDiagram = semanticContainer;
            }
            else if (parentEntity is IElement)
            {
                var semanticContainer = (IElement)parentEntity;
                result = new ProcessStateMachineTransitionLink(session);
                result.Instance.Parent = semanticContainer;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeats on the wrapped instance; a parent
                // matching none of the three cases yields null.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
        #endregion
    }
}
