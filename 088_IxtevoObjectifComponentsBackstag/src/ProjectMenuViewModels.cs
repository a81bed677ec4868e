/*
 * Declares six menu view models, one each for import, export and share of organizations and of
 * projects, and none of them has properties of its own. Each is bound to its own view-data type
 * through the ViewModel attribute. Each loads nothing from that data and reports at most one
 * entity id, its own.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(OrganizationImportMenuViewData))]
	public class OrganizationImportMenuViewModel : ViewModel
	{
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast only checks that the view data is an OrganizationImportMenuViewData,
			// throwing InvalidCastException otherwise. No values are copied.
			OrganizationImportMenuViewData organizationMenuViewData = (OrganizationImportMenuViewData)viewData;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// A menu without an entity yields an empty sequence, and one with an entity yields
			// exactly its own id.
			if (EntityId != null) yield return EntityId;
		}
	}

	[ViewModel(typeof(OrganizationExportMenuViewData))]
	public class OrganizationExportMenuViewModel : ViewModel
	{
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Like the import menu, this only checks the view-data type, so passing another menu's
			// data throws here.
			OrganizationExportMenuViewData organizationMenuViewData = (OrganizationExportMenuViewData)viewData;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		}
	}

	[ViewModel(typeof(OrganizationShareMenuViewData))]
	public class OrganizationShareMenuViewModel : ViewModel
	{
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Only the type is checked; there is nothing to copy for the share menu.
			OrganizationShareMenuViewData organizationMenuViewData = (OrganizationShareMenuViewData)viewData;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		}
	}

	[ViewModel(typeof(ProjectImportMenuViewData))]
	public class ProjectImportMenuViewModel : ViewModel
	{
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The project menus follow the same pattern: the cast fails for any other view-data
			// type, and no fields are read.
			ProjectImportMenuViewData projectMenuViewData = (ProjectImportMenuViewData)viewData;
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		}
	}

	[ViewModel(typeof(ProjectExportMenuViewData))]
	public class ProjectExportMenuViewModel : ViewModel
	{
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Type check only, as for the other menus.
			ProjectExportMenuViewData projectMenuViewData = (ProjectExportMenuViewData)viewData;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		}
	}

	[ViewModel(typeof(ProjectShareMenuViewData))]
	public class ProjectShareMenuViewModel : ViewModel
	{
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Type check only, as for the other menus.
			ProjectShareMenuViewData projectMenuViewData = (ProjectShareMenuViewData)viewData;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		}
	}
}
