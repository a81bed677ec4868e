using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	/// <summary>
	/// Maps the generation settings of a presentation file product (its PowerPointConfiguration)
	/// to the generation dialog: the file product, the referenced files and the bookmark mappings.
	/// The documentation service creates the configuration on the first save and hands it in.
	/// </summary>
	public class PowerPointGenerationDialogDataService : EntityViewDataServiceBase<PowerPointGenerationDialogData, PowerPointConfiguration>
	{
		protected override void CopyFromEntity(RiaSession session, PowerPointGenerationDialogData resultViewData, object parentEntity, PowerPointConfiguration sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity == null)
			{
				return;
			}

			if (sourceEntity.FileProduct != null)
			{
				resultViewData.FileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
				resultViewData.FileProductName = sourceEntity.FileProduct.Name;
				resultViewData.OwnerEntityId = resultViewData.FileProductId;
			}

			// The lists are read at every depth: the documentation service queries the dialog at
			// depth 0 and shows what it gets back.
			resultViewData.PowerPointFileReferences = ViewDataServiceFactory.QueryViewDataCollection<PowerPointFileReferenceViewData>(session, sourceEntity.PowerPointFileReferences, depth, filter);
			resultViewData.PowerPointBookmarkMappings = ViewDataServiceFactory.QueryViewDataCollection<PowerPointBookmarkMappingViewData>(session, sourceEntity.PowerPointBookmarkMappings, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, PowerPointConfiguration targetEntity, PowerPointGenerationDialogData sourceViewData)
		{
			// The configuration is saved before its lists, so a new one exists when its
			// references and mappings are created under it.
			session.SaveOrUpdate(targetEntity);

			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PowerPointFileReferences, sourceViewData.PowerPointFileReferences);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PowerPointBookmarkMappings, sourceViewData.PowerPointBookmarkMappings);
		}
	}
}
