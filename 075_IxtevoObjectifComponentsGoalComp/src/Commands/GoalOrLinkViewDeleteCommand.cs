/*
 * A delete command for GoalOrLinkViewModel, built on DeleteViewCmd, that follows the same
 * structure as GoalAndLinkViewDeleteCommand but works on GoalOrRelationship. GetExecuteAsync,
 * CanExecute and Execute only call the base class. The caption and question come from
 * LocalizationService with English fallbacks. DeleteViewModel hands GoalOrRelationship to
 * ViewModelService instead of the view model.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Objectif.Components.CoreComponent.CoreViewServices;

    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Position 2200, the highest of the positioned commands in this namespace.
    /// </summary>
    [CommandPosition(2200)]
    public class GoalOrLinkViewDeleteCommand : DeleteViewCmd<GoalOrLinkViewModel>
    {
        protected override bool GetExecuteAsync(GoalOrLinkViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(GoalOrLinkViewModel contextViewModel) {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(GoalOrLinkViewModel contextViewModel, object contextView) {
            string ret = LocalizationService.Localize("GoalOrLinkViewDeleteCommand_ConfirmCaption");
            // A localized result beginning with "@" is replaced by "Delete element".
            if (ret.StartsWith("@")) {
                ret = "Delete element";
            }
            return ret;
        }

        protected override string GetConfirmQuestion(GoalOrLinkViewModel contextViewModel, object contextView) {
            string ret = LocalizationService.Localize("GoalOrLinkViewDeleteCommand_ConfirmQuestion");
            if (ret.StartsWith("@")) {
                ret = "Are you sure you want to delete {0}?";
            }
            // {0} is filled with GoalOrRelationship.Name, e.g. "Or 1" gives "Are you sure you want
            // to delete Or 1?".
            return string.Format(ret, contextViewModel.GoalOrRelationship.Name);
        }

        public override void Execute(GoalOrLinkViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Löscht das entsprechende ViewModel.
        /// </summary>
        public override void DeleteViewModel(GoalOrLinkViewModel contextViewModel, bool executeAsync) {
            // Deletes the GoalOrRelationship object, passing the caller's executeAsync flag and
            // null as the last argument.
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.DeleteViewModel(contextViewModel.GoalOrRelationship, executeAsync, null);
        }
    }
}
