using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Extensions
{
  public static class CustomizedViewTypeContextViewDropHelper
  {
    /// <summary>
    /// Abilität zu sortieren (nur AboveOrBelow)
    /// </summary>
    public static bool CanHandleDropAboveOrBelow(CustomizedViewTypeContextViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
    {
      // Only Above and Below are supported. Any other drop location is rejected, so dropping onto
      // an item never reorders.
      switch (dragDropPosition)
      {
        case DragDropLocation.Above:
        case DragDropLocation.Below:
          // The drop is allowed only if every dragged item passes. Items that are not context view
          // models become null and fail the check.
          return remainingDragViewModels.All(r => IsDroppableAboveOrBelow(r as CustomizedViewTypeContextViewModel, targetViewModel));
      }

      return false;
    }

    /// <summary>
    /// Ausführung von sortieren (nur AboveOrBelow)
    /// </summary>
    public static void DropAboveOrBelow(CustomizedViewTypeContextViewModel targetViewModel, List<ViewModel> remainingDragViewModels, bool isDropBelow)
    {
      // 1. remainingDragViewModel einsammeln
      var remainingDragItems = remainingDragViewModels.OfType<CustomizedViewTypeContextViewModel>().ToList();
      // A mixed selection is dropped without any change, because the cast list must cover every
      // dragged item.
      if (remainingDragItems.Count != remainingDragViewModels.Count)
      {
        return;
      }

      // Only siblings on the same side (source or target) are ranked, and the source and target
      // lists are numbered independently.
      IList<CustomizedViewTypeContextViewModel> orderedContextViewModces = GetOrderedContextViewModels(targetViewModel.ParentViewModel as ChildCustomizedViewTypeViewModel, targetViewModel.IsSource);

      // die restlichen (also solchen, die nicht gedragged werden) Items dann in der bisherigen Reihenfolge benennen.
      // Die remainingDragItems dann in der bestehenden Reihenfolge belassen und zw. die range einsortieren    
      var otherOrderedItems = orderedContextViewModces.Except(remainingDragItems).ToList(); 
      // Dragged items keep their relative order from the current ranking, not the order in which
      // they were selected.
      var remainingDragItemsOldOrder = orderedContextViewModces.Where(remainingDragItems.Contains).ToList(); 
      var rangeBeforeTargetItems = otherOrderedItems.TakeWhile(i => i != targetViewModel).ToList(); 
      // With a drop above, the target is the first item of this range, so the dragged block lands
      // right before it.
      var rangeAfterTargetItems = otherOrderedItems.Except(rangeBeforeTargetItems).ToList();
      if (isDropBelow)
      {
        // With a drop below, the target moves into the before range so the block follows it.
        // Example: A,B,C,D dragging D below A gives A,D,B,C.
        rangeBeforeTargetItems.Add(targetViewModel);
        if (rangeAfterTargetItems.Contains(targetViewModel))
        {
          rangeAfterTargetItems.Remove(targetViewModel);
        }
      }

      // 3. Positionen neu vergeben
      long nextRank = 1;
      foreach (var item in rangeBeforeTargetItems)
      {
        item.Position = nextRank;
        nextRank++;
      }
      foreach (var item in remainingDragItemsOldOrder)
      {
        item.Position = nextRank;
        nextRank++;
      }
      foreach (var item in rangeAfterTargetItems)
      {
        item.Position = nextRank;
        nextRank++;
      }

      // Clearing the caller's list tells the caller that every dragged item has been handled.
      remainingDragViewModels.Clear();
    }

    /// <summary>
    /// Ist der "Ziehende"  sortierbar auf das "Ziel"?
    /// </summary>
    private static bool IsDroppableAboveOrBelow(CustomizedViewTypeContextViewModel dragViewModel, CustomizedViewTypeContextViewModel targetViewModel)
    {
      if (dragViewModel == null ||
          dragViewModel.ParentViewModel == null ||
          targetViewModel == null ||
          targetViewModel.ParentViewModel == null)
      {
        return false;
      }

      // Items under different parents cannot be sorted against each other.
      if (dragViewModel.ParentViewModel.InstanceId != targetViewModel.ParentViewModel.InstanceId)
      {
        return false;
      }
      // An item cannot be dropped onto itself.
      if (dragViewModel.InstanceId == targetViewModel.InstanceId)
      {
        return false;
      }

      // Comparison is allowed only for source and target separately!
      if (dragViewModel.IsSource != targetViewModel.IsSource)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// both lists have the same order -> sort it by position
    /// </summary>
    private static IList<CustomizedViewTypeContextViewModel> GetOrderedContextViewModels(ChildCustomizedViewTypeViewModel parent, bool isSource)
    {
      // Ties in Position keep their existing collection order, because OrderBy is a stable sort.
      return parent.ContextElements.Where(i => i.IsSource == isSource)
                   .OrderBy(i => i.Position)
                   .ToList();
    }
  }
}
