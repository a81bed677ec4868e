/*
 * Assigns a user to projects picked in a select-projects dialog. The base selection command
 * receives a BackstageService id and the QuerySelectProjectsDialog operation, along with filters
 * for the dialog content. The picked elements come back through ProcessSelection, which sends the
 * project entries to the UserService AssignUserToProjects operation. CanExecute allows the command
 * only when the user's parent is a users view in administrative mode.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>Command for assigning a user to existing projects.</summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(2400)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
	public class UserViewAssignProjectsCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.SelectFromDialogAndProcessCmd<global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserViewModel, global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.SelectProjectsDialogModel>
	{
		/// <summary>
		/// The assignment goes to UserService, a different service from the BackstageService that
		/// supplies the dialog query.
		/// </summary>
		private string AssignUserToProjectsModelServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";
			}
		}

		private string AssignUserToProjectsOperationId
		{
			get
			{
				return "AssignUserToProjects";
			}
		}

		/// <summary>
		/// These service and operation ids are overridden for the base selection command's dialog
		/// query, separate from the assignment ids above.
		/// </summary>
		protected override string ModelServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.BackstageService";
			}
		}

		protected override string OperationId
		{
			get
			{
				return "QuerySelectProjectsDialog";
			}
		}

		/// <summary>
		/// Three filters are returned: child organizations without templates, projects without
		/// templates, and child organizations matched by the stereotype predicate.
		/// </summary>
		protected override IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> GetFilters(UserViewModel contextViewModel)
		{
			// Negate set to true inverts IsTemplateOrganization, so only organizations that are
			// not templates remain. The project filter below does the same with IsTemplateProject.
			Ixtevo.RiaFramework.RiaFilter.Filter filterOrganizations = new Ixtevo.RiaFramework.RiaFilter.Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
				CollectionName = "ChildOrganizations",
				Condition = new Ixtevo.RiaFramework.RiaFilter.PredicateCondition
				{
					PredicateType = "IsTemplateOrganization",
					Negate = true
				}
			};
			Ixtevo.RiaFramework.RiaFilter.Filter filterProjects = new Ixtevo.RiaFramework.RiaFilter.Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
				CollectionName = "Projects",
				Condition = new Ixtevo.RiaFramework.RiaFilter.PredicateCondition
				{
					PredicateType = "IsTemplateProject",
					Negate = true
				}
			};


			// This filter has no Negate, so AnyElementInHierarchyHasStereotype is applied as is,
			// with Organization as its parameter.
			Ixtevo.RiaFramework.RiaFilter.Filter filterOrganizationsWithStereotypesOnly = new Ixtevo.RiaFramework.RiaFilter.Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
				CollectionName = "ChildOrganizations",
				Condition = new Ixtevo.RiaFramework.RiaFilter.PredicateCondition
				{
					PredicateType = "AnyElementInHierarchyHasStereotype",
					Param = "Organization",
				}
			};

			return new Ixtevo.RiaFramework.RiaFilter.Filter[] { filterOrganizations, filterProjects, filterOrganizationsWithStereotypesOnly };
		}

		public override IEnumerable<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> ProcessSelection(UserViewModel contextViewModel, SelectProjectsDialogModel dialogModel)
		{
			// With no selection nothing is assigned. Both paths return an empty sequence, so no
			// view models are handed back to the base command.
			if (dialogModel.SelectedElements == null)
			{
				return Enumerable.Empty<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
			}
			AssignToProjects(contextViewModel, dialogModel);
			return Enumerable.Empty<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
		}

		public void AssignToProjects(UserViewModel contextViewModel, SelectProjectsDialogModel dialogModel)
		{
			// Only SelectProjectsProjectViewModel entries are sent, and other selected types are
			// dropped. With no project entry the operation is not called at all. Example: two
			// organizations and one project selected sends one project.
			if (dialogModel.SelectedElements.OfType<SelectProjectsProjectViewModel>().Any())
			{
				Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(AssignUserToProjectsModelServiceId, AssignUserToProjectsOperationId, contextViewModel, dialogModel.SelectedElements.OfType<SelectProjectsProjectViewModel>(), Enumerable.Empty<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
			}
		}

		/// <summary>Executes the command.</summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(UserViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// Determines whether the command can execute in its current state.
		/// </summary>
		/// <param name="contextViewModel">View-model from which the command's associated control's command target is visible.</param>
		/// <returns>True if the command can be executed, else false.</returns>
		public override bool CanExecute(UserViewModel contextViewModel)
		{
			// Each check returns false for its case: a null view model, a parent that is not a
			// UsersViewModel, or a users view outside administrative mode. Only passing all three
			// returns true.
			if (contextViewModel == null)
			{
				return false;
			}
			UsersViewModel parentUsersViewModel = contextViewModel.ParentViewModel as UsersViewModel;
			if (parentUsersViewModel == null)
			{
				return false;
			}
			if (!parentUsersViewModel.IsAdministrativeMode)
			{
				return false;
			}
			return true;
		}
	}
}
