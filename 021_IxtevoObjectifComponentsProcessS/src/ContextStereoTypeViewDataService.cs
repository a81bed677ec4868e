using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	/// <summary>
	/// Viewdata service for ContextStereoType and its derivates.
	/// </summary>
	public  class ContextStereoTypeViewDataService
		: EntityAndRevisionViewDataServiceBase<ContextStereoTypeViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>
	{
		/// <summary>
		/// Populates the view data from restored entity.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="resultViewData">View data which will be returned to the client.</param>
		/// <param name="parentEntity">The parent entity of source entity.</param>
		/// <param name="sourceEntity">Source data of view data population.</param>
		/// <param name="entityType">Given entity type.</param>
		/// <param name="depth">Number of additional recursion in entity/viewdata hierarchy.</param>
		/// <param name="filter">Additional filtering parameters.</param>
		protected override void CopyFromEntity(RiaSession session, ContextStereoTypeViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// A null source means a new stereotype is being initialised, and its owner is taken
			// from the parent it will be created under.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;

				// The organization parent is checked first, so if both an organization and a
				// project are set, the organization is reported as the owner.
				if (sourceEntity.ParentAsOrganization != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
				}
				else if (sourceEntity.ParentAsProject != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		/// <summary>
		/// Populates the entity form given view data.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="targetEntity">Target entity.</param>
		/// <param name="sourceViewData">Source view data.</param>
		protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType targetEntity, ContextStereoTypeViewData sourceViewData)
		{

			// No view data fields are copied back, so saving only persists the entity as it is;
			// edits to Name in the view data are not applied.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Create instances for the entity.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="parentEntity">Parent of the created entity</param>
		/// <returns>Created instance.</returns>
		protected override Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType CreateEntity(RiaSession session, object parentEntity)
		{
			Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType result = null;
			// A stereotype is created only under an Organization or a Project, or under a wrapper
			// of one. Any other parent yields null, and a null parent throws at GetType.
			if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)
			{
				Ixtevo.Objectif.Components.EntityComponent.Entities.Organization parentOrganization = (Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)parentEntity;

				result = new Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType();
				result.ParentAsOrganization = parentOrganization;
			}
			else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Project)
			{
				Ixtevo.Objectif.Components.EntityComponent.Entities.Project parentProject = (Ixtevo.Objectif.Components.EntityComponent.Entities.Project)parentEntity;

				result = new Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType();
				result.ParentAsProject = parentProject;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
		/// Populates the view data from restored entity revision.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="resultViewData">View data which will be returned to the client.</param>
		/// <param name="parentEntity">The parent entity of source entity.</param>
		/// <param name="sourceEntity">Source data of view data population.</param>
		/// <param name="depth">Number of additional recursion in entity/viewdata hierarchy.</param>
		/// <param name="filter">Additional filtering parameters.</param>
		protected override void CopyFromEntityRevision(RiaSession session, ContextStereoTypeViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// Only the name is taken from a revision, and the owner stays unset.
				resultViewData.Name = sourceEntity.Name;
			}
		}
	}
}
