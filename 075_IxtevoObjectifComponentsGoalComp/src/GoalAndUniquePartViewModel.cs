/*
 * A view model for one unique connector part in the goal component. It holds label placement,
 * waypoints, node ids, a stereotype id and one owned GoalAndRelationshipViewModel, which also
 * serves as the base class's SemanticElement. Most setters follow one pattern: store the value,
 * re-run Validate, then raise PropertyChanged, either when the value changed or, for EntityId
 * values, when the ids differ ignoring version. CopyFromViewData rebuilds the state from
 * GoalAndUniquePartViewData through those setters, and CopyToViewData writes it back.
 * GetObservedEntityIds lists the non-null ids the framework should watch.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(GoalAndUniquePartViewData))]
    public class GoalAndUniquePartViewModel : MultiEdgeUniquePartViewModel
    {
        #region Properties
        private string _waypointsAsString;
        public override string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }
            set
            {
                // Only a change in string value triggers Validate and PropertyChanged. That order
                // lets handlers read errors that already match the new waypoints.
                if (_waypointsAsString != value)
                {
                    var oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }
        private bool _isUniqueLabelVisible;
        public override bool IsUniqueLabelVisible
        {
            get
            {
                return _isUniqueLabelVisible;
            }
            set
            {
                if (_isUniqueLabelVisible != value)
                {
                    var oldValue = _isUniqueLabelVisible;
                    _isUniqueLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsUniqueLabelVisible");
                }
            }
        }
        private double _uniqueLabelX;
        public override double UniqueLabelX
        {
            get
            {
                return _uniqueLabelX;
            }
            set
            {
                // Doubles are compared with !=, so the usual IEEE rules apply. Setting 0.0 over
                // -0.0 counts as equal and does nothing. Assigning NaN when the field is already
                // NaN still counts as a change, because NaN != NaN is true, so Validate and the
                // event run on every such assignment.
                if (_uniqueLabelX != value)
                {
                    var oldValue = _uniqueLabelX;
                    _uniqueLabelX = value;
                    Validate();
                    FirePropertyChanged("UniqueLabelX");
                }
            }
        }
        private double _uniqueLabelY;
        public override double UniqueLabelY
        {
            get
            {
                return _uniqueLabelY;
            }
            set
            {
                if (_uniqueLabelY != value)
                {
                    var oldValue = _uniqueLabelY;
                    _uniqueLabelY = value;
                    Validate();
                    FirePropertyChanged("UniqueLabelY");
                }
            }
        }
        private LabelAnchorKind _uniqueLabelAnchor;
        public override LabelAnchorKind UniqueLabelAnchor
        {
            get
            {
                return _uniqueLabelAnchor;
            }
            set
            {
                if (_uniqueLabelAnchor != value)
                {
                    var oldValue = _uniqueLabelAnchor;
                    _uniqueLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("UniqueLabelAnchor");
                }
            }
        }
        private EntityId _stereoTypeId;
        /// <summary>
        /// The setter is internal, stores the value unconditionally and does not call Validate.
        /// Because &amp;&amp; binds tighter than ||, the test reads (old null and new set) or (old
        /// set and not equal ignoring version). For example, going from null to an id raises the
        /// event, while replacing an id with the same id at a newer version updates the field
        /// silently. If both are null, nothing fires.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null) && (_stereoTypeId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        private EntityId _uniqueNodeId;
        public override EntityId UniqueNodeId
        {
            get
            {
                return _uniqueNodeId;
            }
            // Unlike the guarded setters above, this one always stores the value and runs
            // Validate, even when the id is unchanged. PropertyChanged follows the same
            // version-ignoring test as StereoTypeId.
            set
            {
                EntityId oldValue = _uniqueNodeId;
                _uniqueNodeId = value;
                Validate();
                if ((oldValue == null) && (_uniqueNodeId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_uniqueNodeId))
                {
                    FirePropertyChanged("UniqueNodeId");
                }
            }
        }
        private GoalAndRelationshipViewModel _goalAndRelationship;
        /// <summary>
        /// The check is by reference, so a different instance with equal content still counts as a
        /// change. A non-null new value has its parent set to this before validation and
        /// notification, so handlers already see the child attached.
        /// </summary>
        public GoalAndRelationshipViewModel GoalAndRelationship
        {
            get
            {
                return _goalAndRelationship;
            }
            set
            {
                if (!ReferenceEquals(_goalAndRelationship, value))
                {
                    _goalAndRelationship = value;
                    if (_goalAndRelationship != null)
                    {
                        _goalAndRelationship.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("GoalAndRelationship");
                }
            }
        }
        /// <summary>
        /// This exposes the relationship through the base class's untyped slot. Setting it casts,
        /// so any other view model type throws InvalidCastException, while null passes through and
        /// clears GoalAndRelationship.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get
            {
                return GoalAndRelationship;
            }
            set
            {
                GoalAndRelationship = (GoalAndRelationshipViewModel)value;
            }
        }
        #endregion
        #region Constructors
        public GoalAndUniquePartViewModel()
        {
            
        }
        #endregion
        #region Validation
        /// <summary>
        /// Re-runs every per-property check, in this order, after any validated property changes.
        /// UniqueNodeIntermediaryId is checked last.
        /// </summary>
        protected override void Validate()
        {
            ValidateSemanticElement();
            ValidateWaypointsAsString();
            ValidateIsUniqueLabelVisible();
            ValidateUniqueLabelX();
            ValidateUniqueLabelY();
            ValidateUniqueLabelAnchor();
            ValidateStereoTypeId();
            ValidateUniqueNodeId();
            ValidateGoalAndRelationship();
            ValidateUniqueNodeIntermediaryId();
        }

        private void ValidateSemanticElement()
        {
            string semanticElementError = null;

            SetValidationError("SemanticElement", semanticElementError);
        }

        private void ValidateWaypointsAsString()
        {
            string waypointsAsStringError = null;

            SetValidationError("WaypointsAsString", waypointsAsStringError);
        }

        private void ValidateIsUniqueLabelVisible()
        {
            string isUniqueLabelVisibleError = null;

            SetValidationError("IsUniqueLabelVisible", isUniqueLabelVisibleError);
        }

        private void ValidateUniqueLabelX()
        {
            string uniqueLabelXError = null;

            SetValidationError("UniqueLabelX", uniqueLabelXError);
        }

        private void ValidateUniqueLabelY()
        {
            string uniqueLabelYError = null;

            SetValidationError("UniqueLabelY", uniqueLabelYError);
        }

        private void ValidateUniqueLabelAnchor()
        {
            string uniqueLabelAnchorError = null;

            SetValidationError("UniqueLabelAnchor", uniqueLabelAnchorError);
        }

        private void ValidateStereoTypeId()
        {
            string stereoTypeIdError = null;

            SetValidationError("StereoTypeId", stereoTypeIdError);
        }

        private void ValidateUniqueNodeId()
        {
            string uniqueNodeIdError = null;

            SetValidationError("UniqueNodeId", uniqueNodeIdError);
        }

        private void ValidateGoalAndRelationship()
        {
            string goalAndRelationshipError = null;

            SetValidationError("GoalAndRelationship", goalAndRelationshipError);
        }

        /// <summary>
        /// The relationship is appended after the base children even when it is null, so in that
        /// case the returned list has a null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
			List<ViewModel> childViewModels = base.GetChildren();
            childViewModels.Add(_goalAndRelationship);
            return childViewModels;
        }

        /// <summary>
        /// The relationship branch writes the field directly, so it skips the setter's reference
        /// check, Validate and PropertyChanged. The parent link is set afterwards for every branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "GoalAndRelationship")
            {
                _goalAndRelationship = (GoalAndRelationshipViewModel)childViewModel;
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
        /// Each value goes through its setter, so a load can raise several PropertyChanged events
        /// and run Validate several times. The relationship is obtained from ViewModelFactory with
        /// this as the owner when the data holds one, and is set to null otherwise.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GoalAndUniquePartViewData)viewData;

            this.WaypointsAsString = data.WaypointsAsString;
            this.IsUniqueLabelVisible = data.IsUniqueLabelVisible;
            this.UniqueLabelX = data.UniqueLabelX;
            this.UniqueLabelY = data.UniqueLabelY;
            this.UniqueLabelAnchor = data.UniqueLabelAnchor;
            this.StereoTypeId = data.StereoTypeId;
            this.UniqueNodeId = data.UniqueNodeId;
            this.UniqueNodeIntermediaryId = data.UniqueNodeIntermediaryId;
            this.GoalAndRelationship = data.GoalAndRelationship != null ? ViewModelFactory.GetOrCreate<GoalAndRelationshipViewModel>(this, data.GoalAndRelationship) : null;
        }

        /// <summary>
        /// The relationship is serialized only when present. The null-conditional call leaves
        /// data.GoalAndRelationship null when no relationship is attached.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GoalAndUniquePartViewData)viewData;

            data.WaypointsAsString = this.WaypointsAsString;
            data.IsUniqueLabelVisible = this.IsUniqueLabelVisible;
            data.UniqueLabelX = this.UniqueLabelX;
            data.UniqueLabelY = this.UniqueLabelY;
            data.UniqueLabelAnchor = this.UniqueLabelAnchor;
            data.UniqueNodeId = this.UniqueNodeId;
            data.GoalAndRelationship = this.GoalAndRelationship?.GetViewData<GoalAndRelationshipViewData>();
            data.UniqueNodeIntermediaryId = this.UniqueNodeIntermediaryId;
        }

        /// <summary>
        /// Yields the non-null ids in a fixed order: EntityId, StereoTypeId, then UniqueNodeId.
        /// With StereoTypeId null, it yields only EntityId and UniqueNodeId. The iterator is lazy,
        /// so the values are read when it is enumerated.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) { yield return EntityId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
            if (UniqueNodeId != null) { yield return UniqueNodeId; }
        }
        #endregion
        private string _uniqueNodeIntermediaryId;
        /// <summary>
        /// This id is a plain string compared by value, so it uses the change guard rather than the
        /// EntityId version-ignoring test.
        /// </summary>
        public override string UniqueNodeIntermediaryId
        {
            get
            {
                return _uniqueNodeIntermediaryId;
            }
            set
            {
                if (_uniqueNodeIntermediaryId != value)
                {
                    var oldValue = _uniqueNodeIntermediaryId;
                    _uniqueNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("UniqueNodeIntermediaryId");
                }
            }
        }
        /// <summary>
        /// Reports a null error for UniqueNodeIntermediaryId each time Validate runs.
        /// </summary>
        private void ValidateUniqueNodeIntermediaryId()
        {
            string uniqueNodeIntermediaryIdError = null;

            SetValidationError("UniqueNodeIntermediaryId", uniqueNodeIntermediaryIdError);
        }
    }
}
