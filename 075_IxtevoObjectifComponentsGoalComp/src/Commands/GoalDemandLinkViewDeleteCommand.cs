/*
 * Deletes a goal demand link after a localized confirmation, falling back to English text where
 * localization yields an "@"-prefixed result. The actual deletion goes to the
 * GoalDemandRelationship behind the link rather than to the link view model. The other overrides
 * add nothing to DeleteViewCmd.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using ViewModelService = Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    [CommandPosition(2100)] // Commands for rows should be located on level 2
    public class GoalDemandLinkViewDeleteCommand : DeleteViewCmd<GoalDemandLinkViewModel>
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
            var description = LocalizationService.Localize("GoalDemandLinkViewDeleteCommand_ConfirmCaption");
            // Any localized value beginning with "@" is replaced by the English caption below.
            if (description.StartsWith("@"))
            {
                description = "Delete element";
            }

            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(GoalDemandLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalDemandLinkViewDeleteCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to delete {0}?";
            }

            // GoalDemandRelationship.Name is inserted at {0}. For a relationship named Delivery,
            // the fallback reads "Are you sure you want to delete Delivery?". A translation
            // lacking {0} omits the name.
            return string.Format(description, contextViewModel.GoalDemandRelationship.Name);
        }

        /// <inheritdoc />
        public override void Execute(GoalDemandLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        public override void DeleteViewModel(GoalDemandLinkViewModel contextViewModel, bool executeAsync)
        {
            // The relationship, not the view model, is handed to ViewModelService, together with
            // the caller's executeAsync flag and a null third argument.
            ViewModelService.DeleteViewModel( contextViewModel.GoalDemandRelationship, executeAsync, null);
        }
    }
}
