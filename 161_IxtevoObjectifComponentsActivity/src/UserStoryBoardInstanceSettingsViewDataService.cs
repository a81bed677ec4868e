/*
 * Maps a user's board settings entity to and from view data, and creates the entity under a user
 * or element parent. Reading copies the settings fields and takes the owner from the settings'
 * user, or from the parent when there is no entity. Writing first fills in the required defaults,
 * then copies the same five settings fields and saves.
 */
using System; 
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas; 
using Ixtevo.Objectif.Components.EntityComponent.Entities; 
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers; 
using Ixtevo.RiaFramework.RiaServiceInterface; 
using Ixtevo.RiaFramework.RiaServices; 
using Ixtevo.RiaFramework.RiaViewData; 
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions; 

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// The view data service for view data UserStoryBoardInstanceSettingsViewData
    /// </summary>
	public class UserStoryBoardInstanceSettingsViewDataService : EntityViewDataServiceBase<UserStoryBoardInstanceSettingsViewData, UserStoryBoardInstanceSettings>
	{
		protected override void CopyFromEntity(RiaSession session, UserStoryBoardInstanceSettingsViewData resultViewData, object parentEntity, UserStoryBoardInstanceSettings sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter) 
		{ 

			 
			if (sourceEntity != null)
			{ 
				resultViewData.GridHeadersExpanded = sourceEntity.GridHeadersExpanded; 
				resultViewData.OnlyShowAssociatedRequirements = sourceEntity.OnlyShowAssociatedRequirements; 
				resultViewData.ViewUuid = sourceEntity.ViewUuid; 
				resultViewData.UserStoryBoardColumnSettings = sourceEntity.UserStoryBoardColumnSettings; 
				resultViewData.PinnedStateSettings = sourceEntity.PinnedStateSettings; 
				if (sourceEntity.User != null) 
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.User); 
				} 
				 
			} 
			else 
			{
				if (parentEntity != null)
				{ 
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity); 
				} 
			} 
			 
		}
		
		protected override void CopyToEntity(RiaSession session, UserStoryBoardInstanceSettings targetEntity, UserStoryBoardInstanceSettingsViewData sourceViewData)
		{ 
			 
			// Name and stereotype are defaulted only when unset, so a settings entity that already
			// has them keeps its own values. The stereotype default is the global one for the
			// settings type.
			if (targetEntity.Name == null)
			{ 
				targetEntity.Name = string.Empty; 
			} 

			if (targetEntity.StereoType == null)
			{ 
				targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(UserStoryBoardInstanceSettings)); 
			} 
			 
			// All five fields are overwritten from the view data with no id comparison, so nothing
			// in this method throws a version conflict.
			targetEntity.GridHeadersExpanded = sourceViewData.GridHeadersExpanded; 
			targetEntity.OnlyShowAssociatedRequirements = sourceViewData.OnlyShowAssociatedRequirements; 
			targetEntity.ViewUuid = sourceViewData.ViewUuid; 
			targetEntity.UserStoryBoardColumnSettings = sourceViewData.UserStoryBoardColumnSettings; 
			targetEntity.PinnedStateSettings = sourceViewData.PinnedStateSettings; 
			 
			// This will save or update target entity and all children.
			session.SaveOrUpdate(targetEntity); 
		}
		
		protected override UserStoryBoardInstanceSettings CreateEntity(RiaSession session, object parentEntity)
        { 
			UserStoryBoardInstanceSettings entity = null; 
			// A User parent becomes the settings' User, which CopyFromEntity later reads as the
			// owner. An element parent sets Instance.Parent instead. A wrapper is unwrapped and
			// tried again, and any other parent yields null.
			if (parentEntity is User) 
			{
				User typedParentEntity = (User)parentEntity; 
				 
				entity = new UserStoryBoardInstanceSettings(session); 
				entity.User = typedParentEntity; 
			} 
			else if (parentEntity is IElement) 
			{
				IElement typedParentEntity = (IElement)parentEntity; 
				 
				entity = new UserStoryBoardInstanceSettings(session); 
				entity.Instance.Parent = typedParentEntity; 
			} 
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity; 
		}

        /// <summary>
        /// Overridden to return true, which marks this service as one that ignores version
        /// conflicts.
        /// </summary>
        protected override bool IgnoreVersionConflicts => true;
		
    }
}
