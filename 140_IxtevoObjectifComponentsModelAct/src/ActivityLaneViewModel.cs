/*
 * Holds the state of one activity lane (a partition) in a diagram: orientation, start, width,
 * stereotype, nested child lanes, the node references placed in it, and the semantic partition
 * element behind it. CopyFromViewData loads everything from ActivityLaneViewData, with the two
 * collections filled through the view model collection helpers. CopyToViewData writes layout,
 * collections and partition back. The constructor exposes the private collections as read-only
 * views and adds them to the inherited Elements list. Child lanes and node references are created
 * or removed only through the CreateItemIn and RemoveItemFrom methods, which keep the lane as
 * their owner.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// Declares ActivityLaneNodeReferenceViewModel as the node reference type of this lane and
    /// names ActivityNodeReferences as the property that holds its instances.
    /// </summary>
    [NodeReferenceContextAttribute(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityLaneNodeReferenceViewModel", @"ActivityNodeReferences")]
    [ViewModelAttribute(typeof (ActivityLaneViewData))]
    public class ActivityLaneViewModel : LaneViewModel
    {
        /// <summary>
        /// Order matters. The read-only wrappers must exist before InitializeLaneElements, which
        /// passes them to Elements.AddList; otherwise null lists would be registered.
        /// ObserveChildren is given the private collections, and because
        /// ReadOnlyObservableCollection forwards their changes, the public views and Elements
        /// follow every add and remove.
        /// </summary>
        public ActivityLaneViewModel()
        {
          ChildActivityLanes = new ReadOnlyObservableCollection<ActivityLaneViewModel>(_childActivityLanes);
          ActivityNodeReferences = new ReadOnlyObservableCollection<ActivityLaneNodeReferenceViewModel>(_activityNodeReferences);
          InitializeLaneElements();
          ObserveChildren(_childActivityLanes);
          ObserveChildren(_activityNodeReferences);
        }

        public override OrientationKind Orientation
        {
            get { return _orientation; }
            set
            {
                // Uses plain inequality. A NaN value compares unequal to itself, so assigning NaN
                // again still validates and fires; Start and Width behave the same.
                if (_orientation != value)
                {
                    OrientationKind oldValue = _orientation;
                    _orientation = value;
                    Validate();
                    this.FirePropertyChanged("Orientation");
                }
            }
        }
        public override double Start
        {
            get { return _start; }
            set
            {
                if (_start != value)
                {
                    double oldValue = _start;
                    _start = value;
                    Validate();
                    this.FirePropertyChanged("Start");
                }
            }
        }
        public override double Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    double oldValue = _width;
                    _width = value;
                    Validate();
                    this.FirePropertyChanged("Width");
                }
            }
        }
        /// <summary>
        /// Settable only inside the assembly and, unlike the layout properties, not validated. It
        /// fires only when the identity changes: a null to null assignment, or an id differing only
        /// in version, stays silent.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                bool hasEqualIdentities = oldValue == null && _stereoTypeId == null || oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId);
                if (!(hasEqualIdentities))
                {
                    this.FirePropertyChanged("StereoTypeId");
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
                    string oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }
        public ReadOnlyObservableCollection<ActivityLaneViewModel> ChildActivityLanes { get; private set; }
        public ReadOnlyObservableCollection<ActivityLaneNodeReferenceViewModel> ActivityNodeReferences { get; private set; }
        public ActivityLaneSemanticViewModel ActivityPartition
        {
            get { return _activityPartition; }
            set
            {
                if (_activityPartition != value)
                {
                    _activityPartition = value;
                    if (_activityPartition != null)
                    {
                        _activityPartition.SetParentViewModel(this);
                    }
                    Validate();
                    this.FirePropertyChanged("ActivityPartition");
                }
            }
        }
        /// <summary>
        /// Write access follows the semantic partition. Without a partition, without a partition
        /// id, or when that id is a RevisionEntityId, the result is false. Only a partition with a
        /// plain id returns its own HasWriteAccessKind.
        /// </summary>
        public override bool HasSemanticElementWriteAccessKind
        {
          get
          {
            if (ActivityPartition == null || ActivityPartition.EntityId == null || ActivityPartition.EntityId is RevisionEntityId)
            {
              return false;
            }
            return ActivityPartition.HasWriteAccessKind;
          }
        }
        /// <summary>
        /// Scalars go through the setters, so each may raise PropertyChanged. The collections are
        /// synchronised against the view data lists with this lane as parent.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ActivityLaneViewData)viewData;
            Orientation = data.Orientation;
            Start = data.Start;
            Width = data.Width;
            StereoTypeId = data.StereoTypeId;
            StereoTypeName = data.StereoTypeName;
            _childActivityLanes.CopyFromViewDataCollection<ActivityLaneViewData>(this, data.ChildActivityLanes);
            _activityNodeReferences.CopyFromViewDataCollection<ActivityLaneNodeReferenceViewData>(this, data.ActivityNodeReferences);
            // The partition is resolved through the factory with this lane as parent. A null
            // partition in the data clears the property.
            ActivityPartition = data.ActivityPartition != null ? ViewModelFactory.GetOrCreate<ActivityLaneSemanticViewModel>(this, data.ActivityPartition) : null;
        }
        /// <summary>
        /// Writes layout, both child collections and the partition. The stereotype id and name are
        /// not part of this copy; they are only read in CopyFromViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ActivityLaneViewData)viewData;
            data.Orientation = Orientation;
            data.Start = Start;
            data.Width = Width;
            data.ChildActivityLanes = _childActivityLanes.GetViewDataCollection<ActivityLaneViewData>();
            data.ActivityNodeReferences = _activityNodeReferences.GetViewDataCollection<ActivityLaneNodeReferenceViewData>();
            data.ActivityPartition = ActivityPartition != null ? ActivityPartition.GetViewData<ActivityLaneSemanticViewData>() : null;
        }
        /// <summary>
        /// Children come in a fixed order: base children, child lanes, node references, then the
        /// partition. The partition is appended even when it is null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_childActivityLanes.Cast<ViewModel>());
            children.AddRange(_activityNodeReferences.Cast<ViewModel>());
            children.Add(_activityPartition);
            return children;
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        /// <summary>
        /// Routes an attached child to its slot by property name. Collection items are appended;
        /// the partition is assigned to the field without Validate or PropertyChanged. Unknown
        /// names fall to the base class. Every child gets this lane as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                case "ChildActivityLanes":
                    _childActivityLanes.Add((ActivityLaneViewModel)childViewModel);
                break;
                case "ActivityNodeReferences":
                    _activityNodeReferences.Add((ActivityLaneNodeReferenceViewModel)childViewModel);
                break;
                case "ActivityPartition":
                    _activityPartition = (ActivityLaneSemanticViewModel)childViewModel;
                break;
                default:
                base.AddChild(childViewModel, propertyName);
                break;
            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// With localInitialization true, the new lane is built here and InitNew receives this
        /// lane's EntityId and the lane itself. Otherwise ViewModelService creates and initialises
        /// it with this lane as parent. Either way it is appended through the owner-taking Add and
        /// returned.
        /// </summary>
        public ActivityLaneViewModel CreateItemInChildActivityLanes(bool localInitialization)
        {
            ActivityLaneViewModel item;
            
            if(localInitialization)
            {
                item = new ActivityLaneViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ActivityLaneViewModel>(this);
            }
            
            _childActivityLanes.Add(this, item);
            return item;
        }
        /// <summary>
        /// Removing from the private collection also updates ChildActivityLanes and Elements, since
        /// both wrap it.
        /// </summary>
        public void RemoveItemFromChildActivityLanes(ActivityLaneViewModel item)
        {
            _childActivityLanes.Remove(item);
        }
        /// <summary>
        /// Same two creation paths as CreateItemInChildActivityLanes, applied to node references.
        /// </summary>
        public ActivityLaneNodeReferenceViewModel CreateItemInActivityNodeReferences(bool localInitialization)
        {
            ActivityLaneNodeReferenceViewModel item;
            
            if(localInitialization)
            {
                item = new ActivityLaneNodeReferenceViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ActivityLaneNodeReferenceViewModel>(this);
            }
            
            _activityNodeReferences.Add(this, item);
            return item;
        }
        public void RemoveItemFromActivityNodeReferences(ActivityLaneNodeReferenceViewModel item)
        {
            _activityNodeReferences.Remove(item);
        }
        /// <summary>
        /// Runs all eight property validators. Each currently clears its property's error, so this
        /// call never leaves an error set.
        /// </summary>
        protected override void Validate()
        {
            ValidateOrientation();
            ValidateStart();
            ValidateWidth();
            ValidateStereoTypeId();
            ValidateStereoTypeName();
            ValidateChildActivityLanes();
            ValidateActivityNodeReferences();
            ValidateActivityPartition();
        }
        private void ValidateOrientation()
        {
            string validationError = null;
            SetValidationError("Orientation", validationError);
        }
        private void ValidateStart()
        {
            string validationError = null;
            SetValidationError("Start", validationError);
        }
        private void ValidateWidth()
        {
            string validationError = null;
            SetValidationError("Width", validationError);
        }
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }
        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }
        private void ValidateActivityPartition()
        {
            string validationError = null;
            SetValidationError("ActivityPartition", validationError);
        }
        /// <summary>
        /// Registers the read-only views, not the private collections, so Elements reflects later
        /// changes without being able to edit the lane's lists.
        /// </summary>
        private void InitializeLaneElements()
        {
            Elements.AddList(ChildActivityLanes);
            Elements.AddList(ActivityNodeReferences);
        }
        private void ValidateChildActivityLanes()
        {
            string validationError = null;
            SetValidationError("ChildActivityLanes", validationError);
        }
        private void ValidateActivityNodeReferences()
        {
            string validationError = null;
            SetValidationError("ActivityNodeReferences", validationError);
        }
        private OrientationKind _orientation;
        private double _start;
        private double _width;
        private EntityId _stereoTypeId;
        private string _stereoTypeName;
        /// <summary>
        /// The only writable stores behind ChildActivityLanes and ActivityNodeReferences. Readonly
        /// keeps the wrappers and Elements pointing at the same instances for the lane's lifetime.
        /// </summary>
        private readonly ViewModelCollection<ActivityLaneViewModel> _childActivityLanes = new ViewModelCollection<ActivityLaneViewModel>();
        private readonly ViewModelCollection<ActivityLaneNodeReferenceViewModel> _activityNodeReferences = new ViewModelCollection<ActivityLaneNodeReferenceViewModel>();
        /// <summary>
        /// Backing field of ActivityPartition. AddChild writes it directly, while the property
        /// setter also sets the parent, validates and notifies.
        /// </summary>
        private ActivityLaneSemanticViewModel _activityPartition;
    }
}
