/*
 * Holds a project user's calendar setup and moves it to and from ProjectUserCalendarViewData. The
 * scalars are project and user ids, a disabled flag, an active flag and a dictionary of extra
 * named values. There are two child collections: calendar entries and extra tree-grid rows. Scalar
 * setters store, revalidate and notify both their own name and "Item[]". Children reach the
 * collections through CreateItemInCalendars, the AddChild override keyed by property name, or
 * CopyFromViewData, and GetChildren reports both collections to the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    [ViewModel(typeof(ProjectUserCalendarViewData))]
    public class ProjectUserCalendarViewModel : ValidatingViewModel {
        private EntityId _projectId;
        private EntityId _userId;
        private Dictionary<string, object> _additionalValues;
        private bool _projectUserIsDisabled;
        private bool _isActive;
        
        /// <summary>
        /// Field initializers run before this body, so _calendars already exists here. Calendars is
        /// wrapped once as a live read-only view, and ObserveChildren registers the collection with
        /// the base class.
        /// </summary>
        public ProjectUserCalendarViewModel() {
            Calendars = new ReadOnlyObservableCollection<CalendarDataViewModel>(_calendars);
            ObserveChildren(_calendars);
        }
        public EntityId ProjectId {
            get { return _projectId; }
            // Always stores and validates; the named notice fires only on a null-to-set change or
            // a difference reported by EqualsIgnoreVersion, while "Item[]" always fires.
            set {
                var _oldValue = _projectId;
                _projectId = value;
                Validate();
                if ((_oldValue == null && _projectId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_projectId))) {
                    FirePropertyChanged(nameof(ProjectId));
                }
                FirePropertyChanged("Item[]");
            }
        }
        public EntityId UserId {
            get { return _userId; }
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
        /// <summary>
        /// Outside code sees this only through Calendars and changes it through
        /// CreateItemInCalendars and RemoveItemFromCalendars.
        /// </summary>
        private readonly ViewModelCollection<CalendarDataViewModel> _calendars = new ViewModelCollection<CalendarDataViewModel>();
		
        public ReadOnlyObservableCollection<CalendarDataViewModel> Calendars { get; private set; }
                
        /// <summary>
        /// With localInitialization true, the item is built here and InitNew gets this view model's
        /// EntityId and this as parent. With false, ViewModelService.InitViewModel builds it.
        /// Either way it is added with this as owner and returned.
        /// </summary>
        public CalendarDataViewModel CreateItemInCalendars(bool localInitialization) {
            CalendarDataViewModel _item;
            if (localInitialization) {
                _item = new CalendarDataViewModel();
                _item.InitNew(EntityId, this);
            } else {
                _item = ViewModelService.InitViewModel<CalendarDataViewModel>(this);
            }
            _calendars.Add(this, _item);
            return _item;
        }
                        
        public void RemoveItemFromCalendars(CalendarDataViewModel item) {
            _calendars.Remove(item);
        }
        public Dictionary<string, object> AdditionalValues {
            get { return _additionalValues; }
            private set {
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
                // Extra values shadow the four typed names on read; a key found in neither the
                // dictionary nor the typed names returns null.
                if (_additionalValues != null && _additionalValues.ContainsKey(index)) {
                    return _additionalValues[index];
                }
                if (index == "ProjectUserIsDisabled") {
                    return ProjectUserIsDisabled;
                }
                if (index == "ProjectId") {
                    return ProjectId;
                }
                if (index == "UserId") {
                    return UserId;
                }
                if (index == "IsActive") {
                    return IsActive;
                }
                return null;
            }
            set {
                // Typed names win on write, and the casts unbox, so "IsActive" needs a boxed bool
                // and "ProjectId" an EntityId or null.
                if (index == "ProjectUserIsDisabled") {
                    ProjectUserIsDisabled = (bool)value;
                    return;
                }
                if (index == "ProjectId") {
                    ProjectId = (EntityId)value;
                    return;
                }
                if (index == "UserId") {
                    UserId = (EntityId)value;
                    return;
                }
                if (index == "IsActive") {
                    IsActive = (bool)value;
                    return;
                }
                // Other keys go straight into the dictionary with only an "Item[]" notice and no
                // revalidation.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        
        /// <summary>
        /// Builds a new read-only wrapper on every get, unlike Calendars, which wraps once; each
        /// wrapper still reflects the live collection.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows { get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); } }
        /// <summary>
        /// Checks run in a fixed order on every scalar setter call; each passes a null _text to
        /// SetValidationError for its field.
        /// </summary>
        protected override void Validate() {
            ValidateProjectId();
            ValidateUserId();
            ValidateCalendars();
            ValidateAdditionalValues();
            ValidateProjectUserIsDisabled();
            ValidateIsActive();
        }
        private void ValidateProjectId() {
            String _text = null;
            SetValidationError(nameof(ProjectId), _text);
        }
        private void ValidateUserId() {
            String _text = null;
            SetValidationError(nameof(UserId), _text);
        }
        private void ValidateAdditionalValues() {
            String _text = null;
            SetValidationError(nameof(AdditionalValues), _text);
        }
        /// <summary>
        /// Appends calendars, then extra rows, to the base list, so with two calendars and one
        /// extra row the list grows by three in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> _result = base.GetChildren();
            _result.AddRange(_calendars.Cast<ViewModel>());
            _result.AddRange(_additionalChildRows.Cast<ViewModel>());
            return _result;
        }
        /// <summary>
        /// Routes the child by property name, and any other name falls through to the base class.
        /// The cast throws if a "Calendars" child is not a CalendarDataViewModel. The parent link
        /// is set on every branch, including the base one.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == "Calendars") {
                _calendars.Add((CalendarDataViewModel)childViewModel);
            } else if (propertyName == "AdditionalChildRows") {
                _additionalChildRows.Add(childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        protected override void CopyFromViewData([CanBeNull]ViewData viewData) {
            ProjectUserCalendarViewData _viewData = (ProjectUserCalendarViewData)viewData;
            // Scalars go through their setters first, then both collections are filled from the
            // view data, and AdditionalValues is assigned last, so earlier notices still see the
            // previous dictionary.
            ProjectUserIsDisabled = _viewData.ProjectUserIsDisabled;
            ProjectId = _viewData.ProjectId;
            UserId = _viewData.UserId;
            IsActive = _viewData.IsActive;
            _calendars.CopyFromViewDataCollection(this, _viewData.Calendars);
            _additionalChildRows.CopyFromViewDataCollection(this, _viewData.AdditionalChildRows);
            AdditionalValues = _viewData.AdditionalValues;
        }
        protected override void CopyToViewData([NotNull]ViewData viewData) {
            ProjectUserCalendarViewData _viewData = (ProjectUserCalendarViewData)viewData;
            // Writes back the scalars, the calendars as a CalendarDataViewData collection, and the
            // extra values.
            _viewData.ProjectUserIsDisabled = ProjectUserIsDisabled;
            _viewData.ProjectId = ProjectId;
            _viewData.UserId = UserId;
            _viewData.IsActive = IsActive;
            _viewData.Calendars = _calendars.GetViewDataCollection<CalendarDataViewData>();
            _viewData.AdditionalValues = AdditionalValues;
        }
        /// <summary>
        /// Yields the base EntityId, then ProjectId, then UserId, skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null)
                yield return EntityId;
            if (ProjectId != null)
                yield return ProjectId;
            if (UserId != null)
                yield return UserId;
        }
        public bool ProjectUserIsDisabled {
            get { return _projectUserIsDisabled; }
            set {
                if (_projectUserIsDisabled != value) {
                    var _oldValue = _projectUserIsDisabled;
                    _projectUserIsDisabled = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectUserIsDisabled));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateProjectUserIsDisabled() {
            String _text = null;
            SetValidationError(nameof(ProjectUserIsDisabled), _text);
        }
        /// <summary>
        /// Returns a fresh list holding only the extra rows, not the calendars; adding to or
        /// removing from it leaves the collection unchanged.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows() {
            List<ViewModel> _treeGridChildRows = new List<ViewModel>();
            _treeGridChildRows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return _treeGridChildRows;
        }
        private void ValidateIsActive() {
            String _text = null;
            SetValidationError(nameof(IsActive), _text);
        }
        private void ValidateCalendars() {
            String _text = null;
            SetValidationError(nameof(Calendars), _text);
        }
        public bool IsActive {
            get { return _isActive; }
            set {
                // Assigning the current flag again skips validation and both notices.
                if (_isActive != value) {
                    var _oldValue = _isActive;
                    _isActive = value;
                    Validate();
                    FirePropertyChanged(nameof(IsActive));
                    FirePropertyChanged("Item[]");
                }
            }
        }
    }
}
