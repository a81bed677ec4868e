namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Globalization;

    /// <summary>
    /// Popup command that removes a goal-derived relation symbol from the diagram; the confirmation
    /// text comes from localization, with English fallbacks.
    /// </summary>
    [CommandPosition(2000)]
    [PopupCommand]
    public class GoalDerivedReqLinkViewRemoveSymbolCommand : DeleteViewCmd<GoalDerivedReqLinkViewModel>
    {
        /// <summary>
        /// Test if the command can be executed asynchronously
        /// </summary>
        /// <param name="contextViewModel">contextViewModel</param>
        /// <returns>The value of the base implementation.</returns>
        protected override bool GetExecuteAsync(GoalDerivedReqLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Test if the command can be executed.
        /// </summary>
        /// <param name="contextViewModel">contextViewModel.</param>
        /// <returns>true if the command can be executed.</returns>
        public override bool CanExecute(GoalDerivedReqLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Confirmation header
        /// </summary>
        /// <param name="contextViewModel">contextViewModel</param>
        /// <param name="contextView">contextView</param>
        /// <returns>The localized string "Delete element".</returns>
        protected override string GetConfirmCaption(GoalDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            // The key is specific to this command, so each delete command can be translated
            // separately.
            string result = LocalizationService.Localize("GoalDerivedReqLinkViewRemoveSymbolCommand_ConfirmCaption");
            // A result starting with "@" (case-insensitive check) is taken as an unresolved
            // localization key, so the English caption is used instead.
            if (result.StartsWith("@", true, CultureInfo.CurrentCulture))
            {
                result = "Delete element";
            }

            return result;
        }

        /// <summary>
        /// Text for the confirm dialog.
        /// </summary>
        /// <param name="contextViewModel">GoalDerivedReqLinkViewModel</param>
        /// <param name="contextView">contextView</param>
        /// <returns>localized string at designation "Are you sure you want to delete {0}".</returns>
        protected override string GetConfirmQuestion(GoalDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            // Localized question template; it must keep a single {0} placeholder, which
            // string.Format fills with the relationship name.
            string result = LocalizationService.Localize("GoalDerivedReqLinkViewRemoveSymbolCommand_ConfirmQuestion");
            // A result starting with "@" means no translation was found, so the English template
            // below is used.
            if (result.StartsWith("@", true, CultureInfo.CurrentCulture))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // GoalDeriveReqRshp must be non-null here, or reading Name throws before the dialog is
            // shown.
            return string.Format(result, contextViewModel.GoalDeriveReqRshp.Name);
        }

        /// <summary>
        /// Execution of the command and removal of the symbol from the diagram.
        /// </summary>
        /// <param name="contextViewModel">The entity view model the command operates on.</param>
        /// <param name="contextView">The view the command was activated for. May be null.</param>
        public override void Execute(GoalDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            // The removal itself is done by the base delete command after confirmation.
            base.Execute(contextViewModel, contextView);
        }
    }
}
