/*
 * Decides whether one dragged view model may be dropped onto a project user. The target must be a
 * project user with read access, and the dragged item must have write access. A test then also
 * needs the functional right to create the AssociatedTestProjectUser stereotype. A test case needs
 * the right to create the test case associated project user entity, and any other item is refused.
 * Moves require write access on the target.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Extensions
{
  public class ProjectUserDroppable : ViewModelDroppable<ViewModel, ViewModel>
  {
    public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      if (!IsProjectUser(targetViewModel))
        return false;

      if (!targetViewModel.HasReadAccessKind)
        return false;

      if (!dragViewModel.HasWriteAccessKind)
        return false;

      if (IsTest(dragViewModel))
        return DragDropElementExtensions.HasFunctionalScopeRightToCreateStereoType("AssociatedTestProjectUser");

      if (IsTestCase(dragViewModel))
        return DragDropElementExtensions.HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser");

      return false;
    }

    private bool IsProjectUser(ViewModel viewModel)
    {
      return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
    }

    private bool IsTestCase(ViewModel viewModel)
    {
      return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
    }

    /// <summary>
    /// Uses the same stereotype rule as ProjectUserDropExtension: the hierarchy is exactly
    /// Test|ArtifactRelationship or ends with |Test|ArtifactRelationship.
    /// </summary>
    private bool IsTest(ViewModel viewModel)
    {
      if (viewModel.EntityId == null || viewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")
        return false;

      var stereoType = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(viewModel.EntityId.StereoTypeId);
      return stereoType.Equals("Test|ArtifactRelationship") || stereoType.EndsWith("|Test|ArtifactRelationship");
    }

    /// <summary>
    /// Requires Write for every dragged item and drop type, while IsDroppableOn checks only read
    /// access on the target.
    /// </summary>
    public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      return AccessKind.Write;
    }
  }
}
