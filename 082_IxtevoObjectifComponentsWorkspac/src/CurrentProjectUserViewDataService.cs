/*
 * Fills a CurrentProjectUserViewData from a ProjectUser: it copies the entity's export/import
 * rights and its owner's entity id. When there is no source entity, the owner id comes from the
 * parent entity instead.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	public class CurrentProjectUserViewDataService : EntityViewDataServiceBase<CurrentProjectUserViewData, ProjectUser>
	{
		protected override void CopyFromEntity(RiaSession session, CurrentProjectUserViewData resultViewData, object parentEntity, ProjectUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			resultViewData.ExportImportRights = sourceEntity.GetExportImportRights();
			if (sourceEntity != null)
			{
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// With no ProjectUser to read, the view data still gets an owner, taken from the
				// parent it will be created under.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
