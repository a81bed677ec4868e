namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Globalization;

    /// <summary>
    /// Delete command for a use-case-derived link; unlike the remove-symbol variant, it deletes the
    /// underlying relationship, not the view model itself.
    /// </summary>
    [CommandPosition(2100)]
    public class UseCaseDerivedReqLinkViewDeleteCommand : DeleteViewCmd<UseCaseDerivedReqLinkViewModel>
    {
        /// <summary>
        /// Test if the command can be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">contextViewModel</param>
        /// <returns>The value of the base implementation.</returns>
        protected override bool GetExecuteAsync(UseCaseDerivedReqLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Test if the command can be executed.
        /// </summary>
        /// <param name="contextViewModel">UseCaseDerivedReqLinkViewModel.</param>
        /// <returns>true if the command can be executed.</returns>
        public override bool CanExecute(UseCaseDerivedReqLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Confirmation header
        /// </summary>
        /// <param name="contextViewModel">UseCaseDerivedReqLinkViewModel</param>
        /// <param name="contextView">contextView</param>
        /// <returns>The localized string "Delete element".</returns>
        protected override string GetConfirmCaption(UseCaseDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("UseCaseDerivedReqLinkViewDeleteCommand_ConfirmCaption");
            // A result starting with "@" is treated as an unresolved localization key, and the
            // English caption is used instead.
            if (result.StartsWith("@", true, CultureInfo.CurrentCulture))
            {
                result = "Delete element";
            }

            return result;
        }

        /// <summary>
        /// Text for the confirm dialog.
        /// </summary>
        /// <param name="contextViewModel">UseCaseDerivedReqLinkViewModel</param>
        /// <param name="contextView">contextView</param>
        /// <returns>localized string at designation "Are you sure you want to delete {0}".</returns>
        protected override string GetConfirmQuestion(UseCaseDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("UseCaseDerivedReqLinkViewDeleteCommand_ConfirmQuestion");
            // Same fallback: an unresolved key yields the English template with one {0}
            // placeholder.
            if (result.StartsWith("@", true, CultureInfo.CurrentCulture))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // Formats with the relationship's name, so UseCaseDerivedReqRshp must be set before
            // the confirmation is built.
            return string.Format(result, contextViewModel.UseCaseDerivedReqRshp.Name);
        }

        /// <summary>
        /// Execution of all commands.
        /// </summary>
        /// <param name="contextViewModel">UseCaseDerivedReqLinkViewModel</param>
        /// <param name="contextView">contextView</param>
        public override void Execute(UseCaseDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Delete a relation 
        /// </summary>
        /// <param name="contextViewModel">context ViewModel</param>
        /// <param name="executeAsync">True to execute asynchronously.</param>
        public override void DeleteViewModel(UseCaseDerivedReqLinkViewModel contextViewModel, bool executeAsync)
        {
            // The relationship view model is passed instead of the link symbol, so the model
            // relation is deleted and the symbol goes with it; the async flag from the base is
            // passed through.
            ViewModelService.DeleteViewModel(contextViewModel.UseCaseDerivedReqRshp, executeAsync);
        }
    }
}
