/*
 * Holds one package diagram in its simple form: a name, stereotype data and four child lists of
 * nodes, merge links, containment links and import links. Each list is a private mutable
 * collection with a read-only wrapper exposed to bindings, so children enter only through AddChild
 * or CopyFromViewData. CopyFromViewData sets the scalar properties first and then fills the four
 * lists from the matching view data. GetChildren and Elements report the same four lists in
 * different orders, and GetObservedEntityIds yields the diagram's own id and its stereotype id.
 */
using System.Collections.ObjectModel;
using System.Windows.Data;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
  [ViewModel(typeof (PackageDiagramSimpleViewData))]
  public class PackageDiagramSimpleViewModel : ViewModel
  {
    #region ViewModelMember fields
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    #endregion
    private ViewModelCollection<PackageNodeSimpleViewModel> _simplePackageNodes = new ViewModelCollection<PackageNodeSimpleViewModel>();
    private ViewModelCollection<PackageMergeLinkSimpleViewModel> _simplePackageMergeLinks = new ViewModelCollection<PackageMergeLinkSimpleViewModel>();
    private ViewModelCollection<PackageContainmentLinkSimpleViewModel> _simplePackageContainLinks = new ViewModelCollection<PackageContainmentLinkSimpleViewModel>();
    private ViewModelCollection<PackageImportLinkSimpleViewModel> _simplePackageImportLinks = new ViewModelCollection<PackageImportLinkSimpleViewModel>();

    public PackageDiagramSimpleViewModel()
    {
      // The wrappers are built once over the private collections, so bound views see every later
      // add or remove without being able to change the lists.
      SimplePackageNodes = new ReadOnlyObservableCollection<PackageNodeSimpleViewModel>(_simplePackageNodes);
      SimplePackageMergeLinks = new ReadOnlyObservableCollection<PackageMergeLinkSimpleViewModel>(_simplePackageMergeLinks);
      SimplePackageContainLinks = new ReadOnlyObservableCollection<PackageContainmentLinkSimpleViewModel>(_simplePackageContainLinks);
      SimplePackageImportLinks = new ReadOnlyObservableCollection<PackageImportLinkSimpleViewModel>(_simplePackageImportLinks);
    }

    #region Properties
    public string Name
    {
      get { return _name; }
      internal set
      {
        // Notification fires only on a real change, and string inequality compares by value, so
        // copying in the same text raises no event.
        if (_name != value)
        {
          _name = value;
          FirePropertyChanged("Name");
        }
      }
    }

    public string StereoTypeName
    {
      get { return _stereoTypeName; }
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged("StereoTypeName");
        }
      }
    }

    public EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      internal set
      {
        // The field is always overwritten before the check, so a newer instance that differs only
        // in version is stored without raising StereoTypeId.
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        // Null to null raises nothing, and null to an id raises the event. Two ids equal apart
        // from version do not raise it, but ids that differ in other ways do.
        if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }


    public ReadOnlyObservableCollection<PackageNodeSimpleViewModel> SimplePackageNodes { get; private set; }
    #endregion
    /// <summary>
    /// The order is base children, then nodes, merge links, containment links and import links.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var result = base.GetChildren();
      result.AddRange(_simplePackageNodes.Cast<ViewModel>());
      result.AddRange(_simplePackageMergeLinks.Cast<ViewModel>());
      result.AddRange(_simplePackageContainLinks.Cast<ViewModel>());
      result.AddRange(_simplePackageImportLinks.Cast<ViewModel>());
      return result;
    }

    /// <summary>
    /// The property name picks the target list, and any other name goes to the base class. A child
    /// whose runtime type does not match its list makes the cast throw InvalidCastException before
    /// anything is added.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "SimplePackageNodes":
          _simplePackageNodes.Add((PackageNodeSimpleViewModel)childViewModel);
          break;
        case "SimplePackageMergeLinks":
          _simplePackageMergeLinks.Add((PackageMergeLinkSimpleViewModel)childViewModel);
          break;
        case "SimplePackageContainLinks":
          _simplePackageContainLinks.Add((PackageContainmentLinkSimpleViewModel)childViewModel);
          break;
        case "SimplePackageImportLinks":
          _simplePackageImportLinks.Add((PackageImportLinkSimpleViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }

      // The parent is set on every branch, including the default one, and only after the child has
      // been stored.
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast throws if the view data is of another type.
      var packageDiagramSimpleViewData = (PackageDiagramSimpleViewData)viewData;
      Name = packageDiagramSimpleViewData.Name;
      StereoTypeName = packageDiagramSimpleViewData.StereoTypeName;
      StereoTypeId = packageDiagramSimpleViewData.StereoTypeId;
      _simplePackageNodes.CopyFromViewDataCollection(this, packageDiagramSimpleViewData.SimplePackageNodes);
      _simplePackageMergeLinks.CopyFromViewDataCollection(this, packageDiagramSimpleViewData.SimplePackageMergeLinks);
      _simplePackageContainLinks.CopyFromViewDataCollection(this, packageDiagramSimpleViewData.SimplePackageContainLinks);
      _simplePackageImportLinks.CopyFromViewDataCollection(this, packageDiagramSimpleViewData.SimplePackageImportLinks);
    }

    /// <summary>
    /// Child node ids are not yielded here, only the diagram's own id and its stereotype id, with
    /// nulls skipped.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (StereoTypeId != null)
        yield return StereoTypeId;
    }

    /// <summary>
    /// Every get builds a new CompositeCollection, ordered nodes, import links, merge links, then
    /// containment links. Each container points at the live read-only wrapper, so changes to a list
    /// show through an instance already bound.
    /// </summary>
    public CompositeCollection Elements
    {
      get
      {
        CompositeCollection result = new CompositeCollection();
        CollectionContainer CC1 = new CollectionContainer  { Collection = SimplePackageNodes };
        result.Add(CC1);
        CollectionContainer CC2 = new CollectionContainer { Collection = SimplePackageImportLinks };
        result.Add(CC2);
        CollectionContainer CC3 = new CollectionContainer { Collection = SimplePackageMergeLinks };
        result.Add(CC3);
        CollectionContainer CC4 = new CollectionContainer { Collection = SimplePackageContainLinks };
        result.Add(CC4);
        return result;
      }
    }

    public ReadOnlyObservableCollection<PackageMergeLinkSimpleViewModel> SimplePackageMergeLinks { get; private set; }

    public ReadOnlyObservableCollection<PackageContainmentLinkSimpleViewModel> SimplePackageContainLinks { get; private set; }

    public ReadOnlyObservableCollection<PackageImportLinkSimpleViewModel> SimplePackageImportLinks { get; private set; }
  } // End of class
} // End of namespace
