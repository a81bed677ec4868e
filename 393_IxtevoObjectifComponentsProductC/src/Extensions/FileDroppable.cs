using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
 
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions
{
  /// <summary>
  /// Overriden so that we can drop directly on a dirproduct, and nothing else
  /// </summary>
  public class FileDroppable : BaseFileDroppable<ViewModel> 
  {
    public override bool IsSessionContextIndependent => true; 

    /// <summary>
    /// Only the target decides; the file or directory itself is not inspected, so any path may be
    /// dropped on a directory product.
    /// </summary>
    public override bool IsDroppableOn(ViewModel targetViewModel, string fileOrDirectory)
    {
      return targetViewModel.EntityId != null &&
             targetViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";
    }
  }
}
