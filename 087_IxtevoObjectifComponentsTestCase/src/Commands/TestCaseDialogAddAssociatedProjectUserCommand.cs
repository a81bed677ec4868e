/*
 * Lets the user add project users to a test case dialog by picking them in a
 * SelectProjectUsersDialogModel, filled from the browser service operation named below. GetFilters
 * builds one filter from the project users already associated with the test case. ProcessSelection
 * turns each picked user into a new associated project user entry.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(2700)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class TestCaseDialogAddAssociatedProjectUserCommand : SelectFromDialogAndProcessCmd<TestCaseDialogModel, SelectProjectUsersDialogModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		protected override string OperationId => "QueryBrowserForSelectProjectUsers";

		protected override IEnumerable<Filter> GetFilters(TestCaseDialogModel contextViewModel)
		{
			List<string> alreadySelectedProjectUsersIds = contextViewModel.AssociatedProjectUsers
				.Select(apu => apu.ProjectUserId.Id)
				.ToList();

			// The ids are joined with "|" into one parameter; for ids a and b the Param is "a|b".
			var idsList = string.Join("|", alreadySelectedProjectUsersIds);

			// Negate inverts the ElementHasIdIn predicate over these ids, so the browser is asked
			// for project users not yet associated.
			Filter existProjectUserFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser",
				CollectionName = "ProjectUsers",
				Condition = new PredicateCondition
				{
					PredicateType = "ElementHasIdIn",
					Param = idsList,
					Negate = true
				}
			};

			return new[] { existProjectUserFilter };
		}

		public override IEnumerable<ViewModel> ProcessSelection(TestCaseDialogModel contextViewModel, SelectProjectUsersDialogModel dialogModel)
		{

			// If SelectedElements is empty, nothing is added.
			if (!dialogModel.SelectedElements.Any())
			{
				return null;
			}

			// Copies the name and EntityId of each ProjectUsers item flagged IsSelected into a new
			// item. Null is returned either way.
			foreach (var selectedPU in dialogModel.ProjectUsers.Where(pu => pu.IsSelected))
			{
				var newAssociatedProjectUser = contextViewModel.CreateItemInAssociatedProjectUsers(true);
				newAssociatedProjectUser.DatabaseUserFullName = selectedPU.Name;
				newAssociatedProjectUser.ProjectUserId = selectedPU.EntityId;
			}

			return null;
		}
	}
}
