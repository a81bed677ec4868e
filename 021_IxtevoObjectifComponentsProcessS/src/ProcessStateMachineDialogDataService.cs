/*
 * Maps a state machine entity, or one of its revisions, to and from a dialog view-data object, and
 * creates new state machines. Reading fills the scalar fields, events, element state, context
 * stereotypes and available states, building each nested collection through ViewDataServiceFactory
 * with the same depth and filter; when no entity exists yet, defaults and ownership come from the
 * parent. Writing first reconciles stereotype behaviours, dialog settings and state positions,
 * then copies the scalar and element data, saves the entity, and only then saves its owned event
 * list. Reading a revision follows the same steps but never sets the owner id, the dialog settings
 * or the stereotype-assignment flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
  /// <summary>
  /// Service for create/save/ copy data between ProcessStateMachineViewData and IStateMachine/IElement
  /// </summary>
  public class ProcessStateMachineDialogDataService : EntityAndRevisionViewDataServiceBase<ProcessStateMachineDialogData, IStateMachine, IStateMachineRevision>
  {

    /// <summary>
    /// Copies IStateMachine/IElement data into ProcessStateMachineDialogData;
    /// called by QueryViewData
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, ProcessStateMachineDialogData resultViewData, 
      object parentEntity, IStateMachine sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Both collections start empty so that, for a new machine, the stereotype and state view
      // collections built at the end of the method come from empty input.
      IEnumerable<IStereoType> contextStereoTypes = new List<IStereoType>();
      IEnumerable<IState> states = new List<IState>();
      
      if (sourceEntity != null)
      {
        // Select is deferred, so the behaviours are enumerated only when the collection is built
        // near the end of the method.
        contextStereoTypes = sourceEntity.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType);
        states = sourceEntity.States.OfType<IState>();

        // Stereotypes may be assigned only when the machine is not part of a pattern.
        resultViewData.IsStereotypeAssignmentAllowed = !sourceEntity.IsInPattern(session);
      }
      else
      {
        // A new machine defaults to allowing several transitions at once. Any parent that is not
        // an IElement, including null, disallows stereotype assignment.
        resultViewData.AllowTriggeringMultipleStateTransitionsAtOnce = true;
        resultViewData.IsStereotypeAssignmentAllowed = (parentEntity as IElement) != null && !((IElement)parentEntity).IsInPattern(session);
      }

      // Dialog settings are looked up per database user and per view-data type, for existing and
      // new machines alike.
      DatabaseUser dbuser = session.GetDatabaseUser();
      resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, dbuser, resultViewData.GetType());

      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;

        // Grandchild counts are fetched only at the top level (depth 1) and passed on to the
        // events query; at deeper levels they stay null.
        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }

        resultViewData.Name = sourceEntity.Name;
        resultViewData.Note = sourceEntity.Note;
        resultViewData.CreateAutoRevisionForChanges = sourceEntity.CreateAutoRevisionForChanges;
        resultViewData.AllowTriggeringMultipleStateTransitionsAtOnce = sourceEntity.AllowTriggeringMultipleStateTransitionsAtOnce;

        // With no default event type set, DefaultEventTypeId is left unset.
        if (sourceEntity.DefaultEventType != null)
        {
          resultViewData.DefaultEventTypeId = EntityService.GetEntityId(session, sourceEntity.DefaultEventType);
        }

        // Events go through GetItems under the name "Events" together with the filter before they
        // are turned into view data.
        IEnumerable<IEventType> sourceItems = GetItems(session, sourceEntity.Events, "Events", filter);
        resultViewData.Events = ViewDataServiceFactory.QueryViewDataCollection<ProcessEventViewData>(
            session, sourceItems, depth, filter, grandChildCounts);

        resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(
          session, sourceEntity, entityType, depth, filter);

        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        // For a machine that does not exist yet, the parent becomes the owner, and the element
        // view data is initialised from the parent rather than queried.
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(
          session, parentEntity, entityType, depth, filter);
      }

      // These two collections are filled in both branches, from the lists set at the top of the
      // method.
      resultViewData.ContextStereoTypes = ViewDataServiceFactory.QueryViewDataCollection<ContextStereoTypeViewData>(
            session, contextStereoTypes, depth, filter);

      resultViewData.AvailableStates = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineDialogStateViewData>(
            session, states, depth, filter);
    }

    /// <summary>
    /// Copies ProcessStateMachineDialogData to IStateMachine/IElement;
    /// called by SaveViewData
    /// </summary>
    protected override void CopyToEntity(RiaSession session, IStateMachine targetEntity, ProcessStateMachineDialogData sourceViewData)
    {
      // Stereotype reconciliation runs first and can throw when a chosen stereotype has been
      // deleted or is already bound in the current context.
      UpdateContextStereoTypes(session, targetEntity, sourceViewData);

      SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

      // This throws a version conflict when the dialog's state list no longer matches the
      // server's.
      UpdateStatePositions(session, targetEntity, sourceViewData);

      targetEntity.Name = sourceViewData.Name;
      targetEntity.Note = sourceViewData.Note;
      // The default event type is looked up by id on every save, so this field is always replaced
      // by the result of that lookup.
      targetEntity.DefaultEventType = EntityService.QueryEntity<IEventType>(session, sourceViewData.DefaultEventTypeId);
      targetEntity.CreateAutoRevisionForChanges = sourceViewData.CreateAutoRevisionForChanges;
      targetEntity.AllowTriggeringMultipleStateTransitionsAtOnce = sourceViewData.AllowTriggeringMultipleStateTransitionsAtOnce;

      // Element data is written only when the dialog sent it.
      if (sourceViewData.Element != null)
      {
        ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
      }

      // Must call SaveOrUpdate before SaveOwnedEntityList
      session.SaveOrUpdate(targetEntity);

      // The owned event list is saved against the target that was persisted above.
      ViewDataServiceFactory.SaveOwnedEntityList<IEventType, ProcessEventViewData>(session, targetEntity, 
        targetEntity.Events, sourceViewData.Events);
    }

    /// <summary>
    /// Only positions are copied back. The dialog's states must match the server's one-to-one by
    /// entity id, because states can change on the server between query and save. For example, if
    /// the server holds 3 states and the dialog sends 2, the counts differ and a conflict is thrown
    /// before any position changes.
    /// </summary>
    private void UpdateStatePositions(RiaSession session, IStateMachine targetEntity, ProcessStateMachineDialogData sourceViewData)
    {
      // reflect state position changes (note that states can by changed by the server implicitly from remote)
      List<IState> targetStates = targetEntity.States.OfType<IState>().ToList();
      List<ProcessStateMachineDialogStateViewData> sourceStates = sourceViewData.AvailableStates.Items;

      if (targetStates.Count != sourceStates.Count)
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }

      foreach (var targetState in targetStates)
      {
        EntityId stateEntityId = EntityService.GetEntityId(session, targetState);
        // Linear search: every server state must find its id among the dialog's states, otherwise
        // it is treated as a conflict.
        ProcessStateMachineDialogStateViewData sourceState = sourceStates.FirstOrDefault(vd => vd.EntityId.Equals(stateEntityId));

        if (sourceState == null)
        {
          throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
        }

        // Only states whose position actually changed are assigned.
        if (targetState.Position != sourceState.Position)
        {
          targetState.Position = sourceState.Position;
        }
      }
    }

    /// <summary>
    /// Creates a ProcessStateMachineDialog together with its state machine diagram.
    /// </summary>
    protected override IStateMachine CreateEntity(RiaSession session, object parentEntity,
      ProcessStateMachineDialogData sourceViewData)
    {
      // The diagram is linked to the new machine through its StateMachine property and gets the
      // global stereotype for the diagram type. Only the machine is returned.
      IStateMachine stateMachine = CreateEntity(session, parentEntity);

      var diag = new ProcessStateMachineDiagram(session);
      diag.StateMachine = stateMachine;
      diag.Name = "StateMachineDiagram";
      diag.StereoType = session.GetGlobalStereoTypeByType(typeof(ProcessStateMachineDiagram));

      return stateMachine;
    }

    /// <summary>
    /// Creates a ProcessStateMachineDialog.
    /// </summary>
    protected override IStateMachine CreateEntity(RiaSession session, object parentEntity)
    {
      // The parent is tested in this order: package, pattern, element, then wrapper. The first
      // match decides how the new machine is attached. A wrapper is unwrapped and the method
      // recurses on the wrapped instance. If no branch matches, null is returned.
      IStateMachine newProcessStateMachineDialog = null;

      if (parentEntity is IPackage)
      {
        IPackage ownerPackage = (IPackage)parentEntity;
        newProcessStateMachineDialog = new IStateMachine();
        newProcessStateMachineDialog.Package = ownerPackage;
      }
      else if (parentEntity is Pattern)
      {
        Pattern ownerPattern = (Pattern)parentEntity;
        newProcessStateMachineDialog = new IStateMachine();
        newProcessStateMachineDialog.ParentAsPattern = ownerPattern;
      }
      else if (parentEntity is IElement)
      {
        IElement parent = (IElement)parentEntity;
        newProcessStateMachineDialog = new IStateMachine();
        parent.AddItemToOwnedElements(newProcessStateMachineDialog);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        newProcessStateMachineDialog = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return newProcessStateMachineDialog;
    }

    /// <summary>
    /// The current behaviour stereotypes serve as a to-remove list. Each dialog stereotype already
    /// present is crossed off, and each new one is looked up, checked, added as a behaviour and
    /// recorded for refresh. For example, with current {A, B} and dialog {B, C}: B is crossed off,
    /// C is added and recorded, and A remains and is removed.
    /// </summary>
    private static void UpdateContextStereoTypes(RiaSession session, IStateMachine targetEntity, ProcessStateMachineDialogData sourceViewData)
    {
      List<IStereoType> contextStereoTypesToRefreshElement = new List<IStereoType>();
      List<IStereoType> contextStereoTypes = targetEntity.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType).ToList();
      foreach (ContextStereoTypeViewData stereoTypeViewData in sourceViewData.ContextStereoTypes.Items)
      {
        // Matching compares the stereotype's Id converted to a string with the string id held in
        // the view data.
        IStereoType contextStereoType = contextStereoTypes.FirstOrDefault(s => s.Id.ToString() == stereoTypeViewData.EntityId.Id);
        if (contextStereoType != null)
        {
          contextStereoTypes.Remove(contextStereoType);
        }
        else
        {
          IStereoType stereoType = EntityService.QueryEntity<IStereoType>(session, stereoTypeViewData.EntityId);
          if (stereoType == null)
          {
            // A stereotype that the lookup cannot find is reported as deleted by another user.
            throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
          }

          CheckStereoTypeAlreadyInUse(session, stereoType);
          var newBehaviour = new StereoTypeBehaviour();
          newBehaviour.StereoType = stereoType;
          targetEntity.AddItemToStereoTypeBehaviours(newBehaviour);
          contextStereoTypesToRefreshElement.Add(stereoType);
        }
      }

      foreach (IStereoType removedContextStereoType in contextStereoTypes)
      {
        // Each remaining stereotype was taken from these behaviours, so First finds a match.
        StereoTypeBehaviour behavior =
          targetEntity.StereoTypeBehaviours.First(behaviour => behaviour.StereoType.Equals(removedContextStereoType));
        targetEntity.RemoveItemFromStereoTypeBehaviours(behavior);
        // The behaviour is detached from the machine first, then its own Remove is called.
        behavior.Remove();
      }

      // Elements are refreshed only for newly added stereotypes. Element states of removed
      // stereotypes are cleaned up only when the dialog asks for it, using the leftover removal
      // list.
      targetEntity.UpdateCurrentStateOnElements(session, contextStereoTypesToRefreshElement);
      if (sourceViewData.DeleteElementStatesForRemovedStereoTypes)
      {
        targetEntity.UpdateElementsOnDeletedContextStereoTypes(
          session, contextStereoTypes, contextStereoTypesToRefreshElement);
      }
    }

    /// <summary>
    /// Rejects a stereotype that already has a state machine assigned in the session's current
    /// context. The message is a pipe-separated string holding a resource key, the stereotype name
    /// and the name of the found machine.
    /// </summary>
    private static void CheckStereoTypeAlreadyInUse(RiaSession session, IStereoType stereotype)
    {
      IElement context = session.GetContext();
      IStateMachine foundBehaviour = IStateMachineExtension.GetAssignedStateMachineForContext(session, stereotype, context, false);
      if (foundBehaviour != null)
      {
        throw new Exception(String.Format("_MESSAGE_|ProcessStateMachine_Exception_StereotypeBehaviourAlreadyExists|{0}|{1}", stereotype.Name, foundBehaviour.Name));
      }
    }

    /// <summary>
    /// Copies IStateMachineRevision/IElementRevision data into ProcessStateMachineDialogData;
    /// called by QueryViewData
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineDialogData resultViewData,
      object parentEntity, IStateMachineRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      IEnumerable<IStereoTypeRevision> contextStereoTypes = new List<IStereoTypeRevision>();
      IEnumerable<IStateRevision> states = new List<IStateRevision>();
      
      // For a null revision, the scalars, events and element are left unset, while the two
      // collections at the end are still built from empty lists.
      if (sourceEntity != null)
      {
        contextStereoTypes = sourceEntity.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType);
        states = sourceEntity.States.OfType<IStateRevision>();
      }

      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;

        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }

        resultViewData.Name = sourceEntity.Name;
        resultViewData.Note = sourceEntity.Note;
        resultViewData.CreateAutoRevisionForChanges = sourceEntity.CreateAutoRevisionForChanges;
        resultViewData.AllowTriggeringMultipleStateTransitionsAtOnce = sourceEntity.AllowTriggeringMultipleStateTransitionsAtOnce;

        if (sourceEntity.DefaultEventType != null)
        {
          resultViewData.DefaultEventTypeId = EntityService.GetEntityId(session, sourceEntity.DefaultEventType);
        }

        IEnumerable<IEventTypeRevision> sourceItems = GetItems(session, sourceEntity.Events, "Events", filter);
        resultViewData.Events = ViewDataServiceFactory.QueryViewDataCollection<ProcessEventViewData>(
            session, sourceItems, depth, filter, grandChildCounts);

        // Unlike the entity path, no entity type is passed when the element state is queried.
        resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(
          session, sourceEntity, depth, filter);
      }

      resultViewData.ContextStereoTypes = ViewDataServiceFactory.QueryViewDataCollection<ContextStereoTypeViewData>(
            session, contextStereoTypes, depth, filter);

      resultViewData.AvailableStates = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineDialogStateViewData>(
            session, states, depth, filter);
    }
  }
}
