/*
 * Opens the general project-creation dialog from the create menu. QueryViewModelToProceed builds a
 * new wrapper model and asks the project service for a CreateProjectViewModel restricted by
 * GetProjectFilter. It then checks that a project may be created, sets the stereotype to Project,
 * preselects the organization and caches both models. ShowCreateProjectDialog wraps this in a wait
 * cursor and shows the wrapper as a modal dialog. FindOrganization searches an organization tree,
 * and IsVisible limits the command to administrators.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(100)]
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Create)]
	public class CreateMenuViewCreateProjectCommand : ProceedToNextViewCmd<CreateMenuViewModel, GeneralCreateProjectDialogModel>
	{
		private const string ModelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

		private const string OperationId = "GetCreateProjectDialog";

		public override bool IsAdministrativeCommand => true;

		public override void Execute(CreateMenuViewModel contextViewModel, object contextView)
		{
			ShowCreateProjectDialog(contextViewModel, contextView);
		}

		/// <summary>
		/// Execute delegates here. Being internal, this entry point can also be called from
		/// elsewhere in the assembly.
		/// </summary>
		internal void ShowCreateProjectDialog(CreateMenuViewModel contextViewModel, object contextView)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CreateProjectViewModel));
			GeneralCreateProjectDialogModel generalCreateProjectDialogModel = QueryViewModelToProceed(contextViewModel);
			// The cursor is reset right after the query and before the null check, so it is
			// cleared whether or not a dialog follows.
			ViewModelService.CursorService.ResetOverrideCursor();
			if (generalCreateProjectDialogModel != null)
			{
				ViewModelService.ViewService.ShowDialog(generalCreateProjectDialogModel, contextView);
			}
		}

		public override GeneralCreateProjectDialogModel QueryViewModelToProceed(CreateMenuViewModel contextViewModel)
		{
			// The wrapper is created and initialized before the server call. When the checks below
			// fail, it is returned neither cached nor shown.
			GeneralCreateProjectDialogModel generalCreateProjectDialogModel = new GeneralCreateProjectDialogModel();
			generalCreateProjectDialogModel.InitNew(null);
			// Arguments are the context, a list holding the context again, a one-item filter list
			// from GetProjectFilter, and an empty sequence. The 'as' cast turns an unexpected
			// result type into null.
			CreateProjectViewModel createProjectViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, new List<ViewModel>
			{
				contextViewModel
			}, new List<Filter>
			{
				GetProjectFilter()
			}, Enumerable.Empty<ViewModel>()) as CreateProjectViewModel;
			// Returns null when the model is missing or creation is not allowed. Execute then
			// resets the wait cursor and skips the dialog.
			if (createProjectViewModel == null || !CreateProjectOrOrganizationDialogExtension.AssertCanCreateProject(createProjectViewModel, associatedOperationsShown: true))
			{
				return null;
			}
			// The stereotype is set only after the permission check passes, and before the model
			// is attached to the wrapper.
			createProjectViewModel.TargetStereoType = ProjectStereoType.Project;
			CreateProjectOrOrganizationDialogExtension.PreselectAndExpandOrganization(createProjectViewModel.Organizations, createProjectViewModel.SelectedOrganizationId);
			generalCreateProjectDialogModel.CreateProjectView = createProjectViewModel;
			// Both the inner model and the wrapper are cached, inner first.
			ViewModelCache.CacheViewModel(createProjectViewModel);
			ViewModelCache.CacheViewModel(generalCreateProjectDialogModel);
			return generalCreateProjectDialogModel;
		}

		/// <summary>
		/// Builds a filter over the project entity type with collection name '*'. Its combined
		/// condition holds two negated HasStereoTypeOrSubStereoTypeByName predicates, one for
		/// Portfolio and one for Program. The second has Operator.OR as its combination operator to
		/// the first, and the first sets no operator.
		/// </summary>
		public static Filter GetProjectFilter()
		{
			CombinedCondition combinedCondition = new CombinedCondition();
			Filter filter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
				CollectionName = "*",
				Condition = combinedCondition
			};
			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "HasStereoTypeOrSubStereoTypeByName",
				Param = "Portfolio",
				Negate = true
			});
			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "HasStereoTypeOrSubStereoTypeByName",
				Param = "Program",
				Negate = true,
				CombinationOperatorToPreviousCondition = Operator.OR
			});
			return filter;
		}

		public static OrganizationViewModel FindOrganization(IEnumerable<OrganizationViewModel> organizations, EntityId organizationId)
		{
			// A null id returns null at once, before the collection is touched.
			if (organizationId == null)
			{
				return null;
			}
			// Depth-first pre-order search using EqualsIgnoreVersion rather than Equals, returning
			// the first hit. The organizations sequence and every ChildOrganizations reached must
			// be non-null, or the foreach throws.
			foreach (OrganizationViewModel organization in organizations)
			{
				if (organization.EntityId.EqualsIgnoreVersion(organizationId))
				{
					return organization;
				}
				OrganizationViewModel organizationViewModel = FindOrganization(organization.ChildOrganizations, organizationId);
				if (organizationViewModel != null)
				{
					return organizationViewModel;
				}
			}
			return null;
		}

		public override bool IsVisible(CreateMenuViewModel contextViewModel)
		{
			// The admin flag is read only when there is a context and an application instance;
			// otherwise the command is hidden.
			if (contextViewModel != null && ApplicationService.Instance != null)
			{
				return ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
			}
			return false;
		}
	}
}
