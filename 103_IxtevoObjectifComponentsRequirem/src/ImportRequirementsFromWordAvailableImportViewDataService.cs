/*
 * Supplies view data for one available Word import; CopyFromEntity is empty, so each instance
 * keeps whatever values it already holds.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class ImportRequirementsFromWordAvailableImportViewDataService : EntityViewDataServiceBase<ImportRequirementsFromWordAvailableImportViewData, object>
	{
		protected override void CopyFromEntity(
				RiaSession session,
				ImportRequirementsFromWordAvailableImportViewData resultViewData,
				object parentEntity,
				object sourceEntity,
				System.Type entityType,
				int depth,
				IEnumerable<Filter> filter)
		{
		}
	}
}
