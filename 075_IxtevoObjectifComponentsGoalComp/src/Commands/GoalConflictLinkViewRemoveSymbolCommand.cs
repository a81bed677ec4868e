/*
 * Removes a goal conflict link after confirmation, with localized caption and question text and
 * English fallbacks. Unlike the delete command for the same link type, it carries PopupCommand and
 * does not override DeleteViewModel. Removal therefore follows DeleteViewCmd's own handling of the
 * link view model. The GetExecuteAsync, CanExecute and Execute overrides only call the base.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(2300)]
    [PopupCommand]
    public class GoalConflictLinkViewRemoveSymbolCommand : DeleteViewCmd<GoalConflictLinkViewModel>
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
            var description = LocalizationService.Localize("GoalConflictLinkViewRemoveSymbolCommand_ConfirmCaption");
            // Text starting with "@" is dropped in favour of the built-in English caption.
            if (description.StartsWith("@"))
            {
                description = "Remove element";
            }
            
            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(GoalConflictLinkViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalConflictLinkViewRemoveSymbolCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to remove {0}?";
            }

            // {0} receives GoalConflictRelationship.Name. With the fallback and a relationship
            // named Budget, this gives "Are you sure you want to remove Budget?". Placeholders
            // above {0} in a translation make string.Format throw.
            return string.Format(description, contextViewModel.GoalConflictRelationship.Name);
        }

        /// <inheritdoc />
        public override void Execute(GoalConflictLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
