namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

	/// <summary>
	/// Maps descriptive web links on requirements, current or past revisions, to
	/// ReqDescriptiveUrlViewData; only the name is editable.
	/// </summary>
	public class ReqDescriptiveUrlViewDataService
		:
		EntityAndRevisionViewDataServiceBase<ReqDescriptiveUrlViewData, ReqDescriptiveUrl, ReqDescriptiveUrlRevision>
	{
		/// <summary>
		/// Copy Entity to ViewData
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="resultViewData">Target View Data</param>
		/// <param name="parentEntity">Parent Domain Entity, Not Null for New Entity</param>
		/// <param name="sourceEntity">Source Domain Entity, Null for New Entity</param>
		/// <param name="entityType">Source Entity Type to be Used if <paramref name="sourceEntity"/> is Null</param>
		/// <param name="depth">Collecting Sub Entity Depth</param>
		/// <param name="filter">Filter Used for Query</param>
		protected override void CopyFromEntity(
			RiaSession session,
			ReqDescriptiveUrlViewData resultViewData,
			object parentEntity,
			ReqDescriptiveUrl sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The link text is kept as the element name.
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Requirement != null)
				{
					// An existing link takes its owner from its requirement; a new one takes it
					// from the parent passed in.
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Requirement);
				}	
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}			
		}

	
		/// <summary>
		/// Copy ViewData to Entity
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="targetEntity">Target Domain Entity</param>
		/// <param name="sourceViewData">Source View Data</param>
		protected override void CopyToEntity(
			RiaSession session,
			ReqDescriptiveUrl targetEntity,
			ReqDescriptiveUrlViewData sourceViewData)
		{			
			// Only the name is written back; owner and stereotype are fixed at creation.
			targetEntity.Instance.Name = sourceViewData.Name;		
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Create New Entity
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="parentEntity">Parent Domain Entity</param>
		/// <param name="sourceViewData">View Data to Create Entity from</param>
		/// <returns>New Entity</returns>
		protected override ReqDescriptiveUrl CreateEntity(
			RiaSession session,
			object parentEntity, ReqDescriptiveUrlViewData sourceViewData)
		{			
			// A new link from view data gets the global "ReqDescriptiveUrl" stereotype; this
			// throws if the parent matched no branch and the result is null.
			var result = this.CreateEntity(session, parentEntity);
			result.StereoType = session.GetGlobalStereoTypeByName("ReqDescriptiveUrl");
			return result;
		}

		/// <summary>
		/// Create New Entity
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="parentEntity">Parent Domain Entity</param>
		/// <returns>New Entity</returns>
		protected override ReqDescriptiveUrl CreateEntity(
			RiaSession session,
			object parentEntity)
		{
			// Stays null for any parent that is not a Requirement, IElement or wrapper; a null
			// parent throws on GetType.
			ReqDescriptiveUrl result = null;

			if (parentEntity is Requirement)
			{
				var parent = (Requirement)parentEntity;

				result = new ReqDescriptiveUrl(session);
				result.Requirement = parent;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;

				result = new ReqDescriptiveUrl(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
		
		
		/// <summary>
		/// Copy Entity to ViewData
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="resultViewData">Target View Data</param>
		/// <param name="parentEntity">Parent Domain Entity, Not Null for New Entity</param>
		/// <param name="sourceEntity">Source Domain Entity, Null for New Entity</param>
		/// <param name="depth">Collecting Sub Entity Depth</param>
		/// <param name="filter">Filter Used for Query</param>
		protected override void CopyFromEntityRevision(
			RiaSession session,
			ReqDescriptiveUrlViewData resultViewData,
			object parentEntity,
			ReqDescriptiveUrlRevision sourceEntity,
			int depth,
			IEnumerable<Filter> filter)
		{
			// Revisions carry only the name; no owner id is set for a past revision.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
			}
		}
	}
}
