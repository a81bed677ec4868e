/*
 * Tree view drop handling for package diagrams; it only names the entity type of the reference
 * created for the drop, and everything else is inherited.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
  using Ixtevo.RiaFramework.RiaViewModel;

  public class TreeViewPackageDiagramDroppable : TreeViewDiagramDroppable<PackageDiagramViewModel, ViewModel>
  {
    public override string CreatedLinkViewModelType
    {
      get
      {
        return "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagramReference";
      }
    }
  }
}
