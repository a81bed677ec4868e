using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands // UiCommand
{
    /// <summary>
    /// Adds a chapter after the highest position and selects it.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GuidelineDialogCreateChapterCommand : ViewModelCommand<GuidelineDialogModel>
    {
        public override void Execute(GuidelineDialogModel contextViewModel, object contextView)
        {
            //get the maxium position but max 0

            long maxPosition = 0;
            if (contextViewModel.Chapters.Any())
            {
                maxPosition = contextViewModel.Chapters.Max(chapter => chapter.Position);
            }

            // Is the Chapter is the last and not saved do nothing

            var lastChapter = contextViewModel.Chapters.FirstOrDefault(cur => cur.Position == maxPosition);

            // A last chapter that is unsaved (no EntityId) and unchanged is just selected again,
            // so repeated clicks do not pile up empty chapters.
            if (lastChapter != null && lastChapter.EntityId == null && !lastChapter.IsDirty)
            {
                contextViewModel.SelectedChapter = lastChapter;
                return;
            }

            // Positions are renumbered before the new chapter is numbered, and maxPosition is
            // read again afterwards, so the new position rests on the new numbering.
            contextViewModel.UpdateChapterPositions();
            if (contextViewModel.Chapters.Any())
            {
                maxPosition = contextViewModel.Chapters.Max(chapter => chapter.Position);
            }

            // add new chapter
            var newChapter = new GuidelineChapterViewModel();
            newChapter.InitNew(contextViewModel.EntityId, contextViewModel);
            newChapter.Position = maxPosition + 1;

            // trigger view to show chapter
            if (contextViewModel.AddChapter(newChapter))
            {
                contextViewModel.SelectedChapter = newChapter;
            }

            return;
        }
    }
}
