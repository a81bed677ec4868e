/*
 * Stores road map chart settings (scroll position, scroll scale and view id) owned by a user.
 * GetOrCreateEntity reuses the user's settings with the same ViewUuid and otherwise creates new
 * ones through CreateEntity, so saving the same view again updates the matched record instead of
 * adding one. CopyFromEntity and CopyToEntity copy the three values both ways, and CopyToEntity
 * saves.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ProjectRoadMapChartInstanceSettingsViewDataService : EntityViewDataServiceBase<ActivityViewDatas.ProjectRoadMapChartInstanceSettingsViewData, ProjectRoadMapChartInstanceSettings>
    {
		/// <summary>
		/// Returns true for every settings entity, so this service always takes the base class's
		/// ignore-version-conflicts path.
		/// </summary>
		protected override bool IgnoreVersionConflicts
			{
			get
			{
				return true;
			}
		}
		
		protected override ProjectRoadMapChartInstanceSettings GetOrCreateEntity(RiaSession session, object parentEntity, ActivityViewDatas.ProjectRoadMapChartInstanceSettingsViewData sourceViewData)
		{
			User user = parentEntity as User;

			if (user != null)
			{
				// FirstOrDefault takes the first match, so if several share a ViewUuid only the
				// first is updated; a parent that is not a User skips the lookup and always gets a
				// new entity.
				ProjectRoadMapChartInstanceSettings existingInstance = user.GetProjectRoadMapChartInstanceSettings(session).FirstOrDefault(cur => cur.ViewUuid == sourceViewData.ViewUuid);

				if (existingInstance != null)
				{
					return existingInstance;
				}
			}

			ProjectRoadMapChartInstanceSettings entity = CreateEntity(session, parentEntity);

			entity.Name = String.Empty;
			entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectRoadMapChartInstanceSettings));

			return entity;
		}

		protected override void CopyFromEntity(RiaSession session, ActivityViewDatas.ProjectRoadMapChartInstanceSettingsViewData resultViewData, object parentEntity, ProjectRoadMapChartInstanceSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.ScrollPosition = sourceEntity.ScrollPosition;
				resultViewData.ViewUuid = sourceEntity.ViewUuid;
				resultViewData.ScrollScale = sourceEntity.ScrollScale;
				// The owner id comes from the settings' own User; with no entity, the parent's id
				// is used instead.
				if(sourceEntity.User != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
				}
			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, ProjectRoadMapChartInstanceSettings targetEntity, ActivityViewDatas.ProjectRoadMapChartInstanceSettingsViewData sourceViewData)
		{
			targetEntity.ScrollPosition = sourceViewData.ScrollPosition;
			// ViewUuid is written back too, so the key GetOrCreateEntity matches on follows the
			// view data.
			targetEntity.ViewUuid = sourceViewData.ViewUuid;
			targetEntity.ScrollScale = sourceViewData.ScrollScale;
			session.SaveOrUpdate(targetEntity);
		}

		protected override ProjectRoadMapChartInstanceSettings CreateEntity(RiaSession session, object parentEntity)
		{
			ProjectRoadMapChartInstanceSettings projectRoadMapChartInstanceSettings = null;

			// A User parent sets the settings' User, which CopyFromEntity reports as owner; an
			// element parent only sets Instance.Parent, and wrappers are unwrapped and dispatched
			// again, with null when nothing matches.
			if (parentEntity is User)
			{
				User user = (User)parentEntity;
				projectRoadMapChartInstanceSettings = new ProjectRoadMapChartInstanceSettings(session)
				{
					User = user
				};
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				projectRoadMapChartInstanceSettings = new ProjectRoadMapChartInstanceSettings(session)
				{
					Instance = { Parent = element }
				};
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				projectRoadMapChartInstanceSettings = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return projectRoadMapChartInstanceSettings;
		}
}
    
}
