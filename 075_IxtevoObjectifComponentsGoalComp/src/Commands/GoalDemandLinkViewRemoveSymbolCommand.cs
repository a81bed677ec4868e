/*
 * Removes a goal demand link after a localized confirmation with English fallbacks. The command is
 * marked PopupCommand. Because DeleteViewModel is not overridden, removal uses DeleteViewCmd's
 * default handling of the link view model rather than deleting the relationship directly. The
 * remaining overrides simply call the base.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(2200)]
    [PopupCommand]
    public class GoalDemandLinkViewRemoveSymbolCommand : DeleteViewCmd<GoalDemandLinkViewModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(GoalDemandLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override bool CanExecute(GoalDemandLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <inheritdoc />
        protected override string GetConfirmCaption(GoalDemandLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalDemandLinkViewRemoveSymbolCommand_ConfirmCaption");
            // An "@"-prefixed localization result is rejected and the English caption is used
            // instead.
            if (description.StartsWith("@"))
            {
                description = "Remove element";
            }
            
            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(GoalDemandLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalDemandLinkViewRemoveSymbolCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to remove {0}?";
            }

            // {0} is filled with GoalDemandRelationship.Name, e.g. "Are you sure you want to
            // remove Delivery?" for the fallback text. Extra placeholders in a translation cause
            // string.Format to throw.
            return string.Format(description, contextViewModel.GoalDemandRelationship.Name);
        }

        /// <inheritdoc />
        public override void Execute(GoalDemandLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
