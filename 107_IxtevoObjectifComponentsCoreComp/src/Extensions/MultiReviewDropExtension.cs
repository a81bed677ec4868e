/*
 * Drop handler that accepts dragged view models onto a target inside a multi-review context, and
 * supplies confirmation texts worded for one or for several items. A drop is accepted only when
 * the target resolves to a MultiReview entity with write access and every dragged entity also has
 * write access.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
  public class MultiReviewDropExtension : ViewModelDropExtension<ViewModel>
  {
    private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ReviewService";
    private const string OperationId = "AddElementsToMultiReview";

    public override int Priority => int.MaxValue;
    public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      // More than one remaining item selects the plural text; one or zero items select the
      // singular text.
      if (remainingDragViewModels.Count > 1)
      {
        return LocalizationService.Localize("MultiReviewDropExtension_AssignMultiple_ConfirmCaption");
      }

      return LocalizationService.Localize("MultiReviewDropExtension_AssignSingle_ConfirmCaption");
    }

    public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      if (remainingDragViewModels.Count > 1)
      {
        return LocalizationService.Localize("MultiReviewDropExtension_AssignMultiple_ConfirmQuestion");
      }
      return LocalizationService.Localize("MultiReviewDropExtension_AssignSingle_ConfirmQuestion");
    }
    public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
    {

      // The target need not be the MultiReview itself; it only has to resolve a MultiReview
      // context entity id.
      if (!targetViewModel.TryGetContextEntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.MultiReview", out var multiReviewEntityId))
      {
        return false;
      }

      if (multiReviewEntityId == null || !multiReviewEntityId.HasWriteAccessKind())
      {
        return false;
      }

      // Every dragged entity needs write access; an empty drag list passes this check.
      if(remainingDragViewModels.Any(vm => !vm.EntityId.HasWriteAccessKind()))
      {
        return false;
      }

      return true;
    }
  }
}
