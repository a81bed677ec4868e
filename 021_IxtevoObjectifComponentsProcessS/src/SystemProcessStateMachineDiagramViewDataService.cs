/*
 * Maps a process state machine diagram, and its stored revisions, to view data carrying the name,
 * the stereotype id, name and hierarchy, and an owner id. Reading a live diagram sets the owner to
 * its state machine, or to the parent when there is no diagram. Reading a revision copies the same
 * name and stereotype details but sets no owner. Writing back only changes the name before saving.
 * Creation attaches the diagram to a state machine or element parent and, when made from view
 * data, assigns the global stereotype registered for the diagram type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    /// <summary>
    /// Implementation class for SystemProcessStateMachineDiagramViewDataService
    /// </summary>
    public class SystemProcessStateMachineDiagramViewDataService : EntityAndRevisionViewDataServiceBase<SystemProcessStateMachineDiagramViewData, ProcessStateMachineDiagram, ProcessStateMachineDiagramRevision>
    {
        #region Overridden SystemProcessStateMachineDiagramViewDataService methods

        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, SystemProcessStateMachineDiagramViewData resultViewData,
              object parentEntity, ProcessStateMachineDiagram sourceEntity,
              Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is only resolved when a stereotype is set; otherwise
            // StereoTypeHierarchy is not assigned here.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // copy the name
                resultViewData.Name = sourceEntity.Instance.Name;
                // Copy the stereotype informations
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // set the context:
                if (sourceEntity.StateMachine != null)
                {
                    // The owning state machine is the context; a diagram without one leaves
                    // OwnerEntityId unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StateMachine);
                }
            }
            else if (parentEntity != null)
            {
                // set the context:
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

        }

        /// <inheritdoc/>
        protected override void CopyToEntity(RiaSession session, ProcessStateMachineDiagram targetEntity, SystemProcessStateMachineDiagramViewData sourceViewData)
        {
            // Only the name is written back; the stereotype fields of the view data are not copied
            // to the entity.
            targetEntity.Instance.Name = sourceViewData.Name;

            session.SaveOrUpdate(targetEntity);
        }

        /// <inheritdoc/>
        protected override ProcessStateMachineDiagram CreateEntity(RiaSession session, object parentEntity, SystemProcessStateMachineDiagramViewData sourceViewData)
        {
            // Builds and attaches the diagram through the parent-based overload below, then gives
            // it the session's global stereotype for the ProcessStateMachineDiagram type; the view
            // data itself is not copied here.
            var newEntity = CreateEntity(session, parentEntity);

            newEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(ProcessStateMachineDiagram));

            return newEntity;
        }
        /// <summary>
        /// Dispatches on the parent: a state machine sets StateMachine, an element sets
        /// Instance.Parent, and a domain entity wrapper is unwrapped and dispatched again; any
        /// other parent returns null.
        /// </summary>
        protected override ProcessStateMachineDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            ProcessStateMachineDiagram result = null;
            // check  the parent entity:
            if (parentEntity is IStateMachine)
            {
                var semanticContainer = (IStateMachine)parentEntity;
                result = new ProcessStateMachineDiagram(session);
                result.StateMachine = semanticContainer;
            }
            else if (parentEntity is IElement)
            {
                var semanticContainer = (IElement)parentEntity;
                result = new ProcessStateMachineDiagram(session);
                result.Instance.Parent = semanticContainer;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
        /// <inheritdoc/>
        protected override void CopyFromEntityRevision(RiaSession session, SystemProcessStateMachineDiagramViewData resultViewData,
                                              object parentEntity, ProcessStateMachineDiagramRevision sourceEntity,
                                              int depth, IEnumerable<Filter> filter)
        {
            // The hierarchy is resolved from the stereotype held by the revision's instance,
            // within the current session.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // copy the name
                resultViewData.Name = sourceEntity.Instance.Name;
                // Copy the stereotype informations
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
        #endregion
    }
}
