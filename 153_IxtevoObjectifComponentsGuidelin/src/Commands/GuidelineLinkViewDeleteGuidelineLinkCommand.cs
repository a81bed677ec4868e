using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GuidelineLinkViewDeleteGuidelineLinkCommand : ViewModelCommand<GuidelineLinkViewModel>
    {
        public override void Execute(GuidelineLinkViewModel contextViewModel, object contextView)
        {
            // A link only belongs to a chapter when its parent is a chapter view model; any other
            // parent leaves the link in place.
            var chapterViewModel = contextViewModel.ParentViewModel as GuidelineChapterViewModel;
            if (chapterViewModel == null)
            {
                return;
            }

            chapterViewModel.RemoveItemFromFurtherLinks(contextViewModel);
        }
    }
}
