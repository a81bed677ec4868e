/*
 * Holds one row linking an activity to a requirement for binding in a view: name, stereotype,
 * current state, workload figures, associated project users and timestamps. Data enters through
 * CopyFromViewData, which assigns each property through its setter, so a load runs Validate and
 * raises notifications for the values that change. CopyToViewData writes a subset back. Every
 * setter raises its own property name and also "Item[]", so bindings that go through the string
 * indexer refresh too. The indexer reaches the same properties by name and falls back to the
 * AdditionalValues dictionary. Child view models live in two collections, filled through AddChild
 * or CopyFromViewData.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using System.Collections.ObjectModel;
using System.Linq;
using System;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    [ViewModel(typeof(ActivityRealizeRelationshipViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ActivityRealizeRelationshipViewModel : ValidatingViewModel {
        /// <summary>
        /// Yields RequirementId as the only context entity, with no null check, so an unset
        /// requirement produces a single null entry.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds() {
            yield return RequirementId;
        }
        private EntityId _requirementId;
        /// <summary>
        /// Generic child rows added under the property name "AdditionalChildRows"; exposed through
        /// AdditionalChildRows and GetTreeGridChildRows, and listed by GetChildren.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Project user child view models. Only the read-only wrapper built in the constructor is
        /// public, so entries arrive through AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<AssociatedProjectUserViewModel> _associatedProjectUserViews = new ViewModelCollection<AssociatedProjectUserViewModel>();
        public ActivityRealizeRelationshipViewModel() {
            // The wrapper is created once over a readonly field and reflects later changes to it,
            // so bindings to AssociatedProjectUserViews keep seeing current entries.
            AssociatedProjectUserViews = new ReadOnlyObservableCollection<AssociatedProjectUserViewModel>(_associatedProjectUserViews);

            ObserveChildren(_associatedProjectUserViews);
        }

        public EntityId RequirementId {
            get {
                return this._requirementId;
            }
            // Unlike the value-typed setters, this one stores and validates on every assignment
            // and always raises "Item[]". The named notification is raised only when the id goes
            // from null to non-null, or when a non-null old id does not match by
            // EqualsIgnoreVersion. If the two ids match by EqualsIgnoreVersion, the field still
            // takes the new id but only "Item[]" is raised.
            set {
                EntityId oldValue = this._requirementId;
                this._requirementId = value;
                Validate();
                if ((((oldValue == null) 
                            && (this._requirementId != null)) 
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(this._requirementId) != true)))) {
                    this.FirePropertyChanged("RequirementId");
                }
                this.FirePropertyChanged("Item[]");
            }
        }
        private Dictionary<string, object> _additionalValues;
        /// <summary>
        /// The setter is private, so the dictionary is replaced only by CopyFromViewData. The
        /// comparison is by reference, so assigning the same dictionary instance again validates
        /// and raises nothing.
        /// </summary>
        public Dictionary<string, object> AdditionalValues {
            get {
                return this._additionalValues;
            }
            private set {
                if ((this._additionalValues != value)) {
                    var oldValue = this._additionalValues;
                    this._additionalValues = value;
                    Validate();
                    this.FirePropertyChanged("AdditionalValues");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Reads check AdditionalValues first, so a key present there shadows the property of the
        /// same name. For example, with "Name" mapped to "x" in the dictionary, this["Name"]
        /// returns "x" whatever Name holds. Names matched by neither return null.
        /// </summary>
        public object this[string index] {
            get {
                if (((this._additionalValues != null) 
                            && (this._additionalValues.ContainsKey(index) == true))) {
                    return this._additionalValues[index];
                }
                if ((index == "Workload")) {
                    return this.Workload;
                }
                if ((index == "RequirementId")) {
                    return this.RequirementId;
                }
                if ((index == "Name")) {
                    return this.Name;
                }
                if ((index == "StereoTypeName")) {
                    return this.StereoTypeName;
                }
                if ((index == "CurrentStateIcon")) {
                    return this.CurrentStateIcon;
                }
                if ((index == "CurrentStateName")) {
                    return this.CurrentStateName;
                }
                if ((index == "StereoTypeId")) {
                    return this.StereoTypeId;
                }
                if ((index == "CurrentStateId")) {
                    return this.CurrentStateId;
                }
                if ((index == "RelativeWorkload")) {
                    return this.RelativeWorkload;
                }
                if ((index == "StereoTypeHierarchy")) {
                    return this.StereoTypeHierarchy;
                }
                if ((index == "AssociatedProjectUsers")) {
                    return this.AssociatedProjectUsers;
                }
                if ((index == "TimeStamp")) {
                    return this.TimeStamp;
                }
                if ((index == "RequirementTimeStamp")) {
                    return this.RequirementTimeStamp;
                }
                return default(object);
            }
            // Known names are routed to the typed setters, so they validate and notify as usual.
            // Any other key is written into AdditionalValues and raises only "Item[]".
            set {
                // The casts unbox, so the boxed value must have the exact type. A boxed int 5 for
                // "Workload" throws InvalidCastException, and null throws for the long, double and
                // DateTime cases.
                if ((index == "Workload")) {
                    this.Workload = ((long)(value));
                    return;
                }
                if ((index == "RequirementId")) {
                    this.RequirementId = ((EntityId)(value));
                    return;
                }
                if ((index == "Name")) {
                    this.Name = ((string)(value));
                    return;
                }
                if ((index == "StereoTypeName")) {
                    this.StereoTypeName = ((string)(value));
                    return;
                }
                if ((index == "CurrentStateIcon")) {
                    this.CurrentStateIcon = ((byte[])(value));
                    return;
                }
                if ((index == "CurrentStateName")) {
                    this.CurrentStateName = ((string)(value));
                    return;
                }
                if ((index == "StereoTypeId")) {
                    this.StereoTypeId = ((EntityId)(value));
                    return;
                }
                if ((index == "CurrentStateId")) {
                    this.CurrentStateId = ((EntityId)(value));
                    return;
                }
                if ((index == "RelativeWorkload")) {
                    this.RelativeWorkload = ((double)(value));
                    return;
                }
                if ((index == "StereoTypeHierarchy")) {
                    this.StereoTypeHierarchy = ((string)(value));
                    return;
                }
                if ((index == "AssociatedProjectUsers")) {
                    this.AssociatedProjectUsers = ((string)(value));
                    return;
                }
                if ((index == "RequirementTimeStamp")) {
                    this.RequirementTimeStamp = ((DateTime)(value));
                    return;
                }
                this._additionalValues[index] = value;
                this.FirePropertyChanged("Item[]");
            }
        }
        /// <summary>
        /// Each read builds a new read-only wrapper over the same collection, so two reads return
        /// different objects that show the same rows.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows {
            get {
                return new ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);
            }
        }
        /// <summary>
        /// Returns a fresh list holding only the additional child rows; the project user views are
        /// left out here, although GetChildren includes them.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows() {
            List<ViewModel> childRows = new List<ViewModel>();
            childRows.AddRange(this._additionalChildRows.Cast<ViewModel>());
            return childRows;
        }
        /// <summary>
        /// Runs every per-property validator, and most setters call this after storing their value,
        /// so any change revalidates all properties. Each validator passes a null message for its
        /// property name and none of them looks at the value.
        /// </summary>
        protected override void Validate() {
            ValidateRequirementId();
            ValidateAdditionalValues();
            ValidateStereoTypeId();
            ValidateCurrentStateId();
            ValidateWorkload();
            ValidateStereoTypeName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateName();
            ValidateRelativeWorkload();
            ValidateStereoTypeHierarchy();
            ValidateAssociatedProjectUsers();
            ValidateAssociatedProjectUserViews();
            ValidateTimeStamp();
            ValidateRequirementTimeStamp();
        }
        private void ValidateRequirementId() {
            string message = null;
            SetValidationError("RequirementId", message);
        }
        private void ValidateAdditionalValues() {
            string message = null;
            SetValidationError("AdditionalValues", message);
        }
        /// <summary>
        /// Loads the scalar properties first, then the two child collections, then AdditionalValues
        /// last; until that last step the indexer still reads the previous dictionary. The cast
        /// throws InvalidCastException if the view data is of another type.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            ActivityRealizeRelationshipViewData typedViewData = (ActivityRealizeRelationshipViewData)(viewData);
            this.Workload = typedViewData.Workload;
            this.RequirementId = typedViewData.RequirementId;
            this.Name = typedViewData.Name;
            this.StereoTypeName = typedViewData.StereoTypeName;
            this.CurrentStateIcon = typedViewData.CurrentStateIcon;
            this.CurrentStateName = typedViewData.CurrentStateName;
            this.StereoTypeId = typedViewData.StereoTypeId;
            this.CurrentStateId = typedViewData.CurrentStateId;
            this.RelativeWorkload = typedViewData.RelativeWorkload;
            this.StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            this.AssociatedProjectUsers = typedViewData.AssociatedProjectUsers;
            // TimeStamp's internal setter skips Validate, so this assignment only raises
            // notifications.
            this.TimeStamp = typedViewData.TimeStamp;
            this.RequirementTimeStamp = typedViewData.RequirementTimeStamp;
            // Child collections are loaded by the collection helper with this view model passed as
            // owner.
            _associatedProjectUserViews.CopyFromViewDataCollection(this, typedViewData.AssociatedProjectUserViews);
            _additionalChildRows.CopyFromViewDataCollection(this, typedViewData.AdditionalChildRows);
            this.AdditionalValues = typedViewData.AdditionalValues;
        }
        /// <summary>
        /// Only a subset goes back: StereoTypeHierarchy, AssociatedProjectUsers, TimeStamp and the
        /// two child collections are not written to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            ActivityRealizeRelationshipViewData typedViewData = (ActivityRealizeRelationshipViewData)(viewData);
            typedViewData.Workload = this.Workload;
            typedViewData.RequirementId = this.RequirementId;
            typedViewData.Name = this.Name;
            typedViewData.StereoTypeName = this.StereoTypeName;
            typedViewData.CurrentStateIcon = this.CurrentStateIcon;
            typedViewData.CurrentStateName = this.CurrentStateName;
            typedViewData.StereoTypeId = this.StereoTypeId;
            typedViewData.CurrentStateId = this.CurrentStateId;
            typedViewData.RelativeWorkload = this.RelativeWorkload;
            typedViewData.RequirementTimeStamp = this.RequirementTimeStamp;
            typedViewData.AdditionalValues = this.AdditionalValues;
        }
        /// <summary>
        /// Yields each non-null id in a fixed order: EntityId, RequirementId, StereoTypeId,
        /// CurrentStateId. The sequence therefore has zero to four entries, and unset references
        /// are left out.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
            if ((this.RequirementId != null)) {
                yield return this.RequirementId;
            }
            if ((this.StereoTypeId != null)) {
                yield return this.StereoTypeId;
            }
            if ((this.CurrentStateId != null)) {
                yield return this.CurrentStateId;
            }
        }
        private EntityId _stereoTypeId;
        private EntityId _currentStateId;
        /// <summary>
        /// Follows the same rule as RequirementId: it always validates and raises "Item[]", and
        /// raises "StereoTypeId" only when the null checks and EqualsIgnoreVersion show a different
        /// id.
        /// </summary>
        public EntityId StereoTypeId {
            get {
                return this._stereoTypeId;
            }
            set {
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                Validate();
                if ((((oldValue == null) 
                            && (this._stereoTypeId != null)) 
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(this._stereoTypeId) != true)))) {
                    this.FirePropertyChanged("StereoTypeId");
                }
                this.FirePropertyChanged("Item[]");
            }
        }
        /// <summary>
        /// Same notification rule as RequirementId and StereoTypeId, applied to the current state
        /// id.
        /// </summary>
        public EntityId CurrentStateId {
            get {
                return this._currentStateId;
            }
            set {
                EntityId oldValue = this._currentStateId;
                this._currentStateId = value;
                Validate();
                if ((((oldValue == null) 
                            && (this._currentStateId != null)) 
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(this._currentStateId) != true)))) {
                    this.FirePropertyChanged("CurrentStateId");
                }
                this.FirePropertyChanged("Item[]");
            }
        }
        private void ValidateStereoTypeId() {
            string message = null;
            SetValidationError("StereoTypeId", message);
        }
        private void ValidateCurrentStateId() {
            string message = null;
            SetValidationError("CurrentStateId", message);
        }
        /// <summary>
        /// Backing fields for the properties below; each of those setters compares with the stored
        /// value and does nothing when they are equal.
        /// </summary>
        private long _workload;
        private string _stereoTypeName;
        private byte[] _currentStateIcon;
        private string _currentStateName;
        private string _name;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Equal values are ignored, so setting the same workload twice runs Validate and raises
        /// notifications only once.
        /// </summary>
        public long Workload {
            get {
                return this._workload;
            }
            set {
                if ((this._workload != value)) {
                    var oldValue = this._workload;
                    this._workload = value;
                    Validate();
                    this.FirePropertyChanged("Workload");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Strings compare by content, so an equal string from another source raises nothing.
        /// </summary>
        public string StereoTypeName {
            get {
                return this._stereoTypeName;
            }
            set {
                if ((this._stereoTypeName != value)) {
                    var oldValue = this._stereoTypeName;
                    this._stereoTypeName = value;
                    Validate();
                    this.FirePropertyChanged("StereoTypeName");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Arrays compare by reference here. A new array with the same bytes still counts as a
        /// change, while changing bytes inside the stored array raises nothing.
        /// </summary>
        public byte[] CurrentStateIcon {
            get {
                return this._currentStateIcon;
            }
            set {
                if ((this._currentStateIcon != value)) {
                    var oldValue = this._currentStateIcon;
                    this._currentStateIcon = value;
                    Validate();
                    this.FirePropertyChanged("CurrentStateIcon");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        public string CurrentStateName {
            get {
                return this._currentStateName;
            }
            set {
                if ((this._currentStateName != value)) {
                    var oldValue = this._currentStateName;
                    this._currentStateName = value;
                    Validate();
                    this.FirePropertyChanged("CurrentStateName");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateWorkload() {
            string message = null;
            SetValidationError("Workload", message);
        }
        private void ValidateStereoTypeName() {
            string message = null;
            SetValidationError("StereoTypeName", message);
        }
        private void ValidateCurrentStateIcon() {
            string message = null;
            SetValidationError("CurrentStateIcon", message);
        }
        private void ValidateCurrentStateName() {
            string message = null;
            SetValidationError("CurrentStateName", message);
        }
        public string Name {
            get {
                return this._name;
            }
            set {
                if ((this._name != value)) {
                    var oldValue = this._name;
                    this._name = value;
                    Validate();
                    this.FirePropertyChanged("Name");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateName() {
            string message = null;
            SetValidationError("Name", message);
        }
        private void ValidateRelativeWorkload() {
            string message = null;
            SetValidationError("RelativeWorkload", message);
        }
        /// <summary>
        /// NaN never equals itself, so assigning double.NaN while NaN is stored passes the check
        /// and notifies again.
        /// </summary>
        public double RelativeWorkload {
            get {
                return this._relativeWorkload;
            }
            set {
                if ((this._relativeWorkload != value)) {
                    var oldValue = this._relativeWorkload;
                    this._relativeWorkload = value;
                    Validate();
                    this.FirePropertyChanged("RelativeWorkload");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        private double  _relativeWorkload;
        public string StereoTypeHierarchy {
            get {
                return this._stereoTypeHierarchy;
            }
            set {
                if ((this._stereoTypeHierarchy != value)) {
                    var oldValue = this._stereoTypeHierarchy;
                    this._stereoTypeHierarchy = value;
                    Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeHierarchy() {
            string message = null;
            SetValidationError("StereoTypeHierarchy", message);
        }
        /// <summary>
        /// The current-state context comes from the requirement, not from this row's own EntityId.
        /// </summary>
        public EntityId CurrentStateContextEntityId {
            get {
                return this.RequirementId;
            }
        }
        private string _associatedProjectUsers;
        public string AssociatedProjectUsers {
            get {
                return this._associatedProjectUsers;
            }
            set {
                if ((this._associatedProjectUsers != value)) {
                    var oldValue = this._associatedProjectUsers;
                    this._associatedProjectUsers = value;
                    Validate();
                    this.FirePropertyChanged("AssociatedProjectUsers");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        public ReadOnlyObservableCollection<AssociatedProjectUserViewModel> AssociatedProjectUserViews { get; private set; }

        private void ValidateAssociatedProjectUsers() {
            string message = null;
            SetValidationError("AssociatedProjectUsers", message);
        }
        private void ValidateAssociatedProjectUserViews() {
            string message = null;
            SetValidationError("AssociatedProjectUserViews", message);
        }
        /// <summary>
        /// Returns the base children, then the project user views, then the additional child rows,
        /// so this list is wider than GetTreeGridChildRows.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> childViewModels = base.GetChildren();
            childViewModels.AddRange(this._associatedProjectUserViews.Cast<ViewModel>());
            childViewModels.AddRange(this._additionalChildRows.Cast<ViewModel>());
            return childViewModels;
        }
        /// <summary>
        /// Routes a child by the property it belongs to; names other than the two collections go to
        /// the base class. Every branch ends by making this view model the child's parent. A child
        /// given for "AssociatedProjectUserViews" that is not an AssociatedProjectUserViewModel
        /// makes the cast throw before it is added or parented.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if ((propertyName == "AssociatedProjectUserViews")) {
                this._associatedProjectUserViews.Add(((AssociatedProjectUserViewModel)(childViewModel)));
            } else     if ((propertyName == "AdditionalChildRows")) {
                this._additionalChildRows.Add(childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// False when no requirement is set; otherwise the answer comes from the requirement id,
        /// not from this row's own EntityId.
        /// </summary>
        public override bool HasChangeStateAccessKind {
            get {
                return ((this.RequirementId != null) 
                            && this.RequirementId.HasChangeStateAccessKind());
            }
        }
        private DateTime _timeStamp;
        /// <summary>
        /// The setter is internal and, unlike the others, does not call Validate; a change only
        /// raises "TimeStamp" and "Item[]".
        /// </summary>
        public DateTime TimeStamp {
            get {
                return this._timeStamp;
            }
            internal set {
                if ((this._timeStamp != value)) {
                    this._timeStamp = value;
                    this.FirePropertyChanged("TimeStamp");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateTimeStamp() {
            string message = null;
            SetValidationError("TimeStamp", message);
        }
        private DateTime _requirementTimeStamp;
        /// <summary>
        /// Unlike TimeStamp, this setter is public, runs Validate, is reachable by name through the
        /// indexer and is copied back in CopyToViewData.
        /// </summary>
        public DateTime RequirementTimeStamp {
            get {
                return this._requirementTimeStamp;
            }
            set {
                if ((this._requirementTimeStamp != value)) {
                    var oldValue = this._requirementTimeStamp;
                    this._requirementTimeStamp = value;
                    Validate();
                    this.FirePropertyChanged("RequirementTimeStamp");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateRequirementTimeStamp() {
            string message = null;
            SetValidationError("RequirementTimeStamp", message);
        }
    }
}
