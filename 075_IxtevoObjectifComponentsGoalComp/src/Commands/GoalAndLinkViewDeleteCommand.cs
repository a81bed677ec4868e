/*
 * A delete command for GoalAndLinkViewModel built on DeleteViewCmd, whose GetExecuteAsync,
 * CanExecute and Execute overrides only call the base class. The class supplies the confirmation
 * caption and question from LocalizationService, with English fallbacks. It also overrides
 * DeleteViewModel so that the deletion targets the view model's GoalAndRelationship.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Position 1800; the other positioned commands in this namespace use 1500, 1900 and 2200.
    /// </summary>
    [CommandPosition(1800)]
    public class GoalAndLinkViewDeleteCommand : DeleteViewCmd<GoalAndLinkViewModel>
    {
        protected override bool GetExecuteAsync(GoalAndLinkViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(GoalAndLinkViewModel contextViewModel) {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(GoalAndLinkViewModel contextViewModel, object contextView) {
            string ret = LocalizationService.Localize("GoalAndLinkViewDeleteCommand_ConfirmCaption");
            // A localized result beginning with "@" is replaced by the built-in English caption;
            // any other result is returned unchanged.
            if (ret.StartsWith("@")) {
                ret = "Delete element";
            }
            return ret;
        }

        protected override string GetConfirmQuestion(GoalAndLinkViewModel contextViewModel, object contextView) {
            string ret = LocalizationService.Localize("GoalAndLinkViewDeleteCommand_ConfirmQuestion");
            if (ret.StartsWith("@")) {
                ret = "Are you sure you want to delete {0}?";
            }
            // The {0} placeholder receives GoalAndRelationship.Name; with the fallback text, a
            // name "Goal A" gives "Are you sure you want to delete Goal A?".
            return string.Format(ret, contextViewModel.GoalAndRelationship.Name);
        }

        public override void Execute(GoalAndLinkViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Löscht das entsprechende ViewModel.
        /// </summary>
        public override void DeleteViewModel(GoalAndLinkViewModel contextViewModel, bool executeAsync) {
            // Passes GoalAndRelationship instead of the view model itself, together with the
            // caller's executeAsync flag and null as the last argument.
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.DeleteViewModel(contextViewModel.GoalAndRelationship, executeAsync, null);
        }
    }
}
