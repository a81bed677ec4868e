/*
 * Removes the selected file product attachment from the requirement dialog's list of attach
 * relationships. CanExecute and Execute both require a non-null SelectedFileProduct.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	///     Available in dialog in diagram
	/// </summary>
	[CommandPosition(6600)]
	[CommandRequiredAccessRight(AccessKind.Delete)]
	[IsSessionContextIndependent]
	public class RequirementDialogRemoveRequirementAttachRshipCommand : ViewModelCommand<RequirementDialogModel>
	{
		public override void Execute(RequirementDialogModel contextViewModel, object contextView)
		{
			if (contextViewModel.SelectedFileProduct != null)
			{
				contextViewModel.RemoveItemFromChildRequirementAttachRships(contextViewModel.SelectedFileProduct);
			}
		}

		public override bool CanExecute(RequirementDialogModel contextViewModel)
		{
			// The base checks must also pass; the command is disabled while no file product is
			// selected.
			return base.CanExecute(contextViewModel) && contextViewModel.SelectedFileProduct != null;
		}
	}
}
