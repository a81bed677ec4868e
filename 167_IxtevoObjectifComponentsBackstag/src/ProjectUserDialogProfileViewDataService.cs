/*
 * Maps ProjectUserProfileRshp relationships to ProjectUserDialogProfileViewData. Reading exposes
 * the target profile's id and name and the owner id, or just the parent's id when the relationship
 * is missing. CreateEntity attaches a new relationship to a ProjectUser or another element.
 * CopyToEntity completes the relationship and saves it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ProjectUserDialogProfileViewDataService : EntityViewDataServiceBase<ProjectUserDialogProfileViewData, ProjectUserProfileRshp>
	{
		protected override void CopyFromEntity(RiaSession session, ProjectUserDialogProfileViewData resultViewData, object parentEntity, ProjectUserProfileRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The target profile's id and name are filled as a pair and skipped when no
				// profile is set.
				if (sourceEntity.TargetProfile != null)
				{
					resultViewData.TargetProfileId = EntityService.GetEntityId(session, sourceEntity.TargetProfile);
					resultViewData.TargetProfileName = sourceEntity.TargetProfile.Name;
				}
				if (sourceEntity.Owner != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				return;
			}
			if (parentEntity != null)
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		}
		
		protected override void CopyToEntity(RiaSession session, ProjectUserProfileRshp targetEntity, ProjectUserDialogProfileViewData sourceViewData)
		{
			// Name is cleared on every save, whatever the entity held before.
			targetEntity.Name = String.Empty;
			// The stereotype is looked up by ProjectUserProfileRshp, the user relationship type,
			// and is set only when missing, so an existing one is kept.
			if (targetEntity.StereoType == null)
				targetEntity.StereoType = session.GetProject().GetStereoTypeByType(session, typeof(ProjectUserProfileRshp));
			// ClientElement defaults to Owner only when it is empty. The target profile is then
			// replaced by the one whose id the view data carries, before SaveOrUpdate.
			if (targetEntity.ClientElement == null)
				targetEntity.ClientElement = targetEntity.Owner;
			targetEntity.TargetProfile = EntityService.QueryEntity<Profile>(session, sourceViewData.TargetProfileId);
			session.SaveOrUpdate(targetEntity);
		}
		
		protected override ProjectUserProfileRshp CreateEntity(RiaSession session, object parentEntity)
		{
			ProjectUserProfileRshp result = null;
			
			// ProjectUser is tested first and sets ParentProjectUser, and any other IElement
			// becomes Parent. A wrapper is unwrapped and run through the same tests again, so
			// nested wrappers are peeled one level per call. Anything else returns null, and
			// parentEntity must not be null.
			if (parentEntity is ProjectUser)
			{
				ProjectUser parent = (ProjectUser)parentEntity;
				result = new ProjectUserProfileRshp();
				result.ParentProjectUser = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				result = new ProjectUserProfileRshp();
				result.Parent = parent;
			}
			else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				result = this.CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
			return result;
		}
	}
}
