/*
 * Holds a user's availability calendars along with the user's full name, database user id and an
 * editable read-only flag, copied from UserAvailabilitiesViewData. Calendars live in a private
 * collection behind a read-only view. Membership changes, and changes to any calendar's
 * ValidFromDate or ValidToDate, run AvailabilitiesCollectionChanged, which announces
 * SelfAndChildrenAreValid and refreshes each calendar's error message. CopyFromViewData sets the
 * name and id through their setters and copies the calendars, and CopyToViewData returns only the
 * calendars.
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
    /// Knows all here in context by UserAvailabilities Ria layer!
    /// </summary>
    [ViewModel(typeof(UserAvailabilitiesViewData))]
    public class UserAvailabilitiesViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Private, mutable backing store for Calendars; its CollectionChanged event is what
        /// triggers revalidation.
        /// </summary>
        private readonly ViewModelCollection<CalendarViewModel> _calendars = new ViewModelCollection<CalendarViewModel>();
        private string _fullName;
        private EntityId _databaseUserId;
        private bool _isReadOnly;

        public UserAvailabilitiesViewModel()
        {
            Calendars = new ReadOnlyObservableCollection<CalendarViewModel>(_calendars);
            _calendars.CollectionChanged += AvailabilitiesCollectionChanged;
            // Edits inside a calendar raise no CollectionChanged, so the handler is also handed to
            // Observe for the two date properties, with null arguments that it never reads.
            _calendars.Observe(this, () => AvailabilitiesCollectionChanged(null, null), "ValidFromDate", "ValidToDate");
            ObserveChildren(_calendars);
        }

        private void AvailabilitiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FirePropertyChanged("SelfAndChildrenAreValid");

            foreach (var item in _calendars)
            {
                item.UpdateErrorMessage();
            }
        }

        public ReadOnlyObservableCollection<CalendarViewModel> Calendars { get; private set; }

        /// <summary>
        /// The flag has no default here, so every caller must choose: true builds the calendar and
        /// runs InitNew with this view model's EntityId and this as parent, while false delegates
        /// creation to ViewModelService.
        /// </summary>
        public CalendarViewModel CreateItemInCalendars(bool localInitialization)
        {
            CalendarViewModel newItem;
            if (localInitialization)
            {
                newItem = new CalendarViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<CalendarViewModel>(this);
            }

            // Adding raises CollectionChanged, so the handler runs before the new calendar is
            // returned.
            _calendars.Add(this, newItem);
            return newItem;
        }

        protected override void Validate()
        {
            ValidateCalendars();
            ValidateFullName();
            ValidateDatabaseUserId();
            ValidateIsReadOnly();
        }

        protected override List<ViewModel> GetChildren()
        {
            var res = base.GetChildren();
            res.AddRange(_calendars.Cast<ViewModel>());
            return res;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only Calendars goes to the private collection; whichever branch runs, the child's
            // parent is then set to this view model.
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
            var data = (UserAvailabilitiesViewData)viewData;
            // IsReadOnly is not part of this copy, so it keeps whatever value the view model
            // already had.
            FullName = data.FullName;
            DatabaseUserId = data.DatabaseUserId;
            _calendars.CopyFromViewDataCollection(this, data.Calendars);

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UserAvailabilitiesViewData)viewData;
            // Only the calendars are written back; FullName and DatabaseUserId are not copied out.
            data.Calendars = _calendars.GetViewDataCollection<CalendarViewData>();
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields EntityId then DatabaseUserId and skips whichever is null, so the sequence
            // holds zero, one or two ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }
        }

        /// <summary>
        /// Adds the Self and children are valid expression for checking validity of this view model and all direct VM children
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                // Reading base.IsValid avoids the PropagateDialogValidation call made by the
                // override; an empty calendar list passes the second check.
                if (!base.IsValid)
                {
                    return false;
                }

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
                // Each read calls PropagateDialogValidation before returning the base result.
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
                var ignoredProperties = new List<string>
                {
                    "ErrorMessage"
                };

                return ignoredProperties;
            }
        }

        /// <summary>
        /// Removal raises CollectionChanged and so reruns the handler; an item that is not present
        /// leaves the list unchanged.
        /// </summary>
        public void RemoveItemFromCalendars(CalendarViewModel item)
        {
            _calendars.Remove(item);
        }

        public string FullName
        {
            get
            {
                return _fullName;
            }

            internal set
            {
                if (_fullName != value)
                {
                    _fullName = value;
                    FirePropertyChanged("FullName");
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

                // Raises DatabaseUserId only when the identity changes, compared with
                // EqualsIgnoreVersion so that a difference in version alone stays silent; the
                // field is overwritten regardless.
                if (((oldValue == null) && (_databaseUserId != null))
                    || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }

        private void ValidateFullName()
        {
            string message = null;
            SetValidationError("FullName", message);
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

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            // This public setter raises IsReadOnly only when the value changes and does not call
            // Validate, although ValidateIsReadOnly runs whenever Validate does.
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string message = null;
            SetValidationError("IsReadOnly", message);
        }
    }
}
