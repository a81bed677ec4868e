/*
 * Maps a Project onto the view data for one entry of the select-projects list: name, stereotype
 * hierarchy, stereotype id and name, and owner id.
 */
using System;

#region Additional Namespaces
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ria = Ixtevo.RiaFramework;
#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class SelectProjectsProjectViewDataService : EntityViewDataServiceBase<SelectProjectsProjectViewData, Project>
	{
		#region Methods
		/// <summary>
		/// The hierarchy is read from the project's StereoType, while the stereotype id and name
		/// are set only when StereoType is non-null.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, SelectProjectsProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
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
