/*
 * A popup command that removes a goal node's symbol through DeleteViewCmd for GoalNodeViewModel.
 * GetExecuteAsync, CanExecute and Execute only call the base class. The class adds a localized
 * caption and question with English fallbacks. The question is filled from Goal.Name rather than a
 * relationship. There is no DeleteViewModel override, so the removal uses the base class's
 * DeleteViewModel.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Position 1500, the lowest of the positioned commands in this namespace, combined with the
    /// PopupCommand attribute.
    /// </summary>
    [CommandPosition(1500)]
    [PopupCommand]
    public class GoalNodeViewRemoveSymbolCommand : DeleteViewCmd<GoalNodeViewModel>
    {
        protected override bool GetExecuteAsync(
            Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel contextViewModel
        ) {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Ermittelt, ob das Command ausgeführt werden kann.
        /// </summary>
        public override bool CanExecute(
            Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel contextViewModel
        ) {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Gibt den Messagebox-Titel für die Abfrage "Sind Sie sicher, ...?" zurück.
        /// </summary>
        protected override string GetConfirmCaption(
            Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel contextViewModel,
            object contextView
        ) {
            string ret = LocalizationService.Localize("GoalNodeViewRemoveSymbolCommand_ConfirmCaption");
            // An "@"-prefixed localized result gives way to "Remove element".
            if (ret.StartsWith("@")) {
                ret = "Remove element";
            }
            return ret;
        }

        /// <summary>
        /// Gibt den Messagebox-Text für die Abfrage "Sind Sie sicher, ...?" zurück.
        /// </summary>
        protected override string GetConfirmQuestion(
            Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel contextViewModel,
            object contextView
        ) {
            string ret = LocalizationService.Localize("GoalNodeViewRemoveSymbolCommand_ConfirmQuestion");
            if (ret.StartsWith("@")) {
                ret = "Are you sure you want to remove {0}?";
            }
            // Uses the node's Goal.Name for {0}; a goal named "Reduce cost" gives "Are you sure
            // you want to remove Reduce cost?" with the fallback.
            return string.Format(ret, contextViewModel.Goal.Name);
        }

        /// <summary>
        /// Führt das Command aus.
        /// </summary>
        public override void Execute(
            Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel contextViewModel,
            object contextView
        ) {
            // Confirmation and removal are both handled by DeleteViewCmd.
            base.Execute(contextViewModel, contextView);
        }
    }
}
