/*
 * Holds one user's availability calendars for a project, together with read-only flags and the
 * user and project identity, copied from ProjectUserAvailabilitiesViewData. Calendar child view
 * models live in a private collection that Calendars exposes read-only. Adding or removing a
 * calendar, or changing the ValidFromDate or ValidToDate of any calendar, runs
 * AvailabilitiesCollectionChanged, which announces SelfAndChildrenAreValid and refreshes the error
 * message of every calendar. CopyFromViewData sets each value through its property setter so that
 * change notifications fire, while CopyToViewData writes only the calendars back. The identity
 * setters are internal, and SetReadonlyDatabaseUserAttributes is the public way to set the
 * database user pair.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Knows all here in context by ProjectUserAvailabilities Ria layer!
    /// </summary>
    [ViewModel(typeof(ProjectUserAvailabilitiesViewData))]
    public class ProjectUserAvailabilitiesViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Private, mutable backing store for Calendars; every add and remove goes through it, so
        /// its CollectionChanged event drives the revalidation handler.
        /// </summary>
        private readonly ViewModelCollection<CalendarViewModel> _calendars = new ViewModelCollection<CalendarViewModel>();
        private bool _readOnly;
        private bool _saveOnly;
        private bool _userIsDisabled;
        private string _databaseUserFullName;
        private EntityId _userId;
        private EntityId _databaseUserId;
        private string _projectName;
        private EntityId _projectId;

        public ProjectUserAvailabilitiesViewModel()
        {
            // The read-only wrapper shows the backing collection live, so consumers see each
            // addition and removal but can change the list only through this class's methods.
            Calendars = new ReadOnlyObservableCollection<CalendarViewModel>(_calendars);
            _calendars.CollectionChanged += AvailabilitiesCollectionChanged;
            // Edits inside a calendar raise no CollectionChanged, so the same handler is also
            // passed to Observe for ValidFromDate and ValidToDate, called with null arguments.
            _calendars.Observe(this, () => AvailabilitiesCollectionChanged(null, null), "ValidFromDate", "ValidToDate");
            ObserveChildren(_calendars);
        }

        /// <summary>
        /// Neither sender nor e is read, so the null-argument call from the observer behaves
        /// exactly like a real collection event.
        /// </summary>
        private void AvailabilitiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FirePropertyChanged("SelfAndChildrenAreValid");

            foreach (var item in _calendars)
            {
                item.UpdateErrorMessage();
            }
        }

        public ReadOnlyObservableCollection<CalendarViewModel> Calendars { get; private set; }

        public CalendarViewModel CreateItemInCalendars(bool localInitialization = true)
        {
            CalendarViewModel newItem;
            // True builds the calendar here and initialises it with this view model's EntityId and
            // this as parent; false hands creation to ViewModelService with this as parent.
            if (localInitialization)
            {
                newItem = new CalendarViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<CalendarViewModel>(this);
            }

            // Adding to the backing collection raises CollectionChanged, so
            // AvailabilitiesCollectionChanged has already run when the new calendar is returned.
            _calendars.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Runs every per-property check in turn; the ReadOnly and SaveOnly setters call it
        /// whenever their value changes.
        /// </summary>
        protected override void Validate()
        {
            ValidateCalendars();
            ValidateReadOnly();
            ValidateSaveOnly();
            ValidateUserIsDisabled();
            ValidateDatabaseUserFullName();
            ValidateUserId();
            ValidateDatabaseUserId();
            ValidateProjectName();
            ValidateProjectId();
        }

        protected override List<ViewModel> GetChildren()
        {
            // Calendars are appended after the base children, so anything walking this list
            // reaches them last.
            var res = base.GetChildren();
            res.AddRange(_calendars.Cast<ViewModel>());
            return res;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Calendars is the only property name routed to the private collection, and any other
            // name goes to the base class; in both branches the parent link is set afterwards.
            if (propertyName == "Calendars")
            {
                _calendars.Add((CalendarViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other view data type is passed in.
            var data = (ProjectUserAvailabilitiesViewData)viewData;
            // Values go through the setters rather than the fields, so each changed value raises
            // its notification, and the ReadOnly and SaveOnly setters also rerun Validate.
            ReadOnly = data.ReadOnly;
            SaveOnly = data.SaveOnly;
            UserIsDisabled = data.UserIsDisabled;
            DatabaseUserFullName = data.DatabaseUserFullName;
            UserId = data.UserId;
            DatabaseUserId = data.DatabaseUserId;
            ProjectName = data.ProjectName;
            ProjectId = data.ProjectId;
            _calendars.CopyFromViewDataCollection(this, data.Calendars);

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProjectUserAvailabilitiesViewData)viewData;
            // Only the calendar collection is written back; the flags, names and ids loaded in
            // CopyFromViewData are not copied out here.
            data.Calendars = _calendars.GetViewDataCollection<CalendarViewData>();
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields each id that is not null, in the order EntityId, UserId, DatabaseUserId,
            // ProjectId; with only EntityId and ProjectId set, the sequence has two items.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (UserId != null)
            {
                yield return UserId;
            }

            if (DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }

            if (ProjectId != null)
            {
                yield return ProjectId;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }

            set
            {
                // The early exit stops a repeat of the same value from running Validate or raising
                // PropertyChanged.
                if (_readOnly != value)
                {
                    var oldvalue = _readOnly;
                    _readOnly = value;
                    // Validation runs before the notification, so listeners that react to ReadOnly
                    // already see the updated errors.
                    Validate();
                    FirePropertyChanged("ReadOnly");
                }
            }
        }

        private void ValidateReadOnly()
        {
            string message = null;
            SetValidationError("ReadOnly", message);
        }

        /// <summary>
        /// Adds the Self and children are valid expression for checking validity of this view model and all direct VM children
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                // Reads base.IsValid so that this getter does not trigger the
                // PropagateDialogValidation call made by the IsValid override.
                if (!base.IsValid)
                {
                    return false;
                }

                // Each calendar answers for itself and its own children, so the check covers the
                // whole calendar subtree; an empty list passes.
                if (Calendars.Any(a => !a.SelfAndChildrenAreValid))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Hack in order to trigger full Dialog ViewModel Validation on client side.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Every read of IsValid first calls PropagateDialogValidation and only then
                // returns the base result.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// List of property paths of this view model that will be excluded when validating
        /// the whole view model through reflection. This is required for technical properties
        /// that do not have any real business meaning (example: ErrorMessage).
        /// </summary>
        protected override IEnumerable<string> IgnoredPropertiesForValidation
        {
            get
            {
                // A new list is built on each read, holding the single entry ErrorMessage.
                var ignoredProperties = new List<string>
                {
                    "ErrorMessage"
                };

                return ignoredProperties;
            }
        }

        public void RemoveItemFromCalendars(CalendarViewModel item)
        {
            // Removal raises CollectionChanged and so reruns the handler; an item that is not in
            // the collection leaves it unchanged.
            _calendars.Remove(item);
        }

        public bool SaveOnly
        {
            get
            {
                return _saveOnly;
            }

            set
            {
                if (_saveOnly != value)
                {
                    var oldvalue = _saveOnly;
                    _saveOnly = value;
                    Validate();
                    FirePropertyChanged("SaveOnly");
                }
            }
        }

        private void ValidateSaveOnly()
        {
            string message = null;
            SetValidationError("SaveOnly", message);
        }

        public bool UserIsDisabled
        {
            get
            {
                return _userIsDisabled;
            }

            // Code outside this assembly cannot change this value, and the setter only notifies
            // without calling Validate.
            internal set
            {
                if (_userIsDisabled != value)
                {
                    _userIsDisabled = value;
                    FirePropertyChanged("UserIsDisabled");
                }
            }
        }

        public string DatabaseUserFullName
        {
            get
            {
                return _databaseUserFullName;
            }

            internal set
            {
                if (_databaseUserFullName != value)
                {
                    _databaseUserFullName = value;
                    FirePropertyChanged("DatabaseUserFullName");
                }
            }
        }

        public EntityId UserId
        {
            get
            {
                return _userId;
            }

            internal set
            {
                var oldValue = _userId;
                _userId = value;

                // Notifies only on a real identity change: from null to a value, or from a value
                // whose EqualsIgnoreVersion check against the new one fails, so an id that differs
                // only in version stays silent. Null to null never notifies, and the field is
                // assigned in every case.
                if (((oldValue == null) && (_userId != null))
                    || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_userId)))
                {
                    FirePropertyChanged("UserId");
                }
            }
        }

        public EntityId DatabaseUserId
        {
            get
            {
                return _databaseUserId;
            }

            internal set
            {
                var oldValue = _databaseUserId;
                _databaseUserId = value;

                // Same rule as UserId: versions are ignored, and the field is overwritten even
                // when no event is raised.
                if (((oldValue == null) && (_databaseUserId != null))
                    || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }

        private void ValidateUserIsDisabled()
        {
            string message = null;
            SetValidationError("UserIsDisabled", message);
        }

        private void ValidateDatabaseUserFullName()
        {
            string message = null;
            SetValidationError("DatabaseUserFullName", message);
        }

        private void ValidateUserId()
        {
            string message = null;
            SetValidationError("UserId", message);
        }

        private void ValidateDatabaseUserId()
        {
            string message = null;
            SetValidationError("DatabaseUserId", message);
        }

        private void ValidateCalendars()
        {
            string message = null;
            SetValidationError("Calendars", message);
        }

        public string ProjectName
        {
            get
            {
                return _projectName;
            }

            internal set
            {
                if (_projectName != value)
                {
                    _projectName = value;
                    FirePropertyChanged("ProjectName");
                }
            }
        }

        public EntityId ProjectId
        {
            get
            {
                return _projectId;
            }

            internal set
            {
                var oldValue = _projectId;
                _projectId = value;

                if (((oldValue == null) && (_projectId != null))
                    || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_projectId)))
                {
                    FirePropertyChanged("ProjectId");
                }
            }
        }

        private void ValidateProjectName()
        {
            string message = null;
            SetValidationError("ProjectName", message);
        }

        private void ValidateProjectId()
        {
            string message = null;
            SetValidationError("ProjectId", message);
        }

        public void SetReadonlyDatabaseUserAttributes(EntityId databaseUserId, string databaseUserFullName)
        {
            // Public path to the two internal setters; each raises its own change notification
            // only when its value actually differs.
            DatabaseUserId = databaseUserId;
            DatabaseUserFullName = databaseUserFullName;
        }
    }
}
