/*
 * Moves a chapter one place down in the guideline dialog by swapping Position values with the
 * chapter below it, then has the dialog update chapter positions. It does nothing outside a
 * GuidelineDialogModel.
 */
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GuidelineChapterViewMoveDownCommand : ViewModelCommand<GuidelineChapterViewModel>
    {
        public override void Execute(GuidelineChapterViewModel contextViewModel, object contextView)
        {
            var dialog = contextViewModel.ParentViewModel as GuidelineDialogModel;
            if (dialog == null) return;

            var newPosition = contextViewModel.Position + 1;

            // This lookup must happen before this chapter's Position changes, because the found
            // chapter takes the old value: moving chapter 2 gives it 3 and the former chapter 3
            // gets 2. With no chapter at the target, only this chapter's Position changes.
            var previousChapter = dialog.Chapters.FirstOrDefault(cur => cur.Position == newPosition);
            if (previousChapter != null)
            {
                previousChapter.Position = contextViewModel.Position;
            }

            contextViewModel.Position = newPosition;

            dialog.UpdateChapterPositions();
        }
    }
}
