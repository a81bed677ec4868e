using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using TE = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Generated serviceclass with the functionality to transform domain to view model data and vice versa.
	/// </summary>
	public class StakeholderCorrelationToRshipViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderCorrelationToRshipViewData, StakeholderCorrelationRship, StakeholderCorrelationRshipRevision>
	{
		/// <summary>
		/// Function for creating the viewmodel from a domainobject.
		/// </summary>
		/// <param name="session">Session for the domain operations.</param>
		/// <param name="resultViewData">Viewdatameodel that is created.</param>
		/// <param name="parentEntity">Parentobject that had a relation to the entityobject.</param>
		/// <param name="sourceEntity">Object what should be transformed to viewmodeldata.</param>
		/// <param name="entityType">Type of the object that the function should concern (transient and non transient objects).</param>
		/// <param name="depth">How deep all related objects should be loaded in one round.</param>
		/// <param name="filter">Property filter for attributes (Properties) that should be retreaved from the database (e.g. huge objects like fileReferences).</param>
		protected override void CopyFromEntity(RiaSession session, StakeholderCorrelationToRshipViewData resultViewData, object parentEntity, StakeholderCorrelationRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Depth is clamped at zero, so a call with depth 0 passes 0 on to the linked
			// stakeholder rather than -1; depth 3 gives 2.
			int grandChildDepth = Math.Max(0, depth - 1);
			object dependsOnEntity = parentEntity;
			if (sourceEntity != null)
			{
				// Grand child counts are only fetched when this link is the last level loaded
				// (depth 1); at any other depth null is passed on.
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, ownerId);
				}
				if (sourceEntity.CorrelationToStakeholder != null)
				{
					// When the link has no target stakeholder, CorrelationToStakeholder stays
					// unset instead of being filled with a new blank one.
					resultViewData.CorrelationToStakeholder = ViewDataServiceFactory.QueryViewData<StakeholderDialogStakeholderViewData>(session, sourceEntity.CorrelationToStakeholder, grandChildDepth, filter, grandChildCounts);
				}
				// OwnerEntityId is taken from ParentCorrelationFromStakeholder only; a link owned
				// through a generic element parent is left without an owner id here.
				if (sourceEntity.ParentCorrelationFromStakeholder != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentCorrelationFromStakeholder);
					return;
				}
			}
			else 
			{
				// A null source means a new, unsaved link: the owner id comes from the parent
				// passed in, and a blank target stakeholder is prepared against that same parent.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.CorrelationToStakeholder = ViewDataServiceFactory.InitViewData<StakeholderDialogStakeholderViewData>(session, dependsOnEntity, grandChildDepth, filter);
			}
		}

		/// <summary>
		/// Function for creating the viewmodel from a domainobject.
		/// </summary>
		/// <param name="session">Session for the domain operations.</param>
		/// <param name="resultViewData">Viewdatameodel that is created.</param>
		/// <param name="parentEntity">Parentobject that had a relation to the entityobject.</param>
		/// <param name="sourceEntity">Object what should be transformed to viewmodeldata.</param>
		/// <param name="depth">How deep all related objects should be loaded in one round.</param>
		/// <param name="filter">Property filter for attributes (Properties) that should be retreaved from the database (e.g. huge objects like fileReferences).</param>
		protected override void CopyFromEntityRevision(RiaSession session, StakeholderCorrelationToRshipViewData resultViewData, object parentEntity, StakeholderCorrelationRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int grandChildDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, ownerId);
				}
				// Revisions fill only the target stakeholder; no owner id is set, and a null
				// revision leaves the view data untouched.
				if (sourceEntity.CorrelationToStakeholder != null)
				{
					resultViewData.CorrelationToStakeholder = ViewDataServiceFactory.QueryViewData<StakeholderDialogStakeholderViewData>(session, sourceEntity.CorrelationToStakeholder, grandChildDepth, filter, grandChildCounts);
				}
			}
		}

		/// <summary>
		/// Function for copying the updated properties of the viewmodel to the domainobject.
		/// </summary>
		/// <param name="session">Session for the domain operations.</param>
		/// <param name="targetEntity">Domainobject (could be transient of non transient) that is updated.</param>
		/// <param name="sourceViewData">The viewmodel with the updated propeties to be mapped to the domainobject.</param>
		protected override void CopyToEntity(RiaSession session, StakeholderCorrelationRship targetEntity, StakeholderCorrelationToRshipViewData sourceViewData)
		{
			// A null target in the view data clears the link's target rather than leaving the old
			// one in place.
			if (sourceViewData.CorrelationToStakeholder == null)
			{
				targetEntity.CorrelationToStakeholder = null;
			}
			else if (sourceViewData.CorrelationToStakeholder.IsTransient)
			{
				// A transient target stakeholder is inserted first, so the link points at the
				// saved entity loaded by its new id.
				EntityId correlationToStakeholderId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.CorrelationToStakeholder);
				targetEntity.CorrelationToStakeholder = EntityService.QueryEntity<Stakeholder>(session, correlationToStakeholderId);
			}
			else
			{
				// The entity is reloaded only when the target id changed or there was none, so an
				// unchanged target keeps the same loaded object.
				if(targetEntity.CorrelationToStakeholder == null || sourceViewData.CorrelationToStakeholder.EntityId != EntityService.GetEntityId(session, targetEntity.CorrelationToStakeholder))
				{
				    targetEntity.CorrelationToStakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.CorrelationToStakeholder.EntityId);
				}
				// Edits to the target stakeholder are written through even when the link itself
				// points at the same stakeholder as before.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.CorrelationToStakeholder);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Function for creating and entityobject with specific properties.
		/// </summary>
		/// <param name="session">Session for the domain operations.</param>
		/// <param name="parentEntity">Parentobject that should have a relation to the entityobject.</param>
		/// <param name="sourceViewData">The viewmodel that is used to create the entity.</param>
		/// <returns>Needs to be overridden with the specific entity create function.</returns>
		protected override StakeholderCorrelationRship CreateEntity(RiaSession session, object parentEntity, StakeholderCorrelationToRshipViewData sourceViewData)
		{
			// The parent must be a Stakeholder; any other parent type makes this cast throw. It
			// becomes both the owner and the From side of the new link.
			var ownerEntity = (Stakeholder)parentEntity;
			// CorrelationToStakeholder must be set and already saved, since only its EntityId is
			// used to load it.
			var correlationToStakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.CorrelationToStakeholder.EntityId);
			// Ownership is set before the From and To sides, so the link is attached to its owner
			// stakeholder.
			var stakeholderCorrelationRship = this.CreateEntity(session, ownerEntity);
			stakeholderCorrelationRship.Name = string.Empty;
			stakeholderCorrelationRship.StereoType = session.GetGlobalStereoTypeByType(typeof(StakeholderCorrelationRship));
			stakeholderCorrelationRship.CorrelationFromStakeholder = ownerEntity;
			stakeholderCorrelationRship.CorrelationToStakeholder = correlationToStakeholder;
			return stakeholderCorrelationRship;
		}

		/// <summary>
		/// Function for creating and entityobject with specific properties.
		/// </summary>
		/// <param name="session">Session for the domain operations.</param>
		/// <param name="parentEntity">Parentobject that should have a relation to the entityobject.</param>
		/// <returns>Needs to be overridden with the specific entity create function.</returns>
		protected override StakeholderCorrelationRship CreateEntity(RiaSession session, object parentEntity)
		{
			StakeholderCorrelationRship result = null;
			// Order matters: Stakeholder is tested before the general IElement case, so a
			// stakeholder parent sets ParentCorrelationFromStakeholder, which is what
			// CopyFromEntity reads the owner id from.
			if (parentEntity is Stakeholder)
			{
				var ownerEntity = (Stakeholder)parentEntity;
				result = new StakeholderCorrelationRship(session);
				result.ParentCorrelationFromStakeholder = ownerEntity;
			}
			else if (parentEntity is TE.IElement)
			{
				var ownerEntity = (TE.IElement)parentEntity;
				result = new StakeholderCorrelationRship(session);
				result.Instance.Parent = ownerEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and resolved again with its inner instance; any other
				// parent type returns null, and a null parent throws on GetType.
				result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}

	}
}
