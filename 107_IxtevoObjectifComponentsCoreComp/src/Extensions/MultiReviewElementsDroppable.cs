/*
 * Allows a view model to be dropped on a MultiReview target when its entity type is listed in
 * MultiReviewConstants.ValidEntityTypes.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
  public class MultiReviewElementsDroppable : ViewModelDroppable<ViewModel, ViewModel>
  {
    public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // Moving requires Delete access on the dragged view model.
      return AccessKind.Delete;
    }

    public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      if (!targetViewModel.IsEntity("Ixtevo.Objectif.Components.EntityComponent.Entities.MultiReview"))
      {
        return false;
      }

      // A dragged view model without EntityId passes a null type id into the list lookup.
      return MultiReviewConstants.ValidEntityTypes.Contains(dragViewModel.EntityId?.EntityTypeId);
    }
  }
}
