/*
 * Supplies the delete command for a guideline chapter: it builds the confirmation caption and
 * question from localized text with English fallbacks. Once the delete runs, it removes the
 * chapter from its parent dialog model and renumbers the remaining chapters.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands // UiCommand
{
    [CommandPosition(500)]
    public class GuidelineChapterViewDeleteChapterCommand : DeleteViewCmd<GuidelineChapterViewModel>
    {
        protected override string GetConfirmCaption(GuidelineChapterViewModel contextViewModel, object contextView)
        {
            var confirm = LocalizationService.Localize("GuidelineChapterViewDeleteChapterCommand_ConfirmCaption");
            // A localized result that starts with "@" is treated as having no translation, so the
            // English text is used instead.
            if (confirm.StartsWith("@"))
                confirm = "Delete element";
            return confirm;
        }

        protected override string GetConfirmQuestion(GuidelineChapterViewModel contextViewModel, object contextView)
        {
            var question = LocalizationService.Localize("GuidelineChapterViewDeleteChapterCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
                question = "Are you sure you want to delete the chapter {0}?";
            // The chapter headline fills the {0} slot, e.g. headline "Scope" gives "Are you sure
            // you want to delete the chapter Scope?".
            return string.Format(question, contextViewModel.Headline);
        }

        public override void DeleteViewModel(GuidelineChapterViewModel contextViewModel, bool executeAsync)
        {
            var parent = contextViewModel.ParentViewModel as GuidelineDialogModel;
            // When the parent is not a GuidelineDialogModel, nothing is removed and positions stay
            // as they are.
            if (parent == null)
            {
                return;
            }
            parent.RemoveItemFromChapters(contextViewModel);
            // Renumbering runs after the removal, so the gap left by the deleted chapter is
            // closed.
            parent.UpdateChapterPositions();
        }
    }
}
