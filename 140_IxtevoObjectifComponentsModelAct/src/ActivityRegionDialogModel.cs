/*
 * Keeps four doubles, X, Y, DX and DY, and an observed collection of lane view models in step with
 * ActivityRegionDialogData. The lanes live in a private ViewModelCollection that callers see only
 * through the read-only ActivityLaneDialogs wrapper. Only this class's own methods change them:
 * the CreateItem and RemoveItem pairs, AddActivityLane, AddChild and CopyFromViewData. Each scalar
 * setter revalidates and raises PropertyChanged. IsValid runs PropagateDialogValidation first.
 * SelfAndChildrenAreValid also needs at least one lane, and each lane it checks must report valid.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(ActivityRegionDialogData))]
    public partial class ActivityRegionDialogModel : ValidatingViewModel
    {
        #region Fields

        private double _x;
        private double _y;
        private double _dX;
        private double _dY;
        /// <summary>
        /// The backing list for the lanes. The constructor wraps it read-only, so callers can watch
        /// it but not change it.
        /// </summary>
        private ViewModelCollection<ActivityLaneDialogModel> _activityLaneDialogs =
            new ViewModelCollection<ActivityLaneDialogModel>();

        #endregion

        #region Constructors

        public ActivityRegionDialogModel()
        {
            // ReadOnlyObservableCollection wraps the list rather than copying it, so lanes added
            // to or removed from _activityLaneDialogs show up in ActivityLaneDialogs at once.
            ActivityLaneDialogs = new ReadOnlyObservableCollection<ActivityLaneDialogModel>(_activityLaneDialogs);
            ObserveChildren(_activityLaneDialogs);
        }
        #endregion
        
        #region Properties
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                // The doubles are compared with !=, so setting an equal value does nothing. NaN
                // always counts as a change, because NaN != NaN.
                if (_x != value)
                {
                    var oldValue = _x;
                    _x = value;
                    Validate();
                    FirePropertyChanged(nameof(X));
                }
            }
        }
        
        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                if (_y != value)
                {
                    var oldValue = _y;
                    _y = value;
                    Validate();
                    FirePropertyChanged(nameof(Y));
                }
            }
        }
        
        public double DX
        {
            get
            {
                return _dX;
            }
            set
            {
                if (_dX != value)
                {
                    var oldValue = _dX;
                    _dX = value;
                    Validate();
                    FirePropertyChanged(nameof(DX));
                }
            }
        }
        
        public double DY
        {
            get
            {
                return _dY;
            }
            set
            {
                if (_dY != value)
                {
                    var oldValue = _dY;
                    _dY = value;
                    Validate();
                    FirePropertyChanged(nameof(DY));
                }
            }
        }
        
        public ReadOnlyObservableCollection<ActivityLaneDialogModel> ActivityLaneDialogs { get; private set; }
        #endregion

        #region Validation Method

        /// <summary>
        /// Runs all five checks whenever any scalar changes. Each passes null as the error under
        /// the matching property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateX();
            ValidateY();
            ValidateDX();
            ValidateDY();
            ValidateActivityLaneDialogs();
        }
        
        /// <summary>
        /// At least one lane is required, and every lane's state is consulted. For
        /// example, with three lanes, an invalid second lane gives false even if this region and
        /// the first lane are valid.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                // Reads base.IsValid rather than the override, so PropagateDialogValidation does
                // not run on this path.
                if (base.IsValid == false)
                    return false;
                // A region with no lanes counts as invalid here, even when its own checks pass.
                if (ActivityLaneDialogs == null || ActivityLaneDialogs.Count == 0)
                    return false;

                // Any stops at the first lane that reports false. With lanes valid, invalid,
                // valid, the third lane is never read.
                if (ActivityLaneDialogs.Any(lane => lane.SelfAndChildrenAreValid == false))
                    return false;                
                
                return true;
            }
        }
        
        public override bool IsValid
        {
            get
            {
                // Every read runs PropagateDialogValidation before the base class answers, so
                // reading IsValid is not a plain lookup.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }
        
        private void ValidateX()
        {
            string publicValidationError = null;    
            SetValidationError(nameof(X), publicValidationError);
        }
        
        private void ValidateY()
        {
            string publicValidationError = null;    
            SetValidationError(nameof(Y), publicValidationError);
        }
        
        private void ValidateDX()
        {
            string publicValidationError = null;    
            SetValidationError(nameof(DX), publicValidationError);
        }
        
        private void ValidateDY()
        {
            string publicValidationError = null;    
            SetValidationError(nameof(DY), publicValidationError);
        }
        
        private void ValidateActivityLanes()
        {
            string publicValidationError = null;    
            SetValidationError("ActivityLanes", publicValidationError);
        }

        #endregion

        #region Serialisation


        /// <summary>
        /// Base children come first, then the lanes in collection order. For example, two lanes
        /// give the base children, then lane 1, then lane 2.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_activityLaneDialogs.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Only ActivityLaneDialogs is handled here, and it uses the one-argument Add without
        /// InitNew or InitOwner. Any other name goes to the base class. The cast throws if the
        /// child is not an ActivityLaneDialogModel.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {          
            if (propertyName == nameof(ActivityLaneDialogs))
                _activityLaneDialogs.Add((ActivityLaneDialogModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The cast throws unless viewData is ActivityRegionDialogData. The scalars go through the
        /// setters: from a new model where all four are 0, data with X=10, Y=20, DX=0, DY=0 changes
        /// only X and Y, so Validate and PropertyChanged each run twice. The lanes are then passed
        /// to CopyFromViewDataCollection with this region.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificData = (ActivityRegionDialogData)viewData;
            X = specificData.X;
            Y = specificData.Y;
            DX = specificData.DX;
            DY = specificData.DY;
            _activityLaneDialogs.CopyFromViewDataCollection(this, specificData.ActivityLaneDialogs);
        }

        /// <summary>
        /// Writes the four scalars and assigns a lane data collection built from the current lanes
        /// by GetViewDataCollection.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var specificData = (ActivityRegionDialogData) viewData;
            specificData.X = X;
            specificData.Y = Y;
            specificData.DX = DX;
            specificData.DY = DY;
            specificData.ActivityLaneDialogs = _activityLaneDialogs.GetViewDataCollection<ActivityLaneDialogData>();
        }
        #endregion

        #region Diagram Events

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
        
        #region Methods for CollectionViewModelModificationSpecifications
                            
        /// <summary>
        /// When localInitialization is true, the lane is built here and InitNew gets this region's
        /// EntityId and the region itself. Otherwise ViewModelService.InitViewModel is called with
        /// this region, 0 and null. Either way the lane is added through Add(this, item) and
        /// returned.
        /// </summary>
        public ActivityLaneDialogModel CreateItemInActivityLanes(bool localInitialization)
        {
            ActivityLaneDialogModel item;
            
            if (localInitialization)
            {
                item = new ActivityLaneDialogModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ActivityLaneDialogModel>(this, 0, null);
            }
            _activityLaneDialogs.Add(this, item);
            return item;
        }
        
        /// <summary>
        /// Removes the lane from the backing list, and the read-only wrapper shows the change.
        /// </summary>
        public void RemoveItemFromActivityLanes(ActivityLaneDialogModel item)
        {
            _activityLaneDialogs.Remove(item);
        }
        
        /// <summary>
        /// Takes the same steps as CreateItemInActivityLanes, under the name that matches the
        /// ActivityLaneDialogs property.
        /// </summary>
        public ActivityLaneDialogModel CreateItemInActivityLaneDialogs(bool localInitialization)
        {
            ActivityLaneDialogModel item;
            
            if (localInitialization)
            {
                item = new ActivityLaneDialogModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ActivityLaneDialogModel>(this, 0, null);
            }
            _activityLaneDialogs.Add(this, item);
            return item;
        }
        
        public void RemoveItemFromActivityLaneDialogs(ActivityLaneDialogModel item)
        {
            _activityLaneDialogs.Remove(item);
        }
        
        private void ValidateActivityLaneDialog()
        {
            string publicValidationError = null;    
            SetValidationError("ActivityLaneDialog", publicValidationError);
        }
         
        private void ValidateActivityLaneDialogs()
        {
            string publicValidationError = null;    
            SetValidationError(nameof(ActivityLaneDialogs), publicValidationError);
        }
        
        #endregion        

        /// <summary>
        /// InitOwner runs before the lane is added, so it has been called by the time the
        /// collection raises its change. Unlike the CreateItem methods, this path never calls
        /// InitNew.
        /// </summary>
        internal void AddActivityLane(ActivityLaneDialogModel laneDialogModel)
        {
            laneDialogModel.InitOwner(this);
            _activityLaneDialogs.Add(laneDialogModel);
        }
    }
}
