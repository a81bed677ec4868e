/*
 * Moves the selection in the guideline pane to the chapter whose Position is one lower, clearing
 * IsSelected on this chapter and setting it on the earlier one.
 */
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class GuidelinePaneChapterViewGoToPreviousChapterCommand : ViewModelCommand<GuidelinePaneChapterViewModel>
    {
        public override void Execute(GuidelinePaneChapterViewModel contextViewModel, object contextView)
        {
            var parentViewModel = contextViewModel.ParentViewModel as GuidelinePaneModel;

            if (parentViewModel == null) return;

            var nextChapterViewModel = parentViewModel.Chapters.FirstOrDefault(cur => cur.Position == contextViewModel.Position - 1);
            // Without a chapter at Position - 1, the selection stays as it is.
            if (nextChapterViewModel != null)
            {
                contextViewModel.IsSelected = false;
                nextChapterViewModel.IsSelected = true;
            }
        }

        public override bool CanExecute(GuidelinePaneChapterViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel)) return false;

            if (!(contextViewModel.ParentViewModel is GuidelinePaneModel)) return false;

            // Position 1 is the first chapter, so the command is disabled there. Unlike the
            // next-chapter check, this one needs only the parent's type, not its chapter count.
            return contextViewModel.Position != 1;
        }
    }
}
