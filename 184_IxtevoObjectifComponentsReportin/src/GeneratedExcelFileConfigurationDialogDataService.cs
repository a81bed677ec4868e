using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	/// <summary>
	/// Maps the generation settings of an Excel file product (its GeneratedExcelFileConfiguration)
	/// to the configuration dialog: the query whose result is written and where in the workbook.
	/// The documentation service creates the configuration on the first save and fills the names
	/// and worksheets the dialog shows itself.
	/// </summary>
	public class GeneratedExcelFileConfigurationDialogDataService : EntityViewDataServiceBase<GeneratedExcelFileConfigurationDialogData, GeneratedExcelFileConfiguration>
	{
		protected override void CopyFromEntity(RiaSession session, GeneratedExcelFileConfigurationDialogData resultViewData, object parentEntity, GeneratedExcelFileConfiguration sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity == null)
			{
				return;
			}

			if (sourceEntity.FileProduct != null)
			{
				resultViewData.FileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
				resultViewData.OwnerEntityId = resultViewData.FileProductId;
			}

			// Either query may be unset; its id then stays null.
			if (sourceEntity.QueryInstance != null)
			{
				resultViewData.QueryInstanceId = EntityService.GetEntityId(session, sourceEntity.QueryInstance);
			}

			if (sourceEntity.HierarchicalQuery != null)
			{
				resultViewData.HierarchicalQueryId = EntityService.GetEntityId(session, sourceEntity.HierarchicalQuery);
			}

			resultViewData.WorksheetName = sourceEntity.WorksheetName;
			resultViewData.StartRow = sourceEntity.StartRow;
			resultViewData.CreateHeadings = sourceEntity.CreateHeadings;
			resultViewData.OpenFileAfterGeneration = sourceEntity.OpenFileAfterGeneration;
		}

		protected override void CopyToEntity(RiaSession session, GeneratedExcelFileConfiguration targetEntity, GeneratedExcelFileConfigurationDialogData sourceViewData)
		{
			// A null id clears the query.
			targetEntity.QueryInstance = EntityService.QueryEntity<QueryInstance>(session, sourceViewData.QueryInstanceId);
			targetEntity.HierarchicalQuery = EntityService.QueryEntity<HierarchicalQuery>(session, sourceViewData.HierarchicalQueryId);
			targetEntity.WorksheetName = sourceViewData.WorksheetName;
			targetEntity.StartRow = sourceViewData.StartRow;
			targetEntity.CreateHeadings = sourceViewData.CreateHeadings;
			targetEntity.OpenFileAfterGeneration = sourceViewData.OpenFileAfterGeneration;

			session.SaveOrUpdate(targetEntity);
		}
	}
}
