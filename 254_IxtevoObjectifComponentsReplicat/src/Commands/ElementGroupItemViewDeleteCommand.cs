/*
 * Deletes an element group item after asking for confirmation. The caption and the question come
 * from localization, with built-in English text used instead when the lookup result starts with
 * "@".
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using LocalizationService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(700)]
    public class ElementGroupItemViewDeleteCommand : DeleteViewCmd<ElementGroupItemViewModel>
    {
        public override bool CanExecute(ElementGroupItemViewModel contextViewModel)
        {
            // Only items that already have an EntityId can be deleted.
            return base.CanExecute(contextViewModel) && contextViewModel.EntityId != null;
        }

        protected override string GetConfirmCaption(ElementGroupItemViewModel contextViewModel, object contextView)
        {
            string confirmCaption = LocalizationService.Localize("ElementGroupItemViewDeleteCommand_ConfirmCaption");
            // A localized caption starting with "@" is replaced by the built-in caption.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ElementGroupItemViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ElementGroupItemViewDeleteCommand_ConfirmQuestion");

            // The same "@" check applies to the question; the fallback keeps the {0} placeholder
            // for the name.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete {0}?";
            }

            // The item's Name fills {0}; for example, with the fallback and the name Item1 the
            // question is "Are you sure you want to delete Item1?".
            return string.Format(confirmQuestion, contextViewModel.Name);
        }

        public override void Execute(ElementGroupItemViewModel contextViewModel, object contextView)
        {
            // Execute and GetExecuteAsync only forward to the base delete command.
            base.Execute(contextViewModel, contextView);
        }

        protected override bool GetExecuteAsync(ElementGroupItemViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    }
}
