#region References

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

#endregion

#region Ixtevo

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>ReferenceNodeViewModel : Delete Command.</summary>
	[CommandPosition(1000)]
	[PopupCommand]
	public class ReferenceNodeViewDeleteSymbolCommand : DeleteViewCmd<ReferenceNodeViewModel>
	{
	    #region Methods

		/// <summary>
		/// Checks if this command is enabled for the specified context viewModel and returns true if the execution should be called asynchronously.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>Should the execution be asynchronously?</returns>
		protected override bool GetExecuteAsync(ReferenceNodeViewModel contextViewModel)
		{
			// Defers to the base delete command for the async decision.
			bool result = base.GetExecuteAsync(contextViewModel);
			return result;
		}

		/// <summary>
		/// Checks if this command is enabled for the specified context viewModel.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>This command could be executed?</returns>
		public override bool CanExecute(ReferenceNodeViewModel contextViewModel)
		{
			// Enablement is entirely the base rule.
			return base.CanExecute(contextViewModel);
		}

		/// <summary>
		/// Gets the confirmation caption about the execution of this command.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		/// <returns>The confirmation caption localized message.</returns>
		protected override string GetConfirmCaption(ReferenceNodeViewModel contextViewModel, object contextView)
		{
			string confirmCaption = LocalizationService.Localize("ReferenceNodeViewDeleteSymbolCommand_ConfirmCaption");
			// A result starting with "@" means the resource key was not resolved, so the English
			// caption is used.
			if (confirmCaption.StartsWith("@")) confirmCaption = "Remove element";
			return confirmCaption;
		}

		/// <summary>
		/// Gets the confirmation message about the execution of this command.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		/// <returns>The confirmation message localized message.</returns>
		protected override string GetConfirmQuestion(ReferenceNodeViewModel contextViewModel, object contextView)
		{
			string confirmQuestion = LocalizationService.Localize("ReferenceNodeViewDeleteSymbolCommand_ConfirmQuestion");
			// The fallback keeps the {0} placeholder so string.Format below always has a slot to
			// fill.
			if (confirmQuestion.StartsWith("@")) confirmQuestion = "Are you sure you want to remove {0}?";
			// The reference property name fills the placeholder, so ReferenceProperty must be
			// non-null here.
			return string.Format(confirmQuestion, contextViewModel.ReferenceProperty.Name);
		}

		/// <summary>
		/// Executes the command for the specified context viewModel.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(ReferenceNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	    #endregion
	}
}
#endregion
