/*
 * Maps a process state entity to and from the dialog data used to edit it, and creates new states
 * under a state machine, an element or a wrapped domain entity. CopyFromEntity fills the dialog
 * from an existing state, or, when there is none yet, prepares nested view data from the parent
 * instead. CopyToEntity writes the edited values and nested data back, then saves the state. The
 * CreateEntity overload that takes view data builds the state through the parent-only overload,
 * then places it after the states already in its state machine. Dialog settings are read for the
 * current database user and written back on save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    public class ProcessStateDialogDataService : EntityViewDataServiceBase<ProcessStateDialogData, IState>
    {
        protected override void CopyFromEntity(RiaSession session, ProcessStateDialogData resultViewData, object parentEntity,
            IState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A diagram parent is swapped for its state machine, so the owner id and the nested
            // view data prepared for a new state refer to the state machine, not the diagram.
            var diag = parentEntity as ProcessStateMachineDiagram;
            if (diag != null)
            {
                parentEntity = diag.StateMachine;
            }
            var databaseUser = session.GetDatabaseUser();
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());
            if (sourceEntity != null)
            {
                // Grandchild counts are looked up only for the top-level entity, at depth 1.
                if (depth == 1)
                {
                    var id = session.GetEntityId(sourceEntity);
                    GetGrandChildCounts(session, id);
                }
                resultViewData.StateName = sourceEntity.Name;
                resultViewData.Icon = sourceEntity.Icon;
                resultViewData.Note = sourceEntity.Note;
                // The stereotype is optional; without one, StereoTypeId and StereoTypeName keep
                // their initial values.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                resultViewData.Element = session.QueryViewData<ElementViewData>(sourceEntity, entityType, depth, filter);
                resultViewData.StateConfiguration = session.QueryViewData<ProcessStateConfigurationData>(sourceEntity, entityType, depth, filter);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else
            {
                // With no source state, a new state is being prepared: the parent, if any, becomes
                // the owner, and the nested element and configuration data are initialised rather
                // than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
                resultViewData.Element = session.InitViewData<ElementViewData>(parentEntity, entityType, depth, filter);
                resultViewData.StateConfiguration = session.InitViewData<ProcessStateConfigurationData>(parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, IState targetEntity, ProcessStateDialogData sourceViewData)
        {
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Name = sourceViewData.StateName;
            targetEntity.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
            targetEntity.Icon = sourceViewData.Icon;
            targetEntity.Note = sourceViewData.Note;

            // Nested data are written only when the dialog carries them; otherwise the entity's
            // element and configuration data stay as they are.
            if (sourceViewData.Element != null)
            {
                session.UpdateViewData(targetEntity, sourceViewData.Element);
            }

            if (sourceViewData.StateConfiguration != null)
            {
                session.UpdateViewData(targetEntity, sourceViewData.StateConfiguration);
            }
            // The state is saved only after its own fields and both nested parts have been
            // applied.
            session.SaveOrUpdate(targetEntity);
        }

        protected override IState CreateEntity(RiaSession session, object parentEntity, ProcessStateDialogData sourceViewData)
        {
            IState newEntity = CreateEntity(session, parentEntity);

            var ownerStateMachine = parentEntity as IStateMachine;
            // A parent that is not a state machine, such as an element or a wrapper, gives the new
            // state no position.
            if (ownerStateMachine == null)
            {
                return newEntity;
            }

            // Casting to long? makes Max return null for a machine with no states, so the first
            // state gets position 1. With positions 1, 2 and 5, the maximum is 5 and the new state
            // gets 6.
            long maxPosition = ownerStateMachine.States.OfType<IState>().Select(s => (long?) s.Position).Max() ?? 0;
            newEntity.Position = maxPosition + 1;

            return newEntity;
        }

        protected override IState CreateEntity(RiaSession session, object parentEntity)
        {
            IState newEntity = null;

            if (parentEntity is IStateMachine)
            {
                var ownerStateMachine = ((IStateMachine) parentEntity);
                // A state-machine parent is linked through the state's StateMachine property.
                newEntity = new IState {StateMachine = ownerStateMachine};
            }
            else if (parentEntity is IElement)
            {
                var ownerElement = ((IElement) parentEntity);
                newEntity = new IState();
                // An element parent takes the new state into its owned elements.
                ownerElement.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
