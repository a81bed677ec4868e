/*
 * Creates a use case slice from a use case slice story. The user picks a target in a select-target
 * dialog, and then CreateSlice on the use case slicing service runs synchronously. QueryDialog
 * builds that dialog in InitSelectTarget: it asks the setting service for a dialog seeded with the
 * Requirement entity type, limits targets to packages and requires create access.
 * GetInputViewModels passes only the settings entry for the chosen target. CanExecute also checks
 * create rights on the UseCaseSlice stereotype when that stereotype is cached.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[CommandContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseSliceStoryViewModel")]
	public class
		UseCaseStoryCommandsCreateUseCaseSliceCommand : ExecuteWithDialogCmd<ViewModel, SelectTargetDialogModel>
	{
		/// <summary>
		/// Service and operation that build the select-target dialog with its stored settings.
		/// </summary>
		private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
		private const string QuerySelectTargetOperationId = "QuerySelectTargetWithSettings";

		protected override string ModelServiceId => "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.UseCaseSlicingService";
		protected override string OperationId => "CreateSlice";

		public override SelectTargetDialogModel QueryDialog(ViewModel contextViewModel)
		{
			return InitSelectTarget(contextViewModel);
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel,
			SelectTargetDialogModel dialogModel)
		{
			IList<ViewModel> viewModels = new List<ViewModel>();
			// Only the settings entry whose TargetId matches the chosen target is sent. If none
			// matches, CreateSlice receives an empty list.
			var selectSetting = dialogModel.SettingElementViews.FirstOrDefault(se => se.TargetId == dialogModel.SelectedTargetId);
			if (selectSetting != null)
			{
				viewModels.Add(selectSetting);
			}

			return viewModels;
		}

		/// <summary>
		/// Always false, so the slicing operation runs synchronously.
		/// </summary>
		protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectTargetDialogModel inputViewModel)
		{
			return false;
		}

		public SelectTargetDialogModel InitSelectTarget(ViewModel contextViewModel)
		{
			// The wait cursor is reset in the finally block, even when the setting service call
			// throws.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				var input = new SelectTargetSettingViewModel();
				input.InitNew(null);
				// The setting input is named after the Requirement entity wrapper type.
				input.Name = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

				// The dialog is built for the parent of the context view model, not for the story
				// itself.
				var dialogModel = (SelectTargetDialogModel)ViewModelService.ExecuteOperation(SettingServiceId,
					QuerySelectTargetOperationId, contextViewModel.ParentViewModel, input, System.Linq.Enumerable.Empty<Filter>(), System.Linq.Enumerable.Empty<ViewModel>());

				// Only elements of type IPackage, in any collection, can be offered as a target.
				dialogModel.SelectTargetFilter = GetTypeFilter();

				dialogModel.RequiredAccessKind = AccessKind.Create;

				// A preselected target without create access is cleared, so the user has to pick a
				// target where a Requirement can be created.
				if (!dialogModel.SelectedTargetId.HasCreateAccessKind())
				{
					dialogModel.SelectedTargetId = null;
				}

				return dialogModel;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		private static Filter GetTypeFilter()
		{
			var filter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
			};
			var condition = new CombinedCondition();
			condition.AddSubCondition(new PredicateCondition
				{ PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
			filter.Condition = condition;

			return filter;
		}

		/// <summary>
		/// The result is false if the base check fails.
		/// </summary>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			var entityVm = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache("UseCaseSlice");
		
			// When the UseCaseSlice stereotype is not in the cache, or there is no context, only
			// the base check applies and the create-access checks are skipped.
			if (entityVm == null || contextViewModel == null)
				return base.CanExecute(contextViewModel);

			// Otherwise create access is needed on the context and for a Requirement of the
			// UseCaseSlice stereotype, looked up by the stereotype's entity id.
			return base.CanExecute(contextViewModel)
					&& contextViewModel.HasCreateAccessKind
					&& ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", entityVm.EntityId.Id);
		}
	}
}
