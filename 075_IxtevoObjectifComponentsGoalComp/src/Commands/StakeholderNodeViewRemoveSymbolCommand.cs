/*
 * Removes a stakeholder node from the diagram after a localized confirmation, with English
 * fallbacks when localization yields an "@"-prefixed result. The command is marked PopupCommand.
 * It leaves DeleteViewModel to DeleteViewCmd, so the base handling of the node view model decides
 * what is removed. GetExecuteAsync, CanExecute and Execute add nothing to the base.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    
    [CommandPosition(1200)] // Commands for nodes should be located on level 1
    [PopupCommand]
    public class StakeholderNodeViewRemoveSymbolCommand : DeleteViewCmd<StakeholderNodeViewModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(StakeholderNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        /// <inheritdoc />
        public override bool CanExecute(StakeholderNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <inheritdoc />
        protected override string GetConfirmCaption(StakeholderNodeViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("StakeholderNodeViewRemoveSymbolCommand_ConfirmCaption");
            // Output beginning with "@" is not used; "Remove element" serves as the caption.
            if (description.StartsWith("@"))
            {
                description = "Remove element";
            }
            
            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(StakeholderNodeViewModel contextViewModel, object contextView)
        { 
            var description = LocalizationService.Localize("StakeholderNodeViewRemoveSymbolCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to remove {0}?";
            }

            // The stakeholder's Name fills {0}, so a stakeholder called Finance gives "Are you
            // sure you want to remove Finance?" with the fallback text. Translations may use only
            // {0}, or string.Format throws.
            return string.Format(description, contextViewModel.Stakeholder.Name);
        }

        /// <inheritdoc />
        public override void Execute(StakeholderNodeViewModel contextViewModel, object contextView)
        {
            // Forwards directly to DeleteViewCmd, which handles confirmation and removal.
            base.Execute(contextViewModel, contextView);
        }
    }
}
