/*
 * Maps a Project onto its share menu view data, where the single value set is OwnerEntityId,
 * resolved from the project's Owner or else from the parent entity.
 */
using System;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

#region Additional Namespaces
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ria = Ixtevo.RiaFramework;
#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ProjectShareMenuViewDataService : EntityViewDataServiceBase<ProjectShareMenuViewData, Project>
	{
		#region Methods
		/// <summary>
		/// A non-null project takes precedence even without an Owner, in which case OwnerEntityId
		/// stays unset.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ProjectShareMenuViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		#endregion
	}
}
