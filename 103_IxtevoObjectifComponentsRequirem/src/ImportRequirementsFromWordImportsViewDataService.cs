/*
 * Fills AvailableImports by asking the session for a collection of available-import view data,
 * passing an empty source list together with the caller's depth and filter.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class ImportRequirementsFromWordImportsViewDataService : EntityViewDataServiceBase<ImportRequirementsFromWordImportsViewData, object>
	{
		protected override void CopyFromEntity(
				RiaSession session,
				ImportRequirementsFromWordImportsViewData resultViewData,
				object parentEntity,
				object sourceEntity,
				System.Type entityType,
				int depth,
				IEnumerable<Filter> filter)
		{
			// The list has no elements, so no source entities are handed to the collection query.
			IEnumerable<object> availableImports = new List<object>();
			resultViewData.AvailableImports = session.QueryViewDataCollection<ImportRequirementsFromWordAvailableImportViewData>(availableImports, depth, filter);
		}
	}
}
