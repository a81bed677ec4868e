/*
 * The root model of the package preview window. It holds a list of simple package diagrams and a
 * list of extra child view models of any type, both filled from PackagePreviewWindowData. Each
 * list sits behind a read-only wrapper and is registered with ObserveChildren. GetChildren and
 * SimpleDiagrams both present the diagrams first and the extra children second. Validate calls one
 * validator per list.
 */
using System.Collections.ObjectModel;
using System.Windows.Data;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
  [ViewModel(typeof (PackagePreviewWindowData))]
  public class PackagePreviewWindowModel : ValidatingViewModel
  {
    private ViewModelCollection<PackageDiagramSimpleViewModel> _simplePackageDiagrams = new ViewModelCollection<PackageDiagramSimpleViewModel>();
    /// <summary>
    /// This list is typed as the base ViewModel, so any view model type can be held and AddChild
    /// needs no cast for it.
    /// </summary>
    private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

    public PackagePreviewWindowModel()
    {
      // The wrappers are created once, so bindings to SimplePackageDiagrams and AdditionalChildren
      // stay valid as the inner lists change.
      SimplePackageDiagrams = new ReadOnlyObservableCollection<PackageDiagramSimpleViewModel>(_simplePackageDiagrams);
      AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
      ObserveChildren<PackageDiagramSimpleViewModel>(_simplePackageDiagrams);
      ObserveChildren<ViewModel>(_additionalChildren);
    }

    public ReadOnlyObservableCollection<PackageDiagramSimpleViewModel> SimplePackageDiagrams { get; private set; }

    protected override void Validate()
    {
      ValidateSimplePackageDiagrams();
      ValidateAdditionalChildren();
    }

    protected override List<ViewModel> GetChildren()
    {
      var result = base.GetChildren();
      result.AddRange(_simplePackageDiagrams.Cast<ViewModel>());
      result.AddRange(_additionalChildren.Cast<ViewModel>());
      return result;
    }

    /// <summary>
    /// A name other than the two list names goes to the base class, and the parent is set for every
    /// branch after the child is stored. A non-diagram child under "SimplePackageDiagrams" throws
    /// at the cast.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "SimplePackageDiagrams":
          _simplePackageDiagrams.Add((PackageDiagramSimpleViewModel)childViewModel);
          break;
        case "AdditionalChildren":
          _additionalChildren.Add(childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast throws for any other view data type. The diagrams are copied before the extra
      // children.
      var packagePreviewWindowData = (PackagePreviewWindowData)viewData;
      _simplePackageDiagrams.CopyFromViewDataCollection(this, packagePreviewWindowData.SimplePackageDiagrams);
      _additionalChildren.CopyFromViewDataCollection(this, packagePreviewWindowData.AdditionalChildren);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var packagePreviewWindowData = (PackagePreviewWindowData)viewData;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
    }

    /// <summary>
    /// Every get builds a new CompositeCollection whose two containers point at the live read-only
    /// wrappers, diagrams first.
    /// </summary>
    public CompositeCollection SimpleDiagrams
    {
      get
      {
        CompositeCollection result = new CompositeCollection();
        CollectionContainer CC1 = new CollectionContainer { Collection = SimplePackageDiagrams };
        result.Add(CC1);
        CollectionContainer CC2 = new CollectionContainer { Collection = AdditionalChildren };
        result.Add(CC2);
        return result;
      }
    }

    public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

    /// <summary>
    /// Each validator reports a null error under its own property name.
    /// </summary>
    private void ValidateSimplePackageDiagrams()
    {
      string error = null;
      SetValidationError("SimplePackageDiagrams", error);
    }

    private void ValidateAdditionalChildren()
    {
      string error = null;
      SetValidationError("AdditionalChildren", error);
    }
  } // End of class
} // End of namespace
