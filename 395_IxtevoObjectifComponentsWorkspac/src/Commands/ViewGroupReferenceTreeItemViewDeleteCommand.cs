/*
 * Deletes a view group reference tree item after the user confirms. The caption and question are
 * localized templates filled with the item's name. Async mode, the enable check and execution are
 * passed unchanged to the delete base command.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(800)]
	public class ViewGroupReferenceTreeItemViewDeleteCommand : DeleteViewCmd<ViewGroupReferenceTreeItemViewModel>
	{
		protected override bool GetExecuteAsync(ViewGroupReferenceTreeItemViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ViewGroupReferenceTreeItemViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ViewGroupReferenceTreeItemViewModel contextViewModel, object contextView)
		{
			// string.Format gets one argument, the item name, so the localized template may use
			// only placeholder 0; a higher index throws a FormatException.
			return string.Format(LocalizationService.Localize("ViewGroupReferenceTreeItemViewDeleteCommand_ConfirmCaption"), (contextViewModel.Name));
		}

		protected override string GetConfirmQuestion(ViewGroupReferenceTreeItemViewModel contextViewModel, object contextView)
		{
			// The question template follows the same rule as the caption: only placeholder 0,
			// filled with the item name.
			return string.Format(LocalizationService.Localize("ViewGroupReferenceTreeItemViewDeleteCommand_ConfirmQuestion"), (contextViewModel.Name));
		}

		public override void Execute(ViewGroupReferenceTreeItemViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}    
    }
}
