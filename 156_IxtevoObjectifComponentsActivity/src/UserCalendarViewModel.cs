/*
 * Holds a user's calendars, working days and extra tree-grid rows as three child view-model
 * collections, plus a dictionary of extra named values, and moves them to and from
 * UserCalendarViewData. There are no typed scalar properties, so the string indexer reads and
 * writes only the dictionary. Children enter through the Create methods, the AddChild override
 * keyed by property name, or CopyFromViewData, and GetChildren hands all three collections to the
 * base class. The only entity id it reports for observation is its own EntityId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    [ViewModel(typeof(UserCalendarViewData))]
    public class UserCalendarViewModel : ValidatingViewModel {
        private Dictionary<string, object> _additionalValues;
        
        /// <summary>
        /// Both collections exist before this body runs because field initializers run first; each
        /// is wrapped once as a live read-only view and registered through ObserveChildren.
        /// </summary>
        public UserCalendarViewModel() {
            Calendars = new ReadOnlyObservableCollection<CalendarDataViewModel>(_calendars);
            WorkingDays = new ReadOnlyObservableCollection<CalendarWorkingDayViewModel>(_workingDays);
            ObserveChildren(_calendars);
            ObserveChildren(_workingDays);
        }
        private readonly ViewModelCollection<CalendarDataViewModel> _calendars = new ViewModelCollection<CalendarDataViewModel>();
		
        public ReadOnlyObservableCollection<CalendarDataViewModel> Calendars { get; private set; }
                
        /// <summary>
        /// With localInitialization true, the item is built here with this view model's EntityId
        /// and this as parent; otherwise ViewModelService.InitViewModel builds it. The item is then
        /// added with this as owner.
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
        private readonly ViewModelCollection<CalendarWorkingDayViewModel> _workingDays = new ViewModelCollection<CalendarWorkingDayViewModel>();
		
        public ReadOnlyObservableCollection<CalendarWorkingDayViewModel> WorkingDays { get; private set; }
                
        /// <summary>
        /// Same choice as CreateItemInCalendars, for working days: local InitNew or
        /// ViewModelService, then added to _workingDays with this as owner.
        /// </summary>
        public CalendarWorkingDayViewModel CreateItemInWorkingDays(bool localInitialization) {
            CalendarWorkingDayViewModel _item;
            if (localInitialization) {
                _item = new CalendarWorkingDayViewModel();
                _item.InitNew(EntityId, this);
            } else {
                _item = ViewModelService.InitViewModel<CalendarWorkingDayViewModel>(this);
            }
            _workingDays.Add(this, _item);
            return _item;
        }
                        
        public void RemoveItemFromWorkingDays(CalendarWorkingDayViewModel item) {
            _workingDays.Remove(item);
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
        /// <summary>
        /// With no typed properties, reads come only from AdditionalValues; a null dictionary or a
        /// missing key gives null.
        /// </summary>
        public object this[string index] {
            get {
                if (_additionalValues != null && _additionalValues.ContainsKey(index)) {
                    return _additionalValues[index];
                }
                return null;
            }
            set {
                // Adds or overwrites the key and raises "Item[]" without revalidating.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        
        /// <summary>
        /// A new read-only wrapper is made on each get, but it reflects the live collection.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows { get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); } }
        /// <summary>
        /// Runs on each AdditionalValues assignment; each check passes a null _text to
        /// SetValidationError for its field.
        /// </summary>
        protected override void Validate() {
            ValidateCalendars();
            ValidateWorkingDays();
            ValidateAdditionalValues();
        }
        private void ValidateAdditionalValues() {
            String _text = null;
            SetValidationError(nameof(AdditionalValues), _text);
        }
        /// <summary>
        /// Order is calendars, working days, extra rows: with two, three and one, the base list
        /// grows by six in that sequence.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> _result = base.GetChildren();
            _result.AddRange(_calendars.Cast<ViewModel>());
            _result.AddRange(_workingDays.Cast<ViewModel>());
            _result.AddRange(_additionalChildRows.Cast<ViewModel>());
            return _result;
        }
        /// <summary>
        /// The cast throws if a child added under "Calendars" or "WorkingDays" has another type.
        /// Unknown names go to the base class, and the parent link is set in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == "Calendars") {
                _calendars.Add((CalendarDataViewModel)childViewModel);
            } else if (propertyName == "WorkingDays") {
                _workingDays.Add((CalendarWorkingDayViewModel)childViewModel);
            } else if (propertyName == "AdditionalChildRows") {
                _additionalChildRows.Add(childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Fills the three collections from the view data first and assigns AdditionalValues last,
        /// which revalidates only if the dictionary instance differs.
        /// </summary>
        protected override void CopyFromViewData([CanBeNull]ViewData viewData) {
            UserCalendarViewData _viewData = (UserCalendarViewData)viewData;
            _calendars.CopyFromViewDataCollection(this, _viewData.Calendars);
            _workingDays.CopyFromViewDataCollection(this, _viewData.WorkingDays);
            _additionalChildRows.CopyFromViewDataCollection(this, _viewData.AdditionalChildRows);
            AdditionalValues = _viewData.AdditionalValues;
        }
        /// <summary>
        /// Writes back the calendars and working days as view-data collections, plus the extra
        /// values.
        /// </summary>
        protected override void CopyToViewData([NotNull]ViewData viewData) {
            UserCalendarViewData _viewData = (UserCalendarViewData)viewData;
            _viewData.Calendars = _calendars.GetViewDataCollection<CalendarDataViewData>();
            _viewData.WorkingDays = _workingDays.GetViewDataCollection<CalendarWorkingDayViewData>();
            _viewData.AdditionalValues = AdditionalValues;
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null)
                yield return EntityId;
        }
        /// <summary>
        /// Returns a new list with only the extra rows; calendars and working days are not
        /// included.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows() {
            List<ViewModel> _treeGridChildRows = new List<ViewModel>();
            _treeGridChildRows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return _treeGridChildRows;
        }
        private void ValidateCalendars() {
            String _text = null;
            SetValidationError(nameof(Calendars), _text);
        }
        private void ValidateWorkingDays() {
            String _text = null;
            SetValidationError(nameof(WorkingDays), _text);
        }
    }
}
