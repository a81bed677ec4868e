/*
 * Models one shared segment of an import link edge: a waypoint string, a recursive list of
 * following shared segments and a list of unique end parts. Children arrive through AddChild,
 * CopyFromViewData or the CreateItemIn methods, and CopyToViewData writes the waypoints and both
 * lists back into the view data. The typed lists are also offered as base-typed copies through
 * FollowingSharedParts and UniqueParts for the generic multi-edge code. Changing the waypoints
 * runs Validate before listeners are notified.
 */
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
  [ViewModel(typeof (PackageImportLinkSharedPartViewData))]
  public class PackageImportLinkSharedPartViewModel : MultiEdgeSharedPartViewModel
  {
    #region ViewModelMember fields
    private string _waypointsAsString;
    #endregion
    private ViewModelCollection<PackageImportLinkSharedPartViewModel> _followingImportSharedParts = new ViewModelCollection<PackageImportLinkSharedPartViewModel>();
    private ViewModelCollection<PackageImportLinkUniquePartViewModel> _uniqueImportParts = new ViewModelCollection<PackageImportLinkUniquePartViewModel>();

    public PackageImportLinkSharedPartViewModel()
    {
      // Both inner collections route their CollectionChanged events to ChildPartsChanged, so
      // adding or removing a segment or a unique part is reported through that handler.
      this._followingImportSharedParts.CollectionChanged += ChildPartsChanged;
      this._uniqueImportParts.CollectionChanged += ChildPartsChanged;
      FollowingImportSharedParts = new ReadOnlyObservableCollection<PackageImportLinkSharedPartViewModel>(_followingImportSharedParts);
      UniqueImportParts = new ReadOnlyObservableCollection<PackageImportLinkUniquePartViewModel>(_uniqueImportParts);
      // Both lists are also registered with ObserveChildren under their element types.
      ObserveChildren<PackageImportLinkSharedPartViewModel>(_followingImportSharedParts);
      ObserveChildren<PackageImportLinkUniquePartViewModel>(_uniqueImportParts);
    }

    #region Properties
    public override string WaypointsAsString
    {
      get { return _waypointsAsString; }
      set
      {
        // Validate runs before FirePropertyChanged, so any validation state is already updated
        // when listeners react to the new value.
        if (_waypointsAsString != value)
        {
          var oldValue = _waypointsAsString;
          _waypointsAsString = value;
          Validate();
          FirePropertyChanged("WaypointsAsString");
        }
      }
    }


    public ReadOnlyObservableCollection<PackageImportLinkSharedPartViewModel> FollowingImportSharedParts { get; private set; }
    public ReadOnlyObservableCollection<PackageImportLinkUniquePartViewModel> UniqueImportParts { get; private set; }

    /// <summary>
    ///   Creates a new item and adds it to the collection.
    /// </summary>
    public PackageImportLinkUniquePartViewModel CreateItemInUniqueImportParts(bool localInitialization)
    {
      // When localInitialization is true, the part is constructed here and InitNew gets this
      // segment's EntityId and this as its parent. Otherwise ViewModelService.InitViewModel builds
      // it. Either way it is added through the owner-taking Add overload and returned.
      PackageImportLinkUniquePartViewModel channel;
      if (localInitialization)
      {
        channel = new PackageImportLinkUniquePartViewModel();
        channel.InitNew(EntityId, this);

      }
      else
      {
        channel = ViewModelService.InitViewModel<PackageImportLinkUniquePartViewModel>(this);
      }
      _uniqueImportParts.Add(this, channel);
      return channel;
    }

    /// <summary>
    ///   Removes item from the collection but does not delete it.
    /// </summary>
    public void RemoveItemFromUniqueImportParts(PackageImportLinkUniquePartViewModel item)
    {
      // The item only leaves this list. It is not deleted and keeps whatever state it had.
      _uniqueImportParts.Remove(item);
    }
    #endregion
    /// <summary>
    /// Runs the three property validators in a fixed order: waypoints, following parts, then unique
    /// parts.
    /// </summary>
    protected override void Validate()
    {
      ValidateWaypointsAsString();
      ValidateFollowingImportSharedParts();
      ValidateUniqueImportParts();
    }

    private void ValidateWaypointsAsString()
    {
      string error = null;
      SetValidationError("WaypointsAsString", error);
    }

    /// <summary>
    /// Base children come first, then following shared parts, then unique parts.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var result = base.GetChildren();
      result.AddRange(_followingImportSharedParts.Cast<ViewModel>());
      result.AddRange(_uniqueImportParts.Cast<ViewModel>());
      return result;
    }

    /// <summary>
    /// The name picks one of the two lists, and a mismatched runtime type throws at the cast. The
    /// parent link is set afterwards for every branch, including the base fallback.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "FollowingImportSharedParts":
          _followingImportSharedParts.Add((PackageImportLinkSharedPartViewModel)childViewModel);
          break;
        case "UniqueImportParts":
          _uniqueImportParts.Add((PackageImportLinkUniquePartViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var packageImportLinkSharedPartViewData = (PackageImportLinkSharedPartViewData)viewData;
      // This goes through the property setter, so a different string runs Validate and raises
      // WaypointsAsString, while the same string does neither.
      WaypointsAsString = packageImportLinkSharedPartViewData.WaypointsAsString;
      _followingImportSharedParts.CopyFromViewDataCollection(this, packageImportLinkSharedPartViewData.FollowingImportSharedParts);
      _uniqueImportParts.CopyFromViewDataCollection(this, packageImportLinkSharedPartViewData.UniqueImportParts);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var packageImportLinkSharedPartViewData = (PackageImportLinkSharedPartViewData)viewData;
      packageImportLinkSharedPartViewData.WaypointsAsString = WaypointsAsString;
      // Both view data lists are replaced with collections built from the current children, not
      // merged into the existing ones.
      packageImportLinkSharedPartViewData.FollowingImportSharedParts = _followingImportSharedParts.GetViewDataCollection<PackageImportLinkSharedPartViewData>();
      packageImportLinkSharedPartViewData.UniqueImportParts = _uniqueImportParts.GetViewDataCollection<PackageImportLinkUniquePartViewData>();
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
    }

    public PackageImportLinkSharedPartViewModel CreateItemInFollowingImportSharedParts(bool localInitialization)
    {
      PackageImportLinkSharedPartViewModel channel;
      // This mirrors CreateItemInUniqueImportParts. A local part is initialised with this
      // segment's EntityId and this as its parent, and it goes into the following-segment list.
      if (localInitialization)
      {
        channel = new PackageImportLinkSharedPartViewModel();
        channel.InitNew(EntityId, this);

      }
      else
      {
        channel = ViewModelService.InitViewModel<PackageImportLinkSharedPartViewModel>(this);
      }
      _followingImportSharedParts.Add(this, channel);
      return channel;
    }

    /// <summary>
    ///   Removes item from the collection but does not delete it.
    /// </summary>
    public void RemoveItemFromFollowingImportSharedParts(PackageImportLinkSharedPartViewModel item)
    {
      _followingImportSharedParts.Remove(item);
    }

    public override ObservableCollection<MultiEdgeSharedPartViewModel> FollowingSharedParts
    {
      get
      {
        // Each get copies the current items into a new ObservableCollection. Editing the copy
        // leaves the inner list unchanged, and later inner changes do not appear in a copy already
        // taken.
        return new ObservableCollection<MultiEdgeSharedPartViewModel>(_followingImportSharedParts.Cast<MultiEdgeSharedPartViewModel>());
      }
    }

    public override ObservableCollection<MultiEdgeUniquePartViewModel> UniqueParts
    {
      get
      {
        // This is the same snapshot behaviour as FollowingSharedParts, here over the unique parts.
        return new ObservableCollection<MultiEdgeUniquePartViewModel>(_uniqueImportParts.Cast<MultiEdgeUniquePartViewModel>());
      }
    }

    private void ValidateFollowingImportSharedParts()
    {
      string error = null;
      SetValidationError("FollowingImportSharedParts", error);
    }

    private void ValidateUniqueImportParts()
    {
      string error = null;
      SetValidationError("UniqueImportParts", error);
    }
  } // End of class
} // End of namespace
