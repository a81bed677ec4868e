/*
 * Maps an activity port between its entity and view data, including its nested list of accepted
 * states. Reading copies the port's direction, its element with that element's stereotype and
 * current state, the port's own current state, and the accepted states as
 * ActivityWithPortsAcceptedActivityPortStateViewData items. Writing sets direction and element,
 * saves the port, then syncs the owned accepted-state list. AfterCopyToEntity then gives a port
 * without a state its initial state and runs state actions.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
 public class ActivityWithPortsActivityPortViewDataService : EntityViewDataServiceBase<ActivityWithPortsActivityPortViewData, ActivityPort>
 {
   protected override void CopyFromEntity(RiaSession session, ActivityWithPortsActivityPortViewData resultViewData, object parentEntity, ActivityPort sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
   {
     var maxSearchDepth = Math.Max(0, depth - 1);

     if (sourceEntity != null)
     {
       resultViewData.EntityId = EntityService.GetEntityId(session, sourceEntity);
     }

     if (sourceEntity != null)
     {
       GrandChildCounts grandChildCounts = null;
       // Grandchild counts are fetched only for the top-level request (depth 1) and passed to the
       // accepted-state query; at other depths null is passed.
       if (depth == 1)
       {
         var entityId = EntityService.GetEntityId(session, sourceEntity);
         grandChildCounts = GetGrandChildCounts(session, entityId);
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

         // The element's state and the port's state are separate, and each has its own icon, id
         // and name fields.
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

       // The accepted states go through GetItems with their property name and the request's
       // filter, then are turned into view data at the same depth.
       var acceptedActivityPortStates = GetItems(session, sourceEntity.AcceptedActivityPortStates, nameof(ActivityPort.AcceptedActivityPortStates), filter);
       resultViewData.AcceptedActivityPortStates = ViewDataServiceFactory.QueryViewDataCollection<ActivityWithPortsAcceptedActivityPortStateViewData>(session, acceptedActivityPortStates, depth, filter, grandChildCounts);

       if (sourceEntity.Owner != null)
       {
         resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
       }
     }
     else if (parentEntity != null)
     {
       resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
     }
   }

   protected override void CopyToEntity(RiaSession session, ActivityPort targetEntity, ActivityWithPortsActivityPortViewData sourceViewData)
   {
     targetEntity.IsInput = sourceViewData.IsInput;
     targetEntity.Element = EntityService.QueryEntity<IElement>(session, sourceViewData.ElementId);

     session.SaveOrUpdate(targetEntity);
     // The port is saved before its owned accepted-state list is reconciled with the view data's
     // list.
     ViewDataServiceFactory.SaveOwnedEntityList<AcceptedActivityPortState, ActivityWithPortsAcceptedActivityPortStateViewData>(session, targetEntity, targetEntity.AcceptedActivityPortStates, sourceViewData.AcceptedActivityPortStates);
   }

   protected override ActivityPort CreateEntity(RiaSession session, object parentEntity)
   {
     ActivityPort result = null;

     // Activity is tested before IElement, so a parent that matches both gets only Activity set,
     // not Parent.
     if (parentEntity is Activity activity)
     {
       result = new ActivityPort();
       result.Activity = activity;
     }
     else if (parentEntity is IElement element)
     {
       result = new ActivityPort();
       result.Parent = element;
     }
     else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
     {
       // Wrappers are unwrapped and retried; a parent of any other type returns null.
       result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
     }
     return result;
   }

   protected override ActivityPort CreateEntity(RiaSession session, object parentEntity, ActivityWithPortsActivityPortViewData sourceViewData)
   {
     var result = CreateEntity(session, parentEntity);

     // The stereotype named ActivityPort is looked up in the project that forms the parent's
     // element context.
     result.StereoType = (parentEntity.CastToIElement().GetElementContext(session, session.GetContext()) as Project).GetStereoTypeByName(session, "ActivityPort");

     // ClientElement mirrors Activity, which is null when the parent was an element rather than an
     // activity.
     result.ClientElement = result.Activity;

     result.Name = string.Empty;
     return result;
   }

   protected override void AfterCopyToEntity(RiaSession session, ActivityPort targetEntity, ActivityWithPortsActivityPortViewData sourceViewData)
   {
     // A port without a state gets its context's initial state, and entry actions run before state
     // actions. A port that already has a state runs only state actions, so entry actions run only
     // when the state is first assigned here.
     if (targetEntity.CurrentState == null)
     {
       targetEntity.CurrentState = targetEntity.GetInitialState(session, targetEntity.GetElementContext(session, session.GetContext()));

       ActionHandler.ExecuteActions(session, targetEntity, null, InvokeType.EntryStateAction);
       ActionHandler.ExecuteActions(session, targetEntity, null, InvokeType.StateAction);
     }
     else
     {
       ActionHandler.ExecuteActions(session, targetEntity, null, InvokeType.StateAction);
     }
   }
 }
}
