/*
 * Removes a goal owns link after the user confirms, with localized caption and question and
 * English fallbacks. It is marked PopupCommand and does not override DeleteViewModel, so, unlike
 * GoalOwnsLinkViewDeleteCommand, it does not redirect deletion to the OwnsRelationship. The base
 * DeleteViewCmd handles the link view model itself, and the execution overrides only call through
 * to it.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(2300)]
    [PopupCommand]
    public class GoalOwnsLinkViewRemoveSymbolCommand : DeleteViewCmd<GoalOwnsLinkViewModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(GoalOwnsLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override bool CanExecute(GoalOwnsLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <inheritdoc />
        protected override string GetConfirmCaption(GoalOwnsLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalOwnsLinkViewRemoveSymbolCommand_ConfirmCaption");
            // A localized caption starting with "@" is swapped for "Remove element".
            if (description.StartsWith("@"))
            {
                description = "Remove element";
            }
            
            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(GoalOwnsLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalOwnsLinkViewRemoveSymbolCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to remove {0}?";
            }

            // {0} takes OwnsRelationship.Name; for a relationship named Team X, the fallback gives
            // "Are you sure you want to remove Team X?". A translation with placeholders beyond
            // {0} makes string.Format throw.
            return string.Format(description, contextViewModel.OwnsRelationship.Name);
        }

        /// <inheritdoc />
        public override void Execute(GoalOwnsLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
