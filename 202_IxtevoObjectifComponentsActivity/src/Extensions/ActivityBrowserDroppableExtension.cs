/*
 * Drop rule for the activity browser: only dragged view models whose entity type id is the
 * activity entity type are accepted, and copy drops are allowed.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewModels.Extensions
{
  [SuppressMessage("ReSharper", "UnusedType.Global")]
  public class ActivityBrowserDroppableExtension : ViewModelDroppable<ViewModel, ActivityBrowserViewModel>
  {
    /// <inheritdoc />
    public override bool IsCopyAllowed => true;

    /// <inheritdoc />
    public override bool IsDroppableOn(ViewModel dragViewModel, ActivityBrowserViewModel targetViewModel, DragDropType dropType)
    {
      // A dragged model without an EntityId gives null here, which never equals the string, so the
      // drop is refused.
      return dragViewModel.EntityId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
    }
  }
}
