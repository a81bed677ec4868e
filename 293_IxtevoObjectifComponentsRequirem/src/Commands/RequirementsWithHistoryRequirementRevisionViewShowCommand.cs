/*
 * Default command on a requirement revision row that shows that history entry's requirement dialog
 * as a read-only floating pane. CanExecute limits it to sessions that create revisions.
 * QueryViewModelToProceed loads the RequirementDialogModel for the entry's
 * ElementHistoryEntryView. ShowView opens that model through the pane service rather than as a
 * dialog.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(800)]
	[DefaultCommand]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class RequirementsWithHistoryRequirementRevisionViewShowCommand : ProceedToNextViewCmd<RequirementsWithHistoryRequirementRevisionViewModel, RequirementDialogModel>
	{

		public override bool CanExecute(RequirementsWithHistoryRequirementRevisionViewModel contextViewModel)
		{
			// The result is false unless the session is an ObjectifSessionInfo with
			// CreateRevisions set and the base check also passes.
			bool createRevisions = false;
			if (ViewModelService.SessionInfo is ObjectifSessionInfo objectifSessionInfo)
			{
				createRevisions = objectifSessionInfo.CreateRevisions;
			}
			return base.CanExecute(contextViewModel) && createRevisions;
		}

		///<inheritdoc/>
		public override RequirementDialogModel QueryViewModelToProceed(RequirementsWithHistoryRequirementRevisionViewModel contextViewModel)
		{
			var viewModel = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.ElementHistoryEntryView);

			// The loaded dialog is set read-only before it is returned for display.
			viewModel.IsReadOnly = true;
			return viewModel;
		}

		/// <inheritdoc/>
		protected override void ShowView(RequirementDialogModel viewModelToShow)
		{
			WpfViewService.PaneService.OpenFloatingPane(viewModelToShow);
		}
	}
}
