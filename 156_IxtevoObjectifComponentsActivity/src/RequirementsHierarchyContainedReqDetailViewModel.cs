/*
 * Keeps the editable detail state of one requirement in a requirements hierarchy for data binding:
 * seventeen scalar values, three child view-model collections and a dictionary of extra values
 * looked up by name. CopyFromViewData fills this state from a view-data object, and CopyToViewData
 * writes the scalar values and the dictionary back onto one. Every value setter except TimeStamp's
 * reruns Validate, which records an error entry for each key, and then raises change
 * notifications, including "Item[]" so bindings through the string indexer refresh. The indexer
 * reads the extra-value dictionary first and falls back to the named properties, and writes
 * unknown keys into that dictionary.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Names the view-data type this view model pairs with; CopyFromViewData and CopyToViewData
    /// both cast their ViewData argument to this type, so passing any other type throws
    /// InvalidCastException before any value is touched.
    /// </summary>
    [ViewModel(typeof(RequirementsHierarchyContainedReqDetailViewData))]
    public class RequirementsHierarchyContainedReqDetailViewModel : ValidatingViewModel
    {
		/// <summary>
		/// Mutable backing lists for the three child collections; they are private and exposed only
		/// through the read-only wrappers built in the constructor, so children enter only through
		/// AddChild or CopyFromViewData.
		/// </summary>
		private readonly ViewModelCollection<RequirementsHierarchyContainedRequirementViewModel> _containedRequirements = new ViewModelCollection<RequirementsHierarchyContainedRequirementViewModel>();
		private readonly ViewModelCollection<RequirementsHierarchyRealizingActivityViewModel> _realizingActivities = new ViewModelCollection<RequirementsHierarchyRealizingActivityViewModel>();
        private readonly ViewModelCollection<AssociatedProjectUserViewModel> _associatedProjectUserViews = new ViewModelCollection<AssociatedProjectUserViewModel>();
        /// <summary>
        /// Null until CopyFromViewData assigns a dictionary or the indexer setter first stores an
        /// unknown key; the indexer getter checks for null before looking anything up.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        private string _identifier;
        private string _content;
        private string _sourceOther;
        private string _approachAndReason;
        private string _riskDescription;
        private string _riskEstimation;
        private string _procedures;
        private string _otherAcceptanceCriteria;
        private string _remarksToAcceptance;
        private long _plannedWorkload;
        private string _targetRequirementName;
        private string _stereoTypeName;
        private byte[] _currentStateIcon;
        private string _currentStateName;
        /// <summary>
        /// The two id fields are compared with EqualsIgnoreVersion in their setters rather than
        /// with !=, unlike the other scalar fields.
        /// </summary>
        private EntityId _stereoTypeId;
        private EntityId _currentStateId;
        private DateTime _timeStamp;

        /// <summary>
        /// Each ReadOnlyObservableCollection wraps its backing list and reflects later changes to
        /// it, so the public properties stay current without being reassigned; only the associated
        /// project users list is handed to ObserveChildren.
        /// </summary>
        public RequirementsHierarchyContainedReqDetailViewModel()
        {
			ContainedRequirements = new ReadOnlyObservableCollection<RequirementsHierarchyContainedRequirementViewModel>(_containedRequirements);
			RealizingActivities = new ReadOnlyObservableCollection<RequirementsHierarchyRealizingActivityViewModel>(_realizingActivities);
            AssociatedProjectUserViews = new ReadOnlyObservableCollection<AssociatedProjectUserViewModel>(_associatedProjectUserViews);
            ObserveChildren(_associatedProjectUserViews);
        }

		public ReadOnlyObservableCollection<RequirementsHierarchyContainedRequirementViewModel> ContainedRequirements { get; private set; }

		public ReadOnlyObservableCollection<RequirementsHierarchyRealizingActivityViewModel> RealizingActivities { get; private set; }

        /// <summary>
        /// The getter hands out the live dictionary, so a caller that edits it directly bypasses
        /// the indexer and raises no notification. The private setter compares references only:
        /// assigning the same instance does nothing, while a different instance reruns Validate and
        /// raises both "AdditionalValues" and "Item[]".
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }

            private set
            {
                if (_additionalValues != value)
                {
                    _ = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Extra values take precedence over named properties: if the dictionary holds a key
        /// "Content", reading "Content" through the indexer returns that entry and not the Content
        /// property. A key found in neither place returns null, and PlannedWorkload and TimeStamp
        /// come back boxed. While the dictionary is null, a null key falls through the switch and
        /// returns null; once it exists, ContainsKey throws ArgumentNullException for a null key.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if ((_additionalValues != null) && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else
                {
                    switch (index)
                    {
                        case "Identifier": return Identifier;
                        case "Content": return Content;
                        case "SourceOther": return SourceOther;
                        case "ApproachAndReason": return ApproachAndReason;
                        case "RiskDescription": return RiskDescription;
                        case "RiskEstimation": return RiskEstimation;
                        case "Procedures": return Procedures;
                        case "OtherAcceptanceCriteria": return OtherAcceptanceCriteria;
                        case "RemarksToAcceptance": return RemarksToAcceptance;
                        case "PlannedWorkload": return PlannedWorkload;
                        case "TargetRequirementName": return TargetRequirementName;
                        case "StereoTypeName": return StereoTypeName;
                        case "CurrentStateIcon": return CurrentStateIcon;
                        case "CurrentStateName": return CurrentStateName;
                        case "StereoTypeId": return StereoTypeId;
                        case "CurrentStateId": return CurrentStateId;
                        case "TimeStamp": return TimeStamp;
                    }
                }

                return null;
            }

            // Named keys go through the matching property setters, so they validate and notify
            // exactly as direct assignments do. Each cast throws InvalidCastException on a wrong
            // type; for PlannedWorkload a boxed int also throws, since unboxing needs an exact
            // long, and a null throws NullReferenceException.
            set
            {
                switch (index)
                {
                    case "Identifier": Identifier = ((string)value); break;
                    case "Content": Content = ((string)value); break;
                    case "SourceOther": SourceOther = ((string)value); break;
                    case "ApproachAndReason": ApproachAndReason = ((string)value); break;
                    case "RiskDescription": RiskDescription = ((string)value); break;
                    case "RiskEstimation": RiskEstimation = ((string)value); break;
                    case "Procedures": Procedures = ((string)value); break;
                    case "OtherAcceptanceCriteria": OtherAcceptanceCriteria = ((string)value); break;
                    case "RemarksToAcceptance": RemarksToAcceptance = ((string)value); break;
                    case "PlannedWorkload": PlannedWorkload = ((long)value); break;
                    case "TargetRequirementName": TargetRequirementName = ((string)value); break;
                    case "StereoTypeName": StereoTypeName = ((string)value); break;
                    case "CurrentStateIcon": CurrentStateIcon = ((byte[])value); break;
                    case "CurrentStateName": CurrentStateName = ((string)value); break;
                    case "StereoTypeId": StereoTypeId = ((EntityId)value); break;
                    case "CurrentStateId": CurrentStateId = ((EntityId)value); break;
                    // Any key not listed above is stored in the dictionary, created on first use
                    // and overwriting an existing entry with the same key. This path skips
                    // Validate and raises only "Item[]", not "AdditionalValues". A null key makes
                    // the dictionary throw ArgumentNullException.
                    default:
                        // must be an AdditionalValue

                        _additionalValues ??= new Dictionary<string, object>();
                        _additionalValues[index] = value;
                        FirePropertyChanged("Item[]");
                        break;
                }
            }
        }

        /// <summary>
        /// Refreshes the recorded error for each key in turn. Setters call this after storing the
        /// new value and before raising notifications, so the recorded errors already match the new
        /// value when listeners react. Each Validate method below passes a null error for its key.
        /// </summary>
        protected override void Validate()
        {
            ValidateContainedRequirements();
            ValidateRealizingActivities();
            ValidateAdditionalValues();
            ValidateAssociatedProjectUserViews();
            ValidateIdentifier();
            ValidateContent();
            ValidateSourceOther();
            ValidateApproachAndReason();
            ValidateRiskDescription();
            ValidateRiskEstimation();
            ValidateProcedures();
            ValidateOtherAcceptanceCriteria();
            ValidateRemarksToAcceptance();
            ValidatePlannedWorkload();
            ValidateTargetRequirementName();
            ValidateStereoTypeName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateStereoTypeId();
            ValidateCurrentStateId();
            ValidateTimeStamp();
        }

        /// <summary>
        /// Records a null error under the "AdditionalValues" key; the dictionary's entries are not
        /// examined.
        /// </summary>
        private void ValidateAdditionalValues()
        {
            string validationError = null;
            SetValidationError("AdditionalValues", validationError);
        }

        /// <summary>
        /// Appends the three child collections to the list returned by the base class, in a fixed
        /// order: contained requirements, realizing activities, then associated project users.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
			children.AddRange(_containedRequirements);
			children.AddRange(_realizingActivities);
            children.AddRange(_associatedProjectUserViews);
            return children;
        }

        /// <summary>
        /// Routes a child into the collection named by propertyName and passes unknown names to the
        /// base class. The parent link is set after the switch, so routed and base-handled children
        /// both get it. A child whose type does not match its property name throws
        /// InvalidCastException at the cast, before any list change and before the parent is set.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
				case "ContainedRequirements":
					_containedRequirements.Add((RequirementsHierarchyContainedRequirementViewModel)childViewModel);
					break;

				case "RealizingActivities":
					_realizingActivities.Add((RequirementsHierarchyRealizingActivityViewModel)childViewModel);
					break;

                case "AssociatedProjectUserViews":
                    _associatedProjectUserViews.Add((AssociatedProjectUserViewModel)childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalars are assigned through their public setters, so each reruns Validate and raises
        /// notifications. Validate can run up to seventeen times per copy: once for each string,
        /// long or byte-array value that changed, always for the two id setters, once more if
        /// AdditionalValues changes, and never for TimeStamp. AdditionalValues is assigned last, so
        /// indexer reads made during the earlier notifications still see the previous dictionary.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
			var data = (RequirementsHierarchyContainedReqDetailViewData)viewData;
			Identifier = data.Identifier;
			Content = data.Content;
			SourceOther = data.SourceOther;
			ApproachAndReason = data.ApproachAndReason;
			RiskDescription = data.RiskDescription;
			RiskEstimation = data.RiskEstimation;
			Procedures = data.Procedures;
			OtherAcceptanceCriteria = data.OtherAcceptanceCriteria;
			RemarksToAcceptance = data.RemarksToAcceptance;
			PlannedWorkload = data.PlannedWorkload;
            TargetRequirementName = data.TargetRequirementName;
            StereoTypeName = data.StereoTypeName;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            StereoTypeId = data.StereoTypeId;
            CurrentStateId = data.CurrentStateId;
            TimeStamp = data.TimeStamp;
			// The child collections are filled by CopyFromViewDataCollection, with this instance
			// passed in, only after all scalar values are in place.
			_containedRequirements.CopyFromViewDataCollection(this, data.ContainedRequirements);
			_realizingActivities.CopyFromViewDataCollection(this, data.RealizingActivities);
            _associatedProjectUserViews.CopyFromViewDataCollection(this, data.AssociatedProjectUserViews);
            AdditionalValues = data.AdditionalValues;
        }

        /// <summary>
        /// Writes the scalar values and AdditionalValues onto the view data, casting it to the same
        /// type that CopyFromViewData expects.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
			var data = (RequirementsHierarchyContainedReqDetailViewData)viewData;
			data.Identifier = Identifier;
			data.Content = Content;
			data.SourceOther = SourceOther;
			data.ApproachAndReason = ApproachAndReason;
			data.RiskDescription = RiskDescription;
			data.RiskEstimation = RiskEstimation;
			data.Procedures = Procedures;
			data.OtherAcceptanceCriteria = OtherAcceptanceCriteria;
			data.RemarksToAcceptance = RemarksToAcceptance;
			data.PlannedWorkload = PlannedWorkload;
            data.TargetRequirementName = TargetRequirementName;
            data.StereoTypeName = StereoTypeName;
            data.CurrentStateIcon = CurrentStateIcon;
            data.CurrentStateName = CurrentStateName;
            data.StereoTypeId = StereoTypeId;
            data.CurrentStateId = CurrentStateId;
            data.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// A lazy iterator: the null checks run when the sequence is enumerated, not when the
        /// method is called, so the result reflects the ids at that moment. It yields zero to three
        /// ids; for example, with StereoTypeId null and the other two set, it yields EntityId and
        /// then CurrentStateId.
        /// </summary>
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

            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }

        /// <summary>
        /// Records a null error under the collection's property name; the items in the collection
        /// are not examined.
        /// </summary>
        private void ValidateContainedRequirements()
        {
            string validationError = null;
			SetValidationError("ContainedRequirements", validationError);
		}

		private void ValidateRealizingActivities()
		{
			string validationError = null;
			SetValidationError("RealizingActivities", validationError);
		}

		/// <summary>
		/// A read-only wrapper over the associated project users list, built in the constructor;
		/// AddChild fills the backing list under the name "AssociatedProjectUserViews", and it is
		/// the only list passed to ObserveChildren.
		/// </summary>
		public ReadOnlyObservableCollection<AssociatedProjectUserViewModel> AssociatedProjectUserViews { get; private set; }

        private void ValidateAssociatedProjectUserViews()
        {
            string validationError = null;
            SetValidationError("AssociatedProjectUserViews", validationError);
        }

		/// <summary>
		/// Pattern shared by the string setters that follow: != compares string contents ordinally,
		/// so assigning an equal string does nothing. Otherwise the new value is stored, Validate
		/// runs, and then both the property's own notification and "Item[]" are raised.
		/// </summary>
		public string Identifier
        {
            get
            {
                return _identifier;
            }

            set
            {
                if (_identifier != value)
                {
                    _ = _identifier;
                    _identifier = value;
                    Validate();
                    FirePropertyChanged("Identifier");
                    FirePropertyChanged("Item[]");
                }
            }
        }

		public string Content
        {
            get
            {
                return _content;
            }

            set
            {
                if (_content != value)
                {
                    _ = _content;
                    _content = value;
                    Validate();
                    FirePropertyChanged("Content");
                    FirePropertyChanged("Item[]");
                }
            }
        }

		public string SourceOther
        {
            get
            {
                return _sourceOther;
            }

            set
            {
                if (_sourceOther != value)
                {
                    _ = _sourceOther;
                    _sourceOther = value;
                    Validate();
                    FirePropertyChanged("SourceOther");
                    FirePropertyChanged("Item[]");
                }
            }
        }

		public string ApproachAndReason
        {
            get
            {
                return _approachAndReason;
            }

            set
            {
                if (_approachAndReason != value)
                {
                    _ = _approachAndReason;
                    _approachAndReason = value;
                    Validate();
                    FirePropertyChanged("ApproachAndReason");
                    FirePropertyChanged("Item[]");
                }
            }
        }

		public string RiskDescription
        {
            get
            {
                return _riskDescription;
            }

            set
            {
                if (_riskDescription != value)
                {
                    _ = _riskDescription;
                    _riskDescription = value;
                    Validate();
                    FirePropertyChanged("RiskDescription");
                    FirePropertyChanged("Item[]");
                }
            }
        }

		public string RiskEstimation
        {
            get
            {
                return _riskEstimation;
            }

            set
            {
                if (_riskEstimation != value)
                {
                    _ = _riskEstimation;
                    _riskEstimation = value;
                    Validate();
                    FirePropertyChanged("RiskEstimation");
                    FirePropertyChanged("Item[]");
                }
            }
        }

		public string Procedures
        {
            get
            {
                return _procedures;
            }

            set
            {
                if (_procedures != value)
                {
                    _ = _procedures;
                    _procedures = value;
                    Validate();
                    FirePropertyChanged("Procedures");
                    FirePropertyChanged("Item[]");
                }
            }
        }

		public string OtherAcceptanceCriteria
        {
            get
            {
                return _otherAcceptanceCriteria;
            }

            set
            {
                if (_otherAcceptanceCriteria != value)
                {
                    _ = _otherAcceptanceCriteria;
                    _otherAcceptanceCriteria = value;
                    Validate();
                    FirePropertyChanged("OtherAcceptanceCriteria");
                    FirePropertyChanged("Item[]");
                }
            }
        }

		public string RemarksToAcceptance
        {
            get
            {
                return _remarksToAcceptance;
            }

            set
            {
                if (_remarksToAcceptance != value)
                {
                    _ = _remarksToAcceptance;
                    _remarksToAcceptance = value;
                    Validate();
                    FirePropertyChanged("RemarksToAcceptance");
                    FirePropertyChanged("Item[]");
                }
            }
        }

		/// <summary>
		/// Same pattern with a long; since != compares numbers by value, resetting 40 to 40 raises
		/// nothing, while 40 to 41 validates and notifies.
		/// </summary>
		public long PlannedWorkload
        {
            get
            {
                return _plannedWorkload;
            }

            set
            {
                if (_plannedWorkload != value)
                {
                    _ = _plannedWorkload;
                    _plannedWorkload = value;
                    Validate();
                    FirePropertyChanged("PlannedWorkload");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public string TargetRequirementName
        {
            get
            {
                return _targetRequirementName;
            }

            set
            {
                if (_targetRequirementName != value)
                {
                    _ = _targetRequirementName;
                    _targetRequirementName = value;
                    Validate();
                    FirePropertyChanged("TargetRequirementName");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            set
            {
                if (_stereoTypeName != value)
                {
                    _ = _stereoTypeName;
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged("StereoTypeName");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// For a byte array, != compares references: a new array with identical bytes counts as a
        /// change and notifies, while editing the current array in place raises nothing.
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }

            set
            {
                if (_currentStateIcon != value)
                {
                    _ = _currentStateIcon;
                    _currentStateIcon = value;
                    Validate();
                    FirePropertyChanged("CurrentStateIcon");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public string CurrentStateName
        {
            get
            {
                return _currentStateName;
            }

            set
            {
                if (_currentStateName != value)
                {
                    _ = _currentStateName;
                    _currentStateName = value;
                    Validate();
                    FirePropertyChanged("CurrentStateName");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Always stores the value, runs Validate and raises "Item[]", even when nothing changed.
        /// The property's own notification fires only when the id changed ignoring version: null to
        /// an id fires it, null to null does not, and an id replaced by one that differs only in
        /// version is stored without it.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (((oldValue == null) && (_stereoTypeId != null)) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }

                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Follows the same rules as StereoTypeId; both ids are also yielded by
        /// GetObservedEntityIds when they are not null.
        /// </summary>
        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }

            set
            {
                var oldValue = _currentStateId;
                _currentStateId = value;
                Validate();
                if (((oldValue == null) && (_currentStateId != null)) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged("CurrentStateId");
                }

                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// The internal setter skips Validate and notifies only when the value differs; DateTime
        /// equality compares ticks only, so the same instant with a different Kind counts as
        /// unchanged.
        /// </summary>
        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }

            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Each per-value check below has one shape: an error string, here null, stored with
        /// SetValidationError under the property's name.
        /// </summary>
        private void ValidateIdentifier()
        {
            string validationError = null;
            SetValidationError("Identifier", validationError);
        }

        private void ValidateContent()
        {
            string validationError = null;
            SetValidationError("Content", validationError);
        }

        private void ValidateSourceOther()
        {
            string validationError = null;
            SetValidationError("SourceOther", validationError);
        }

        private void ValidateApproachAndReason()
        {
            string validationError = null;
            SetValidationError("ApproachAndReason", validationError);
        }

        private void ValidateRiskDescription()
        {
            string validationError = null;
            SetValidationError("RiskDescription", validationError);
        }

        private void ValidateRiskEstimation()
        {
            string validationError = null;
            SetValidationError("RiskEstimation", validationError);
        }

        private void ValidateProcedures()
        {
            string validationError = null;
            SetValidationError("Procedures", validationError);
        }

        private void ValidateOtherAcceptanceCriteria()
        {
            string validationError = null;
            SetValidationError("OtherAcceptanceCriteria", validationError);
        }

        private void ValidateRemarksToAcceptance()
        {
            string validationError = null;
            SetValidationError("RemarksToAcceptance", validationError);
        }

        /// <summary>
        /// Records a null error for PlannedWorkload; the stored number itself is not inspected.
        /// </summary>
        private void ValidatePlannedWorkload()
        {
            string validationError = null;
            SetValidationError("PlannedWorkload", validationError);
        }

        private void ValidateTargetRequirementName()
        {
            string validationError = null;
            SetValidationError("TargetRequirementName", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateCurrentStateIcon()
        {
            string validationError = null;
            SetValidationError("CurrentStateIcon", validationError);
        }

        private void ValidateCurrentStateName()
        {
            string validationError = null;
            SetValidationError("CurrentStateName", validationError);
        }

        /// <summary>
        /// Records a null error for StereoTypeId; runs on every assignment of either id, since
        /// their setters call Validate without first checking for a change.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateCurrentStateId()
        {
            string validationError = null;
            SetValidationError("CurrentStateId", validationError);
        }

        /// <summary>
        /// Runs inside Validate even though TimeStamp's own setter does not call Validate, so this
        /// key's error is refreshed only when some other value changes.
        /// </summary>
        private void ValidateTimeStamp()
        {
            string validationError = null;
            SetValidationError("TimeStamp", validationError);
        }
    }
}
