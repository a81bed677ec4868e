/*
 * Removes a reference item from its parent chapter's child reference items. When the item's parent
 * is not a GuidelineChapterViewModel, the command returns and leaves everything as it is.
 */
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GuidelineReferenceItemViewRemoveGuidelineReferenceCommand : ViewModelCommand<GuidelineReferenceItemViewModel>
    {
        public override void Execute(GuidelineReferenceItemViewModel contextViewModel, object contextView)
        {
            var chapterViewModel = contextViewModel.ParentViewModel as GuidelineChapterViewModel;
            if (chapterViewModel == null)
            {
                return;
            }

            chapterViewModel.RemoveItemFromChildReferenceItems(contextViewModel);
        }
    }
}
