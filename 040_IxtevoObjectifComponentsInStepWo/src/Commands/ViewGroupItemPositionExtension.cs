using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    /// <summary>
    /// The position of a view group entry, as the move commands ask it of the entry.
    /// </summary>
    public static class ViewGroupItemPositionExtension
    {
        public static long GetViewGroupItemPosition(this ViewModel viewGroupItem)
        {
            return ViewGroupViewModel.GetViewGroupItemPosition(viewGroupItem);
        }
    }
}
