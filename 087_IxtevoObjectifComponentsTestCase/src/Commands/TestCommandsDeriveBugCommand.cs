/*
 * Derives a Bug requirement from a test relationship in two steps. First the user picks a target
 * package in a select-target dialog fetched from the setting service. If the open-dialog option is
 * not selectable, or the user ticked it, a form dialog is built and shown, or a requirement dialog
 * if no form dialog is returned. Otherwise the requirement service creates the bug directly.
 * Exceptions in Execute are reported to ErrorProvider instead of propagating, and both
 * dialog-building methods reset the wait cursor in finally, so it is restored even on failure.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Reflection;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Runtime.CompilerServices;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship", "Test")]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", "Bug")]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[CommandPosition(100)]
	public class TestCommandsDeriveBugCommand : GenericViewModelCommand
	{
		private const string FormServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService";
		private const string OpenFormOperationId = "OpenFormDialogForCreateElement";

		/// <summary>
		/// Service and operation pairs used below: the settings query that yields the target
		/// dialog, the requirement dialog query, and creation without a dialog.
		/// </summary>
		private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
		private const string QuerySelectTargetOperationId = "QuerySelectTargetWithSettings";

		private const string OpenFormServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService";
		private const string CreateElementUsingFormOperationId = "CreateElement";

		private const string RequirementDialogServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
		private const string QueryCreateFromTestDerivedRequirementOperationId = "QueryCreateFromTestDerivedRequirementDialogData";

		private const string WithoutDialogModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
		private const string WithoutDialogOperationId = "CreateFromTestDerivedRequirement";

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			try
			{
				var selectTargetDialog = InitSelectTarget(contextViewModel);
				// A cancelled dialog (ShowDialog false) ends the command without creating
				// anything.
				if (ViewModelService.ViewService.ShowDialog(selectTargetDialog, contextView))
				{
					// InitSelectTarget always sets IsOpenDialogSelectable to true, so in practice
					// IsOpenDialog decides: ticked opens a dialog, unticked creates directly.
					if (!selectTargetDialog.IsOpenDialogSelectable || selectTargetDialog.IsOpenDialog)
					{
						CreateWithFormService.ShowDialog(InitDialog(contextViewModel, selectTargetDialog), contextViewModel);
					}
					else
					{
						CreateWithoutDialog(contextViewModel, selectTargetDialog);
					}
				}
			}
			catch (Exception e)
			{
				ErrorProvider.Instance.AddError(e);
			}
		}

		/// <summary>
		/// The setting name lists the types the dialog offers, and GetTypeFilter limits targets to
		/// packages. The direct cast throws if the service returns another model type.
		/// </summary>
		public SelectTargetDialogModel InitSelectTarget(ViewModel contextViewModel)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			SelectTargetDialogModel selectTargetDialog;
			try
			{
				var setting = new SelectTargetSettingViewModel();
				setting.InitNew(null);
				setting.Name = "Bug|Requirement|DomainElement";

				selectTargetDialog = (SelectTargetDialogModel) ViewModelService.ExecuteOperation(
					SettingServiceId, QuerySelectTargetOperationId, contextViewModel, DevianceContextEntityId,
					setting, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>(), false);
				selectTargetDialog.SelectTargetFilter = GetTypeFilter();
				selectTargetDialog.IsOpenDialogSelectable = true;
				selectTargetDialog.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
			return selectTargetDialog;
		}

		public ViewModel InitDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
		{
			// Returns null when no target was chosen, or when the chosen id matches none of the
			// setting element views.
			if (selectTargetDialog.SelectedTargetId == null)
			{
				return null;
			}

			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			ViewModel messageDialogModel;
			try
			{
				var selectedTarget = selectTargetDialog.SettingElementViews.FirstOrDefault(se => se.TargetId == selectTargetDialog.SelectedTargetId);
				if (selectedTarget == null)
				{
					return null;
				}

				// The form dialog is tried first; if InitFormDialog returns null, the requirement
				// dialog built for the same target is used.
				messageDialogModel = CreateWithFormService.InitFormDialog(contextViewModel, "Bug", "CreateBugWithForm",
					selectedTarget.TargetId, DevianceContextEntityId)
				                     ?? InitRequirementDialog(contextViewModel, selectedTarget);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}

			return messageDialogModel;
		}

		/// <summary>
		/// Queries the requirement dialog for the chosen target and, if its runtime type has an
		/// IsReadOnly property, sets it to false through reflection. Any exception raised while
		/// doing so is ignored, and the dialog is returned either way.
		/// </summary>
		private ViewModel InitRequirementDialog(ViewModel contextViewModel, SelectTargetDialogSettingElementViewModel targetOwnerViewModel)
		{
			var requirementDialog = ViewModelService.ExecuteOperation(RequirementDialogServiceId,
				QueryCreateFromTestDerivedRequirementOperationId, contextViewModel, DevianceContextEntityId,
				targetOwnerViewModel, new List<ViewModel>());
			try
			{
				PropertyInfo propertyInfo = requirementDialog.GetType().GetProperty("IsReadOnly");
				if (propertyInfo != null)
				{
					propertyInfo.SetValue(requirementDialog, false);
				}
			}
			catch (Exception)
			{
			}

			return requirementDialog;
		}

		/// <summary>
		/// Runs against the active project, or the context view model when no project is active.
		/// The inputs are a simple element holding DevianceContextEntityId and the select-target
		/// dialog carrying the chosen target.
		/// </summary>
		public void CreateWithoutDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
		{
			var projectElement = WorkspaceService.GetActiveProject() ?? contextViewModel;
			var contextElement = new SimpleElementViewModel();
			contextElement.Init(DevianceContextEntityId, null);

			var inputViewModels = new List<ViewModel> {contextElement, selectTargetDialog};
			ViewModelService.ExecuteOperation(WithoutDialogModelServiceId, WithoutDialogOperationId, projectElement,
				inputViewModels, new List<ViewModel>());
		}

		/// <summary>
		/// Single IsOfType predicate over all IElement collections, so only packages can be picked
		/// as targets.
		/// </summary>
		private static Filter GetTypeFilter()
		{
			var objFilter = new Filter {ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*"};
			CombinedCondition topLevelAndCondition = new CombinedCondition();
			topLevelAndCondition.AddSubCondition(new PredicateCondition {PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"});
			objFilter.Condition = topLevelAndCondition;
			return objFilter;
		}
	}
}
