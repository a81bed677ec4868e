/*
 * Three view models mirror server-side view data for a value stream creation dialog. Each is bound
 * to its view data type by the ViewModel attribute, CopyFromViewData fills its properties from
 * that data, and setters raise a change notification only when the stored value differs. The
 * source value stream model owns two collections of package view models, one for backlogs and one
 * for packages, and exposes them read-only; they are filled through the CreateItemIn methods,
 * AddChild or CopyFromViewDataCollection. ObserveAllPackages then hands one callback and one set
 * of property names to those packages and to their child packages. The backlog composition model
 * holds a single child view model, and the project model holds plain fields; both are validating
 * view models whose checks always set a null error. Every model reports the entity ids it depends
 * on through GetObservedEntityIds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Represents the source value stream of an value stream creation for the ViewType CreateSourceValueStream.<br />
    /// This ViewType does not exist in the Ixtevo.Objectif.Components.BackstageViewType enum because its only available in other ViewModels.
    /// </summary>
    [ViewModel(typeof(CreateValueStreamsDialogSourceValueStreamViewData))]
    public class CreateValueStreamsDialogSourceValueStreamViewModel : ViewModel
    {
        /// <summary>
        /// Backing lists for ProjectBacklogs and ProjectPackages; only this class changes them,
        /// while callers see them through the read-only wrappers built in the constructor.
        /// </summary>
        private readonly ViewModelCollection<CreateValueStreamsDialogPackageViewModel> _projectBacklogs = new ViewModelCollection<CreateValueStreamsDialogPackageViewModel>();
        private readonly ViewModelCollection<CreateValueStreamsDialogPackageViewModel> _projectPackages = new ViewModelCollection<CreateValueStreamsDialogPackageViewModel>();
        private string _valueStreamProjectName;
        private string _name;
        private EntityId _valueStreamProjectId;
        /// <summary>
        /// CopyFromViewData does not set this flag, so it keeps its value when the model is
        /// refreshed from view data; unlike the other scalar properties it also has a public
        /// setter.
        /// </summary>
        private bool _areAllProjectPackagesShown;
        private string _valueStreamProjectStereoTypeHierarchy;

        /// <summary>
        /// Initializes a new instance of the CreateValueStreamsDialogSourceValueStreamViewModel class.
        /// </summary>
        public CreateValueStreamsDialogSourceValueStreamViewModel()
        {
            // The wrappers are views over the private collections, not copies, so items added
            // later by any path appear in ProjectBacklogs and ProjectPackages at once and raise
            // their collection-changed events.
            ProjectBacklogs = new ReadOnlyObservableCollection<CreateValueStreamsDialogPackageViewModel>(_projectBacklogs);
            ProjectPackages = new ReadOnlyObservableCollection<CreateValueStreamsDialogPackageViewModel>(_projectPackages);
        }


        /// <summary>
        /// Gets <see cref="CreateValueStreamsDialogSourceValueStreamViewData.ValueStreamProjectName"/>
        /// </summary>
        public string ValueStreamProjectName
        {
            get { return this._valueStreamProjectName; }
            internal set
            {
                // String inequality compares text, so assigning equal text again, or null over
                // null, raises no PropertyChanged.
                if (this._valueStreamProjectName != value)
                {
                    this._valueStreamProjectName = value;
                    this.FirePropertyChanged("ValueStreamProjectName");
                }
            }
        }

        /// <summary>
        /// Gets <see cref="CreateValueStreamsDialogSourceValueStreamViewData.Name"/>
        /// </summary>
        public string Name
        {
            get { return this._name; }
            internal set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets <see cref="CreateValueStreamsDialogSourceValueStreamViewData.ValueStreamProjectId"/>
        /// </summary>
        public EntityId ValueStreamProjectId
        {
            get { return this._valueStreamProjectId; }
            internal set
            {
                // The new id is stored on every assignment, even when no event follows; an id that
                // differs only in version replaces the old one silently, because
                // EqualsIgnoreVersion treats the two as equal.
                var oldValue = this._valueStreamProjectId;
                this._valueStreamProjectId = value;
                // Going from null to an id fires the event; assigning null while the id is already
                // null does not.
                if ((oldValue == null && this._valueStreamProjectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._valueStreamProjectId)))
                {
                    this.FirePropertyChanged("ValueStreamProjectId");
                }
            }
        }

        /// <summary>
        /// Gets <see cref="CreateValueStreamsDialogSourceValueStreamViewData.ProjectBacklogs"/>
        /// </summary>
        public ReadOnlyObservableCollection<CreateValueStreamsDialogPackageViewModel> ProjectBacklogs { get; private set; }

        /// <summary>
        /// Creates a new item of <see cref="CreateValueStreamsDialogSourceValueStreamViewData.ProjectBacklogs"/> and returns the ViewModel wrapper.
        /// </summary>
        /// <param name="localInitialization">If <see langword="false" /> the new item is directory
        /// loaded from the ViewModelCache. Otherwise, the data has to transfered locally to the client
        /// with the viewData of the whole ViewModel.</param>
        /// <returns>An instance of type <see cref="CreateValueStreamsDialogPackageViewModel"/>.</returns>
        public CreateValueStreamsDialogPackageViewModel CreateItemInProjectBacklogs(bool localInitialization)
        {
            CreateValueStreamsDialogPackageViewModel item;
            // With local initialization the item is built here, and InitNew receives this model's
            // own EntityId and this model; otherwise ViewModelService creates it with this model
            // as its first argument.
            if (localInitialization)
            {
                item = new CreateValueStreamsDialogPackageViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CreateValueStreamsDialogPackageViewModel>(this, 0);
            }

            // Appending makes the item visible in ProjectBacklogs, and if ObserveAllPackages has
            // already run, the resulting CollectionChanged event sets up child observation for the
            // item.
            _projectBacklogs.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from <see cref="CreateValueStreamsDialogSourceValueStreamViewData.ProjectBacklogs"/>.
        /// </summary>
        /// <param name="item">The view model of type <see cref="CreateValueStreamsDialogPackageViewModel"/> to remove.</param>
        public void RemoveItemFromProjectBacklogs(CreateValueStreamsDialogPackageViewModel item)
        {
            // The removal event carries no new items, so the handler added by ObserveAllPackages
            // does nothing for it.
            _projectBacklogs.Remove(item);
        }
        /// <summary>
        /// Gets <see cref="CreateValueStreamsDialogSourceValueStreamViewData.AreAllProjectPackagesShown"/>
        /// </summary>
        public bool AreAllProjectPackagesShown
        {
            get { return this._areAllProjectPackagesShown; }
            set
            {
                if (this._areAllProjectPackagesShown != value)
                {
                    this._areAllProjectPackagesShown = value;
                    this.FirePropertyChanged("AreAllProjectPackagesShown");
                }
            }
        }

        /// <summary>
        /// Gets <see cref="CreateValueStreamsDialogSourceValueStreamViewData.ProjectPackages"/>
        /// </summary>
        public ReadOnlyObservableCollection<CreateValueStreamsDialogPackageViewModel> ProjectPackages { get; private set; }

        /// <summary>
        /// Creates a new item of <see cref="CreateValueStreamsDialogSourceValueStreamViewData.ProjectPackages"/> and returns the ViewModel wrapper.
        /// </summary>
        /// <param name="localInitialization">If <see langword="false" /> the new item is directory
        /// loaded from the ViewModelCache. Otherwise, the data has to transfered locally to the client
        /// with the viewData of the whole ViewModel.</param>
        /// <returns>An instance of type <see cref="CreateValueStreamsDialogPackageViewModel"/>.</returns>
        public CreateValueStreamsDialogPackageViewModel CreateItemInProjectPackages(bool localInitialization)
        {
            CreateValueStreamsDialogPackageViewModel item;
            // Same two creation paths as CreateItemInProjectBacklogs, but the item lands in
            // ProjectPackages.
            if (localInitialization)
            {
                item = new CreateValueStreamsDialogPackageViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CreateValueStreamsDialogPackageViewModel>(this, 0);
            }

            _projectPackages.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from <see cref="CreateValueStreamsDialogSourceValueStreamViewData.ProjectPackages"/>.
        /// </summary>
        /// <param name="item">The view model of type <see cref="CreateValueStreamsDialogPackageViewModel"/> to remove.</param>
        public void RemoveItemFromProjectPackages(CreateValueStreamsDialogPackageViewModel item)
        {
            _projectPackages.Remove(item);
        }

        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            // Children come in a fixed order: the base class's children first, then every backlog,
            // then every package.
            var result = base.GetChildren();
            result.AddRange(_projectBacklogs.Cast<ViewModel>());
            result.AddRange(_projectPackages.Cast<ViewModel>());
            return result;
        }

        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The caller's property name selects the target collection, and any other name is
            // passed to the base class; the cast is unchecked, so a child of another type under
            // these two names throws InvalidCastException.
            if (propertyName == "ProjectBacklogs")
            {
                _projectBacklogs.Add((CreateValueStreamsDialogPackageViewModel)childViewModel);
            }
            else if (propertyName == "ProjectPackages")
            {
                _projectPackages.Add((CreateValueStreamsDialogPackageViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent link is set for every child, including those the base class handled.
            childViewModel.SetParentViewModel(this);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the view data is of another type. The four scalar properties are
            // copied first, each notifying only on change, and then both package lists are passed
            // to CopyFromViewDataCollection; this class has no CopyToViewData override.
            var data = (CreateValueStreamsDialogSourceValueStreamViewData)viewData;
        
            ValueStreamProjectName = data.ValueStreamProjectName;
        
            Name = data.Name;
        
            ValueStreamProjectId = data.ValueStreamProjectId;
        
            ValueStreamProjectStereoTypeHierarchy = data.ValueStreamProjectStereoTypeHierarchy;
        
            _projectBacklogs.CopyFromViewDataCollection(this, data.ProjectBacklogs);
        
            _projectPackages.CopyFromViewDataCollection(this, data.ProjectPackages);
        
        }


        /// <summary>
        /// Registers the same viewModelToNotify, action and property names with both collections.
        /// Through ObserveChildPackages it also registers them with every package in either
        /// collection, whether present at call time or added later.
        /// </summary>
        internal void ObserveAllPackages(ViewModel viewModelToNotify, Action action, params string[] propertyNamesToObserve)
        {
            _projectBacklogs.Observe(viewModelToNotify, action, propertyNamesToObserve);
            _projectPackages.Observe(viewModelToNotify, action, propertyNamesToObserve);
            // The local function captures the three arguments, so packages added after this call
            // get exactly the observation that the existing ones get below.
            void OnNewItemsAdded(object s, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                // Remove and Reset events carry no new items, so only additions and replacements
                // reach the loop.
                if (e.NewItems != null)
                {
                    foreach (CreateValueStreamsDialogPackageViewModel newItem in e.NewItems)
                    {
                        newItem.ObserveChildPackages(viewModelToNotify, action, propertyNamesToObserve);
                    }
                }
            }

            // Child observation is set up here for backlogs and project packages already present,
            // while backlogs and packages added later go through OnNewItemsAdded.
            foreach (var createValueStreamsDialogPackageViewModel in _projectBacklogs.Concat(_projectPackages))
            {
                createValueStreamsDialogPackageViewModel.ObserveChildPackages(viewModelToNotify, action, propertyNamesToObserve);
            }

            // Each call to ObserveAllPackages attaches its own handler, and both collections share
            // it.
            _projectBacklogs.CollectionChanged += OnNewItemsAdded;
            _projectPackages.CollectionChanged += OnNewItemsAdded;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The sequence is produced lazily and is empty when neither id is set; the referenced
            // project's id comes after the model's own id.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ValueStreamProjectId != null)
            {
                yield return ValueStreamProjectId;
            }
        }
        /// <summary>
        /// Gets <see cref="CreateValueStreamsDialogSourceValueStreamViewData.ValueStreamProjectStereoTypeHierarchy"/>
        /// </summary>
        public string ValueStreamProjectStereoTypeHierarchy
        {
            get { return this._valueStreamProjectStereoTypeHierarchy; }
            internal set
            {
                if (this._valueStreamProjectStereoTypeHierarchy != value)
                {
                    this._valueStreamProjectStereoTypeHierarchy = value;
                    this.FirePropertyChanged("ValueStreamProjectStereoTypeHierarchy");
                }
            }
        }
    }
    /// <summary>
    /// Composite view of customized view type of Backlog. It combines all customized view types of Backlog and its children (Package)
    /// </summary>
    [ViewModel(typeof(CreateValueStreamsDialogBacklogCompositionViewData))]
    public class CreateValueStreamsDialogBacklogCompositionViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Initializes a new instance of the CreateValueStreamsDialogBacklogCompositionViewModel class.
        /// </summary>
        public CreateValueStreamsDialogBacklogCompositionViewModel()
        {
        }


        /// <summary>
        /// The single child view model; it may be null, and CopyToViewData then writes null back.
        /// </summary>
        private CreateValueStreamsDialogBacklogViewViewModel _childCustomizedViewType;

        /// <summary>
        /// Gets or sets <see cref="CreateValueStreamsDialogBacklogCompositionViewData.ChildCustomizedViewType"/>
        /// </summary>
        public CreateValueStreamsDialogBacklogViewViewModel ChildCustomizedViewType
        {
            get { return this._childCustomizedViewType; }
            set
            {
                // When another instance is assigned, a non-null child first gets this model as its
                // parent, then validation runs, and only then is the change announced.
                if (this._childCustomizedViewType != value)
                {
                    this._childCustomizedViewType = value;
                    if(_childCustomizedViewType != null)
                        this._childCustomizedViewType.SetParentViewModel(this);
                    this.Validate();
                    this.FirePropertyChanged("ChildCustomizedViewType");
                }
            }
        }


        /// <inheritdoc />
        protected override void Validate()
        {
            ValidateChildCustomizedViewType();
        }

        private void ValidateChildCustomizedViewType()
        {
            // The error is always null, so this call clears any earlier error on
            // ChildCustomizedViewType.
            string validationError = null;
            this.SetValidationError("ChildCustomizedViewType", validationError);
        }

        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(_childCustomizedViewType);
            return result;
        }

        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ChildCustomizedViewType")
            {
                // The field is written directly, which skips the property setter, so this path
                // neither validates nor raises PropertyChanged; the parent link is set after the
                // branch.
                this._childCustomizedViewType = (CreateValueStreamsDialogBacklogViewViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CreateValueStreamsDialogBacklogCompositionViewData)viewData;
        
            // Non-null child data becomes a view model through ViewModelFactory.GetOrCreate, with
            // this model as the first argument, and null data clears the child. Assigning through
            // the property means a changed child is validated and announced.
            this.ChildCustomizedViewType = data.ChildCustomizedViewType != null ? ViewModelFactory.GetOrCreate<CreateValueStreamsDialogBacklogViewViewModel>(this, data.ChildCustomizedViewType) : null;
        }

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CreateValueStreamsDialogBacklogCompositionViewData)viewData;
        
            // Mirrors CopyFromViewData: the child's own view data, taken with GetViewData, or null
            // when there is no child.
            data.ChildCustomizedViewType = this.ChildCustomizedViewType != null ? this.ChildCustomizedViewType.GetViewData<CreateValueStreamsDialogBacklogViewViewData>() : null;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the model's own entity id is observed; the child reports its own ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
    /// <summary>
    /// Holds a project shown in the dialog: its name, current state (icon, name and id), stereotype
    /// hierarchy and status. These values are copied both ways with ValueStreamProjectViewData, and
    /// every changing setter reruns the full Validate rather than only its own property's check.
    /// </summary>
    [ViewModel(typeof(ValueStreamProjectViewData))]
    public class ValueStreamProjectViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Initializes a new instance of the ValueStreamProjectViewModel class.
        /// </summary>
        public ValueStreamProjectViewModel()
        {
        }
        
        
        private string _name;
      
        /// <summary>
        /// Gets or sets <see cref="ValueStreamProjectViewData.Name"/>
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Validate runs before the notification, so listeners already see the updated
                    // validation state when PropertyChanged arrives.
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }
        

        /// <inheritdoc />
        protected override void Validate()
        {
            // All six checks run on every call, and each sets a null error, so a single call
            // clears the errors of all six properties.
            ValidateName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
            ValidateStereoTypeHierarchy();
            ValidateProjectStatus();
        }

        private void ValidateName()
        {
            string validationError = null;
            this.SetValidationError("Name", validationError);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Six property assignments in a row can run Validate up to six times during one copy,
            // once for each property whose value changed.
            var data = (ValueStreamProjectViewData)viewData;
            Name = data.Name;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            CurrentStateId = data.CurrentStateId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            ProjectStatus = data.ProjectStatus;
        }

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back the same six fields that CopyFromViewData reads, in the same order.
            var data = (ValueStreamProjectViewData)viewData;
            data.Name = Name;
            data.CurrentStateIcon = CurrentStateIcon;
            data.CurrentStateName = CurrentStateName;
            data.CurrentStateId = CurrentStateId;
            data.StereoTypeHierarchy = StereoTypeHierarchy;
            data.ProjectStatus = ProjectStatus;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // The current state's id is observed too, alongside the project's own id; each one is
            // skipped when null.
            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }
        
        private byte[] _currentStateIcon;

        /// <summary>
        /// Gets or sets <see cref="ValueStreamProjectViewData.CurrentStateIcon"/>
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            set
            {
                // Arrays compare by reference. A new array with the same bytes counts as a change
                // and validates and notifies, while changing bytes inside the current array does
                // neither.
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    this.Validate();
                    this.FirePropertyChanged("CurrentStateIcon");
                }
            }
        }
        
        
        
        private string _currentStateName;

        /// <summary>
        /// Gets or sets <see cref="ValueStreamProjectViewData.CurrentStateName"/>
        /// </summary>
        public string CurrentStateName
        {
            get { return _currentStateName; }
            set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    this.Validate();
                    this.FirePropertyChanged("CurrentStateName");
                }
            }
        }
        
        
        
        private EntityId _currentStateId;

        /// <summary>
        /// Gets or sets <see cref="ValueStreamProjectViewData.CurrentStateId"/>
        /// </summary>
        public EntityId CurrentStateId
        {
            get { return _currentStateId; }
            set
            {
                // Unlike the other setters, this one validates on every assignment, even an
                // unchanged one. The notification still uses the version-ignoring comparison, so
                // replacing an id with one that differs only in version validates but raises no
                // PropertyChanged.
                var oldValue = _currentStateId;
                _currentStateId = value;
                this.Validate();
                if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    this.FirePropertyChanged("CurrentStateId");
                }
            }
        }
        
        
        
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Gets or sets <see cref="ValueStreamProjectViewData.StereoTypeHierarchy"/>
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        
        
        private void ValidateCurrentStateIcon()
        {
            string validationError = null;
            this.SetValidationError("CurrentStateIcon", validationError);
        }

        private void ValidateCurrentStateName()
        {
            string validationError = null;
            this.SetValidationError("CurrentStateName", validationError);
        }

        private void ValidateCurrentStateId()
        {
            string validationError = null;
            this.SetValidationError("CurrentStateId", validationError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            this.SetValidationError("StereoTypeHierarchy", validationError);
        }
        
        private ProjectStatusKind _projectStatus;

        /// <summary>
        /// Gets or sets <see cref="ValueStreamProjectViewData.ProjectStatus"/>
        /// </summary>
        public ProjectStatusKind ProjectStatus
        {
            get { return _projectStatus; }
            set
            {
                if (_projectStatus != value)
                {
                    // Enum values compare by value, so assigning the current status again neither
                    // validates nor notifies.
                    _projectStatus = value;
                    this.Validate();
                    this.FirePropertyChanged("ProjectStatus");
                }
            }
        }
        
        private void ValidateProjectStatus()
        {
            string validationError = null;
            this.SetValidationError("ProjectStatus", validationError);
        }
    }
}
