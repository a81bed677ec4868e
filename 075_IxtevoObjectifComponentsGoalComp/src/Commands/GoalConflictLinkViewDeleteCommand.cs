/*
 * Deletes a goal conflict link once the user confirms, using a localized caption and question with
 * English fallbacks. Deletion targets the GoalConflictRelationship held by the link view model,
 * not the view model itself. GetExecuteAsync, CanExecute and Execute only forward to DeleteViewCmd
 * unchanged.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using ViewModelService = Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    [CommandPosition(2200)]
    public class GoalConflictLinkViewDeleteCommand : DeleteViewCmd<GoalConflictLinkViewModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(GoalConflictLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override bool CanExecute(GoalConflictLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <inheritdoc />
        protected override string GetConfirmCaption(GoalConflictLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalConflictLinkViewDeleteCommand_ConfirmCaption");
            // A localized result that begins with "@" is not used; the fixed English caption takes
            // its place.
            if (description.StartsWith("@"))
            {
                description = "Delete element";
            }

            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(GoalConflictLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalConflictLinkViewDeleteCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to delete {0}?";
            }

            // The relationship name fills {0}. For a relationship named Budget, the fallback gives
            // "Are you sure you want to delete Budget?". A translation without {0} leaves the name
            // out, and one that uses {1} or higher makes string.Format throw a FormatException.
            return string.Format(description, contextViewModel.GoalConflictRelationship.Name);
        }

        /// <inheritdoc />
        public override void Execute(GoalConflictLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        public override void DeleteViewModel(GoalConflictLinkViewModel contextViewModel, bool executeAsync)
        {
            // The relationship is passed in place of the link view model, together with the
            // caller's async flag and null as the last argument.
            ViewModelService.DeleteViewModel( contextViewModel.GoalConflictRelationship, executeAsync, null);
        }
    }
}
