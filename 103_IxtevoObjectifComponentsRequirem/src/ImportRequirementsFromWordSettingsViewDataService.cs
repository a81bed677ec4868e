/*
 * Fills the Word-import settings view's Sections with a session-built collection of section view
 * data, passing an empty source list with the caller's depth and filter; the section service
 * itself copies nothing from its source.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class ImportRequirementsFromWordSettingsViewDataService : EntityViewDataServiceBase<ImportRequirementsFromWordSettingsViewData, object>
	{
		protected override void CopyFromEntity(
				RiaSession session,
				ImportRequirementsFromWordSettingsViewData resultViewData,
				object parentEntity,
				object sourceEntity,
				System.Type entityType,
				int depth,
				IEnumerable<Filter> filter)
		{
			IEnumerable<object> sections = new List<object>();
			resultViewData.Sections = session.QueryViewDataCollection<ImportRequirementsFromWordSectionViewData>(sections, depth, filter);
		}
	}
}
