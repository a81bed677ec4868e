/*
 * Removes a requirement internal block diagram symbol through the inherited delete flow and
 * supplies only the confirmation caption and question. Both texts are localized under this
 * command's own keys. When the localized value starts with '@', a built-in English text is used
 * instead. The question names the internal block diagram being removed.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(1500)]
    [PopupCommand]
    public class RequirementInternalBlockDiagramNodeViewRemoveSymbolCommand
         : DeleteViewCmd<RequirementInternalBlockDiagramNodeViewModel>
    {
        protected override bool GetExecuteAsync(RequirementInternalBlockDiagramNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(RequirementInternalBlockDiagramNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(
            RequirementInternalBlockDiagramNodeViewModel contextViewModel,
            object contextView)
        {
            var caption = LocalizationService.Localize("RequirementInternalBlockDiagramNodeViewRemoveSymbolCommand_ConfirmCaption");

            // Any result that starts with '@' is replaced, so a real localized caption must not
            // begin with that character.
            if (caption.StartsWith("@"))
            {
                caption = "Remove element";
            }

            return caption;
        }

        protected override string GetConfirmQuestion(
            RequirementInternalBlockDiagramNodeViewModel contextViewModel,
            object contextView)
        {
            var question = LocalizationService.Localize("RequirementInternalBlockDiagramNodeViewRemoveSymbolCommand_ConfirmQuestion");

            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to remove {0}?";
            }

            // The text is used as a format string, and {0} receives the internal block diagram
            // name. For a diagram named Engine, the fallback becomes 'Are you sure you want to
            // remove Engine?'. A localized text without {0} simply omits the name.
            return string.Format(
                question,
                contextViewModel.InternalBlockDiagram.Name);
        }

        public override void Execute(RequirementInternalBlockDiagramNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
