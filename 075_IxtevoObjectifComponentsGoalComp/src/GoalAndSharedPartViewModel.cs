/*
 * A view model for a shared connector part in the goal component. It holds a waypoint string and
 * owns two child lists: unique parts, and further shared parts of its own type, so these parts can
 * nest to any depth. Children arrive either through the CreateItemIn... methods or through
 * AddChild while the framework rebuilds the tree. CopyFromViewData and CopyToViewData move state
 * to and from GoalAndSharedPartViewData. Both inner lists are wrapped read-only for binding, are
 * reported to the base class through ObserveChildren and GetChildren, and raise ChildPartsChanged
 * whenever their contents change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(GoalAndSharedPartViewData))]
    public class GoalAndSharedPartViewModel : MultiEdgeSharedPartViewModel
    {
        #region Properties
        private string _waypointsAsString;
        /// <summary>
        /// The setter acts only when the new string differs by value, so assigning the same text
        /// does nothing. On a change it re-runs Validate before raising PropertyChanged, so
        /// listeners read validation errors that already reflect the new value.
        /// </summary>
        public override string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }
            set
            {
                if (_waypointsAsString != value)
                {
                    var oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }
        /// <summary>
        /// This is the mutable backing list for unique parts. Outside code sees it only through
        /// UniqueGoalAndParts and changes it only through the Create and Remove methods below.
        /// </summary>
        private readonly ViewModelCollection<GoalAndUniquePartViewModel> _uniqueGoalAndParts;
        public ReadOnlyObservableCollection<GoalAndUniquePartViewModel> UniqueGoalAndParts { get; private set; }
        /// <summary>
        /// This creates a unique-part child and appends it. When localInitialization is true, the
        /// child is built here and InitNew gets this part's EntityId and this as its parent.
        /// Otherwise the framework's ViewModelService builds the child. Both paths end with the
        /// same Add, so the new child is always in the list when it is returned.
        /// </summary>
        public GoalAndUniquePartViewModel CreateItemInUniqueGoalAndParts(bool localInitialization)
        {
            GoalAndUniquePartViewModel createdViewModel;
            if (localInitialization)
            {
                createdViewModel = new GoalAndUniquePartViewModel();
                createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<GoalAndUniquePartViewModel>(this, 0);
            }
            _uniqueGoalAndParts.Add(this, createdViewModel);
            return createdViewModel;
        }
        public void RemoveItemFromUniqueGoalAndParts(GoalAndUniquePartViewModel item)
        {
            _uniqueGoalAndParts.Remove(item);
        }
        private readonly ViewModelCollection<GoalAndSharedPartViewModel> _followingGoalAndSharedParts;
        public ReadOnlyObservableCollection<GoalAndSharedPartViewModel> FollowingGoalAndSharedParts { get; private set; }
        /// <summary>
        /// This mirrors CreateItemInUniqueGoalAndParts but creates another
        /// GoalAndSharedPartViewModel, so calling it on the result builds a chain of shared parts
        /// one level deeper each time.
        /// </summary>
        public GoalAndSharedPartViewModel CreateItemInFollowingGoalAndSharedParts(bool localInitialization)
        {
            GoalAndSharedPartViewModel createdViewModel;
            if (localInitialization)
            {
                createdViewModel = new GoalAndSharedPartViewModel();
                createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<GoalAndSharedPartViewModel>(this, 0);
            }
            _followingGoalAndSharedParts.Add(this, createdViewModel);
            return createdViewModel;
        }
        public void RemoveItemFromFollowingGoalAndSharedParts(GoalAndSharedPartViewModel item)
        {
            _followingGoalAndSharedParts.Remove(item);
        }
        /// <summary>
        /// Each read copies the current children into a new ObservableCollection. Changes made to
        /// the returned collection never reach the inner list, and the returned collection does not
        /// follow later additions or removals.
        /// </summary>
        public override ObservableCollection<MultiEdgeSharedPartViewModel> FollowingSharedParts { get { return new ObservableCollection<MultiEdgeSharedPartViewModel>(_followingGoalAndSharedParts.Cast<MultiEdgeSharedPartViewModel>()); } }
        public override ObservableCollection<MultiEdgeUniquePartViewModel> UniqueParts { get { return new ObservableCollection<MultiEdgeUniquePartViewModel>(_uniqueGoalAndParts.Cast<MultiEdgeUniquePartViewModel>()); } }
        #endregion
        #region Constructors
        /// <summary>
        /// The read-only wrappers are built over the same inner lists, so they show every later add
        /// and remove. The handlers are attached while the lists are still empty, so every child
        /// ever added raises ChildPartsChanged.
        /// </summary>
        public GoalAndSharedPartViewModel()
        {
            _uniqueGoalAndParts = new ViewModelCollection<GoalAndUniquePartViewModel>();
            _followingGoalAndSharedParts = new ViewModelCollection<GoalAndSharedPartViewModel>();
            _followingGoalAndSharedParts.CollectionChanged += ChildPartsChanged;
            _uniqueGoalAndParts.CollectionChanged += ChildPartsChanged;
            UniqueGoalAndParts = new ReadOnlyObservableCollection<GoalAndUniquePartViewModel>(_uniqueGoalAndParts);
            FollowingGoalAndSharedParts = new ReadOnlyObservableCollection<GoalAndSharedPartViewModel>(_followingGoalAndSharedParts);

            ObserveChildren(_uniqueGoalAndParts);
            ObserveChildren(_followingGoalAndSharedParts);

        }
        #endregion
        #region Validation
        /// <summary>
        /// Called from each setter and runs the per-property checks in a fixed order: waypoints
        /// first, then the two child lists.
        /// </summary>
        protected override void Validate()
        {
            ValidateWaypointsAsString();
            ValidateUniqueGoalAndParts();
            ValidateFollowingGoalAndSharedParts();
        }
        /// <summary>
        /// Reports a null error for WaypointsAsString on every call. A rule for this property would
        /// put its message in the local before the call.
        /// </summary>
        private void ValidateWaypointsAsString()
        {
            string waypointsAsStringError = null;

            SetValidationError("WaypointsAsString", waypointsAsStringError);
        }
        /// <summary>
        /// The result is the base class's children, then all unique parts, then all following
        /// shared parts, so callers that walk this list see that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
			List<ViewModel> childViewModels = base.GetChildren();
            childViewModels.AddRange(_uniqueGoalAndParts.Cast<ViewModel>());
            childViewModels.AddRange(_followingGoalAndSharedParts.Cast<ViewModel>());
            return childViewModels;
        }
        /// <summary>
        /// The property name must match the public property name exactly, because the comparison is
        /// case-sensitive. Any other name goes to the base class. The parent link is set afterwards
        /// on every branch, including the base one.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "UniqueGoalAndParts")
            {
                _uniqueGoalAndParts.Add((GoalAndUniquePartViewModel)childViewModel);
            }
            else if (propertyName == "FollowingGoalAndSharedParts")
            {
                _followingGoalAndSharedParts.Add((GoalAndSharedPartViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion
        #region ViewData copy
        /// <summary>
        /// The cast throws if viewData is not a GoalAndSharedPartViewData. WaypointsAsString goes
        /// through its setter, so Validate and PropertyChanged run only when the text actually
        /// differs.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GoalAndSharedPartViewData)viewData;

            this.WaypointsAsString = data.WaypointsAsString;
            _uniqueGoalAndParts.CopyFromViewDataCollection<GoalAndUniquePartViewData>(this, data.UniqueGoalAndParts);
            _followingGoalAndSharedParts.CopyFromViewDataCollection<GoalAndSharedPartViewData>(this, data.FollowingGoalAndSharedParts);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GoalAndSharedPartViewData)viewData;

            data.WaypointsAsString = this.WaypointsAsString;
            data.UniqueGoalAndParts = _uniqueGoalAndParts.GetViewDataCollection<GoalAndUniquePartViewData>();
            data.FollowingGoalAndSharedParts = _followingGoalAndSharedParts.GetViewDataCollection<GoalAndSharedPartViewData>();
        }

        /// <summary>
        /// Yields at most one id, this part's own EntityId, and skips it while it is null. Child
        /// parts report their own ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) { yield return EntityId; }
        }
        #endregion

        private void ValidateUniqueGoalAndParts()
        {
            string uniqueGoalAndPartsError = null;

            SetValidationError("UniqueGoalAndParts", uniqueGoalAndPartsError);
        }

        private void ValidateFollowingGoalAndSharedParts()
        {
            string followingGoalAndSharedPartsError = null;

            SetValidationError("FollowingGoalAndSharedParts", followingGoalAndSharedPartsError);
        }
    }
}
