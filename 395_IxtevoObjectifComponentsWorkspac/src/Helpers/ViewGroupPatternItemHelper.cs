/*
 * Allows a view group pattern item to run only when it has a pattern context element that passes
 * HasCreateAccessKind.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers
{
    public static class ViewGroupPatternItemHelper
    {
        public static bool CanExecuteViewGroupPatternItem(ViewGroupPatternItemViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // Without a pattern context element there is nothing to check access on, so the item
            // is refused.
            if (contextViewModel.PatternContextElementId == null)
            {
                return false;
            }

            return contextViewModel.PatternContextElementId.HasCreateAccessKind();
        }
    }
}
