/*
 * Adds a new further link to a chapter only while no existing link has a null or empty URL, so at
 * most one blank link exists at a time; a repeat invocation before that URL is filled in does
 * nothing.
 */
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GuidelineChapterViewCreateGuidelineLinkCommand : ViewModelCommand<GuidelineChapterViewModel>
    {
        public override void Execute(GuidelineChapterViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.FurtherLinks.Any(cur => string.IsNullOrEmpty(cur.Url))) return;

            contextViewModel.CreateItemInFurtherLinks();
        }
    }
}
