/*
 * Deletes a goal owns link after a localized confirmation, using English text when localization
 * yields an "@"-prefixed value. DeleteViewModel redirects the deletion to the OwnsRelationship
 * referenced by the link view model. All other overrides leave DeleteViewCmd's behaviour
 * unchanged.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using ViewModelService = Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    [CommandPosition(2200)]
    public class GoalOwnsLinkViewDeleteCommand : DeleteViewCmd<GoalOwnsLinkViewModel>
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
            var description = LocalizationService.Localize("GoalOwnsLinkViewDeleteCommand_ConfirmCaption");
            // Values beginning with "@" are not treated as translations; "Delete element" is used
            // instead.
            if (description.StartsWith("@"))
            {
                description = "Delete element";
            }

            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(GoalOwnsLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalOwnsLinkViewDeleteCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to delete {0}?";
            }

            // OwnsRelationship.Name is placed at {0}; for a relationship named Team X the fallback
            // reads "Are you sure you want to delete Team X?". Only {0} is supplied, so higher
            // placeholders make string.Format throw.
            return string.Format(description, contextViewModel.OwnsRelationship.Name);
        }

        /// <inheritdoc />
        public override void Execute(GoalOwnsLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        public override void DeleteViewModel(GoalOwnsLinkViewModel contextViewModel, bool executeAsync)
        {
            // The OwnsRelationship is what gets deleted, passed with the caller's executeAsync
            // flag and null as the final argument.
            ViewModelService.DeleteViewModel( contextViewModel.OwnsRelationship, executeAsync, null);
        }
    }
}
