/*
 * Removes a requirement block diagram symbol through the inherited delete flow and supplies only
 * the confirmation caption and question. Both texts come from localization. When the localized
 * value starts with '@', a built-in English text is used instead. The question names the block
 * diagram being removed.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(1500)]
    [PopupCommand]
    public class RequirementBlockDiagramNodeViewRemoveSymbolCommand
         : DeleteViewCmd<RequirementBlockDiagramNodeViewModel>
    {
        protected override bool GetExecuteAsync(RequirementBlockDiagramNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(RequirementBlockDiagramNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(
            RequirementBlockDiagramNodeViewModel contextViewModel,
            object contextView)
        {
            var caption = LocalizationService.Localize("RequirementBlockDiagramNodeViewRemoveSymbolCommand_ConfirmCaption");

            // Any result that starts with '@' is replaced, so a real localized caption must not
            // begin with that character.
            if (caption.StartsWith("@"))
            {
                caption = "Remove element";
            }

            return caption;
        }

        protected override string GetConfirmQuestion(
            RequirementBlockDiagramNodeViewModel contextViewModel,
            object contextView)
        {
            var question = LocalizationService.Localize("RequirementBlockDiagramNodeViewRemoveSymbolCommand_ConfirmQuestion");

            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to remove {0}?";
            }

            // The text is used as a format string, and {0} receives the block diagram name. For a
            // diagram named Overview, the fallback becomes 'Are you sure you want to remove
            // Overview?'. A localized text without {0} simply omits the name.
            return string.Format(
                question,
                contextViewModel.BlockDiagram.Name);
        }

        public override void Execute(RequirementBlockDiagramNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
