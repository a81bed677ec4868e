/*
 * Returns the guideline pane to its overview by setting SelectedChapterPosition to 0 and clearing
 * IsSelected on every chapter, so no chapter stays selected; 0 lies below the first chapter
 * position, 1.
 */
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class GuidelinePaneShowOverviewCommand : ViewModelCommand<GuidelinePaneModel>
    {
        public override void Execute(GuidelinePaneModel contextViewModel, object contextView)
        {
            contextViewModel.SelectedChapterPosition = 0;

            foreach (var chapterViewModel in contextViewModel.Chapters)
            {
                chapterViewModel.IsSelected = false;
            }
        }
    }
}
