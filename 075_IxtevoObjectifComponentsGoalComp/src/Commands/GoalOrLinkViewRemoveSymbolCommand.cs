/*
 * Removes a goal OR link once the user confirms, drawing caption and question from localization
 * with English fallbacks. The command carries PopupCommand and leaves DeleteViewModel to
 * DeleteViewCmd, so what is removed is decided by the base handling of the link view model. The
 * execution overrides only delegate to the base.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(2300)]
    [PopupCommand]
    public class GoalOrLinkViewRemoveSymbolCommand : DeleteViewCmd<GoalOrLinkViewModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(GoalOrLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override bool CanExecute(GoalOrLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <inheritdoc />
        protected override string GetConfirmCaption(GoalOrLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalOrLinkViewRemoveSymbolCommand_ConfirmCaption");
            // A result beginning with "@" does not count as a usable translation; the English
            // caption is substituted.
            if (description.StartsWith("@"))
            {
                description = "Remove element";
            }
            
            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(GoalOrLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalOrLinkViewRemoveSymbolCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to remove {0}?";
            }

            // GoalOrRelationship.Name replaces {0}; a relationship named Option A gives "Are you
            // sure you want to remove Option A?". Only {0} may appear in a translation, or
            // string.Format throws.
            return string.Format(description, contextViewModel.GoalOrRelationship.Name);
        }

        /// <inheritdoc />
        public override void Execute(GoalOrLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
