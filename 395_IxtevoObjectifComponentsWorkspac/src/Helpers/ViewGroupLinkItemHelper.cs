
/*
 * Treats every non-null view group link item as executable, with no other condition.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers
{
    public static class ViewGroupLinkItemHelper
    {

        public static bool CanExecuteViewGroupLinkItem(ViewGroupLinkItemViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            return true;
        }
    }
}
