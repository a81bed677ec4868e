/*
 * Maps a state machine to AvailableStateMachineViewData. With an entity present, it copies name,
 * the multiple-transitions flag, filtered stereotype behaviours and the owner id. States are
 * mapped in every case, from an empty list when there is no entity. At depth 1, grand child counts
 * for the entity are fetched and passed to the behaviour collection query. Writing back updates
 * only the name, and CreateEntity attaches a new state machine to a package, pattern or element
 * parent, unwrapping domain entity wrappers first.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
public class AvailableStateMachineViewDataService : EntityViewDataServiceBase<AvailableStateMachineViewData, IStateMachine>
	{
		protected override void CopyFromEntity(RiaSession session, AvailableStateMachineViewData resultViewData, object parentEntity, IStateMachine sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int nextDepth = Math.Max(0, depth - 1);
			IEnumerable<IState> states = new List<IState>();
			IEnumerable<StereoTypeBehaviour> stereoTypeBehaviours = new List<StereoTypeBehaviour>();
			if (sourceEntity != null)
				stereoTypeBehaviours = GetItems<StereoTypeBehaviour>(session, sourceEntity.StereoTypeBehaviours, "StereoTypeBehaviours", filter);
			if (sourceEntity != null)
				states = sourceEntity.States.OfType<IState>();
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand child counts are fetched only at depth 1; at any other depth null is
				// passed to the behaviour collection query.
				if (depth == 1)
				{
					Ixtevo.RiaFramework.RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;
				resultViewData.AllowTriggeringMultipleStateTransitionsAtOnce = sourceEntity.AllowTriggeringMultipleStateTransitionsAtOnce;
				resultViewData.StereoTypeBehaviours = ViewDataServiceFactory.QueryViewDataCollection<StereoTypeBehaviourViewData>(session, stereoTypeBehaviours, depth, filter, grandChildCounts);
				if (sourceEntity.Owner != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// Runs outside the null checks, so without a source entity the states query still
			// runs, on an empty list.
			resultViewData.States = ViewDataServiceFactory.QueryViewDataCollection<StateViewData>(session, states, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, IStateMachine targetEntity, AvailableStateMachineViewData sourceViewData)
		{
			// Only the name is written back; the multiple-transitions flag and the behaviours are
			// not copied to the entity.
			targetEntity.Name = sourceViewData.Name;
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Parent types are tested in the order package, pattern, element, so a parent matching
		/// several takes the first branch; an IElement parent receives the new machine in its owned
		/// elements.
		/// </summary>
		protected override IStateMachine CreateEntity(RiaSession session, object parentEntity)
		{
			IStateMachine entity = null;
			if (parentEntity is IPackage)
			{
				IPackage package = (IPackage)parentEntity;
				entity = new IStateMachine();
				entity.Package = package;
			}
			else if (parentEntity is Pattern)
			{
				Pattern pattern = (Pattern)parentEntity;
				entity = new IStateMachine();
				entity.ParentAsPattern = pattern;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				entity = new IStateMachine();
				element.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
