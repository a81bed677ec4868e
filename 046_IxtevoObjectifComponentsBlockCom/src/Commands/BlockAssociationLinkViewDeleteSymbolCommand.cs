#region References

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

#endregion

#region Ixtevo

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>BlockAssociationLinkViewModel : Delete Command.</summary>
	[CommandPosition(2200)]
	[PopupCommand]
	public class BlockAssociationLinkViewDeleteSymbolCommand : DeleteViewCmd<BlockAssociationLinkViewModel>
	{
	    #region Methods

		/// <summary>
		/// Checks if this command is enabled for the specified context viewModel and returns true if the execution should be called asynchronously.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>Should the execution be asynchronously?</returns>
		protected override bool GetExecuteAsync(BlockAssociationLinkViewModel contextViewModel)
		{
			// Defers to the base delete command; kept as an override point so the async decision
			// can be specialised for association links without changing callers.
			bool result = base.GetExecuteAsync(contextViewModel);
			return result;
		}

		/// <summary>
		/// Checks if this command is enabled for the specified context viewModel.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>This command could be executed?</returns>
		public override bool CanExecute(BlockAssociationLinkViewModel contextViewModel)
		{
			// Enablement is entirely the base rule; no association-specific condition is added
			// here.
			return base.CanExecute(contextViewModel);
		}

		/// <summary>
		/// Gets the confirmation caption about the execution of this command.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		/// <returns>The confirmation caption localized message.</returns>
		protected override string GetConfirmCaption(BlockAssociationLinkViewModel contextViewModel, object contextView)
		{
			// A result starting with "@" is treated as an unresolved resource key, so the English
			// caption is used instead of showing the raw key to the user.
			string confirmCaption = LocalizationService.Localize("BlockAssociationLinkViewDeleteSymbolCommand_ConfirmCaption");
			if (confirmCaption.StartsWith("@")) confirmCaption = "Remove element";
			return confirmCaption;
		}

		/// <summary>
		/// Gets the confirmation message about the execution of this command.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		/// <returns>The confirmation message localized message.</returns>
		protected override string GetConfirmQuestion(BlockAssociationLinkViewModel contextViewModel, object contextView)
		{
			string confirmQuestion = LocalizationService.Localize("BlockAssociationLinkViewDeleteSymbolCommand_ConfirmQuestion");
			// The fallback keeps the {0} placeholder so the format call below works whether or not
			// the resource was found; a localized text must also keep exactly one such
			// placeholder.
			if (confirmQuestion.StartsWith("@")) confirmQuestion = "Are you sure you want to remove {0}?";
			// The association name fills the placeholder, so BlockAssociation must be non-null
			// when the confirmation is built.
			return string.Format(confirmQuestion, contextViewModel.BlockAssociation.Name);
		}

		/// <summary>
		/// Executes the command for the specified context viewModel.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(BlockAssociationLinkViewModel contextViewModel, object contextView)
		{
			// Deletion itself is done by the base command after the confirmation above.
			base.Execute(contextViewModel, contextView);
		}
	    #endregion
	}
}
#endregion
