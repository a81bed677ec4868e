/*
 * Holds a project's calendar child view models, shows them through a read-only collection, tracks
 * which one is selected, and copies them to and from ProjectCalendarsViewData. Adding or removing
 * a calendar, or a ValidFromDate or ValidToDate change reported through Observe, runs
 * AvailabilitiesCollectionChanged. That handler raises a change for SelfAndChildrenAreValid and
 * has every calendar recompute its error message. Calendars enter through CreateItemInCalendars or
 * AddChild and leave through RemoveItemFromCalendars. The validators here only clear errors, so
 * validity comes from the base class and the calendars themselves.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(ProjectCalendarsViewData))]
    public class ProjectCalendarsViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Kept in step with the calendars' IsSelected flags by the SelectedCalendar setter.
        /// </summary>
        private CalendarViewModel _selectedCalendar;
        /// <summary>
        /// The only mutable store of calendars; outside code sees it through the read-only
        /// Calendars wrapper.
        /// </summary>
        private readonly ViewModelCollection<CalendarViewModel> _calendars = new ViewModelCollection<CalendarViewModel>();
        private bool _isReadOnly;

        public ProjectCalendarsViewModel()
        {
            // The wrapper reflects every add and remove on _calendars but cannot be changed
            // itself, so callers must use the Create and Remove methods.
            Calendars = new ReadOnlyObservableCollection<CalendarViewModel>(_calendars);
            _calendars.CollectionChanged += AvailabilitiesCollectionChanged;
            // Date changes on any calendar reuse the collection handler with null arguments, which
            // works because the handler never reads its parameters.
            _calendars.Observe(this, () => AvailabilitiesCollectionChanged(null, null), "ValidFromDate", "ValidToDate");
            ObserveChildren(_calendars);
        }

        private void AvailabilitiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Raised before the messages refresh, so bindings on SelfAndChildrenAreValid re-read
            // after every add, remove or date change.
            FirePropertyChanged(nameof(SelfAndChildrenAreValid));
            foreach (var item in _calendars)
            {
                // Every calendar is refreshed, not only the one that changed.
                item.UpdateErrorMessage();
            }
        }

        /// <summary>
        /// With no calendars the Any check is false, so the result equals base.IsValid; one invalid
        /// calendar makes it false.
        /// </summary>
        public bool SelfAndChildrenAreValid => base.IsValid && !Calendars.Any(a => !a.SelfAndChildrenAreValid);

        public override bool IsValid
        {
            get
            {
                // Dialog validation runs before base.IsValid is read, so the value returned
                // reflects that propagation.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// ErrorMessage is left out of validation; a new list is built on each read.
        /// </summary>
        protected override IEnumerable<string> IgnoredPropertiesForValidation => new List<string>()
        {
            "ErrorMessage"
        };
        
        #region Properties

        public ReadOnlyObservableCollection<CalendarViewModel> Calendars { get; private set; }

        /// <summary>
        /// When localInitialization is true the item is built here and given this view model's
        /// EntityId and itself as parent; otherwise ViewModelService creates it. Both paths add the
        /// item through Add(this, item), which raises CollectionChanged.
        /// </summary>
        public CalendarViewModel CreateItemInCalendars(bool localInitialization)
        {
            CalendarViewModel item;
            if (localInitialization)
            {
                item = new CalendarViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CalendarViewModel>(this);
            }
            _calendars.Add(this, item);
            return item;
        }

        #endregion

        #region Validations

        protected override void Validate()
        {
            // Each of the three validators passes null, so Validate clears these properties'
            // errors and records none.
            ValidateCalendars();
            ValidateSelectedCalendar();
            ValidateIsReadOnly();
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_calendars);
            return result;
        }

        /// <summary>
        /// Children named Calendars go into the list; any other property goes to the base class,
        /// and the parent is set in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Calendars))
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
            var data = (ProjectCalendarsViewData)viewData;
            _calendars.CopyFromViewDataCollection(this, data.Calendars);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProjectCalendarsViewData)viewData;
            // Rebuilds the view-data list from the current calendars.
            data.Calendars = _calendars.GetViewDataCollection<CalendarViewData>();
        }

        /// <summary>
        /// Watches only this view model's own entity and yields nothing while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion

        #region ProjectCalendarsViewData differing Properties

        public CalendarViewModel SelectedCalendar
        {
            get => _selectedCalendar;
            // Moves the IsSelected flag: with A selected, setting B clears A.IsSelected, sets
            // B.IsSelected and raises one change; setting A again does nothing.
            set
            {
                if (_selectedCalendar != value)
                {
                    if (_selectedCalendar != null)
                    {
                        _selectedCalendar.IsSelected = false;
                    }
                    _selectedCalendar = value;
                    if (_selectedCalendar != null)
                    {
                        _selectedCalendar.IsSelected = true;
                    }
                    FirePropertyChanged(nameof(SelectedCalendar));
                }
            }
        }

        private void ValidateSelectedCalendar()
        {
            string newValidationError = null;
            SetValidationError(nameof(SelectedCalendar), newValidationError);
        }

        #endregion

        public void RemoveItemFromCalendars(CalendarViewModel item)
        {
            // Removing raises CollectionChanged, so the validity change and message refresh run
            // again.
            _calendars.Remove(item);
        }
        
        private void ValidateCalendars()
        {
            string newValidationError = null;
            SetValidationError(nameof(Calendars), newValidationError);
        }
        
        /// <summary>
        /// Stored and announced only; nothing in this class reads it.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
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
            string newValidationError = null;
            SetValidationError(nameof(IsReadOnly), newValidationError);
        }
    }
}
