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
using TE = Ixtevo.Objectif.Components.EntityComponent.Entities;
using TR = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Generated serviceclass with the functionality to transform domain to view model data and vice versa.
	/// </summary>
	public class StakeholderDialogStakeholderViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderDialogStakeholderViewData, Stakeholder, StakeholderRevision>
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
		protected override void CopyFromEntity(RiaSession session, StakeholderDialogStakeholderViewData resultViewData, object parentEntity, Stakeholder sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
			{
				// GetStereoTypeHierarchy is only called when the element has a stereotype,
				// matching the null check used further down.
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				if(sourceEntity.Instance.StereoType != null)
				{
				    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if(sourceEntity.Instance.CurrentState != null)
				{
				    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
				    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
				    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
				}
				// Package takes precedence over ParentAsPattern for the owner id; a stakeholder
				// with neither gets no owner id.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
					return;
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
					return;
				}
			}
			else 
			{
				// A null source means a new stakeholder, whose owner id is the parent passed in,
				// if any.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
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
		protected override void CopyFromEntityRevision(RiaSession session, StakeholderDialogStakeholderViewData resultViewData, object parentEntity, StakeholderRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Revisions give no stereotype hierarchy and no owner id; only name, stereotype and
			// state are copied.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				if(sourceEntity.Instance.StereoType != null)
				{
				    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if(sourceEntity.Instance.CurrentState != null)
				{
				    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
				    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
				    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
				}
			}
		}

		/// <summary>
		/// Function for copying the updated properties of the viewmodel to the domainobject.
		/// </summary>
		/// <param name="session">Session for the domain operations.</param>
		/// <param name="targetEntity">Domainobject (could be transient of non transient) that is updated.</param>
		/// <param name="sourceViewData">The viewmodel with the updated propeties to be mapped to the domainobject.</param>
		protected override void CopyToEntity(RiaSession session, Stakeholder targetEntity, StakeholderDialogStakeholderViewData sourceViewData)
		{
			// No view data fields are written back; the stakeholder is only saved, so names and
			// states edited in this dialog data are not stored.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Function for creating and entityobject with specific properties.
		/// </summary>
		/// <param name="session">Session for the domain operations.</param>
		/// <param name="parentEntity">Parentobject that should have a relation to the entityobject.</param>
		/// <returns>Needs to be overridden with the specific entity create function.</returns>
		protected override Stakeholder CreateEntity(RiaSession session, object parentEntity)
		{
			Stakeholder result = null;
			// Order matters: IPackage and Pattern are tested before the general IElement case, so
			// those parents set Package or ParentAsPattern, which CopyFromEntity reads the owner
			// id from.
			if (parentEntity is TE.IPackage)
			{
				var ownerEntity = (TE.IPackage)parentEntity;
				result = new Stakeholder(session);
				result.Package = ownerEntity;
			}
			else if (parentEntity is TE.Pattern)
			{
				var ownerEntity = (TE.Pattern)parentEntity;
				result = new Stakeholder(session);
				result.ParentAsPattern = ownerEntity;
			}
			else if (parentEntity is TE.IElement)
			{
				var ownerEntity = (TE.IElement)parentEntity;
				result = new Stakeholder(session);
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
