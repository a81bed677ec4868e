/*
 * Supplies the popup command that removes a flow port symbol. Its confirmation caption and
 * question are localized, with English "Remove" wording as the fallback when the lookup starts
 * with "@". The question inserts the name of the underlying FlowPort. Deciding whether the command
 * may run and carrying out the removal are left to DeleteViewCmd.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [PopupCommand, CommandPosition(900)]
    public class FlowPortNodeViewDeleteSymbolCommand : DeleteViewCmd<FlowPortNodeViewModel>
    {
        protected override bool GetExecuteAsync(FlowPortNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(FlowPortNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(FlowPortNodeViewModel contextViewModel, object contextView)
        {
            string text = LocalizationService.Localize("FlowPortNodeViewDeleteSymbolCommand_ConfirmCaption");
            // An "@" prefix signals an unresolved localization key, so the English fallback
            // applies.
            if (text.StartsWith("@"))
            {
                text = "Remove element";
            }
            return text;
        }

        protected override string GetConfirmQuestion(FlowPortNodeViewModel contextViewModel, object contextView)
        {
            string text = LocalizationService.Localize("FlowPortNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (text.StartsWith("@"))
            {
                text = "Are you sure you want to remove {0}?";
            }
            // The name is read through FlowPort, so the view model must have its FlowPort set
            // before the question is built.
            return string.Format(text, contextViewModel.FlowPort.Name);
        }

        public override void Execute(FlowPortNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
