namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Globalization;

    /// <summary>
    /// Popup variant that removes only the use-case-derived link symbol, using the base
    /// DeleteViewCmd deletion.
    /// </summary>
    [CommandPosition(2200)]
    [PopupCommand]
    public class UseCaseDerivedReqLinkViewRemoveSymbolCommand : DeleteViewCmd<UseCaseDerivedReqLinkViewModel>
    {
        /// <summary>
        /// Test if the command can be executed asynchronously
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
            string result = LocalizationService.Localize("UseCaseDerivedReqLinkViewRemoveSymbolCommand_ConfirmCaption");
            // A result starting with "@" marks a missing translation, so the English caption is
            // used.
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
            string result = LocalizationService.Localize("UseCaseDerivedReqLinkViewRemoveSymbolCommand_ConfirmQuestion");
            // Fallback template for a missing translation; the template must contain the {0}
            // placeholder.
            if (result.StartsWith("@", true, CultureInfo.CurrentCulture))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // Reads the relationship name; this throws if UseCaseDerivedReqRshp is null.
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
    }
}
