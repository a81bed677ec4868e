/*
 * Backs a project template: its name, stereotype hierarchy, configuration flags, an optional start
 * date, and three child collections of placeholders, property placeholders and revisions. Each
 * collection is kept in a private field and exposed through a read-only wrapper; items enter
 * through AddChild, the view-data copy, or the CreateItemIn methods, and removals go through the
 * RemoveItemFrom methods. CopyFromViewData fills properties and collections and then recomputes
 * HasPlaceholders. CopyToViewData writes configuration and placeholders back only when
 * configuration exists and lazy children are loaded, and otherwise writes empty placeholder lists.
 * Setters for the name, stereotype, configuration and date properties re-run Validate, whose only
 * active rule bounds StartDate.
 */
using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Objectif.Components.BackstageComponent.BackstageViewModels.Interfaces;
    using Objectif.Components.CoreComponent.CoreViewServices;
    using Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

    [ViewModel(typeof(ProjectTemplateViewData))]
    public class ProjectTemplateViewModel : ValidatingViewModel,
                                            IProjectTemplateViewModel,
                                            ITemplateBaseViewModel
    {
        /// <summary>
        /// The backing lists for the three child collections; the constructor wraps each in a
        /// ReadOnlyObservableCollection, so changes made here show through the public properties.
        /// </summary>
        private readonly ViewModelCollection<ConfigurationPlaceholderViewModel> _placeholders =
            new ViewModelCollection<ConfigurationPlaceholderViewModel>();
        private readonly ViewModelCollection<ProjectTemplateRevisionViewModel> _projectTemplateRevisions =
            new ViewModelCollection<ProjectTemplateRevisionViewModel>();
        private readonly ViewModelCollection<ConfigurationPropertyViewModel> _propertyPlaceholders =
            new ViewModelCollection<ConfigurationPropertyViewModel>();

        /// <summary>
        /// Allowed range for StartDate when a start date is requested; both ends are inclusive
        /// because ValidateStartDate rejects only values strictly below or above them.
        /// </summary>
        private readonly DateTime _minimumDateTime = new DateTime(1990, 1, 1);
        private readonly DateTime _maximumDateTime = new DateTime(2050, 1, 1);

        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
        private bool _hasConfiguration;
        private bool _hasPlaceholders;
        private bool _isExpanded;
        private string _name;
        private bool _requestStartDate;
        private DateTime _startDate;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// SubElements is built once here over the live placeholder lists, so later additions and
        /// removals appear in it without rebuilding.
        /// </summary>
        public ProjectTemplateViewModel()
        {
            Placeholders =
                new ReadOnlyObservableCollection<ConfigurationPlaceholderViewModel>(_placeholders);
            ProjectTemplateRevisions =
                new ReadOnlyObservableCollection<ProjectTemplateRevisionViewModel>(_projectTemplateRevisions);

            PropertyPlaceholders =
                new ReadOnlyObservableCollection<ConfigurationPropertyViewModel>(_propertyPlaceholders);

            InitSubElements();
        }

        /// <summary>
        /// A new list is built on every read, holding revisions not flagged invalid for merge;
        /// UpdateAvailableRevisions raises the change notification that makes bindings read it
        /// again.
        /// </summary>
        public IList<ProjectTemplateRevisionViewModel> AvailableRevisions =>
            ProjectTemplateRevisions.Where(tr => !tr.IsRevisionDateInvalidForTemplateMerge).ToList();

        public bool HasConfiguration
        {
            get => _hasConfiguration;
            set
            {
                if (_hasConfiguration != value)
                {
                    _hasConfiguration = value;
                    // Validation runs before the notification, so listeners reacting to the change
                    // already see errors for the new value.
                    Validate();
                    FirePropertyChanged("HasConfiguration");
                }
            }
        }

        public bool HasPlaceholders
        {
            get => _hasPlaceholders;
            set
            {
                if (_hasPlaceholders == value)
                {
                    return;
                }

                _hasPlaceholders = value;
                FirePropertyChanged("HasPlaceholders");
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                {
                    return;
                }

                _isExpanded = value;
                FirePropertyChanged("IsExpanded");
            }
        }

        public override bool IsManualRefreshDisabled => true;

        /// <summary>
        /// Reading IsValid first calls PropagateDialogValidation and then returns the base result;
        /// SelfAndChildrenAreValid returns the base result without that call.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public ReadOnlyObservableCollection<ConfigurationPlaceholderViewModel> Placeholders { get; private set; }

        public ReadOnlyObservableCollection<ProjectTemplateRevisionViewModel> ProjectTemplateRevisions { get; private set; }

        public bool RequestStartDate
        {
            get => _requestStartDate;
            set
            {
                if (_requestStartDate != value)
                {
                    _requestStartDate = value;
                    Validate();
                    FirePropertyChanged("RequestStartDate");
                }
            }
        }

        public bool SelfAndChildrenAreValid => base.IsValid;

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    Validate();
                    FirePropertyChanged("StartDate");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public ObservableCompositeList SubElements { get; private set; }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria == value)
                {
                    return;
                }

                _subElementsSortCriteria = value;
                FirePropertyChanged("SubElementsSortCriteria");
            }
        }

        public ReadOnlyObservableCollection<ConfigurationPropertyViewModel> PropertyPlaceholders { get; private set; }

        /// <summary>
        /// Children arriving for one of the three collection names are cast to that collection's
        /// item type and stored locally; any other name is handed to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Placeholders":
                    _placeholders.Add((ConfigurationPlaceholderViewModel) childViewModel);
                    break;
                case "ProjectTemplateRevisions":
                    _projectTemplateRevisions.Add((ProjectTemplateRevisionViewModel) childViewModel);
                    break;
                case "PropertyPlaceholders":
                    _propertyPlaceholders.Add((ConfigurationPropertyViewModel) childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent link is set in every case, including children handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each setter re-validates when its value changes, so validation can run several times
        /// during one copy. RequestStartDate is assigned before StartDate, so a changed StartDate
        /// is checked against the incoming request flag.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var projectTemplateViewData = (ProjectTemplateViewData) viewData;

            Name = projectTemplateViewData.Name;
            StereoTypeHierarchy = projectTemplateViewData.StereoTypeHierarchy;

            HasConfiguration = projectTemplateViewData.HasConfiguration;
            RequestStartDate = projectTemplateViewData.RequestStartDate;
            StartDate = projectTemplateViewData.StartDate;
            _placeholders.CopyFromViewDataCollection(this, projectTemplateViewData.Placeholders);
            _projectTemplateRevisions.CopyFromViewDataCollection(this,
                                                                 projectTemplateViewData.ProjectTemplateRevisions);
            _propertyPlaceholders.CopyFromViewDataCollection(this, projectTemplateViewData.PropertyPlaceholders);

            // This must follow the collection copies because HasPlaceholders is derived from their
            // counts.
            InitOnCopyFromViewData();
        }

        /// <summary>
        /// Name and the revisions are always written; the remaining fields depend on the
        /// configuration state below.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var projectTemplateViewData = (ProjectTemplateViewData) viewData;

            projectTemplateViewData.Name = Name;

            projectTemplateViewData.ProjectTemplateRevisions =
                _projectTemplateRevisions.GetViewDataCollection<ProjectTemplateRevisionViewData>();

            // When this condition fails, HasConfiguration, RequestStartDate and StartDate are left
            // as they already are in the view data, and only both placeholder lists are replaced
            // by empty ones.
            if (HasConfiguration && AreLazyChildrenLoaded)
            {
                projectTemplateViewData.HasConfiguration = HasConfiguration;
                projectTemplateViewData.RequestStartDate = RequestStartDate;
                projectTemplateViewData.StartDate = StartDate;

                if (projectTemplateViewData.HasConfiguration)
                {
                    // The item lists of the local collections are wrapped in new
                    // LazyViewDataCollection instances for the view data.
                    projectTemplateViewData.Placeholders =
                        new LazyViewDataCollection<ConfigurationPlaceholderViewData>(
                            _placeholders.GetViewDataCollection<ConfigurationPlaceholderViewData>().Items);
                    projectTemplateViewData.PropertyPlaceholders =
                        new LazyViewDataCollection<ConfigurationPropertyViewData>(
                            _propertyPlaceholders.GetViewDataCollection<ConfigurationPropertyViewData>().Items);
                }
            }
            else
            {
                projectTemplateViewData.Placeholders =
                    new LazyViewDataCollection<ConfigurationPlaceholderViewData>(
                        new List<ConfigurationPlaceholderViewData>());
                projectTemplateViewData.PropertyPlaceholders =
                    new LazyViewDataCollection<ConfigurationPropertyViewData>(
                        new List<ConfigurationPropertyViewData>());
            }
        }

        /// <summary>
        /// With localInitialization the item is built here and initialised with this template's
        /// EntityId and this as parent; otherwise ViewModelService creates it. Either way it is
        /// added to the collection with this as owner and returned. The two methods that follow
        /// work the same way for their own collections.
        /// </summary>
        public ConfigurationPlaceholderViewModel CreateItemInPlaceholders(bool localInitialization)
        {
            ConfigurationPlaceholderViewModel item;

            if (localInitialization)
            {
                item = new ConfigurationPlaceholderViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ConfigurationPlaceholderViewModel>(this);
            }

            _placeholders.Add(this, item);
            return item;
        }

        public ProjectTemplateRevisionViewModel CreateItemInProjectTemplateRevisions(bool localInitialization)
        {
            ProjectTemplateRevisionViewModel item;

            if (localInitialization)
            {
                item = new ProjectTemplateRevisionViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProjectTemplateRevisionViewModel>(this);
            }

            _projectTemplateRevisions.Add(this, item);
            return item;
        }

        public ConfigurationPropertyViewModel CreateItemInPropertyPlaceholders(bool localInitialization)
        {
            ConfigurationPropertyViewModel item;

            if (localInitialization)
            {
                item = new ConfigurationPropertyViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ConfigurationPropertyViewModel>(this);
            }

            _propertyPlaceholders.Add(this, item);
            return item;
        }

        /// <summary>
        /// Base children come first, followed by placeholders, revisions and property placeholders
        /// in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(_placeholders.Cast<ViewModel>());
            children.AddRange(_projectTemplateRevisions.Cast<ViewModel>());
            children.AddRange(_propertyPlaceholders.Cast<ViewModel>());

            return children;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// The composite list joins placeholders followed by property placeholders; revisions are
        /// not part of SubElements.
        /// </summary>
        private void InitSubElements()
        {
            var observableCompositeList = new ObservableCompositeList();
            observableCompositeList.AddList(_placeholders);
            observableCompositeList.AddList(_propertyPlaceholders);
            SubElements = observableCompositeList;
        }

        public void RemoveItemFromPlaceholders(ConfigurationPlaceholderViewModel item)
        {
            _placeholders.Remove(item);
        }

        public void RemoveItemFromProjectTemplateRevisions(ProjectTemplateRevisionViewModel item)
        {
            _projectTemplateRevisions.Remove(item);
        }

        public void RemoveItemFromPropertyPlaceholders(ConfigurationPropertyViewModel item)
        {
            _propertyPlaceholders.Remove(item);
        }

        /// <summary>
        /// Registers the action with the revisions collection under the given property name.
        /// </summary>
        public void SetObserveActionForProjectTemplateRevisions(Action action, string propertyName)
        {
            _projectTemplateRevisions?.Observe(this, action, propertyName);
        }

        /// <summary>
        /// Each revision is flagged invalid for merge when its RevisionDateTime is strictly earlier
        /// than the given date. For example, with a date of 10 March at noon, a revision from 9
        /// March becomes invalid and drops out of AvailableRevisions, while one at exactly 10 March
        /// at noon stays available.
        /// </summary>
        public void UpdateAvailableRevisions(DateTime createRevisionDateTime)
        {
            var availableRevisionsChanged = false;

            foreach (var newRevision in ProjectTemplateRevisions)
            {
                var inValidState = newRevision.IsRevisionDateInvalidForTemplateMerge;
                newRevision.IsRevisionDateInvalidForTemplateMerge = newRevision.RevisionDateTime < createRevisionDateTime;

                // Becomes true once any flag changes, so one notification covers the whole pass
                // and none is raised when nothing changed.
                availableRevisionsChanged = availableRevisionsChanged || 
                    inValidState != newRevision.IsRevisionDateInvalidForTemplateMerge;
            }

            if (availableRevisionsChanged)
            {
                FirePropertyChanged(nameof(AvailableRevisions));
            }
        }

        /// <summary>
        /// Every helper except ValidateStartDate passes a null error and so only clears the entry
        /// for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateHasConfiguration();
            ValidateRequestStartDate();
            ValidateStartDate();
            ValidatePlaceholders();
            ValidateProjectTemplateRevisions();
            ValidateIsExpanded();
            ValidatePropertyPlaceholders();
            ValidateSubElements();
            ValidateSubElementsSortCriteria();
            ValidateHasPlaceholders();
        }

        private void ValidateHasConfiguration()
        {
            string oldError = null;
            SetValidationError("HasConfiguration", oldError);
        }

        private void ValidateHasPlaceholders()
        {
            string oldError = null;
            SetValidationError("HasPlaceholders", oldError);
        }

        private void ValidateIsExpanded()
        {
            string oldError = null;
            SetValidationError("IsExpanded", oldError);
        }

        private void ValidateName()
        {
            string oldError = null;
            SetValidationError("Name", oldError);
        }

        private void ValidatePlaceholders()
        {
            string oldError = null;
            SetValidationError("Placeholders", oldError);
        }

        private void ValidateProjectTemplateRevisions()
        {
            string oldError = null;
            SetValidationError("ProjectTemplateRevisions", oldError);
        }

        private void ValidatePropertyPlaceholders()
        {
            string oldError = null;
            SetValidationError("PropertyPlaceholders", oldError);
        }

        private void ValidateRequestStartDate()
        {
            string oldError = null;
            SetValidationError("RequestStartDate", oldError);
        }

        private void ValidateStartDate()
        {
            string oldError = null;

            // For example, with RequestStartDate true and StartDate left at DateTime's default of
            // year 1, the date is below 1 January 1990 and gets the localized error. With
            // RequestStartDate false, the error is cleared whatever the date.
            if (_requestStartDate && _startDate < _minimumDateTime)
            {
                oldError = LocalizationService.Localize("CreateProjectView_Validation_DateNotValid");
            }
            else if (_requestStartDate && _startDate > _maximumDateTime)
            {
                oldError = LocalizationService.Localize("CreateProjectView_Validation_DateNotValid");
            }

            SetValidationError("StartDate", oldError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string oldError = null;
            SetValidationError("StereoTypeHierarchy", oldError);
        }

        private void ValidateSubElements()
        {
            string oldError = null;
            SetValidationError("SubElements", oldError);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string oldError = null;
            SetValidationError("SubElementsSortCriteria", oldError);
        }

        /// <summary>
        /// Placeholders and property placeholders are merged as interface items; Union drops an
        /// item already present by default equality. The result is sorted by Position and then by
        /// Name, so items sharing a position are listed alphabetically.
        /// </summary>
        public IList<IConfigurationPlaceholderItemViewModel> GetConfigurationPlaceholders()
            => _placeholders
                .OfType<IConfigurationPlaceholderItemViewModel>()
                .Union(_propertyPlaceholders)
                .OrderBy(p => p.Position)
                .ThenBy(p => p.Name)
                .ToList();

        /// <summary>
        /// A null collection makes its comparison false, so HasPlaceholders is true only when at
        /// least one list exists and is non-empty.
        /// </summary>
        private void InitOnCopyFromViewData()
        {
            HasPlaceholders = _placeholders?.Count > 0 || _propertyPlaceholders?.Count > 0;
        }

        /// <summary>
        /// Explicit implementation, so callers holding ITemplateBaseViewModel read this view
        /// model's InstanceId.
        /// </summary>
        long ITemplateBaseViewModel.InstanceId => InstanceId;
    }
}
