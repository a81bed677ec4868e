/*
 * Two commands on an item flow link that show or hide its source, target and edge labels together,
 * then write the change back through the view-model service. Their CanExecute checks mirror each
 * other: a link with some labels visible and others hidden offers both commands, while one with
 * all three visible offers only hide.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	#region Commands

	#region ViewModelCommands

	/// <summary>
	/// Displays all item flow captions
	/// </summary>
	[CommandPosition(2500)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class ItemFlowLinkViewShowCaptionsCommand : ViewModelCommand<ItemFlowLinkViewModel>
	{
		#region ViewModelCommand<ItemFlowLinkViewModel> Members

		public override bool CanExecute(ItemFlowLinkViewModel contextViewModel)
		{
			// Available when the link exists and at least one of the three labels is hidden. For
			// example, source and edge visible but target hidden gives true.
			return contextViewModel != null && (!contextViewModel.IsSourceLabelVisible 
				|| !contextViewModel.IsTargetLabelVisible 
				|| !contextViewModel.IsEdgeLabelVisible);
		}

		public override void Execute(ItemFlowLinkViewModel contextViewModel, object contextView)
		{
			contextViewModel.IsSourceLabelVisible = true;
			contextViewModel.IsTargetLabelVisible = true;
			contextViewModel.IsEdgeLabelVisible = true;
            // The same link is passed both as the model to update and as the one whose query
            // result is refreshed.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
		}

		#endregion
	}

	/// <summary>
	/// Hides all item flow captions
	/// </summary>
	[CommandPosition(2600)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class ItemFlowLinkViewHideCaptionsCommand : ViewModelCommand<ItemFlowLinkViewModel>
	{
		#region ViewModelCommand<ItemFlowLinkViewModel> Members

		public override bool CanExecute(ItemFlowLinkViewModel contextViewModel)
		{
			// Available when at least one label is visible; with all three hidden it gives false,
			// leaving only the show command.
			return contextViewModel != null && (contextViewModel.IsTargetLabelVisible 
				|| contextViewModel.IsSourceLabelVisible 
				|| contextViewModel.IsEdgeLabelVisible);
		}

		public override void Execute(ItemFlowLinkViewModel contextViewModel, object contextView)
		{
			contextViewModel.IsSourceLabelVisible = false;
			contextViewModel.IsTargetLabelVisible = false;
			contextViewModel.IsEdgeLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
		}

		#endregion
	}

	#endregion

	#endregion Commands
}
