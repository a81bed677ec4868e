/*
 * Moves the selection in the guideline pane to the chapter whose Position is one higher. Execute
 * clears IsSelected on this chapter and sets it on the next one. CanExecute disables the command
 * on the last chapter.
 */
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class GuidelinePaneChapterViewGoToNextChapterCommand : ViewModelCommand<GuidelinePaneChapterViewModel>
    {
        public override void Execute(GuidelinePaneChapterViewModel contextViewModel, object contextView)
        {
            var parentViewModel = contextViewModel.ParentViewModel as GuidelinePaneModel;

            if (parentViewModel == null) return;

            var nextChapterViewModel = parentViewModel.Chapters.FirstOrDefault(cur => cur.Position == contextViewModel.Position + 1);
            // Selection changes only when a chapter exists at Position + 1, so the current chapter
            // is never deselected with nothing selected in its place.
            if (nextChapterViewModel != null)
            {
                contextViewModel.IsSelected = false;
                nextChapterViewModel.IsSelected = true;
            }
        }

        public override bool CanExecute(GuidelinePaneChapterViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel)) return false;

            var parentViewModel = contextViewModel.ParentViewModel as GuidelinePaneModel;

            if (parentViewModel == null) return false;

            // Positions are treated as running from 1 to the chapter count: with 4 chapters, the
            // chapter at Position 4 is disabled. A parent that is not a pane also disables the
            // command.
            return contextViewModel.Position != parentViewModel.Chapters.Count;
        }
    }
}
