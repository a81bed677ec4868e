using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Handlers
{
  /// <summary>
  /// Drag-drop handling for a list of customized view type context elements. Drops above and below
  /// both route to one method, which filters the dragged items and hands them to
  /// CustomizedViewTypeContextViewDropHelper with a flag for the side.
  /// </summary>
  public class ContextElementsListViewDragDropStateMachine : ListViewDragDropStateMachine
  {
    protected override void ExecuteClientDropAbove(ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, IEnumerable<ViewModel> affectedViewModels)
    {
      ExecuteDropBelowOrAbove(targetViewModel, dragViewModels, false);
    }

    protected override void ExecuteClientDropBelow(ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, IEnumerable<ViewModel> affectedViewModels)
    {
      ExecuteDropBelowOrAbove(targetViewModel, dragViewModels, true);
    }
    
    private void ExecuteDropBelowOrAbove(ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, bool isDropBelow)
    {
      // Drops onto anything but a CustomizedViewTypeContextViewModel are ignored.
      var targetBacklog = targetViewModel as CustomizedViewTypeContextViewModel;
      if (targetBacklog == null)
      {
        return;
      }

      // Only dragged context items with the same IsSource value as the target are kept; dragging a
      // source item onto a non-source target leaves the list empty, so the drop is ignored.
      var dragContexBacklogs = dragViewModels.OfType<CustomizedViewTypeContextViewModel>().Where(vm => vm.IsSource == targetBacklog.IsSource).ToList<ViewModel>();
      if (!dragContexBacklogs.Any())
      {
        return;
      }

      CustomizedViewTypeContextViewDropHelper.DropAboveOrBelow(targetBacklog, dragContexBacklogs, isDropBelow);
    }
  }
}
