/*
 * Holds one node of a tree of aggregation edge parts: each node keeps a waypoint string, the
 * shared parts that follow it and the unique parts attached to it. Children arrive either through
 * the Create methods or through AddChild while the framework builds the model. Both child
 * collections stay private and are exposed read-only, report changes to ChildPartsChanged and are
 * watched through ObserveChildren. CopyFromViewData and CopyToViewData move the waypoints and both
 * child lists between this model and ClassAggregationSharedPartViewData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

// ReSharper disable once UnusedImports
// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    [ViewModel(typeof (ClassAggregationSharedPartViewData))]
    public class ClassAggregationSharedPartViewModel : MultiEdgeSharedPartViewModel
    {
        #region Fields

        private string _waypointsAsString;

        /// <summary>
        /// Private mutable backing lists; outside code sees them only through the read-only
        /// wrappers and changes them through the Create and Remove methods.
        /// </summary>
        private readonly ViewModelCollection<ClassAggregationSharedPartViewModel> _followingAggrSharedParts;
        private readonly ViewModelCollection<ClassAggregationUniquePartViewModel> _uniqueAggregationParts;

        #endregion

        #region Properties

        public override string WaypointsAsString
        {
            get { return _waypointsAsString; }

            set
            {
                // Only a changed value revalidates and raises WaypointsAsString, so reassigning
                // the same string during CopyFromViewData causes no notification. Validate runs
                // first, so the validation state is already current when listeners react.
                if (_waypointsAsString != value)
                {
                    var oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        public ReadOnlyObservableCollection<ClassAggregationSharedPartViewModel> FollowingAggrSharedParts { get; private set; }
        public ReadOnlyObservableCollection<ClassAggregationUniquePartViewModel> UniqueAggregationParts { get; private set; }

        #endregion

        #region Construction and Initializing

        public ClassAggregationSharedPartViewModel()
        {
            _followingAggrSharedParts = new ViewModelCollection<ClassAggregationSharedPartViewModel>();
            _uniqueAggregationParts = new ViewModelCollection<ClassAggregationUniquePartViewModel>();

            // Both collections report to the same handler, so adding or removing either kind of
            // child goes through ChildPartsChanged.
            _followingAggrSharedParts.CollectionChanged += ChildPartsChanged;
            _uniqueAggregationParts.CollectionChanged += ChildPartsChanged;

            // ReadOnlyObservableCollection wraps the backing list live, so later Add and Remove
            // calls show up through these properties without reassigning them.
            FollowingAggrSharedParts = new ReadOnlyObservableCollection<ClassAggregationSharedPartViewModel>(_followingAggrSharedParts);
            UniqueAggregationParts = new ReadOnlyObservableCollection<ClassAggregationUniquePartViewModel>(_uniqueAggregationParts);

            ObserveChildren(_followingAggrSharedParts);
            ObserveChildren(_uniqueAggregationParts);
        }

        #endregion

        #region Methods

        /// <summary>
        /// With localInitialization true the child is created here and initialized with this part's
        /// EntityId and this part as parent; otherwise ViewModelService builds it for this parent.
        /// Either way it is appended to the unique parts and returned.
        /// </summary>
        public ClassAggregationUniquePartViewModel CreateItemInUniqueAggregationParts(bool localInitialization)
        {
            ClassAggregationUniquePartViewModel item;

            if (localInitialization)
            {
                item = new ClassAggregationUniquePartViewModel();
                item.InitNew(EntityId, this);
            }
            else
                item = ViewModelService.InitViewModel<ClassAggregationUniquePartViewModel>(this);

            _uniqueAggregationParts.Add(this, item);

            return item;
        }

        public void RemoveItemFromUniqueAggregationParts(ClassAggregationUniquePartViewModel item)
        {
            _uniqueAggregationParts.Remove(item);
        }

        /// <summary>
        /// Each of the three checks records a null error, which clears any earlier error on its
        /// property.
        /// </summary>
        protected override void Validate()
        {
            ValidateWaypointsAsString();
            ValidateFollowingAggrSharedParts();
            ValidateUniqueAggregationParts();
        }

        private void ValidateWaypointsAsString()
        {
            string error = null;
            SetValidationError("WaypointsAsString", error);
        }

        /// <summary>
        /// Children come back in a fixed order: the base class's children, then following shared
        /// parts, then unique parts.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_followingAggrSharedParts.Cast<ViewModel>());
            result.AddRange(_uniqueAggregationParts.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name chooses the target list; a child whose type does not match that
            // list makes the cast throw InvalidCastException. Other names go to the base class,
            // and the parent is set in every case.
            if (propertyName == "FollowingAggrSharedParts")
            {
                _followingAggrSharedParts.Add((ClassAggregationSharedPartViewModel) childViewModel);
            }
            else if (propertyName == "UniqueAggregationParts")
            {
                _uniqueAggregationParts.Add((ClassAggregationUniquePartViewModel) childViewModel);
            }
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassAggregationSharedPartViewData) viewData;

            // Assigned through the property, so a changed string is validated and announced like
            // any other edit.
            WaypointsAsString = data.WaypointsAsString;
            _followingAggrSharedParts.CopyFromViewDataCollection(this, data.FollowingAggrSharedParts);
            _uniqueAggregationParts.CopyFromViewDataCollection(this, data.UniqueAggregationParts);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ClassAggregationSharedPartViewData) viewData;

            data.WaypointsAsString = WaypointsAsString;
            // The view data's collections are replaced by ones produced from the current children.
            data.FollowingAggrSharedParts = _followingAggrSharedParts.GetViewDataCollection<ClassAggregationSharedPartViewData>();
            data.UniqueAggregationParts = _uniqueAggregationParts.GetViewDataCollection<ClassAggregationUniquePartViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A part without an EntityId observes no entities; otherwise it observes only its own.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion

        /// <summary>
        /// Mirrors CreateItemInUniqueAggregationParts for following shared parts, so a locally
        /// initialized part inherits this part's EntityId.
        /// </summary>
        public ClassAggregationSharedPartViewModel CreateItemInFollowingAggrSharedParts(bool localInitialization)
        {
            ClassAggregationSharedPartViewModel item;

            if (localInitialization)
            {
                item = new ClassAggregationSharedPartViewModel();
                item.InitNew(EntityId, this);
            }
            else
                item = ViewModelService.InitViewModel<ClassAggregationSharedPartViewModel>(this);

            _followingAggrSharedParts.Add(this, item);

            return item;
        }

        public void RemoveItemFromFollowingAggrSharedParts(ClassAggregationSharedPartViewModel item)
        {
            _followingAggrSharedParts.Remove(item);
        }

        public override ObservableCollection<MultiEdgeSharedPartViewModel> FollowingSharedParts
        {
            // Each read copies the current children into a new ObservableCollection typed as the
            // base class; the copy does not follow later changes, and editing it leaves this
            // part's children untouched.
            get { return new ObservableCollection<MultiEdgeSharedPartViewModel>(_followingAggrSharedParts); }
        }

        public override ObservableCollection<MultiEdgeUniquePartViewModel> UniqueParts
        {
            // Same snapshot behaviour as FollowingSharedParts, here for the unique parts.
            get { return new ObservableCollection<MultiEdgeUniquePartViewModel>(_uniqueAggregationParts); }
        }

        private void ValidateFollowingAggrSharedParts()
        {
            string error = null;
            SetValidationError("FollowingAggrSharedParts", error);
        }

        private void ValidateUniqueAggregationParts()
        {
            string error = null;
            SetValidationError("UniqueAggregationParts", error);
        }
    }
}
