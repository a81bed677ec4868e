/*
 * Removes a node symbol from an activity diagram through the DeleteViewCmd base, which asks for
 * confirmation using the caption and question built here. Both texts come from the localization
 * service, and an English text replaces the result when it starts with "@".
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(1300)]
    public class ActivityDiagramNodeViewRemoveSymbolCommand: DeleteViewCmd<ActivityDiagramNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityDiagramNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityDiagramNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityDiagramNodeViewModel contextViewModel, object contextView)
        {
            //custom code start
            var caption = LocalizationService.Localize("ActivityDiagramNodeViewRemoveSymbolCommand_ConfirmCaption");
            // A localized caption starting with "@" is replaced by the hard-coded English caption.
            if (caption.StartsWith("@"))
            {
                caption = "Remove element";
            }
            return caption;
            //custom code end
        }

        protected override string GetConfirmQuestion(ActivityDiagramNodeViewModel contextViewModel, object contextView)
        {
            //custom code start
            var question = LocalizationService.Localize("ActivityDiagramNodeViewRemoveSymbolCommand_ConfirmQuestion");
            // Same "@" check as for the caption, with an English fallback that keeps the {0}
            // placeholder.
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to remove {0}?";
            }
            // The {0} placeholder receives the name of the node's ActivityDiagram. For example,
            // with the fallback text and a diagram named Order, the result is "Are you sure you
            // want to remove Order?"; a localized text without {0} simply omits the name.
            return string.Format(question, contextViewModel.ActivityDiagram.Name);
            //custom code end
        }

        public override void Execute(ActivityDiagramNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
