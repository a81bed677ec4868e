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
	public class StakeholderCorrelationFromRshipViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderCorrelationFromRshipViewData, StakeholderCorrelationRship, StakeholderCorrelationRshipRevision>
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
		protected override void CopyFromEntity(RiaSession session, StakeholderCorrelationFromRshipViewData resultViewData, object parentEntity, StakeholderCorrelationRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Depth is clamped at zero, so depth 0 passes 0 on to the linked stakeholder rather
			// than -1; depth 2 gives 1.
			int grandChildDepth = Math.Max(0, depth - 1);
			object dependsOnEntity = parentEntity;
			if (sourceEntity != null)
			{
				// Grand child counts are only fetched when this link is the last level loaded
				// (depth 1); otherwise null is passed on.
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, ownerId);
				}
				if (sourceEntity.CorrelationFromStakeholder != null)
				{
					// This service shows the From side of the link, the stakeholder the link comes
					// from.
					resultViewData.CorrelationFromStakeholder = ViewDataServiceFactory.QueryViewData<StakeholderDialogStakeholderViewData>(session, sourceEntity.CorrelationFromStakeholder, grandChildDepth, filter, grandChildCounts);
				}
				// The owner id still comes from ParentCorrelationFromStakeholder, which for links
				// built here is the From stakeholder, not the parent the screen was opened from.
				if (sourceEntity.ParentCorrelationFromStakeholder != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentCorrelationFromStakeholder);
					return;
				}
			}
			else 
			{
				// A null source means a new, unsaved link: the owner id comes from the parent
				// passed in, and a blank From stakeholder is prepared against that parent.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.CorrelationFromStakeholder = ViewDataServiceFactory.InitViewData<StakeholderDialogStakeholderViewData>(session, dependsOnEntity, grandChildDepth, filter);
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
		protected override void CopyFromEntityRevision(RiaSession session, StakeholderCorrelationFromRshipViewData resultViewData, object parentEntity, StakeholderCorrelationRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
				// Revisions fill only the From stakeholder; no owner id is set, and a null
				// revision leaves the view data untouched.
				if (sourceEntity.CorrelationFromStakeholder != null)
				{
					resultViewData.CorrelationFromStakeholder = ViewDataServiceFactory.QueryViewData<StakeholderDialogStakeholderViewData>(session, sourceEntity.CorrelationFromStakeholder, grandChildDepth, filter, grandChildCounts);
				}
			}
		}

		/// <summary>
		/// Function for copying the updated properties of the viewmodel to the domainobject.
		/// </summary>
		/// <param name="session">Session for the domain operations.</param>
		/// <param name="targetEntity">Domainobject (could be transient of non transient) that is updated.</param>
		/// <param name="sourceViewData">The viewmodel with the updated propeties to be mapped to the domainobject.</param>
		protected override void CopyToEntity(RiaSession session, StakeholderCorrelationRship targetEntity, StakeholderCorrelationFromRshipViewData sourceViewData)
		{
			// A null From stakeholder in the view data clears the link's From side.
			if (sourceViewData.CorrelationFromStakeholder == null)
			{
				targetEntity.CorrelationFromStakeholder = null;
			}
			else if (sourceViewData.CorrelationFromStakeholder.IsTransient)
			{
				// A transient From stakeholder is inserted first, so the link points at the saved
				// entity loaded by its new id.
				EntityId correlationFromStakeholderId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.CorrelationFromStakeholder);
				targetEntity.CorrelationFromStakeholder = EntityService.QueryEntity<Stakeholder>(session, correlationFromStakeholderId);
			}
			else
			{
				// The entity is reloaded only when the From id changed or was missing, so an
				// unchanged From side keeps the same loaded object.
				if(targetEntity.CorrelationFromStakeholder == null || sourceViewData.CorrelationFromStakeholder.EntityId != EntityService.GetEntityId(session, targetEntity.CorrelationFromStakeholder))
				{
				    targetEntity.CorrelationFromStakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.CorrelationFromStakeholder.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.CorrelationFromStakeholder);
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
		protected override StakeholderCorrelationRship CreateEntity(RiaSession session, object parentEntity, StakeholderCorrelationFromRshipViewData sourceViewData)
		{
			// Here the parent is the To side: the stakeholder chosen in the view data becomes the
			// owner and the From side. It must already be saved, since only its EntityId is used.
			var correlationFromStakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.CorrelationFromStakeholder.EntityId);
			// The parent must be a Stakeholder, or this cast throws.
			var ownerEntity = (Stakeholder)parentEntity;
			// The link is created under the From stakeholder, not the parent, so it is stored with
			// the stakeholder it comes from.
			var stakeholderCorrelationRship = this.CreateEntity(session, correlationFromStakeholder);
			stakeholderCorrelationRship.Name = string.Empty;
			stakeholderCorrelationRship.StereoType = session.GetGlobalStereoTypeByType(typeof(StakeholderCorrelationRship));
			stakeholderCorrelationRship.CorrelationFromStakeholder = correlationFromStakeholder;
			stakeholderCorrelationRship.CorrelationToStakeholder = ownerEntity;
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
			// Stakeholder is tested before IElement so that a stakeholder owner sets
			// ParentCorrelationFromStakeholder, which CopyFromEntity reads the owner id from.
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
				// A wrapper is unwrapped and resolved again; any other parent type returns null,
				// and a null parent throws on GetType.
				result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}

	}
}
