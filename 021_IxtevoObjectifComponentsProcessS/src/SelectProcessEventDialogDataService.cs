/*
 * Builds the list of events that a process dialog can choose from for a state machine. When no
 * machine is given, it is taken from a parent transition or state. The list joins the machine's
 * own events with the static events of every stereotype in its behaviours, including their
 * super-stereotypes. A second pass, run only when behaviours exist, then adds or marks the generic
 * static events as built in. Saving does nothing beyond persisting the machine.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	public class SelectProcessEventDialogDataService : EntityViewDataServiceBase<SelectProcessEventDialogData, IStateMachine>
	{
		protected override void CopyFromEntity(RiaSession session, SelectProcessEventDialogData resultViewData, object parentEntity, IStateMachine sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0, depth - 1);

			IEnumerable<IEventType> eventTypes = new List<IEventType>();
			// The two checks fill a missing machine from the parent; once the first succeeds, the
			// second is skipped because sourceEntity is no longer null.
			if(parentEntity is ITransitionType && sourceEntity == null)
			{
				sourceEntity = (parentEntity as ITransitionType).StateMachine;
			}
			if(parentEntity is IState && sourceEntity == null)
			{
				sourceEntity = (parentEntity as IState).StateMachine;
			}
			
			if(sourceEntity != null)
			{
				List<IEventType> eventTypesFull = new List<IEventType>();
				eventTypesFull.AddRange(sourceEntity.Events);
				// Distinct removes stereotypes shared by several inheritance chains, so each
				// stereotype's static events are added once. The same event from the machine and
				// from a stereotype can still appear twice.
				foreach (IStereoType stereoType in sourceEntity.StereoTypeBehaviours.SelectMany(b => b.StereoType.WithParents(stereo => stereo.SuperStereotype)).Distinct())
				{
					eventTypesFull.AddRange(stereoType.StaticEvents);
				}
				eventTypes = eventTypesFull;
			}
			
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// Without a machine, eventTypes stays empty and Events holds no items.
			resultViewData.Events = ViewDataServiceFactory.QueryViewDataCollection<ProcessEventViewData>(session, eventTypes, depth, filter);
		}

		protected override void AfterCopyFromEntity(RiaSession session, SelectProcessEventDialogData resultViewData, object parentEntity, IStateMachine sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if(sourceEntity != null)
			{
				// Machines without stereotype behaviours get no generic events at all.
				if(sourceEntity.StereoTypeBehaviours.Any())
				{
					foreach(String genericStaticEvent in GenericStateMachineEvents.GenericStaticEvents)
					{
						// Matching is by name only. A generic name missing from the list is added
						// as new built-in view data, and one already present is marked built in in
						// place.
						if(resultViewData.Events.Items.All(eventData => eventData.Name != genericStaticEvent))
						{
							ProcessEventViewData processEvent = new ProcessEventViewData();
							processEvent.Name = genericStaticEvent;
							processEvent.IsBuildIn = true;
							processEvent.ContextName = "Generic";
							processEvent.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity);
							resultViewData.Events.Items.Add(processEvent);
						}
						else
						{
							// Only the first item with that name is marked; any later duplicates
							// keep their original values.
							ProcessEventViewData processEvent = resultViewData.Events.Items.FirstOrDefault(eventData => eventData.Name == genericStaticEvent);
							if(processEvent != null)
							{
								processEvent.IsBuildIn = true;
								processEvent.ContextName = "Generic";
								processEvent.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The dialog's selection is not written back; the machine is only saved.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, IStateMachine targetEntity, SelectProcessEventDialogData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The parent checks run in order package, pattern, element, wrapper. A wrapper is
		/// unwrapped and retried recursively, and any other parent type yields null.
		/// </summary>
		protected override IStateMachine CreateEntity(RiaSession session, object parentEntity)
		{
			IStateMachine e = null;
			if (parentEntity is IPackage)
			{
				IPackage packageParentEntity = parentEntity as IPackage;
				e = new IStateMachine();
				e.Package = packageParentEntity;
			}
			else if (parentEntity is Pattern)
			{
				Pattern patternParentEntity = parentEntity as Pattern;
				e = new IStateMachine();
				e.ParentAsPattern = patternParentEntity;
			}
			else if (parentEntity is IElement)
			{
				IElement ieParentEntity = parentEntity as IElement;
				e = new IStateMachine();
				ieParentEntity.AddItemToOwnedElements(e);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				e = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return e;
		}
	}
}
