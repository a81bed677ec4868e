/*
 * A popup command that removes the symbol of a GoalAndLinkViewModel through DeleteViewCmd. Its
 * GetExecuteAsync, CanExecute and Execute overrides only call the base class. The only added logic
 * is the localized confirmation caption and question, each with an English fallback. There is no
 * DeleteViewModel override here, so the removal itself uses the base class's DeleteViewModel.
 * GoalAndLinkViewDeleteCommand instead deletes GoalAndRelationship through ViewModelService.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Position 1900 places this command just after GoalAndLinkViewDeleteCommand (1800);
    /// PopupCommand is applied in addition.
    /// </summary>
    [CommandPosition(1900)]
    [PopupCommand]
    public class GoalAndLinkViewRemoveSymbolCommand : DeleteViewCmd<GoalAndLinkViewModel>
    {
        protected override bool GetExecuteAsync(
            Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalAndLinkViewModel contextViewModel
        ) {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Ermittelt, ob das Command ausgeführt werden kann.
        /// </summary>
        public override bool CanExecute(
            Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalAndLinkViewModel contextViewModel
        ) {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Gibt den Messagebox-Titel für die Abfrage "Sind Sie sicher, ...?" zurück.
        /// </summary>
        protected override string GetConfirmCaption(
            Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalAndLinkViewModel contextViewModel,
            object contextView
        ) {
            string ret = LocalizationService.Localize("GoalAndLinkViewRemoveSymbolCommand_ConfirmCaption");
            // A result beginning with "@" is replaced by the English "Remove element"; any other
            // localized caption is returned as is.
            if (ret.StartsWith("@")) {
                ret = "Remove element";
            }
            return ret;
        }

        /// <summary>
        /// Gibt den Messagebox-Text für die Abfrage "Sind Sie sicher, ...?" zurück.
        /// </summary>
        protected override string GetConfirmQuestion(
            Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalAndLinkViewModel contextViewModel,
            object contextView
        ) {
            string ret = LocalizationService.Localize("GoalAndLinkViewRemoveSymbolCommand_ConfirmQuestion");
            if (ret.StartsWith("@")) {
                ret = "Are you sure you want to remove {0}?";
            }
            // The goal-and-relationship name fills {0}; for example, "Link 1" gives "Are you sure
            // you want to remove Link 1?" when the fallback applies.
            return string.Format(ret, contextViewModel.GoalAndRelationship.Name);
        }

        /// <summary>
        /// Führt das Command aus.
        /// </summary>
        public override void Execute(
            Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalAndLinkViewModel contextViewModel,
            object contextView
        ) {
            // Everything after the confirmation, including which view model is removed, is left to
            // DeleteViewCmd.
            base.Execute(contextViewModel, contextView);
        }
    }
}
