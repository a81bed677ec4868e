/*
 * Copies a project start date request's project id, name, Uuid and start date into view data; any
 * other source object, or null, leaves the view data unchanged.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ProjectStartDateViewDataService : EntityViewDataServiceBase<ProjectStartDateViewData, object>
	{
		#region Methods

		protected override void CopyFromEntity(RiaSession session, ProjectStartDateViewData resultViewData, object parentEntity, object sourceEntity, Type entityType,
			int depth, IEnumerable<Filter> filter)
		{
			// The source is typed as object, so this type test decides whether anything is mapped.
			if(!(sourceEntity is ConfigurationProjectStartDateRequest projectStartDateRequest))
			{
				return;
			}

			resultViewData.ProjectId = projectStartDateRequest.ProjectEntityId;
			resultViewData.ProjectName = projectStartDateRequest.ProjectName;
			resultViewData.ProjectUuid = projectStartDateRequest.ProjectUuid;
			resultViewData.StartDate = projectStartDateRequest.StartDate;
		}

		#endregion
	}
}
