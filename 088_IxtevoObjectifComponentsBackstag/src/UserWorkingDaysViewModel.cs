/*
 * Holds one user's working-day calendar: identity fields, a selected date range, permission flags
 * and a child list of working-day view models. CopyFromViewData loads the fields and the list,
 * then derives IsReadOnly and the localized header Name from the loaded flags. CopyToViewData
 * sends back only the initials, the working days and the user id. Most public setters rerun the
 * full Validate pass before notifying, while IsReadOnly and Name notify without validating.
 * Besides its own EntityId, the model observes the user's entity.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(UserWorkingDaysViewData))]
    public class UserWorkingDaysViewModel : ValidatingViewModel
    {
        private string _fullName;
        private EntityId _databaseUserId;
        private readonly ViewModelCollection<WorkingDayViewModel> _workingDays
          = new ViewModelCollection<WorkingDayViewModel>();
        private bool _isAdministrativeMode;
        private bool _isCurrentUser;
        private bool _isReadOnly;
        private System.DateTime _selectedStartDate;
        private System.DateTime _selectedEndDate;
        private string _databaseUserInitials;
        private bool _isTimeIntervalChanging;
        private bool _onDelete;
        private string _name;
        private bool _canEditEmployeeCalendar;

        public UserWorkingDaysViewModel()
        {
            // The public list is a read-only wrapper over the private collection. ObserveChildren
            // is given that same private collection, not the wrapper.
            WorkingDays = new ReadOnlyObservableCollection<WorkingDayViewModel>(_workingDays);

            ObserveChildren(_workingDays);
        }

        public ReadOnlyObservableCollection<WorkingDayViewModel> WorkingDays { get; private set; }

        /// <summary>
        /// With localInitialization set, the day is created here and initialized against this
        /// model's EntityId, with this model as parent. Otherwise ViewModelService builds it. In
        /// both cases the day is appended to the working days and returned.
        /// </summary>
        public WorkingDayViewModel CreateItemInWorkingDays(bool localInitialization)
        {
            WorkingDayViewModel item;

            if (localInitialization)
            {
                item = new WorkingDayViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<WorkingDayViewModel>(this);
            }

            _workingDays.Add(this, item);

            return item;
        }

        public void RemoveItemFromWorkingDays(WorkingDayViewModel item)
        {
            _workingDays.Remove(item);
        }

        /// <summary>
        /// Runs every property check in a fixed order, and each check reports its result through
        /// SetValidationError under its property's name. The validating setters call this whole
        /// pass, so changing one property refreshes the entries for all of them.
        /// </summary>
        protected override void Validate()
        {
            ValidateWorkingDays();

            ValidateFullName();

            ValidateDatabaseUserId();

            ValidateIsAdministrativeMode();

            ValidateIsCurrentUser();

            ValidateIsReadOnly();

            ValidateSelectedStartDate();

            ValidateSelectedEndDate();

            ValidateDatabaseUserInitials();

            ValidateIsTimeIntervalChanging();

            ValidateOnDelete();

            ValidateName();

            ValidateCanEditEmployeeCalendar();
        }

        /// <summary>
        /// Adds the working days after the children the base class returns.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.AddRange(_workingDays.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Only the WorkingDays property name is routed to the local list and all others go to the
        /// base class. The parent is set in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(WorkingDays):
                    _workingDays.Add((WorkingDayViewModel)childViewModel);
                    break;

                default:

                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Order matters: FullName, IsCurrentUser and CanEditEmployeeCalendar must be loaded before
        /// IsReadOnly and Name are derived below. Each loaded field whose validating setter sees a
        /// change runs the full Validate pass.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (UserWorkingDaysViewData)viewData;

            FullName = typedViewData.FullName;
            DatabaseUserId = typedViewData.DatabaseUserId;
            IsAdministrativeMode = typedViewData.IsAdministrativeMode;
            IsCurrentUser = typedViewData.IsCurrentUser;
            SelectedStartDate = typedViewData.SelectedStartDate;
            SelectedEndDate = typedViewData.SelectedEndDate;
            DatabaseUserInitials = typedViewData.DatabaseUserInitials;
            IsTimeIntervalChanging = typedViewData.IsTimeIntervalChanging;
            OnDelete = typedViewData.OnDelete;
            CanEditEmployeeCalendar = typedViewData.CanEditEmployeeCalendar;

            _workingDays.CopyFromViewDataCollection(this, typedViewData.WorkingDays);

            // Read-only only when the user can neither edit employee calendars nor is the current
            // user. Both flags false gives true, and either flag true gives false. The value is
            // derived here rather than taken from the view data.
            IsReadOnly = !CanEditEmployeeCalendar && !IsCurrentUser;

            // The current user gets a fixed localized tab header. Anyone else gets a localized
            // format string filled with FullName as its only argument, so FullName must already be
            // loaded.
            Name = IsCurrentUser
                ? LocalizationService.Localize("UserCalendarView_CalendarHeadline_TabHeader")
                : string.Format(LocalizationService.Localize("UserCalendarView_CalendarHeadline_Header_Stringformat"), FullName);
        }

        /// <summary>
        /// Writes back only the initials, the working days converted to WorkingDayViewData, and the
        /// user id. The other fields are left as they are in the target view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (UserWorkingDaysViewData)viewData;

            typedViewData.DatabaseUserInitials = DatabaseUserInitials;

            typedViewData.WorkingDays = _workingDays.GetViewDataCollection<WorkingDayViewData>();

            typedViewData.DatabaseUserId = DatabaseUserId;
        }

        /// <summary>
        /// Yields EntityId and then DatabaseUserId, each only when it is set, so the result has
        /// zero, one or two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }
        }

        private void ValidateSelectedWorkingDay()
        {
            string result = null;

            SetValidationError("SelectedWorkingDay", result);
        }

        public string FullName
        {
            get { return _fullName; }
            internal set
            {
                if (_fullName != value)
                {
                    _fullName = value;

                    FirePropertyChanged(nameof(FullName));
                }
            }
        }

        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            internal set
            {
                var oldValue = _databaseUserId;
                _databaseUserId = value;

                // The field is always overwritten. A notification follows only for null to a
                // value, or for an id that differs ignoring version, so a change in version alone
                // updates the stored id quietly.
                if ((oldValue == null && _databaseUserId != null)
                  || (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged(nameof(DatabaseUserId));
                }
            }
        }

        /// <summary>
        /// Each of these checks leaves result null and passes it to SetValidationError under its
        /// property name.
        /// </summary>
        private void ValidateFullName()
        {
            string result = null;

            SetValidationError(nameof(FullName), result);
        }

        private void ValidateDatabaseUserId()
        {
            string result = null;

            SetValidationError(nameof(DatabaseUserId), result);
        }

        private void ValidateWorkingDays()
        {
            string result = null;

            SetValidationError(nameof(WorkingDays), result);
        }

        public bool IsAdministrativeMode
        {
            get { return _isAdministrativeMode; }
            set
            {
                // A real change is stored, the full Validate pass runs, and only then is the
                // change announced. The other validating setters below follow the same pattern.
                if (_isAdministrativeMode != value)
                {
                    var oldValue = _isAdministrativeMode;
                    _isAdministrativeMode = value;

                    Validate();

                    FirePropertyChanged(nameof(IsAdministrativeMode));
                }
            }
        }

        public bool IsCurrentUser
        {
            get { return _isCurrentUser; }
            set
            {
                // Also feeds IsReadOnly and the choice of header in CopyFromViewData, but setting
                // it here later recomputes neither.
                if (_isCurrentUser != value)
                {
                    var oldValue = _isCurrentUser;
                    _isCurrentUser = value;

                    Validate();

                    FirePropertyChanged(nameof(IsCurrentUser));
                }
            }
        }

        private void ValidateIsAdministrativeMode()
        {
            string result = null;

            SetValidationError(nameof(IsAdministrativeMode), result);
        }

        private void ValidateIsCurrentUser()
        {
            string result = null;

            SetValidationError(nameof(IsCurrentUser), result);
        }

        /// <summary>
        /// Derived in CopyFromViewData and also publicly settable. Its setter does not run
        /// Validate.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }

            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;

                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string result = null;

            SetValidationError(nameof(IsReadOnly), result);
        }

        public System.DateTime SelectedStartDate
        {
            get { return _selectedStartDate; }
            set
            {
                // DateTime values compare by value including time of day, so the same date at a
                // different time counts as a change.
                if (_selectedStartDate != value)
                {
                    var oldValue = _selectedStartDate;
                    _selectedStartDate = value;

                    Validate();

                    FirePropertyChanged(nameof(SelectedStartDate));
                }
            }
        }

        public System.DateTime SelectedEndDate
        {
            get { return _selectedEndDate; }
            set
            {
                if (_selectedEndDate != value)
                {
                    var oldValue = _selectedEndDate;
                    _selectedEndDate = value;

                    Validate();

                    FirePropertyChanged(nameof(SelectedEndDate));
                }
            }
        }

        private void ValidateSelectedStartDate()
        {
            string result = null;

            SetValidationError(nameof(SelectedStartDate), result);
        }

        private void ValidateSelectedEndDate()
        {
            string result = null;

            SetValidationError(nameof(SelectedEndDate), result);
        }

        public string DatabaseUserInitials
        {
            get { return _databaseUserInitials; }
            set
            {
                // Compared by value as a string. This is one of the three fields CopyToViewData
                // writes back.
                if (_databaseUserInitials != value)
                {
                    var oldValue = _databaseUserInitials;
                    _databaseUserInitials = value;

                    Validate();

                    FirePropertyChanged(nameof(DatabaseUserInitials));
                }
            }
        }

        private void ValidateDatabaseUserInitials()
        {
            string result = null;

            SetValidationError(nameof(DatabaseUserInitials), result);
        }

        public bool IsTimeIntervalChanging
        {
            get { return _isTimeIntervalChanging; }
            set
            {
                if (_isTimeIntervalChanging != value)
                {
                    var oldValue = _isTimeIntervalChanging;
                    _isTimeIntervalChanging = value;

                    Validate();

                    FirePropertyChanged(nameof(IsTimeIntervalChanging));
                }
            }
        }

        private void ValidateIsTimeIntervalChanging()
        {
            string result = null;

            SetValidationError(nameof(IsTimeIntervalChanging), result);
        }

        /// <summary>
        /// Plain flag copied from the view data. Like the other validating setters, it reruns
        /// Validate when it changes.
        /// </summary>
        public bool OnDelete
        {
            get { return _onDelete; }
            set
            {
                if (_onDelete != value)
                {
                    var oldValue = _onDelete;
                    _onDelete = value;

                    Validate();

                    FirePropertyChanged(nameof(OnDelete));
                }
            }
        }

        private void ValidateOnDelete()
        {
            string result = null;

            SetValidationError(nameof(OnDelete), result);
        }

        /// <summary>
        /// Internal setter without validation. CopyFromViewData assigns it after building the
        /// localized header.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private void ValidateName()
        {
            string result = null;

            SetValidationError(nameof(Name), result);
        }

        public bool CanEditEmployeeCalendar
        {
            get { return _canEditEmployeeCalendar; }
            set
            {
                // Feeds the read-only derivation in CopyFromViewData, but this setter itself does
                // not recompute IsReadOnly when the flag changes later.
                if (_canEditEmployeeCalendar != value)
                {
                    var oldValue = _canEditEmployeeCalendar;
                    _canEditEmployeeCalendar = value;

                    Validate();

                    FirePropertyChanged(nameof(CanEditEmployeeCalendar));
                }
            }
        }

        private void ValidateCanEditEmployeeCalendar()
        {
            string result = null;

            SetValidationError(nameof(CanEditEmployeeCalendar), result);
        }

    }
}
