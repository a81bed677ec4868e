/*
 * Supplies the popup command that removes a flow specification symbol. Caption and question are
 * localized, and English "Remove" text is used whenever the lookup returns a string beginning with
 * "@". The question names the FlowSpecification behind the node. CanExecute, GetExecuteAsync and
 * Execute all defer to DeleteViewCmd.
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
    public class FlowSpecificationNodeViewDeleteSymbolCommand : DeleteViewCmd<FlowSpecificationNodeViewModel>
    {
        protected override bool GetExecuteAsync(FlowSpecificationNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(FlowSpecificationNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(FlowSpecificationNodeViewModel contextViewModel, object contextView)
        {
            string text = LocalizationService.Localize("FlowSpecificationNodeViewDeleteSymbolCommand_ConfirmCaption");
            // A leading "@" is taken as a missing translation, so the fixed caption is shown.
            if (text.StartsWith("@"))
            {
                text = "Remove element";
            }
            return text;
        }

        protected override string GetConfirmQuestion(FlowSpecificationNodeViewModel contextViewModel, object contextView)
        {
            string text = LocalizationService.Localize("FlowSpecificationNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (text.StartsWith("@"))
            {
                text = "Are you sure you want to remove {0}?";
            }
            // For example, with the fallback text and a specification named "Fuel", the question
            // reads "Are you sure you want to remove Fuel?".
            return string.Format(text, contextViewModel.FlowSpecification.Name);
        }

        public override void Execute(FlowSpecificationNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
