using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>BlockAssociationLinkViewModel : Edit Command.</summary>
	[CommandPosition(2300)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class BlockAssociationLinkViewEditCommand : UpdateViewWithDialogCmd<BlockAssociationLinkViewModel, BlockAssociationDialogModel>
	{
		#region Methods

		/// <summary>
		/// Determines whether the code associated to a view model command must be redirected
		/// to another command considering the kind of user click (left or right button)
		/// and the pressed of special keyboard keys.
		/// </summary>
		public override bool IsViewModelCommandRedirected(
			BlockAssociationLinkViewModel contextViewModel, 
			bool areModifierKeysPressed,
			out IViewModelCommand redirectionCommand)
		{
			// Redirection is decided by the semantic element's entity id, so a modifier-key click
			// can route to another command instead of opening the dialog.
			return contextViewModel.IsViewModelCommandRedirected(
				contextViewModel.SemanticElement.EntityId, 
				areModifierKeysPressed,
				out redirectionCommand);
		}

		/// <summary>
		/// Checks if this command is enabled for the specified context viewModel and the specified input viewModel and returns true if the execution should be called asynchronously.
		/// </summary>
		/// <param name="contextViewModel">The context viewModel.</param>
		/// <param name="inputViewModel">The input viewModel.</param>
		/// <returns>Should the execution be asynchronously?</returns>
		protected override bool GetExecuteAsync(BlockAssociationLinkViewModel contextViewModel, BlockAssociationDialogModel inputViewModel)
		{
			bool result = base.GetExecuteAsync(contextViewModel, inputViewModel);
			return result;
		}

		/// <summary>
		/// Executes the command for the specified context viewModel.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(BlockAssociationLinkViewModel contextViewModel, object contextView)
		{
			var association = contextViewModel.BlockAssociation;
			BlockAssociationDialogModel dialogViewModel = ViewModelService.QueryViewModel<BlockAssociationDialogModel>(association);
			// A user without write access still sees the dialog, but read-only.
			dialogViewModel.IsReadOnly = !(dialogViewModel.HasWriteAccessKind);
			// Store initial association end properties
			string firstCardinalityBefore = dialogViewModel.FirstCardinality;
			// Snapshot of both association ends taken before the dialog so changes can be detected
			// after submit; it must happen before ShowDialog because the dialog edits this same
			// model.
			string firstRoleNameBefore = dialogViewModel.FirstRoleName;
			bool firstEndIsNavigableBefore = dialogViewModel.FirstEndIsNavigable;
			string secondCardinalityBefore = dialogViewModel.SecondCardinality;
			string secondRoleNameBefore = dialogViewModel.SecondRoleName;
			bool secondEndIsNavigableBefore = dialogViewModel.SecondEndIsNavigable;
			// Show the dialog
			bool dialogSubmitClicked = ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
			// Cancelling the dialog skips both the update and the reference-property refresh.
			if (dialogSubmitClicked)
			{
				bool execute = GetExecuteAsync(contextViewModel, dialogViewModel);
				// The association is saved first so the reference-property operation below works
				// on the updated ends.
				ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogViewModel, execute);
				// Store current association end properties
				string firstCardinalityAfter = dialogViewModel.FirstCardinality;
				// Read after the update so any values normalised by the query result are what gets
				// compared.
				string firstRoleNameAfter = dialogViewModel.FirstRoleName;
				bool firstEndIsNavigableAfter = dialogViewModel.FirstEndIsNavigable;
				string secondCardinalityAfter = dialogViewModel.SecondCardinality;
				string secondRoleNameAfter = dialogViewModel.SecondRoleName;
				bool secondEndIsNavigableAfter = dialogViewModel.SecondEndIsNavigable;
				// Update only if needed
				if (
					firstCardinalityBefore != firstCardinalityAfter ||
					firstRoleNameBefore != firstRoleNameAfter ||
					firstEndIsNavigableBefore != firstEndIsNavigableAfter ||
					secondCardinalityBefore != secondCardinalityAfter ||
					secondRoleNameBefore != secondRoleNameAfter ||
					secondEndIsNavigableBefore != secondEndIsNavigableAfter)
				{
					// Reference properties are refreshed only when a cardinality, role name or
					// navigability changed; renaming or other edits skip this extra service call.
					UpdateReferenceProperties(contextViewModel.BlockAssociation);
				}
			}
		}

		public void UpdateReferenceProperties(BlockAssociationLinkSemanticViewModel association)
		{
			bool execute = true;
			List<ViewModel> data = new List<ViewModel>();
			// The association is passed as both context and input of the service operation, and
			// runs synchronously since execute is always true here.
			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "UpdateBlockAssociationReferenceProperties", association, association, data, execute);
		}

		public override BlockAssociationDialogModel QueryDialog(BlockAssociationLinkViewModel contextViewModel)
		{
			var association = contextViewModel.BlockAssociation;
			BlockAssociationDialogModel dialogViewModel = ViewModelService.QueryViewModel<BlockAssociationDialogModel>(association);
			// Unlike Execute, write access is read from the dialog's Element here.
			dialogViewModel.IsReadOnly = !(dialogViewModel.Element.HasWriteAccessKind);
			return dialogViewModel;
		}

	    #endregion
	}
}
