/*
 * Maps ActivityPort entities and their revisions to and from the dialog view data, and builds new
 * ports under a parent. The two read paths copy the port's IsInput flag, its element with that
 * element's stereotype and state, and the port's own state, then hand the accepted port states to
 * ViewDataServiceFactory as child view data. The write path sets the port from the view data,
 * saves it and then syncs its accepted states, while AfterCopyToEntity is a separate hook that
 * assigns a starting state and runs state actions. The view-data CreateEntity overload builds on
 * the parent-based one and adds a stereotype, client element and empty name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
   /// <summary>
   /// This class is basically the same as the ActivityPortViewDataService. But we need a dialog specific to the ActivityPort that contains extra properties.
   /// </summary>
   public class ActivityDialogActivityPortViewDataService : EntityAndRevisionViewDataServiceBase<ActivityDialogActivityPortViewData, ActivityPort, ActivityPortRevision>
   {
      /// <summary>
      /// Fills the dialog view data from a live port; with no port it only records the parent as
      /// owner, so a new-port dialog still knows where the port will be attached.
      /// </summary>
      protected override void CopyFromEntity(RiaSession session, ActivityDialogActivityPortViewData resultViewData, object parentEntity, ActivityPort sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         if (sourceEntity != null)
         {
            // Grandchild counts are fetched only for the top-level call (depth 1) and keyed by the
            // port's own id; at deeper levels null is passed on to the child query.
            GrandChildCounts grandChildCounts = null;
            if (depth == 1)
            {
               EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
               grandChildCounts = GetGrandChildCounts(session, ownerId);
            }
            resultViewData.IsInput = sourceEntity.IsInput;
            // Element-related fields stay unset when the port has no element, and stereotype or
            // element-state fields stay unset when the element lacks them, so readers must allow
            // for missing values.
            if (sourceEntity.Element != null)
            {
               resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
               resultViewData.ElementName = sourceEntity.Element.Name;
               if (sourceEntity.Element.StereoType != null)
               {
                  resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Element.StereoType);
                  resultViewData.StereoTypeName = sourceEntity.Element.StereoType.Name;
               }
               if (sourceEntity.Element.CurrentState != null)
               {
                  resultViewData.CurrentElementStateIcon = sourceEntity.Element.CurrentState.Icon;
                  resultViewData.CurrentElementStateId = EntityService.GetEntityId(session, sourceEntity.Element.CurrentState);
                  resultViewData.CurrentElementStateName = sourceEntity.Element.CurrentState.Name;
               }
            }
            // The port's own state is separate from the element's state set above; both are
            // exposed so the dialog can show them side by side.
            if (sourceEntity.CurrentState != null)
            {
               resultViewData.CurrentPortStateIcon = sourceEntity.CurrentState.Icon;
               resultViewData.CurrentPortStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
               resultViewData.CurrentPortStateName = sourceEntity.CurrentState.Name;
            }

            // The filter is matched by the property name AcceptedActivityPortStates, the same key
            // the revision path uses, so one filter set works for both.
            IEnumerable<AcceptedActivityPortState> selectedAcceptedActivityPortStates = GetItems(session, sourceEntity.AcceptedActivityPortStates, nameof(ActivityPort.AcceptedActivityPortStates), filter);

            // Child view data are built at the same depth with the counts computed above, which
            // stay null unless this is the top-level call.
            resultViewData.AcceptedStates = ViewDataServiceFactory.QueryViewDataCollection<AcceptedActivityPortStateViewData>(
                                                                                                                    session,
                                                                                                                    selectedAcceptedActivityPortStates,
                                                                                                                    depth,
                                                                                                                    filter,
                                                                                                                    grandChildCounts);

            // A port with no Owner leaves OwnerEntityId unset; the parent argument is not used as
            // a fallback in this branch.
            if (sourceEntity.Owner != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
         }
         else if (parentEntity != null)
         {
            // Reached only for a new port: the parent given by the caller becomes the owner id.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }
      }

      /// <summary>
      /// Writes dialog values back onto the port; the element is always replaced, so an ElementId
      /// the session cannot resolve leaves the port with whatever QueryEntity returns for it.
      /// </summary>
      protected override void CopyToEntity(RiaSession session, ActivityPort targetEntity, ActivityDialogActivityPortViewData sourceViewData)
      {
         targetEntity.IsInput = sourceViewData.IsInput;
         targetEntity.Element = EntityService.QueryEntity<IElement>(session, sourceViewData.ElementId);//return element from db
         // The port is saved before its accepted states are synced, so it is already registered in
         // the session when the owned list is written.
         session.SaveOrUpdate(targetEntity);

         // Syncs the port's owned accepted-state list against the dialog's AcceptedStates
         // collection.
         ViewDataServiceFactory.SaveOwnedEntityList<AcceptedActivityPortState, AcceptedActivityPortStateViewData>(session, targetEntity, targetEntity.AcceptedActivityPortStates, sourceViewData.AcceptedStates);
      }

      /// <summary>
      /// First time through, the port has no state: it gets the initial state for its element
      /// context and runs entry actions before state actions; later saves skip entry actions and
      /// run only state actions.
      /// </summary>
      protected override void AfterCopyToEntity(RiaSession session, ActivityPort targetEntity, ActivityDialogActivityPortViewData sourceViewData)
      {
         if (targetEntity.CurrentState == null)
         {
            // The element context is resolved from the session's current context, and the initial
            // state is chosen from it.
            targetEntity.CurrentState = targetEntity.GetInitialState(session, targetEntity.GetElementContext(session, session.GetContext()));
            ActionHandler.ExecuteActions(session, targetEntity, null, InvokeType.EntryStateAction);
            ActionHandler.ExecuteActions(session, targetEntity, null, InvokeType.StateAction);
         }
         else
         {
            ActionHandler.ExecuteActions(session, targetEntity, null, InvokeType.StateAction);
         }
      }

      /// <summary>
      /// Builds on the parent-based overload, then looks up the stereotype named "ActivityPort" in
      /// the Project that is the parent's element context, so the parent must be castable to an
      /// element whose context is a Project.
      /// </summary>
      protected override ActivityPort CreateEntity(RiaSession session, object parentEntity, ActivityDialogActivityPortViewData sourceViewData)
      {
         var entity = CreateEntity(session, parentEntity);
         entity.StereoType = (parentEntity.CastToIElement().GetElementContext(session, session.GetContext()) as Project).GetStereoTypeByName(session, "ActivityPort");
         // ClientElement takes the port's Activity as set by the parent-based overload, which
         // assigns it only for an Activity parent.
         entity.ClientElement = entity.Activity;
         entity.Name = string.Empty;

         return entity;
      }

      /// <summary>
      /// Tests Activity first, so a parent that is both an Activity and an IElement becomes the
      /// port's Activity, not its Parent; a parent matching none of the three cases yields null,
      /// and the wrapper test calls GetType, so parentEntity must not be null.
      /// </summary>
      protected override ActivityPort CreateEntity(RiaSession session, object parentEntity)
      {
         ActivityPort result = null;
         if (parentEntity is Activity)
         {
            Activity parentActivity = (Activity)parentEntity;
            result = new ActivityPort();
            result.Activity = parentActivity;
         }
         else if (parentEntity is IElement)
         {
            IElement parentParent = (IElement)parentEntity;
            result = new ActivityPort();
            result.Parent = parentParent;
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            // A wrapper is unwrapped and the call recurses on the wrapped instance, so nested
            // wrappers unwrap one level per call.
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }
         return result;
      }

      /// <summary>
      /// Mirrors CopyFromEntity but reads a stored revision; unlike the entity path it sets no
      /// OwnerEntityId, and a null revision leaves the view data untouched.
      /// </summary>
      protected override void CopyFromEntityRevision(RiaSession session, ActivityDialogActivityPortViewData resultViewData, object parentEntity, ActivityPortRevision sourceEntity, int depth, IEnumerable<Filter> filter)
      {
         if (sourceEntity != null)
         {
            GrandChildCounts grandChildCounts = null;
            if (depth == 1)
            {
               EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
               grandChildCounts = GetGrandChildCounts(session, ownerId);
            }
            resultViewData.IsInput = sourceEntity.IsInput;
            if (sourceEntity.Element != null)
            {
               resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
               resultViewData.ElementName = sourceEntity.Element.Name;
               if (sourceEntity.Element.StereoType != null)
               {
                  resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Element.StereoType);
                  resultViewData.StereoTypeName = sourceEntity.Element.StereoType.Name;
               }
               if (sourceEntity.Element.CurrentState != null)
               {
                  resultViewData.CurrentElementStateIcon = sourceEntity.Element.CurrentState.Icon;
                  resultViewData.CurrentElementStateId = EntityService.GetEntityId(session, sourceEntity.Element.CurrentState);
                  resultViewData.CurrentElementStateName = sourceEntity.Element.CurrentState.Name;
               }
            }
            if (sourceEntity.CurrentState != null)
            {
               resultViewData.CurrentPortStateIcon = sourceEntity.CurrentState.Icon;
               resultViewData.CurrentPortStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
               resultViewData.CurrentPortStateName = sourceEntity.CurrentState.Name;
            }

            // Revision accepted states go through the same filter key and child view data type as
            // live ones, so the dialog shows both alike.
            IEnumerable<AcceptedActivityPortStateRevision> selectedAcceptedActivityPortStates = GetItems(session, sourceEntity.AcceptedActivityPortStates, nameof(ActivityPort.AcceptedActivityPortStates), filter);
            resultViewData.AcceptedStates = ViewDataServiceFactory.QueryViewDataCollection<AcceptedActivityPortStateViewData>(
                                                                                                                    session,
                                                                                                                    selectedAcceptedActivityPortStates,
                                                                                                                    depth,
                                                                                                                    filter,
                                                                                                                    grandChildCounts);
         }
      }
   }
}
