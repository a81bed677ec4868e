using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// Shared part with control point parts.
    /// </summary>
    [ViewModel(typeof(PackageViewDatas.PackageMergeLinkSharedPartViewData))]
    public class PackageMergeLinkSharedPartViewModel : MultiEdgeSharedPartViewModel
    {
        /// <summary>
        /// Constructor initializing property values.
        /// </summary>
        public PackageMergeLinkSharedPartViewModel()
            : base()
        {
            // Both backing collections exist before any handler or wrapper is attached, so nothing
            // below sees a null collection.
            _uniqueMergeParts = new ViewModelCollection<PackageMergeLinkUniquePartViewModel>();
            _followingMergeSharedParts = new ViewModelCollection<PackageMergeLinkSharedPartViewModel>();
            // The same ChildPartsChanged handler listens to both collections, so a change to
            // either kind of child takes the same path.
            _followingMergeSharedParts.CollectionChanged += ChildPartsChanged;
            _uniqueMergeParts.CollectionChanged += ChildPartsChanged;
            // The read-only wrappers are views over the backing collections and follow every later
            // Add or Remove. Callers change the parts only through the Create and Remove methods.
            FollowingMergeSharedParts = new ReadOnlyObservableCollection<PackageMergeLinkSharedPartViewModel>(_followingMergeSharedParts);
            UniqueMergeParts = new ReadOnlyObservableCollection<PackageMergeLinkUniquePartViewModel>(_uniqueMergeParts);
            // ObserveChildren is called once per collection and covers the items added to it
            // later.
            ObserveChildren(_followingMergeSharedParts);
            ObserveChildren(_uniqueMergeParts);
       }

        #region Properties

        private string _waypointsAsString;
        /// <summary>
        /// List of all waypoints as a string, separated by a ';'.
        /// Each waypoint is enclosed in a [] string. The format is [x.x, y.y]. 
        /// </summary>
        public override string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }
            set
            {
                // Validation and notification run only when the string actually changes. Assigning
                // the same value again, for example from CopyFromViewData, does nothing.
                if (_waypointsAsString != value)
                {
                    string oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    // Validate runs before the notification, so listeners reacting to the change
                    // already see the updated validation state.
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }



        #endregion

        #region UniqueMergeParts

        private ViewModelCollection<PackageMergeLinkUniquePartViewModel> _uniqueMergeParts;
        /// <summary>
        /// Collection property generated from the binding generator's model .MergedParts.
        /// Unique link parts that are logically merged with this shared part. One
        /// of the key semantic properties of the link (i.e. package merge) will be
        /// shown once in the diagram, if there are at least two parts referencing it.
        /// The reference could be indicated by an anchor line to the other unique part
        /// which 'owns' the key semantic property.
        /// </summary>
        public ReadOnlyObservableCollection<PackageMergeLinkUniquePartViewModel> UniqueMergeParts { get; private set; }

        public PackageMergeLinkUniquePartViewModel CreateItemInUniqueMergeParts(bool localInitialization)
        {
            PackageMergeLinkUniquePartViewModel newViewModel;
            // When true, the part is built here, gets this part's EntityId and this part as its
            // parent. When false, ViewModelService creates and initializes it, with 0 and null as
            // the further arguments.
            if (localInitialization)
            {
                newViewModel = new PackageMergeLinkUniquePartViewModel();
                newViewModel.InitNew(EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<PackageMergeLinkUniquePartViewModel>(this, 0, null);
            }
            // Add is given this part as owner along with the new item. AddChild uses the
            // one-argument Add instead.
            _uniqueMergeParts.Add(this, newViewModel);
            return newViewModel;
        }

        public void RemoveItemFromUniqueMergeParts(PackageMergeLinkUniquePartViewModel item)
        {
            _uniqueMergeParts.Remove(item);
        }

        #endregion



        #region FollowingMergeSharedParts

        private ViewModelCollection<PackageMergeLinkSharedPartViewModel> _followingMergeSharedParts;
        /// <summary>
        /// Collection property generated from the binding generator's model .MergedParts.
        /// Shared link parts that are logically merged with this shared part. One of
        /// the key semantic properties of the link (i.e. package merge) will be shown
        /// once in the diagram, if there are at least two parts referencing it.
        /// </summary>
        public ReadOnlyObservableCollection<PackageMergeLinkSharedPartViewModel> FollowingMergeSharedParts { get; private set; }



        #endregion


        /// <summary>
        /// Revalidate all properties and sub properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateWaypointsAsString();
            ValidateUniqueMergeParts();
            ValidateFollowingMergeSharedParts();
       }

        private void ValidateWaypointsAsString()
        {
            string text = null;
            SetValidationError("WaypointsAsString", text);
        }
         /// <summary>
         /// The order is fixed: base children first, then following shared parts, then unique
         /// parts.
         /// </summary>
         protected override List<ViewModel> GetChildren()
        {
            System.Collections.Generic.List<ViewModel> children = base.GetChildren();
            children.AddRange(_followingMergeSharedParts.Cast<ViewModel>());
            children.AddRange(_uniqueMergeParts.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// The parent link is set after the switch, so it is set for both known properties and for
        /// anything passed on to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "FollowingMergeSharedParts":
                    _followingMergeSharedParts.Add((PackageMergeLinkSharedPartViewModel)childViewModel);
                    break;
                case "UniqueMergeParts":
                    _uniqueMergeParts.Add((PackageMergeLinkUniquePartViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PackageViewDatas.PackageMergeLinkSharedPartViewData packageMergeLinkSharedPartViewData = (PackageViewDatas.PackageMergeLinkSharedPartViewData)viewData;
            // Assigning through the property rather than the field means validation and change
            // notification run during the copy.
            WaypointsAsString = packageMergeLinkSharedPartViewData.WaypointsAsString;
            _followingMergeSharedParts.CopyFromViewDataCollection(this,  packageMergeLinkSharedPartViewData.FollowingMergeSharedParts);
            _uniqueMergeParts.CopyFromViewDataCollection(this,  packageMergeLinkSharedPartViewData.UniqueMergeParts);
        }

        /// <summary>
        /// Copies data from the view model to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PackageViewDatas.PackageMergeLinkSharedPartViewData packageMergeLinkSharedPartViewData =(PackageViewDatas.PackageMergeLinkSharedPartViewData)viewData;
            packageMergeLinkSharedPartViewData.WaypointsAsString= WaypointsAsString;
            // Both view data collections are rebuilt from the current child view models on every
            // copy.
            packageMergeLinkSharedPartViewData.FollowingMergeSharedParts = _followingMergeSharedParts.GetViewDataCollection<PackageViewDatas.PackageMergeLinkSharedPartViewData>();
            packageMergeLinkSharedPartViewData.UniqueMergeParts = _uniqueMergeParts.GetViewDataCollection<PackageViewDatas.PackageMergeLinkUniquePartViewData>();
       }

       protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            // A part without an EntityId observes no entity at all.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public PackageMergeLinkSharedPartViewModel CreateItemInFollowingMergeSharedParts(bool localInitialization)
        {
            PackageMergeLinkSharedPartViewModel newViewModel;
            if (localInitialization)
            {
                newViewModel = new PackageMergeLinkSharedPartViewModel();
                newViewModel.InitNew(EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<PackageMergeLinkSharedPartViewModel>(this, 0, null);
            }
            _followingMergeSharedParts.Add(this, newViewModel);
            return newViewModel;
        }

        public void RemoveItemFromFollowingMergeSharedParts(PackageMergeLinkSharedPartViewModel item)
        {
            _followingMergeSharedParts.Remove(item);
        }

        /// <summary>
        /// Each read returns a new snapshot. Changes to the returned collection do not reach
        /// _followingMergeSharedParts, and later changes to this part do not show in an earlier
        /// snapshot.
        /// </summary>
        public override ObservableCollection<MultiEdgeSharedPartViewModel> FollowingSharedParts
        {
            get
            {
                return new ObservableCollection<MultiEdgeSharedPartViewModel>(_followingMergeSharedParts.Cast<MultiEdgeSharedPartViewModel>());
            }
        }

        /// <summary>
        /// Same as FollowingSharedParts: each read builds a new snapshot of the unique parts.
        /// </summary>
        public override ObservableCollection<MultiEdgeUniquePartViewModel> UniqueParts
        {
            get
            {
                return new ObservableCollection<MultiEdgeUniquePartViewModel>(_uniqueMergeParts.Cast<MultiEdgeUniquePartViewModel>());
            }
        }

        /// <summary>
        /// The text is always null, so this only clears any earlier error for the property.
        /// </summary>
        private void ValidateUniqueMergeParts()
        {
            string text = null;
            SetValidationError("UniqueMergeParts", text);
        }

        private void ValidateFollowingMergeSharedParts()
        {
            string text = null;
            SetValidationError("FollowingMergeSharedParts", text);
        }
    }
}
