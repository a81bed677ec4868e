/*
 * Backs a dialog for importing holidays: a flag for copying holidays into user calendars, a list
 * of holiday entries and a list of selectable projects, exchanged with
 * ImportRegionHolidaysDialogData. After projects load, the model subscribes to each project's
 * PropertyChanged, so the tri-state AllElementsAreChecked shows whether all, none or some projects
 * are selected. Setting AllElementsAreChecked to true or false pushes that value onto every
 * project. On write-back only selected projects are sent. Every validation check here passes a
 * null message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(ImportRegionHolidaysDialogData))]
    public class ImportRegionHolidaysDialogModel : ValidatingViewModel
    {
        public ImportRegionHolidaysDialogModel()
        {
            // Both wrappers are built once over the private collections and reflect their later
            // changes.
            SelectedHolidays = new ReadOnlyObservableCollection<WorkingDayViewModel>(_selectedHolidays);
            Projects = new ReadOnlyObservableCollection<SelectProjectsProjectViewModel>(_projects);
        }

        public bool ImportHolidaysToUserCalendars
        {
            get { return _importHolidaysToUserCalendars; }
            set
            {
                if (_importHolidaysToUserCalendars != value)
                {
                    Log.DebugModelField(_importHolidaysToUserCalendars, value);
                    _importHolidaysToUserCalendars = value;
                    Validate();
                    FirePropertyChanged("ImportHolidaysToUserCalendars");
                }
            }
        }

        /// <summary>
        /// Each of the five checks passes null, so this model produces no error message of its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateImportHolidaysToUserCalendars();
            ValidateSelectedHolidays();
            ValidateProjects();
            ValidateSelectedGeographicalRegion();
            ValidateAllElementsAreChecked();
        }

        private void ValidateImportHolidaysToUserCalendars()
        {
            string errMessage = null;
            SetValidationError("ImportHolidaysToUserCalendars", errMessage);
        }

        private void ValidateSelectedHolidays()
        {
            string errMessage = null;
            SetValidationError("SelectedHolidays", errMessage);
        }

        public ReadOnlyObservableCollection<WorkingDayViewModel> SelectedHolidays { get; private set; }

        public WorkingDayViewModel CreateItemInSelectedHolidays(bool localInitialization)
        {
            WorkingDayViewModel viewModel;

            // True builds the entry locally with InitNew(EntityId, this); false lets
            // ViewModelService create it.
            if (localInitialization)
            {
                viewModel = new WorkingDayViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<WorkingDayViewModel>(this);
            }

            _selectedHolidays.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromSelectedHolidays(WorkingDayViewModel item)
        {
            _selectedHolidays.Remove(item);
        }

        public ReadOnlyObservableCollection<SelectProjectsProjectViewModel> Projects { get; private set; }

        /// <summary>
        /// Projects created here are not subscribed for IsSelected changes; that subscription is
        /// attached only in CopyFromViewData.
        /// </summary>
        public SelectProjectsProjectViewModel CreateItemInProjects(bool localInitialization)
        {
            SelectProjectsProjectViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new SelectProjectsProjectViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<SelectProjectsProjectViewModel>(this);
            }

            _projects.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromProjects(SelectProjectsProjectViewModel item)
        {
            _projects.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.AddRange(_selectedHolidays.Cast<ViewModel>()); //SelectedHolidays
            list.AddRange(_projects.Cast<ViewModel>()); //Projects
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes by exact property name; unmatched names go to the base class, and the parent
            // link is set in all three branches.
            if (propertyName == "SelectedHolidays") //SelectedHolidays
                _selectedHolidays.Add((WorkingDayViewModel)childViewModel);
            else if (propertyName == "Projects") //Projects
                _projects.Add((SelectProjectsProjectViewModel) childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ImportRegionHolidaysDialogData data = (ImportRegionHolidaysDialogData)viewData;

            ImportHolidaysToUserCalendars = data.ImportHolidaysToUserCalendars;

            _selectedHolidays.CopyFromViewDataCollection<WorkingDayViewData>(this, data.SelectedHolidays);
            _projects.CopyFromViewDataCollection<SelectProjectsProjectViewData>(this, data.Projects);

            // Must run after the projects are copied, so the handler is attached to the loaded
            // items.
            SetIsSelectedNotification(_projects);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ImportRegionHolidaysDialogData data = (ImportRegionHolidaysDialogData)viewData;

            data.ImportHolidaysToUserCalendars = ImportHolidaysToUserCalendars;
            // All holiday entries are sent back unfiltered.
            data.SelectedHolidays = _selectedHolidays.GetViewDataCollection<WorkingDayViewData>();
            //Only send back the selected projects
            data.Projects = _projects.GetViewDataCollection<SelectProjectsProjectViewData>(vm => vm.IsSelected);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region Fields

        private bool _importHolidaysToUserCalendars;
        private readonly ViewModelCollection<WorkingDayViewModel> _selectedHolidays =
            new ViewModelCollection<WorkingDayViewModel>();
        private readonly ViewModelCollection<SelectProjectsProjectViewModel> _projects =
            new ViewModelCollection<SelectProjectsProjectViewModel>();
        
        #endregion

        #region Methods

        /// <summary>
        /// A plain auto property: it raises no notification and is not copied to or from the view
        /// data.
        /// </summary>
        public GeographicalRegionViewModel SelectedGeographicalRegion { get; set; }

        /// <summary>
        /// Adds an existing entry as it is; unlike CreateItemInSelectedHolidays, no InitNew or
        /// service call happens.
        /// </summary>
        public void AddItemToSelectedHolidays(WorkingDayViewModel item)
        {
            _selectedHolidays.Add(this, item);
        }

        private void ValidateSelectedGeographicalRegion()
        {
            String errMessage = null;
            SetValidationError("SelectedGeographicalRegion", errMessage);
        }

        private void ValidateProjects()
        {
            String errMessage = null;
            SetValidationError("Projects", errMessage);
        }

        private void SetIsSelectedNotification(ViewModelCollection<SelectProjectsProjectViewModel> collection)
        {
            foreach (var item in collection)
            {
                item.PropertyChanged += ProjectUserOnPropertyChanged;
            }
        }

        private void ProjectUserOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName != "IsSelected")
            {
                return;
            }

            // Recomputed over the whole collection. Example: 3 projects with 2 selected are
            // neither all nor none, giving null. An empty collection makes both checks true, and
            // the first branch yields true.
            bool hasAllSelected = HasAllSelected(_projects);
            bool hasNoneSelected = HasNoneSelected(_projects);
            if (hasAllSelected)
            {
                // The field is written directly, not through the setter, so ToggleAllElements is
                // not triggered and project selections are left as the user set them.
                _allElementsAreChecked = true;
            }
            else if (hasNoneSelected)
            {
                _allElementsAreChecked = false;
            }
            else
            {
                _allElementsAreChecked = null;
            }

            FirePropertyChanged("AllElementsAreChecked");
        }

        private bool HasAllSelected(ViewModelCollection<SelectProjectsProjectViewModel> collection)
        {
            return collection.All(cur => cur.IsSelected);
        }

        private bool HasNoneSelected(ViewModelCollection<SelectProjectsProjectViewModel> collection)
        {
            return collection.All(cur => cur.IsSelected == false);
        }

        #endregion

        /// <summary>
        /// Starts false, so the header checkbox shows unchecked until a project's selection
        /// changes.
        /// </summary>
        private bool? _allElementsAreChecked = false;
        public bool? AllElementsAreChecked
        {
            get
            {
                return _allElementsAreChecked;
            }
            set
            {
                // Returning on an equal value also covers null to null, so an indeterminate state
                // stays as it is.
                if (value == _allElementsAreChecked)
                {
                    return;
                }

                // A null coming in is resolved against the current state: from true it becomes
                // false, from false it becomes true. Example: all checked, the user clicks, the
                // binding sends null, and every project is deselected.
                if (value == null && _allElementsAreChecked == true)
                {
                    value = false;
                } else if (value == null && _allElementsAreChecked == false)
                {
                    value = true;
                }

                _allElementsAreChecked = value;
                // Each project's IsSelected change raises the handler above, which recomputes the
                // field and lands on the same value.
                ToggleAllElements(_allElementsAreChecked);
                FirePropertyChanged("AllElementsAreChecked");
            }
        }

        private void ToggleAllElements(bool? selected)
        {
            // A null value leaves every project's selection unchanged.
            if (!selected.HasValue)
            {
                return;
            }

            bool value = (bool) selected;
            foreach (var item in _projects)
            {
                item.IsSelected = value;
            }
        }

        private void ValidateAllElementsAreChecked()
        {
            string errMessage = null;
            SetValidationError("AllElementsAreChecked", errMessage);
        }
    }
}
