/*
 * Drives creating a requirement derived from the context requirement in two steps. Execute first
 * builds a target-and-stereotype selection dialog through InitSelectTarget and shows it. If the
 * user confirms and the open-dialog option is either not offered or ticked, InitDialog resolves a
 * stereotype name and asks the form service for a form dialog, falling back to
 * InitRequirementDialog. Otherwise CreateWithoutDialog derives directly into the selected target.
 * Every path passes DevianceContextEntityId as the context entity, and any exception thrown during
 * Execute is handed to ErrorProvider instead of escaping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	/// Command offered on Requirement entities that needs Create access and is independent of the
	/// session context; it declares Requirement as the type it creates.
	/// </summary>
	[CommandPosition(1000)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent]
	public class RequirementCommandsCreateDerivedRequirementCommand : GenericViewModelCommand
	{
		/// <summary>
		/// Service and operation used by InitRequirementDialog to build a RequirementDialogModel
		/// when the form service yields no dialog.
		/// </summary>
		const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
		const string OperationId = "QueryCreateDerivedRequirementDialogData";
		/// <summary>
		/// Service and operation used by InitSelectTarget to obtain the target-and-stereotype
		/// selection dialog model.
		/// </summary>
		const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
		const string QuerySelectTargetOperationId = "QuerySelectTargetAndStereoTypeSettings";

		/// <summary>
		/// Builds the first dialog by sending a settings view model for the Requirement context,
		/// together with the context entity, to the setting service, then configures the returned
		/// model's filters, accepted hierarchy, open-dialog option and labels. The busy cursor is
		/// reset in finally, even if the operation throws.
		/// </summary>
		public SelectTargetAndStereoTypeDialogModel InitSelectTarget(ViewModel contextViewModel)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
			try
			{
				var configuration = new SelectTargetAndStereoTypeSettingViewModel();
				// The settings object is initialised before it is filled in; its Name, context
				// stereotype and multi-project flag travel to the setting service as a context
				// view model.
				configuration.InitNew(null);
				configuration.Name = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
				configuration.ContextStereoTypeName = "Requirement";
				configuration.IsMultiProjectTargetSelectable = true;
				// With no active project, the context view model becomes the operation's target
				// instead.
				var project = WorkspaceService.GetActiveProject() ?? contextViewModel;
				var contextEntityIdViewModel = new SimpleElementViewModel();
				contextEntityIdViewModel.Init(DevianceContextEntityId, null);
				var contextViewModelList = new List<ViewModel>() { contextEntityIdViewModel, configuration };
				var dialogModel = (SelectTargetAndStereoTypeDialogModel)ViewModelService.ExecuteOperation(
					SettingServiceId,
					QuerySelectTargetOperationId,
					project,
					contextViewModelList, Enumerable.Empty<RiaFilter.Filter>(), Enumerable.Empty<ViewModel>(),
					false);

				// The filter uses the active project's id, not the fallback above, so a null id
				// reaches GetBrowserFilter when no project is active.
				dialogModel.SelectTargetFilters = GetBrowserFilter(WorkspaceService.GetActiveProject()?.EntityId);
				dialogModel.StereoTypeLabelLocalizationKey = "DeriveRequirement_SelectTargetAndStereoTypeDialog_StereoTypeCheckBoxLabel";
				dialogModel.IsMultiProjectTargetSelectable = true;
				// Only targets in the Package stereotype hierarchy are accepted.
				dialogModel.AcceptedTargetStereoTypeHierarchies = new System.Collections.Generic.List<string>()
				{
					"Package"
				};
				dialogModel.IsOpenDialogSelectable = true;
				dialogModel.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";
				// Backlog reference contexts get the derive-specific label keys; every other
				// context gets the generic select-target keys.
				if (contextViewModel is RequirementsBacklogRequirementReferenceViewModel)
				{
					dialogModel.TargetLabelLocalizationKey = "DeriveRequirement_SelectTargetAndStereoTypeDialog_TargetLabel";
					dialogModel.ReferenceTargetLabelLocalizationKey = "DeriveRequirement_SelectTargetAndStereoTypeDialog_ReferenceTargetLabel";
				}
				else
				{
					dialogModel.TargetLabelLocalizationKey = "SelectTargetDialog_TargetPackageLabel";
					dialogModel.ReferenceTargetLabelLocalizationKey = "SelectTargetDialog_SelectReferenceTargetComboBox";
				}

				return dialogModel;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
		/// <summary>
		/// Init the create derived requirement dialog
		/// </summary>
		/// <param name="selectTargetDialog">
		/// The dialog, where the target and stereotype was selected.</param>
		/// <returns>An initialized dialog or null if the dialog could not be initialized.</returns>
		public ViewModel InitDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
		{
			// No target selected means no dialog: null is returned before the cursor is changed.
			if (selectTargetDialog.SelectedTargetId == null)
			{
				return null;
			}
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
			try
			{
				var targetOwner = selectTargetDialog.GetTargetOwner();
				// An unresolvable target owner also yields null; the finally block still resets
				// the cursor.
				if (targetOwner == null)
				{
					return null;
				}
				// Stereotype resolution works as follows. If stereotype selection is off or
				// nothing was chosen, the context entity's own stereotype is used when its name is
				// in StereoTypeViews. If a stereotype was chosen, its name is looked up by id in
				// that list. Both paths fall back to "Requirement". Example: a context stereotype
				// named "Feature" that is missing from StereoTypeViews yields "Requirement".
				var stereoTypeName = string.Empty;
				if (!selectTargetDialog.IsSelectStereoType || selectTargetDialog.SelectedStereoTypeId == null)
				{
					// Builds an IStereoType id from the context entity's StereoTypeId and loads
					// its view model only to read the name.
					var stereoTypeId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", DevianceContextEntityId.StereoTypeId);
					var stereoType = ViewModelService.QueryViewModel<StereoTypeViewModel>(stereoTypeId, 0, null);
					stereoTypeName = stereoType.Name;
					if (!selectTargetDialog.StereoTypeViews.Any(st => st.Name == stereoTypeName))
					{
						stereoTypeName = "Requirement";
					}
				}
				else
				{
					var stereoTypeViewModel =
						 selectTargetDialog.StereoTypeViews.FirstOrDefault(st => st.EntityId.Id == selectTargetDialog.SelectedStereoTypeId.Id);
					if (stereoTypeViewModel == null)
					{
						stereoTypeName = "Requirement";
					}
					else
					{
						stereoTypeName = stereoTypeViewModel.Name;
					}
				}

				// A reference parent is passed only when reference-target selection is on;
				// otherwise it is null.
				EntityId parentId = selectTargetDialog.IsSelectReferenceTarget ? selectTargetDialog.SelectedReferenceTargetId : null;

				var selectedTargetId = targetOwner.TargetId;
				// The form service is tried first with a key of the form
				// "CreateDerivedReq|<stereotype>", for example "CreateDerivedReq|Requirement". If
				// it returns null, the plain dialog from InitRequirementDialog is used.
				var dialog = CreateWithFormService.InitFormDialog(
					contextViewModel, stereoTypeName, string.Format("{0}|{1}", "CreateDerivedReq", stereoTypeName),
					selectedTargetId, DevianceContextEntityId, parentId)
					?? InitRequirementDialog(contextViewModel, selectTargetDialog, targetOwner);
				// Only form dialogs are flagged to reinitialise on save-and-new; any other dialog
				// is returned unchanged.
				if (dialog is IFormDialogModel formDialogModel)
				{
					formDialogModel.ReinitDialogOnSaveAndNew = true;
				}

				return dialog;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <summary>
		/// Inits the requirment dialog which is used
		/// for forms.
		/// </summary>
		/// <param name="selectTargetDialog">
		/// The dialog, where the target and stereotype was selected.
		/// </param>
		/// <returns>An initialized dialog or null if the dialog could not be initialized.
		/// </returns>
		public RequirementDialogModel InitRequirementDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog, SelectTargetDialogSettingElementViewModel targetOwner)
		{
			// Returns null without touching the cursor when no target is selected. Otherwise it
			// runs the requirement dialog operation with the context entity and the target owner
			// as context, then marks the result as a writable derived-requirement dialog.
			if (selectTargetDialog.SelectedTargetId != null)
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
				try
				{
					var project = WorkspaceService.GetActiveProject() ?? contextViewModel;
					var contextEntityIdViewModel = new SimpleElementViewModel();
					contextEntityIdViewModel.Init(DevianceContextEntityId, null);
					var contextViewModelList = new List<ViewModel> { contextEntityIdViewModel, targetOwner };
					var result =
						 ViewModelService.ExecuteOperation(
							  ModelServiceId,
							  OperationId,
							  project,
							  contextViewModelList,
							  new List<ViewModel>(),
							  false) as RequirementDialogModel;
					// The selected stereotype is applied only when TryGetSelectedStereoType yields
					// one; otherwise the element keeps the stereotype the service assigned.
					if (result != null && selectTargetDialog.TryGetSelectedStereoType(out EntityId stereoTypeId))
					{
						result.Element.StereoTypeId = stereoTypeId;
					}
					result.IsCreateDerivedRequirementDialog = true;
					result.IsReadOnly = false;
					// Same reference-parent rule as in InitDialog: null unless reference-target
					// selection is on.
					result.ParentIdForCreateReference = selectTargetDialog.IsSelectReferenceTarget ? selectTargetDialog.SelectedReferenceTargetId : null;
					return result;
				}
				finally
				{
					ViewModelService.CursorService.ResetOverrideCursor();
				}
			}

			return null;
		}


		/// <summary>
		/// Executes the command
		/// </summary>
		/// <param name="contextViewModel">The context view model</param>
		/// <param name="contextView">The context view</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// ShowDialog returning true means the selection was confirmed. An open-dialog option
			// that is not offered, or is offered and ticked, leads to a dialog; an offered but
			// unticked option creates the requirements directly.
			try
			{
				var selectTargetDialog = InitSelectTarget(contextViewModel);
				var dialogResult = ViewModelService.ViewService.ShowDialog(selectTargetDialog, contextView);
				if (dialogResult)
				{
					if (!selectTargetDialog.IsOpenDialogSelectable || selectTargetDialog.IsOpenDialog)
					{
						CreateWithFormService.ShowDialog(InitDialog(contextViewModel, selectTargetDialog), contextViewModel);
					}
					else
					{
						CreateWithoutDialog(selectTargetDialog);
					}
				}
				else
				{
					// Only a cancelled selection dialog model is removed from the view model
					// factory here; confirmed ones are left to the branches above.
					ViewModelFactory.RemoveViewModelInstanceFromFactory(selectTargetDialog, true);
				}
			}
			catch (Exception exception)
			{
				ErrorProvider.Instance.AddError(exception);
			}
		}

		/// <summary>
		/// Creates the derived requirement.
		/// </summary>
		/// <param name="selectTargetDialog">The dialog with the selected target and stereotype</param>
		public void CreateWithoutDialog(SelectTargetAndStereoTypeDialogModel selectTargetDialog)
		{
			// Derives without a form: the selected target becomes an entity context, and the
			// context entity is the only context view model. The list is passed by ref, so the
			// extension may replace it.
			var contextEntityIdViewModel = new SimpleElementViewModel();
			contextEntityIdViewModel.Init(DevianceContextEntityId, null);
			var contextViewModelList = new List<ViewModel>() { contextEntityIdViewModel };
			var packageContextViewModel = new EntityContextViewModel();
			packageContextViewModel.Init(selectTargetDialog.SelectedTargetId, null);
			RequirementOnPackageDropExtension.ExecuteDeriveMultipleRequirements(selectTargetDialog, packageContextViewModel, ref contextViewModelList,
				"CreateMultipleDerivedRequirements");
		}

		/// <summary>
		/// Creates the browser filter.
		/// </summary>
		/// <param name="contextEntityId">The context entity id</param>
		/// <returns>The browser filter list</returns>
		static System.Collections.Generic.List<RiaFilter.Filter> GetBrowserFilter(EntityId contextEntityId)
		{
			var filter = new RiaFilter.Filter();
			filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			filter.CollectionName = "*";
			var combinedCondition = new RiaFilter.CombinedCondition();
			combinedCondition.AddSubCondition(new RiaFilter.PredicateCondition()
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
				CombinationOperatorToPreviousCondition = RiaFilter.Operator.OR
			});
			combinedCondition.AddSubCondition(new RiaFilter.PredicateCondition()
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
				CombinationOperatorToPreviousCondition = RiaFilter.Operator.OR
			});
			// This nested group joins the outer chain with OR, and inside it ElementIsInProject is
			// combined with the IPackage check by AND.
			var filterCondition = new RiaFilter.CombinedCondition
			{
				CombinationOperatorToPreviousCondition = RiaFilter.Operator.OR
			};
			filterCondition.AddSubCondition(new RiaFilter.PredicateCondition()
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
			});
			filterCondition.AddSubCondition(new RiaFilter.PredicateCondition()
			{
				PredicateType = "ElementIsInProject",
				CombinationOperatorToPreviousCondition = RiaFilter.Operator.AND
			});
			combinedCondition.AddSubCondition(filterCondition);
			filter.Condition = combinedCondition;

			List<RiaFilter.Filter> filters = new List<RiaFilter.Filter>() { filter };
			filters.AddOrganizationsWithoutTemplatesFilter(contextEntityId);
			filters.AddProjectsWithoutTemplatesFilter(contextEntityId);
			return filters;
		}
	}
}
