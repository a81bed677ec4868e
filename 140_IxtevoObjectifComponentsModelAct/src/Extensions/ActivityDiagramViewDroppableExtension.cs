/*
 * Controls dropping an activity diagram from the tree onto another element. A copy is allowed only
 * onto an activity view and only when the ownership and access checks below pass. Moving is
 * refused, and the link created has the ActivityDiagramReference type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
  public class ActivityDiagramViewDroppableExtension : TreeViewDiagramDroppable<ActivityDiagramViewModel, ViewModel>
  {
    private const string ModelActivityViewName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityViewModel";

    #region Overrides of TreeViewDroppable<ActivityDiagramViewModel,ViewModel>

    public override bool CanExecuteDiagramCopy(ActivityDiagramViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // An owned diagram may only be copied onto its own owner, compared without version; a
      // diagram with no OwnerEntityId skips this check.
      if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
      {
        return false;
      }

      return targetViewModel.IsViewModel(ModelActivityViewName) &&
             dragViewModel.HasReadAccessKind && targetViewModel.HasWriteAccessKind && dragViewModel.EntityId.EntityTypeId.HasFunctionalScopeRightToCreate();
    }

    #endregion

    #region Overrides of TreeViewDiagramDroppable<ActivityDiagramViewModel,ViewModel>

    /// <summary>
    /// Always false, so a drop can never move the diagram.
    /// </summary>
    public override bool IsDiagramMoveAllowed
    {
      get { return false; }
    }

    public override string CreatedLinkViewModelType
    {
      get { return "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramReference"; }
    }

    #endregion
  }
}
