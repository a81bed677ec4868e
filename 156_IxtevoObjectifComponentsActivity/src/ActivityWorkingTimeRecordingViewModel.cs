/*
 * Holds the editable values of one working-time record and moves them to and from
 * ActivityWorkingTimeRecordingViewData. The record has a date, costs, actual working time, user
 * and project-user ids, an active flag and a dictionary of extra named values. Each typed setter
 * stores the value, reruns the whole Validate pass, then raises a change notice for its own name
 * and one for "Item[]", so bindings through the string indexer also refresh. The indexer reads
 * extra values before typed properties but writes typed properties before extra values.
 * GetObservedEntityIds hands the base class the ids it should watch.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    [ViewModel(typeof(ActivityWorkingTimeRecordingViewData))]
    public class ActivityWorkingTimeRecordingViewModel : ValidatingViewModel {
        private DateTime? _dateValue;
        private double _costs;
        private EntityId _projectUserId;
        /// <summary>
        /// Stays null until CopyFromViewData assigns the view data's dictionary; the indexer getter
        /// checks for null before reading it.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        private EntityId _userId;
        private bool _projectUserIsActive;
        private long _actualWorkingTime;
        public DateTime? DateValue {
            get { return _dateValue; }
            set {
                // Nullable comparison, so assigning null over null or the same date again skips
                // validation and both notices.
                if (_dateValue != value) {
                    var _oldValue = _dateValue;
                    _dateValue = value;
                    Validate();
                    FirePropertyChanged(nameof(DateValue));
                    // "Item[]" is the conventional property-change name for an indexer, so
                    // anything bound through this[string] re-reads its value.
                    FirePropertyChanged("Item[]");
                }
            }
        }
        public double Costs {
            get { return _costs; }
            set {
                // Exact double comparison: any difference counts as a change, and NaN assigned
                // over NaN compares unequal, so it revalidates and notifies every time.
                if (_costs != value) {
                    var _oldValue = _costs;
                    _costs = value;
                    Validate();
                    FirePropertyChanged(nameof(Costs));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        public EntityId ProjectUserId {
            get { return _projectUserId; }
            set {
                // Unlike the value-type setters, this one always stores, validates and raises
                // "Item[]", even when the same id is assigned again.
                var _oldValue = _projectUserId;
                _projectUserId = value;
                Validate();
                // The named notice fires when old is null and new is not, or when old is set and
                // EqualsIgnoreVersion reports a difference; null to null raises only "Item[]".
                if ((_oldValue == null && _projectUserId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_projectUserId))) {
                    FirePropertyChanged(nameof(ProjectUserId));
                }
                FirePropertyChanged("Item[]");
            }
        }
        public Dictionary<string, object> AdditionalValues {
            get { return _additionalValues; }
            private set {
                // Reference comparison: a new dictionary with equal contents still notifies, while
                // adding keys to the current instance does not come through here.
                if (!ReferenceEquals(_additionalValues, value)) {
                    var _oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        public object this[string index] {
            get {
                // Extra values shadow typed properties on read: if the dictionary holds a "Costs"
                // key, that entry is returned instead of the Costs property. Unknown keys return
                // null.
                if (_additionalValues != null && _additionalValues.ContainsKey(index)) {
                    return _additionalValues[index];
                }
                if (index == "DateValue") {
                    return DateValue;
                }
                if (index == "Costs") {
                    return Costs;
                }
                if (index == "ActualWorkingTime") {
                    return ActualWorkingTime;
                }
                if (index == "UserId") {
                    return UserId;
                }
                if (index == "ProjectUserIsActive") {
                    return ProjectUserIsActive;
                }
                if (index == "ProjectUserId") {
                    return ProjectUserId;
                }
                return null;
            }
            set {
                // Typed names are checked first on write, so "Costs" always goes to the property
                // even if the dictionary has a "Costs" entry. The casts unbox, so "Costs" needs a
                // boxed double such as 5.0; a boxed int 5 throws InvalidCastException.
                if (index == "DateValue") {
                    DateValue = (DateTime?)value;
                    return;
                }
                if (index == "Costs") {
                    Costs = (double)value;
                    return;
                }
                if (index == "ActualWorkingTime") {
                    ActualWorkingTime = (long)value;
                    return;
                }
                if (index == "UserId") {
                    UserId = (EntityId)value;
                    return;
                }
                if (index == "ProjectUserIsActive") {
                    ProjectUserIsActive = (bool)value;
                    return;
                }
                if (index == "ProjectUserId") {
                    ProjectUserId = (EntityId)value;
                    return;
                }
                // Any other key is added or overwritten in the dictionary; only "Item[]" is raised
                // and Validate is not rerun.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }
        /// <summary>
        /// Runs every field check on each setter call. Each check passes a null _text to
        /// SetValidationError for its field; a rule goes in by setting _text before that call.
        /// </summary>
        protected override void Validate() {
            ValidateDateValue();
            ValidateCosts();
            ValidateProjectUserId();
            ValidateAdditionalValues();
            ValidateActualWorkingTime();
            ValidateUserId();
            ValidateProjectUserIsActive();
        }
        private void ValidateDateValue() {
            String _text = null;
            SetValidationError(nameof(DateValue), _text);
        }
        private void ValidateCosts() {
            String _text = null;
            SetValidationError(nameof(Costs), _text);
        }
        private void ValidateProjectUserId() {
            String _text = null;
            SetValidationError(nameof(ProjectUserId), _text);
        }
        private void ValidateAdditionalValues() {
            String _text = null;
            SetValidationError(nameof(AdditionalValues), _text);
        }
        protected override void CopyFromViewData([CanBeNull]ViewData viewData) {
            ActivityWorkingTimeRecordingViewData _viewData = (ActivityWorkingTimeRecordingViewData)viewData;
            // Assigning through the public setters means each line triggers validation and
            // notifications. AdditionalValues comes last, so during the earlier assignments the
            // indexer still reads the previous dictionary.
            DateValue = _viewData.DateValue;
            Costs = _viewData.Costs;
            ActualWorkingTime = _viewData.ActualWorkingTime;
            UserId = _viewData.UserId;
            ProjectUserIsActive = _viewData.ProjectUserIsActive;
            ProjectUserId = _viewData.ProjectUserId;
            AdditionalValues = _viewData.AdditionalValues;
        }
        protected override void CopyToViewData([NotNull]ViewData viewData) {
            ActivityWorkingTimeRecordingViewData _viewData = (ActivityWorkingTimeRecordingViewData)viewData;
            _viewData.DateValue = DateValue;
            _viewData.Costs = Costs;
            _viewData.ActualWorkingTime = ActualWorkingTime;
            _viewData.UserId = UserId;
            _viewData.ProjectUserIsActive = ProjectUserIsActive;
            _viewData.ProjectUserId = ProjectUserId;
            _viewData.AdditionalValues = AdditionalValues;
        }
        /// <summary>
        /// Yields the base EntityId, then ProjectUserId, then UserId, skipping nulls; with only
        /// UserId set, it yields just that one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null)
                yield return EntityId;
            if (ProjectUserId != null)
                yield return ProjectUserId;
            if (UserId != null)
                yield return UserId;
        }
        public EntityId UserId {
            get { return _userId; }
            // Same pattern as ProjectUserId: always stores and validates, named notice only when
            // the id really changes.
            set {
                var _oldValue = _userId;
                _userId = value;
                Validate();
                if ((_oldValue == null && _userId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_userId))) {
                    FirePropertyChanged(nameof(UserId));
                }
                FirePropertyChanged("Item[]");
            }
        }
        private void ValidateUserId() {
            String _text = null;
            SetValidationError(nameof(UserId), _text);
        }
        public bool ProjectUserIsActive {
            get { return _projectUserIsActive; }
            set {
                if (_projectUserIsActive != value) {
                    var _oldValue = _projectUserIsActive;
                    _projectUserIsActive = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectUserIsActive));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateProjectUserIsActive() {
            String _text = null;
            SetValidationError(nameof(ProjectUserIsActive), _text);
        }
        private void ValidateActualWorkingTime() {
            String _text = null;
            SetValidationError(nameof(ActualWorkingTime), _text);
        }
        
        /// <summary>
        /// Fields keep their defaults until CopyFromViewData runs: null date, ids and dictionary,
        /// zero costs and working time, false flag.
        /// </summary>
        public ActivityWorkingTimeRecordingViewModel() {}
        
        public long ActualWorkingTime {
            get { return _actualWorkingTime; }
            set {
                // Compared as a whole number, so assigning the current value again skips
                // validation and both notices.
                if (_actualWorkingTime != value) {
                    var _oldValue = _actualWorkingTime;
                    _actualWorkingTime = value;
                    Validate();
                    FirePropertyChanged(nameof(ActualWorkingTime));
                    FirePropertyChanged("Item[]");
                }
            }
        }
    }
}
