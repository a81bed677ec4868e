/*
 * Region on an activity diagram that holds X, Y, DX, DY, stereotype data, an IntermediaryId and an
 * ordered list of ActivityLaneViewModel children. The lanes live in a private ViewModelCollection
 * exposed through a read-only wrapper; the constructor adds them to Elements and observes them.
 * Lanes are filled from view data, created one at a time, re-attached through AddChild, or
 * removed. Coordinate and IntermediaryId setters rerun Validate before notifying, while the
 * stereotype properties only notify.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaDiagram;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(ActivityRegionViewData))]
    public class ActivityRegionViewModel : RegionViewModel
    {
        #region X

        private double _x;
        public override double X
        {
            get { return this._x; }
            set 
            { 
                // Equal values are skipped; otherwise the value is stored, all eight validators
                // run, then the notification fires. Y, DX and DY follow the same steps.
                if (this._x != value) 
                { 
                    this._x = value; 
                    Validate(); 
                    FirePropertyChanged(nameof(X)); 
                } 
            } 
        }
        #endregion

        #region Y

        private double _y;
        public override double Y
        {
            get { return this._y; }
            set 
            { 
                if (this._y != value) 
                { 
                    this._y = value; 
                    Validate(); 
                    FirePropertyChanged(nameof(Y)); 
                } 
            } 
        }
        #endregion

        #region DX

        private double _dX;
        public override double DX
        {
            get { return this._dX; }
            set 
             {
                    if (this._dX != value) 
                    { 
                        this._dX = value; 
                        Validate(); 
                        FirePropertyChanged(nameof(DX)); 
                    } 
              } 
        }
        #endregion

        #region DY

        private double _dY;
        public override double DY
        {
            get { return this._dY; }
            set 
            { 
                if (this._dY != value) 
                { 
                    this._dY = value; 
                    Validate(); 
                    FirePropertyChanged(nameof(DY)); 
                } 
            } 
        }
        #endregion

        #region Elements

        private void InitializeRegionElements()
        {
            // Must run after ActivityLanes is assigned, because it hands that wrapper to Elements;
            // the constructor keeps this order.
            this.Elements.AddList(this.ActivityLanes);
        }
        #endregion

        #region StereoTypeId

        private EntityId _stereoTypeId;

	       public EntityId StereoTypeId
	       {
	           get { return _stereoTypeId; }
	           internal set
	           {
	               // The value is always stored, but a notification fires only when null becomes
	               // an id or the old id differs ignoring version, so a change of version alone is
	               // silent.
	               EntityId oldValue = _stereoTypeId;
	               _stereoTypeId = value;
	               // compare EntityIds without version number
	               if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
	               {
	                   FirePropertyChanged(nameof(StereoTypeId));
	               }
	           }
       }

        #endregion

        #region StereoTypeName

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                // Notifies only; no validation runs.
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        #endregion

        #region ActivityLanes
        public ActivityRegionViewModel()
        {
            // The field initializer has already created _activityLanes, so the wrapper can be
            // built first. The wrapper is a live read-only view, so later Add and Remove calls on
            // the field show through ActivityLanes.
            this.ActivityLanes = new ReadOnlyObservableCollection<ActivityLaneViewModel>(this._activityLanes);
            InitializeRegionElements();
            this.ObserveChildren(this._activityLanes);
       }

        /// <summary>
        /// Backing list for the lanes; this class changes it through CopyFromViewDataCollection,
        /// the Add calls in CreateItemInActivityLanes and AddChild, and Remove.
        /// </summary>
        private readonly ViewModelCollection<ActivityLaneViewModel> _activityLanes = new ViewModelCollection<ActivityLaneViewModel>();

        public ReadOnlyObservableCollection<ActivityLaneViewModel> ActivityLanes
        {
            get;
            private set;
        }
        #endregion
        protected override void CopyFromViewData(ViewData viewData)
        {
            var activityRegionViewData = (ActivityRegionViewData)viewData;
            // Each scalar goes through its setter, so validation and notifications happen for each
            // changed value.
            this.X = activityRegionViewData.X;
            this.Y = activityRegionViewData.Y;
            this.DX = activityRegionViewData.DX;
            this.DY = activityRegionViewData.DY;
            this.StereoTypeId = activityRegionViewData.StereoTypeId;
            // The stereotype name is only read here; CopyToViewData does not write it back.
            this.StereoTypeName = activityRegionViewData.StereoTypeName;
            this.IntermediaryId = activityRegionViewData.IntermediaryId;
            // The lanes are filled last from the view data's lane collection, with this region
            // passed as owner.
            this._activityLanes.CopyFromViewDataCollection(this, activityRegionViewData.ActivityLanes);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var activityRegionViewData = (ActivityRegionViewData)viewData;
            activityRegionViewData.X = this.X;
            activityRegionViewData.Y = this.Y;
            activityRegionViewData.DX = this.DX;
            activityRegionViewData.DY = this.DY;
            activityRegionViewData.IntermediaryId = this.IntermediaryId;
            activityRegionViewData.ActivityLanes = this._activityLanes.GetViewDataCollection<ActivityLaneViewData>();
        }

        protected override List<ViewModel> GetChildren()
        {
            // Inherited children come first, then every lane in list order. Cast is needed because
            // the list is typed to ActivityLaneViewModel.
            var result = base.GetChildren();
            result.AddRange(this._activityLanes.Cast<ViewModel>());
            return result;
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazily yields the region's own id and then the stereotype id, skipping either when
            // null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The exact name "ActivityLanes" appends the child to the end of the lane list with
			// the one-argument Add and runs no Validate. Other names go to the base, and every
			// child then gets this region as parent.
			if (propertyName == "ActivityLanes")
			{
				this._activityLanes.Add((ActivityLaneViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}
        public ActivityLaneViewModel CreateItemInActivityLanes(bool localInitialization)
        {
            ActivityLaneViewModel activityLaneViewModel;

            // With localInitialization the lane is constructed here and InitNew receives this
            // region's EntityId and the region itself. Otherwise ViewModelService.InitViewModel
            // builds it for this region. In both cases it is appended with this region passed to
            // Add and returned to the caller.
            if (localInitialization) {
                activityLaneViewModel = new ActivityLaneViewModel();
                activityLaneViewModel.InitNew(this.EntityId, this);
            } else {
                activityLaneViewModel = ViewModelService.InitViewModel<ActivityLaneViewModel>(this);
            }

            this._activityLanes.Add(this, activityLaneViewModel);
            return activityLaneViewModel;
        }
		public void RemoveItemFromActivityLanes(ActivityLaneViewModel item)
        {
            // Uses the collection's own Remove and runs no validation.
            this._activityLanes.Remove(item);
        }
        protected override void Validate()
        {
            // Each validator passes a null error; ValidateActivityLanes does not look at the lanes
            // themselves.
            ValidateX();
            ValidateY();
            ValidateDX();
            ValidateDY();
            ValidateStereoTypeId();
            ValidateStereoTypeName();
            ValidateActivityLanes();
            ValidateIntermediaryId();
        }

        private void ValidateX()
        {
            string validationError = null;
            SetValidationError(nameof(X), validationError);
        }

        private void ValidateY()
        {
            string validationError = null;
            SetValidationError(nameof(Y), validationError);
        }

        private void ValidateDX()
        {
            string validationError = null;
            SetValidationError(nameof(DX), validationError);
        }

        private void ValidateDY()
        {
            string validationError = null;
            SetValidationError(nameof(DY), validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        #region IntermediaryId

        private string _intermediaryId;

        public string IntermediaryId
        {
            get
            {
                return _intermediaryId;
            }

            set
            {
                if (_intermediaryId != value)
                {
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(IntermediaryId));
                }
            }
        }

        private void ValidateIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(IntermediaryId), validationError);
        }

        #endregion


        private void ValidateActivityLanes()
        {
            string validationError = null;
            SetValidationError(nameof(ActivityLanes), validationError);
        }
    }
}
