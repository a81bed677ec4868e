/*
 * Lets a file product be dropped onto a test case, use case or requirement to attach it there. The
 * dragged item must resolve to a FileProduct context entity with read access and must not share
 * its parent with the target. The target is tried as a test case, then a use case, then a
 * requirement, and each case needs write access on the target plus the matching functional scope
 * right. Moves also demand Delete access on the dragged item.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions
{
  /// <summary>
  /// Drop Droppable for FileProducts on TestCases, Requirements and UseCases 
  /// </summary>
  public class FileProductAttachDroppable : ViewModelDroppable<ViewModel, ViewModel>
  {
    private const string FileProductEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct";
    private const string RequirementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
    private const string TestCaseEntityName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
    private const string UseCaseEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";


    public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // Items under the same parent are refused before any entity lookup.
      if (dragViewModel.HasSameParent(targetViewModel))
      {
        return false;
      }

      if (!dragViewModel.TryGetContextEntityId(FileProductEntityName, out var dragEntityId)
      || !dragEntityId.HasReadAccessKind())
      {
        return false;
      }

      // Target types are tried in a fixed order and the first context entity found decides the
      // result, so a target that resolves as a test case is never judged as a use case or
      // requirement.
      if (targetViewModel.TryGetContextEntityId(TestCaseEntityName, out var targetEntityId))
      {
        return (targetEntityId.HasWriteAccessKind()) && (@DragDropElementExtensions.HasFunctionScopeRightToCreateTestCaseAttachRship());
      }

      if (targetViewModel.TryGetContextEntityId(UseCaseEntityName, out targetEntityId))
      {
        return (targetEntityId.HasWriteAccessKind()) && (@DragDropElementExtensions.HasFunctionScopeRightToCreateUseCaseAttachRship());
      }


      // A requirement target also fails when it belongs to a read-only requirement dialog model,
      // even with write access and the attach right.
      return targetViewModel.TryGetContextEntityId(RequirementEntityName, out targetEntityId)
        && targetEntityId.HasWriteAccessKind() && (!@DragDropElementExtensions.IsReadOnlyRequirementDialogModel(targetViewModel)
                                                       && @DragDropElementExtensions.HasFunctionScopeRightToCreateRequirementAttachRship());
    }
    
    /// <summary>
    /// Every move needs Delete access on the dragged file product, whatever the target.
    /// </summary>
    public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      return AccessKind.Delete;
    }

  }
}
