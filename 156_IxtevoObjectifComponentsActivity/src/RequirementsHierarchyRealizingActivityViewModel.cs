/*
 * Holds one activity row of a requirements hierarchy and keeps it in sync with its
 * RequirementsHierarchyRealizingActivityViewData. CopyFromViewData passes each view data field
 * through the property setters. A setter that sees a change reruns Validate and raises a
 * notification for the property and for "Item[]", so bindings on the string indexer refresh as
 * well. The indexer gives access by name to the same properties and, for keys it doesn't match, to
 * the AdditionalValues dictionary, which reads consult first. CopyToViewData writes part of the
 * state back, and GetObservedEntityIds and GetDevianceCommandContextEntityIds hand the base class
 * the non-null entity ids.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    /// <summary>
    /// Binds this view model to its view data type. CopyFromViewData and CopyToViewData cast their
    /// argument to that type, so passing any other ViewData subtype throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(RequirementsHierarchyRealizingActivityViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
    public class RequirementsHierarchyRealizingActivityViewModel :ValidatingViewModel {
        /// <summary>
        /// Each backing field is written only by its property setter, so every write goes through
        /// that setter's change check and notifications.
        /// </summary>
        private double _relativeWorkload;
        private WorkloadUnit _workloadUnit;
        private DateTime _startDate;
        private DateTime _endDate;
        private TimeUnit _durationUnit;
        private long _duration;
        private long _workload;
        private string _name;
        private string _stereoTypeName;
        /// <summary>
        /// The setter compares icon bytes by reference. Assigning a new array with the same bytes
        /// counts as a change, while changing the current array in place raises nothing.
        /// </summary>
        private byte[] _currentStateIcon;
        private string _currentStateName;
        /// <summary>
        /// Entity ids are references that may be null. Their setters compare them with
        /// EqualsIgnoreVersion rather than plain inequality.
        /// </summary>
        private EntityId _activityId;
        private EntityId _stereoTypeId;
        private EntityId _currentStateId;
        /// <summary>
        /// Child rows for the tree grid. The field is readonly, so CopyFromViewData refills this
        /// one instance and AdditionalChildRows wraps it, rather than either replacing it.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Extra named values served by the indexer. The field is null until CopyFromViewData
        /// assigns whatever dictionary reference the view data's AdditionalValues returns.
        /// </summary>
        private Dictionary< string, object > _additionalValues;

		/// <summary>
		/// Leaves every field at its default and every reference null until CopyFromViewData runs.
		/// </summary>
		public RequirementsHierarchyRealizingActivityViewModel() {
		}
		/// <summary>
		/// As in the other value setters, assigning an equal value does nothing. A change stores
		/// the value, reruns Validate for every property, and raises notifications for this name
		/// and for "Item[]". Because NaN != NaN is true for double, assigning NaN while the field
		/// already holds NaN counts as a change every time.
		/// </summary>
		public double RelativeWorkload {
            get {
                return _relativeWorkload;
            }
            set {
                if (_relativeWorkload != value) {
                    double oldValue = _relativeWorkload;
                    _relativeWorkload = value;
                    // Validate runs before the notifications, so validation errors are already
                    // refreshed when listeners react.
                    Validate();
                    FirePropertyChanged( "RelativeWorkload" );
                    // "Item[]" is the property name that bindings use for an indexer, so binding
                    // paths such as [RelativeWorkload] through this[string] pick up the new value.
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        public WorkloadUnit WorkloadUnit {
            get {
                return _workloadUnit;
            }
            set {
                if (_workloadUnit != value) {
                    WorkloadUnit oldValue = _workloadUnit;
                    _workloadUnit = value;
                    Validate();
                    FirePropertyChanged( "WorkloadUnit" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        /// <summary>
        /// DateTime inequality compares ticks only. A value that differs just in Kind (for example
        /// local versus UTC with equal ticks) counts as unchanged and is not stored.
        /// </summary>
        public DateTime StartDate {
            get {
                return _startDate;
            }
            set {
                if (_startDate != value) {
                    DateTime oldValue = _startDate;
                    _startDate = value;
                    Validate();
                    FirePropertyChanged( "StartDate" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        public DateTime EndDate {
            get {
                return _endDate;
            }
            set {
                if (_endDate != value) {
                    DateTime oldValue = _endDate;
                    _endDate = value;
                    Validate();
                    FirePropertyChanged( "EndDate" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        public TimeUnit DurationUnit {
            get {
                return _durationUnit;
            }
            set {
                if (_durationUnit != value) {
                    TimeUnit oldValue = _durationUnit;
                    _durationUnit = value;
                    Validate();
                    FirePropertyChanged( "DurationUnit" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        public long Duration {
            get {
                return _duration;
            }
            set {
                if (_duration != value) {
                    long oldValue = _duration;
                    _duration = value;
                    Validate();
                    FirePropertyChanged( "Duration" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        public long Workload {
            get {
                return _workload;
            }
            set {
                if (_workload != value) {
                    long oldValue = _workload;
                    _workload = value;
                    Validate();
                    FirePropertyChanged( "Workload" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        /// <summary>
        /// Strings compare by value here, so an equal string from another instance is ignored,
        /// while null to empty string counts as a change.
        /// </summary>
        public string Name {
            get {
                return _name;
            }
            set {
                if (_name != value) {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged( "Name" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        public string StereoTypeName {
            get {
                return _stereoTypeName;
            }
            set {
                if (_stereoTypeName != value) {
                    string oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged( "StereoTypeName" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        public byte[] CurrentStateIcon {
            get {
                return _currentStateIcon;
            }
            set {
                if (_currentStateIcon != value) {
                    byte[] oldValue = _currentStateIcon;
                    _currentStateIcon = value;
                    Validate();
                    FirePropertyChanged( "CurrentStateIcon" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        public string CurrentStateName {
            get {
                return _currentStateName;
            }
            set {
                if (_currentStateName != value) {
                    string oldValue = _currentStateName;
                    _currentStateName = value;
                    Validate();
                    FirePropertyChanged( "CurrentStateName" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        /// <summary>
        /// Unlike the value setters, the id setters always store and validate, even for an equal
        /// id. The named notification fires when the id goes from null to non-null, or when the old
        /// id is non-null and EqualsIgnoreVersion reports a difference. So an id that differs only
        /// in version updates the field but raises only "Item[]".
        /// </summary>
        public EntityId ActivityId {
            get {
                return _activityId;
            }
            set {
                EntityId oldValue = _activityId;
                _activityId = value;
                Validate();
                if ((( oldValue == null ) && ( _activityId != null )) || (( oldValue != null ) && !oldValue.EqualsIgnoreVersion( _activityId ))) {
                    FirePropertyChanged( "ActivityId" );
                }
                // Raised whatever the comparison found, so even reassigning the same id refreshes
                // indexer bindings.
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Follows the ActivityId rule: always store and validate, and raise the named notification
        /// only on a change of identity.
        /// </summary>
        public EntityId StereoTypeId {
            get {
                return _stereoTypeId;
            }
            set {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((( oldValue == null ) && ( _stereoTypeId != null )) || (( oldValue != null ) && !oldValue.EqualsIgnoreVersion( _stereoTypeId ))) {
                    FirePropertyChanged( "StereoTypeId" );
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Same store-always, notify-on-identity-change rule as ActivityId and StereoTypeId.
        /// </summary>
        public EntityId CurrentStateId {
            get {
                return _currentStateId;
            }
            set {
                EntityId oldValue = _currentStateId;
                _currentStateId = value;
                Validate();
                if ((( oldValue == null ) && ( _currentStateId != null )) || (( oldValue != null ) && !oldValue.EqualsIgnoreVersion( _currentStateId ))) {
                    FirePropertyChanged( "CurrentStateId" );
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// The private setter means only this class replaces the dictionary, which here happens in
        /// CopyFromViewData. The check compares references, so assigning the same instance is
        /// ignored even if its contents changed.
        /// </summary>
        public Dictionary<string, object> AdditionalValues{
            get{
                return _additionalValues;
            }
            private set{
                if( _additionalValues != value ){
                    Dictionary<string, object> oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged( "AdditionalValues" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        /// <summary>
        /// Reads check AdditionalValues first. A dictionary entry whose key matches a property
        /// name, say "Name", is returned instead of the Name property. An unknown key returns null,
        /// the same result a null-valued property gives, so null alone does not show the key was
        /// unknown.
        /// </summary>
        public object this[string index] { 
            get{
                // ContainsKey guards the lookup because Dictionary's indexer throws
                // KeyNotFoundException for a missing key. Once the dictionary exists, a null index
                // throws ArgumentNullException here.
                if( ( _additionalValues != null ) && ( _additionalValues.ContainsKey( index ) ) ){
                    return _additionalValues[ index ];
                }
                if( index == "RelativeWorkload") {
                    return RelativeWorkload;
                }
                if( index == "WorkloadUnit") {
                    return WorkloadUnit;
                }
                if( index == "StartDate") {
                    return StartDate;
                }
                if( index == "EndDate") {
                    return EndDate;
                }
                if( index == "DurationUnit") {
                    return DurationUnit;
                }
                if( index == "Duration") {
                    return Duration;
                }
                if( index == "Workload") {
                    return Workload;
                }
                if( index == "Name") {
                    return Name;
                }
                if( index == "StereoTypeName") {
                    return StereoTypeName;
                }
                if( index == "CurrentStateIcon") {
                    return CurrentStateIcon;
                }
                if( index == "CurrentStateName") {
                    return CurrentStateName;
                }
                if( index == "ActivityId") {
                    return ActivityId;
                }
                if( index == "StereoTypeId") {
                    return StereoTypeId;
                }
                if( index == "CurrentStateId") {
                    return CurrentStateId;
                }
                if( index == "StereoTypeHierarchy") {
                    return StereoTypeHierarchy;
                }
                if( index == "ActivityFixedPlannedWorkload") {
                    return ActivityFixedPlannedWorkload;
                }
                if( index == "ActivitySchedulingKind") {
                    return ActivitySchedulingKind;
                }
                if( index == "ActivityWorkloadFromRequirements") {
                    return ActivityWorkloadFromRequirements;
                }
                if( index == "TimeStamp") {
                    return TimeStamp;
                }
                if( index == "ActivityTimeStamp") {
                    return ActivityTimeStamp;
                }
                return null; 
            }
            // Writes send each matched name to its property setter, so the usual change check,
            // Validate and notifications apply. Each cast unboxes and needs the exact boxed type:
            // this["Duration"] = 5 boxes an int and throws InvalidCastException at (long)value,
            // while 5L works. A null value for a value-type key throws NullReferenceException.
            set{
                if( index == "RelativeWorkload") {
                    RelativeWorkload = (double)value;
                    return;
                }
                if( index == "WorkloadUnit") {
                    WorkloadUnit = (WorkloadUnit)value;
                    return;
                }
                if( index == "StartDate") {
                    StartDate = (DateTime)value;
                    return;
                }
                if( index == "EndDate") {
                    EndDate = (DateTime)value;
                    return;
                }
                if( index == "DurationUnit") {
                    DurationUnit = (TimeUnit)value;
                    return;
                }
                if( index == "Duration") {
                    Duration = (long)value;
                    return;
                }
                if( index == "Workload") {
                    Workload = (long)value;
                    return;
                }
                // Reference-type keys accept null, because casting null to string, byte[] or
                // EntityId succeeds.
                if( index == "Name") {
                    Name = (string)value;
                    return;
                }
                if( index == "StereoTypeName") {
                    StereoTypeName = (string)value;
                    return;
                }
                if( index == "CurrentStateIcon") {
                    CurrentStateIcon = (byte[])value;
                    return;
                }
                if( index == "CurrentStateName") {
                    CurrentStateName = (string)value;
                    return;
                }
                if( index == "ActivityId") {
                    ActivityId = (EntityId)value;
                    return;
                }
                if( index == "StereoTypeId") {
                    StereoTypeId = (EntityId)value;
                    return;
                }
                if( index == "CurrentStateId") {
                    CurrentStateId = (EntityId)value;
                    return;
                }
                if( index == "StereoTypeHierarchy") {
                    StereoTypeHierarchy = (string)value;
                    return;
                }
                if( index == "ActivityFixedPlannedWorkload") {
                    ActivityFixedPlannedWorkload = (long)value;
                    return;
                }
                if( index == "ActivityTimeStamp") {
                    ActivityTimeStamp = (DateTime)value;
                    return;
                }
                // Any key not matched above is stored in AdditionalValues, so the dictionary must
                // already be non-null, as it is once CopyFromViewData has loaded one. This path
                // raises only "Item[]", with no named notification, and does not run Validate.
                _additionalValues[ index ] = value;
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Each read wraps the backing collection in a new read-only view. Callers see later
        /// changes to the rows, but two reads return different wrapper instances.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows {
            get{
                return new ReadOnlyObservableCollection<ViewModel>( _additionalChildRows);
            }
        }

        /// <summary>
        /// Copies the current rows into a new list. The result is a snapshot that later refills of
        /// the backing collection leave unchanged and that callers may modify freely.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows() {
            List<ViewModel> childRows = new List<ViewModel>();
            childRows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return childRows;
        }

		/// <summary>
		/// Runs every per-property check whenever a validating setter sees a change. Each check
		/// hands SetValidationError a message under its own key, and in every check shown that
		/// message is null.
		/// </summary>
		protected override void Validate () {
			ValidateRelativeWorkload(); 
			ValidateWorkloadUnit(); 
			ValidateStartDate(); 
			ValidateEndDate(); 
			ValidateDurationUnit(); 
			ValidateDuration(); 
			ValidateWorkload(); 
			ValidateName(); 
			ValidateStereoTypeName(); 
			ValidateCurrentStateIcon(); 
			ValidateCurrentStateName(); 
			ValidateActivityId(); 
			ValidateStereoTypeId(); 
			ValidateCurrentStateId(); 
			ValidateAdditionalValues(); 
			ValidateStereoTypeHierarchy(); 
			ValidateActivityFixedPlannedWorkload(); 
			ValidateActivitySchedulingKind(); 
			ValidateActivityWorkloadFromRequirements(); 
			ValidateTimeStamp(); 
			ValidateActivityTimeStamp(); 
		}

		/// <summary>
		/// Each check uses the same key string as its property's notification and indexer name.
		/// </summary>
		private void ValidateRelativeWorkload() {
			string validationMessage = null;
			SetValidationError( "RelativeWorkload", validationMessage );
		}
		private void ValidateWorkloadUnit() {
			string validationMessage = null;
			SetValidationError( "WorkloadUnit", validationMessage );
		}
		private void ValidateStartDate() {
			string validationMessage = null;
			SetValidationError( "StartDate", validationMessage );
		}
		private void ValidateEndDate() {
			string validationMessage = null;
			SetValidationError( "EndDate", validationMessage );
		}
		private void ValidateDurationUnit() {
			string validationMessage = null;
			SetValidationError( "DurationUnit", validationMessage );
		}
		private void ValidateDuration() {
			string validationMessage = null;
			SetValidationError( "Duration", validationMessage );
		}
		private void ValidateWorkload() {
			string validationMessage = null;
			SetValidationError( "Workload", validationMessage );
		}
		private void ValidateName() {
			string validationMessage = null;
			SetValidationError( "Name", validationMessage );
		}
		private void ValidateStereoTypeName() {
			string validationMessage = null;
			SetValidationError( "StereoTypeName", validationMessage );
		}
		private void ValidateCurrentStateIcon() {
			string validationMessage = null;
			SetValidationError( "CurrentStateIcon", validationMessage );
		}
		private void ValidateCurrentStateName() {
			string validationMessage = null;
			SetValidationError( "CurrentStateName", validationMessage );
		}
		private void ValidateActivityId() {
			string validationMessage = null;
			SetValidationError( "ActivityId", validationMessage );
		}
		private void ValidateStereoTypeId() {
			string validationMessage = null;
			SetValidationError( "StereoTypeId", validationMessage );
		}
		private void ValidateCurrentStateId() {
			string validationMessage = null;
			SetValidationError( "CurrentStateId", validationMessage );
		}
		/// <summary>
		/// The key covers the dictionary as a whole. Entries inside it get no check of their own
		/// here.
		/// </summary>
		private void ValidateAdditionalValues() {
			string validationMessage = null;
			SetValidationError( "AdditionalValues", validationMessage );
		}


		/// <summary>
		/// Loads every field through the property setters, so changed values trigger notifications
		/// and, for validating setters, Validate. The three id setters validate even when
		/// unchanged, and three internal setters never validate. So one load runs Validate at least
		/// three times and at most eighteen, counting AdditionalValues.
		/// </summary>
		protected override void CopyFromViewData (ViewData viewData) {

			var resourceViewData =(RequirementsHierarchyRealizingActivityViewData)viewData;
			
			this.RelativeWorkload = resourceViewData.RelativeWorkload;
			this.WorkloadUnit = resourceViewData.WorkloadUnit;
			this.StartDate = resourceViewData.StartDate;
			this.EndDate = resourceViewData.EndDate;
			this.DurationUnit = resourceViewData.DurationUnit;
			this.Duration = resourceViewData.Duration;
			this.Workload = resourceViewData.Workload;
			this.Name = resourceViewData.Name;
			this.StereoTypeName = resourceViewData.StereoTypeName;
			this.CurrentStateIcon = resourceViewData.CurrentStateIcon;
			this.CurrentStateName = resourceViewData.CurrentStateName;
			this.ActivityId = resourceViewData.ActivityId;
			this.StereoTypeId = resourceViewData.StereoTypeId;
			this.CurrentStateId = resourceViewData.CurrentStateId;
			this.StereoTypeHierarchy = resourceViewData.StereoTypeHierarchy;
			this.ActivityFixedPlannedWorkload = resourceViewData.ActivityFixedPlannedWorkload;
			this.ActivitySchedulingKind = resourceViewData.ActivitySchedulingKind;
			this.ActivityWorkloadFromRequirements = resourceViewData.ActivityWorkloadFromRequirements;
			this.TimeStamp = resourceViewData.TimeStamp;
			this.ActivityTimeStamp = resourceViewData.ActivityTimeStamp;
			
			// Refills the same child-row instance, passing this view model along, so
			// AdditionalChildRows wrappers already handed out keep tracking it.
			this._additionalChildRows.CopyFromViewDataCollection(this, resourceViewData.AdditionalChildRows);
			// Assigned after all typed properties, so indexer reads made during the earlier
			// setters' notifications still see the previous dictionary.
			this.AdditionalValues = resourceViewData.AdditionalValues;
		}

		/// <summary>
		/// StereoTypeHierarchy, ActivitySchedulingKind, ActivityWorkloadFromRequirements, TimeStamp
		/// and the child rows are loaded by CopyFromViewData but not written back here.
		/// AdditionalValues goes back as the same dictionary reference this view model holds.
		/// </summary>
		protected override void CopyToViewData (ViewData viewData) {
			
			var resourceViewData =(RequirementsHierarchyRealizingActivityViewData)viewData;

			resourceViewData.RelativeWorkload = this.RelativeWorkload;
			resourceViewData.WorkloadUnit = this.WorkloadUnit;
			resourceViewData.StartDate = this.StartDate;
			resourceViewData.EndDate = this.EndDate;
			resourceViewData.DurationUnit = this.DurationUnit;
			resourceViewData.Duration = this.Duration;
			resourceViewData.Workload = this.Workload;
			resourceViewData.Name = this.Name;
			resourceViewData.StereoTypeName = this.StereoTypeName;
			resourceViewData.CurrentStateIcon = this.CurrentStateIcon;
			resourceViewData.CurrentStateName = this.CurrentStateName;
			resourceViewData.ActivityId = this.ActivityId;
			resourceViewData.StereoTypeId = this.StereoTypeId;
			resourceViewData.CurrentStateId = this.CurrentStateId;
			resourceViewData.ActivityFixedPlannedWorkload = this.ActivityFixedPlannedWorkload;
			resourceViewData.ActivityTimeStamp = this.ActivityTimeStamp;
			resourceViewData.AdditionalValues = this.AdditionalValues;

		}

		/// <summary>
		/// Yields the base EntityId first, then ActivityId, StereoTypeId and CurrentStateId,
		/// skipping null ones. The iterator is lazy, so the ids are read when the caller
		/// enumerates, not when the method is called.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds(){
			if( this.EntityId != null ){
				yield return this.EntityId;
			}
			if (ActivityId != null) {
				yield return ActivityId;
			}
			if (StereoTypeId != null) {
				yield return StereoTypeId;
			}
			if (CurrentStateId != null) {
				yield return CurrentStateId;
			}
		}

		/// <summary>
		/// Offers only the activity id, and yields an empty sequence when ActivityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds() {
			if (ActivityId != null) {
				yield return ActivityId;
			}
		}
        /// <summary>
        /// Hierarchy string that IsMilestone passes to ActivityViewModelService. Its setter follows
        /// the validated value-setter pattern.
        /// </summary>
        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy {
            get {
                return _stereoTypeHierarchy;
            }
            set {
                if (_stereoTypeHierarchy != value) {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged( "StereoTypeHierarchy" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }
		private void ValidateStereoTypeHierarchy() {
			string validationMessage = null;
			SetValidationError( "StereoTypeHierarchy", validationMessage );
		}
		/// <summary> Returns whether activity stereotype (or stereotype of parent stereotype hierarchy) is a milestone </summary>
		public bool IsMilestone {
			// Computed from StereoTypeHierarchy on every read; nothing is cached.
			get {
				return ActivityViewModelService.IsMilestone(StereoTypeHierarchy);
			}
		}
        /// <summary>
        /// Validated value setter, writable directly, through the indexer and by both copy methods.
        /// </summary>
        private long _activityFixedPlannedWorkload;
        public long ActivityFixedPlannedWorkload {
            get {
                return _activityFixedPlannedWorkload;
            }
            set {
                if (_activityFixedPlannedWorkload != value) {
                    long oldValue = _activityFixedPlannedWorkload;
                    _activityFixedPlannedWorkload = value;
                    Validate();
                    FirePropertyChanged( "ActivityFixedPlannedWorkload" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }
        /// <summary>
        /// The internal setter makes this read-only outside the assembly. It skips Validate and
        /// only checks for a change and raises notifications.
        /// </summary>
        private ActivitySchedulingKind _activitySchedulingKind;
        public ActivitySchedulingKind ActivitySchedulingKind {
            get {
                return _activitySchedulingKind;
            }
            internal set {
                if (_activitySchedulingKind != value) {
                    _activitySchedulingKind=value;
                    FirePropertyChanged( "ActivitySchedulingKind" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }
        /// <summary>
        /// Same internal, non-validating setter pattern as ActivitySchedulingKind.
        /// </summary>
        private long _activityWorkloadFromRequirements;
        public long ActivityWorkloadFromRequirements {
            get {
                return _activityWorkloadFromRequirements;
            }
            internal set {
                if (_activityWorkloadFromRequirements != value) {
                    _activityWorkloadFromRequirements=value;
                    FirePropertyChanged( "ActivityWorkloadFromRequirements" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }
		private void ValidateActivityFixedPlannedWorkload() {
			string validationMessage = null;
			SetValidationError( "ActivityFixedPlannedWorkload", validationMessage );
		}
		private void ValidateActivitySchedulingKind() {
			string validationMessage = null;
			SetValidationError( "ActivitySchedulingKind", validationMessage );
		}
		private void ValidateActivityWorkloadFromRequirements() {
			string validationMessage = null;
			SetValidationError( "ActivityWorkloadFromRequirements", validationMessage );
		}
        /// <summary>
        /// Internal, non-validating setter. CopyFromViewData loads it, but CopyToViewData does not
        /// write it back.
        /// </summary>
        private DateTime _timeStamp;
        public DateTime TimeStamp {
            get {
                return _timeStamp;
            }
            internal set {
                if (_timeStamp != value) {
                    _timeStamp=value;
                    FirePropertyChanged( "TimeStamp" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }
		private void ValidateTimeStamp() {
			string validationMessage = null;
			SetValidationError( "TimeStamp", validationMessage );
		}
        /// <summary>
        /// Validated value setter. Unlike TimeStamp, it is carried by both copy methods and has a
        /// write branch in the indexer.
        /// </summary>
        private DateTime _activityTimeStamp;
        public DateTime ActivityTimeStamp {
            get {
                return _activityTimeStamp;
            }
            set {
                if (_activityTimeStamp != value) {
                    DateTime oldValue = _activityTimeStamp;
                    _activityTimeStamp = value;
                    Validate();
                    FirePropertyChanged( "ActivityTimeStamp" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }
		private void ValidateActivityTimeStamp() {
			string validationMessage = null;
			SetValidationError( "ActivityTimeStamp", validationMessage );
		}

    }
}
