/*
 * Opens a requirement or requirement revision in a floating pane as the default command for those
 * entity types. Execute shows a wait cursor, asks Init for the dialog model and opens it, then
 * resets the cursor in a finally block. Init reuses a dialog model already registered under the
 * entity's dialog data id, or queries a new one from the view model service. A newly queried
 * model, or a reused one that is not shown in an open pane, is set read-only before it is
 * returned.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(1300)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
	[DefaultCommand]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class RequirementCommandsOpenRequirementCommand : GenericViewModelCommand
	{
		/// <summary>
		/// Redirection is left to the context view model, given the entity id and the modifier key
		/// state, so the context decides which command runs instead.
		/// </summary>
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, 
			out IViewModelCommand redirectionCommand)
			=> contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);

		public override string RedirectionDescriptionLocalizationKey => "RedirectionDescription_ShowElementWithDefaultDialog";

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The override is reset in the finally block, so the cursor leaves the wait state even
			// when Init or OpenFloatingPane throws.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				var requirementDialogModel = Init(contextViewModel, contextView);
				WpfViewService.PaneService.OpenFloatingPane(requirementDialogModel);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public RequirementDialogModel Init(ViewModel contextViewModel, object contextView)
		{
			// Make sure that we have a RequirementDialogModel viewModel instance even if the BrowserModel does not have one.
			ViewModelFactory.TryGetViewModel<RequirementDialogModel>(null,
				new ViewDataId(typeof(RequirementDialogData), DevianceContextEntityId), out var requirementDialogModel);
			// Null here means TryGetViewModel found no model for this dialog data id, so one is
			// queried for the entity instead.
			if (requirementDialogModel == null)
			{
				requirementDialogModel =
					ViewModelService.QueryViewModel<RequirementDialogModel>(
						DevianceContextEntityId);
				requirementDialogModel.IsReadOnly = true;
			}
			else if (!WpfViewService.PaneService.IsPaneOpened(requirementDialogModel, true))
			{
				// A registered model that is not in an open pane is refreshed first. A model
				// already open is returned unchanged and keeps its current IsReadOnly value.
				ViewModelService.RefreshViewModel(requirementDialogModel);
				requirementDialogModel.IsReadOnly = true;
			}

			return requirementDialogModel;
		}
	}
}
