namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(RequirementsBacklogUseCaseViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    /// <summary>
    /// Requirements backlog use case view model.
    /// </summary>
    public class RequirementsBacklogUseCaseViewModel : ValidatingViewModel, IComparable
    {
        /// <summary>
        /// Backing field for <see cref="Identifier" />.
        /// </summary>
        private string _identifier;

        /// <summary>
        /// Backing field for <see cref="PlannedWorkload" />.
        /// </summary>
        private long _plannedWorkload;

        /// <summary>
        /// Backing field for <see cref="Name" />.
        /// </summary>
        private string _name;

        /// <summary>
        /// Backing field for <see cref="AdditionalValues" />.
        /// </summary>
        private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Backing field for <see cref="DerivedRequirementIds" />.
        /// </summary>
        private List<EntityId> _derivedRequirementIds;

        /// <summary>
        /// Backing field for <see cref="IsBaseFromSelectedRequirement" />.
        /// </summary>
        private bool _isBaseFromSelectedRequirement;

        /// <summary>
        /// Backing field for <see cref="StereoTypeName" />.
        /// </summary>
        private string _stereoTypeName;

        /// <summary>
        /// Backing field for <see cref="CurrentStateIcon" />.
        /// </summary>
        private byte[] _currentStateIcon;

        /// <summary>
        /// Backing field for <see cref="CurrentStatePosition" />.
        /// </summary>
        private long _currentStatePosition;

        /// <summary>
        /// Backing field for <see cref="CurrentStateName" />.
        /// </summary>
        private string _currentStateName;

        /// <summary>
        /// Backing field for <see cref="StereoTypeId" />.
        /// </summary>
        private EntityId _stereoTypeId;

        /// <summary>
        /// Backing field for <see cref="CurrentStateId" />.
        /// </summary>
        private EntityId _currentStateId;

        /// <summary>
        /// Backing field for <see cref="StereoTypeHierarchy" />.
        /// </summary>
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Backing field for <see cref="RelativeRank" />.
        /// </summary>
        private long _relativeRank;

        /// <summary>
        /// Backing field for <see cref="ElementRankId" />.
        /// </summary>
        private EntityId _elementRankId;

        /// <summary>
        /// Backing field for <see cref="State" />.
        /// </summary>
        private StateData _state;

        /// <summary>
        /// Backing field for <see cref="IsFixed" />.
        /// </summary>
        private bool _isFixed;

        private RelatedSelectionKind relatedSelectionKind;

        private bool hasRelatedHighlighting;

        /// <summary>
        /// Indicates whether a refresh of the parent backlog package was skipped.
        /// </summary>
        private bool _parentUpdateSkipped;

        /// <summary>
        /// Backing field for <see cref="VariationAssetIds" />.
        /// </summary>
        private List<EntityId> _variationAssetIds;

        /// <summary>
        /// Backing field for <see cref="TimeStamp" />.
        /// </summary>
        private DateTime _timeStamp;

        /// <summary>
        /// Initializes a new instance of the <see cref="RequirementsBacklogUseCaseViewModel" /> class.
        /// </summary>
        public RequirementsBacklogUseCaseViewModel()
        {
            // Subscribing to its own PropertyChanged lets a selection change of this row update
            // the relation markers on every backlog row; the handler ignores all other property
            // names.
            this.PropertyChanged += this.OnIsSelectedChanged;
        }

        /// <summary>
        /// Property handler on property <see cref="ViewModel.IsSelected" />.
        /// This handler marks the newly selected use-case to be based on the currently selected requirement.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="propertyChangedEventArgs">The property changed event arguments.</param>
        private void OnIsSelectedChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName != nameof(this.IsSelected))
            {
                return;
            }

            // Nothing is marked when the row is not inside a requirements backlog tree grid.
            if (!(this.GetTreeGridViewModel() is RequirementsBacklogViewModel requirementsBacklogViewModel))
            {
                return;
            }

            // The four lists are built now, at the time of the selection change, so the dispatched
            // actions work on these snapshots even if the backlogs change before they run.
            var requirements = requirementsBacklogViewModel.RequirementsBacklogs.SelectMany(backlog => backlog.Requirements).ToList();
            var requirementReferences = requirementsBacklogViewModel.RequirementsBacklogs.SelectMany(backlog => backlog.RequirementReferences).ToList();
            var useCases = requirementsBacklogViewModel.RequirementsBacklogs.SelectMany(backlog => backlog.UseCases).ToList();
            var useCaseReferences = requirementsBacklogViewModel.RequirementsBacklogs.SelectMany(backlog => backlog.UseCaseReferences).ToList();

            // Another selected row already drives the highlighting, so a late deselection leaves it.
            if (!this.IsSelected && requirements.OfType<ViewModel>().Concat(requirementReferences.OfType<ViewModel>())
                .Concat(useCases.OfType<ViewModel>()).Concat(useCaseReferences.OfType<ViewModel>()).Any(vm => vm.IsSelected))
            {
                return;
            }

            // Each row kind is updated in its own dispatched action, all using this row's
            // EntityId. The handler runs on any IsSelected change, including deselection, in
            // which case a null id is passed so the markers are cleared when no other row is
            // selected.
            var selectedId = this.IsSelected ? this.EntityId : null;
            ViewModelService.ViewService.Dispatch(new Action(() => requirements.ForEach(requirement => requirement.SetRequirementRelationProperties(selectedId))));
            ViewModelService.ViewService.Dispatch(new Action(() => requirementReferences.ForEach(requirement => requirement.SetRequirementRelationProperties(selectedId))));
            ViewModelService.ViewService.Dispatch(new Action(() => useCases.ForEach(requirement => requirement.SetUseCaseRelationProperties(selectedId))));
            ViewModelService.ViewService.Dispatch(new Action(() => useCaseReferences.ForEach(requirement => requirement.SetUseCaseRelationProperties(selectedId))));
        }

        #region Validation

        /// <summary>
        /// Performs view model validation.
        /// </summary>
        protected override void Validate()
        {
            // Validate runs every property check on every call, and the setters call it before
            // firing PropertyChanged, so validation errors are already current when bindings
            // update.
            this.ValidateIdentifier();
            this.ValidatePlannedWorkload();
            this.ValidateName();
            this.ValidateAdditionalValues();
            this.ValidateDerivedRequirementIds();
            this.ValidateIsBaseFromSelectedRequirement();
            this.ValidateStereoTypeName();
            this.ValidateCurrentStateIcon();
            this.ValidateCurrentStatePosition();
            this.ValidateCurrentStateName();
            this.ValidateStereoTypeId();
            this.ValidateCurrentStateId();
            this.ValidateStereoTypeHierarchy();
            this.ValidateRelativeRank();
            this.ValidateElementRankId();
            this.ValidateState();
            this.ValidateRelatedSelectionKind();
            this.ValidateIsFixed();
            this.ValidateVariationAssetIds();
            this.ValidateTimeStamp();
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Identifier
        {
            get
            {
                return this._identifier;
            }

            set
            {
                if (this._identifier != value)
                {
                    this._identifier = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.Identifier));
                    // "Item[]" is raised so that bindings through the string indexer, which expose
                    // the same values by name, are updated too.
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validates the property <see cref="Identifier" />.
        /// </summary>
        private void ValidateIdentifier()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.Identifier), validationError);
        }

        /// <summary>
        /// Gets or sets the planned workload.
        /// </summary>
        /// <value>
        /// The planned workload.
        /// </value>
        public long PlannedWorkload
        {
            get
            {
                return this._plannedWorkload;
            }

            set
            {
                if (this._plannedWorkload != value)
                {
                    this._plannedWorkload = value;
                    // The parent package is refreshed at once only while this row is itself
                    // refreshing and the package is not; refreshing a package that is already
                    // refreshing is avoided. In every other case the refresh is recorded as
                    // skipped and done later in CopyFromViewData.
                    if (this.IsRefreshing && this.ParentViewModel is RequirementsBacklogPackageViewModel && !this.ParentViewModel.IsRefreshing)
                    {
                        ViewModelService.RefreshViewModel(this.ParentViewModel, 0, true);
                    }
                    else
                    {
                        // Also reached when the value is set outside a refresh, such as through
                        // the indexer or a binding; the parent package is then refreshed only on
                        // the next CopyFromViewData.
                        this._parentUpdateSkipped = true;
                    }

                    this.Validate();
                    this.FirePropertyChanged(nameof(this.PlannedWorkload));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validates the property <see cref="PlannedWorkload" />.
        /// </summary>
        private void ValidatePlannedWorkload()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.PlannedWorkload), validationError);
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.Name));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validates the property <see cref="Name" />.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.Name), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="AdditionalValues" />.
        /// </summary>
        private void ValidateAdditionalValues()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.AdditionalValues), validationError);
        }

        #region CopyToViewData / CopyFromViewData

        /// <summary>
        /// Copies values from the specified view data.
        /// </summary>
        /// <param name="viewData">The view data being used as data source.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is not a
            // RequirementsBacklogUseCaseViewData.
            RequirementsBacklogUseCaseViewData data = (RequirementsBacklogUseCaseViewData)viewData;

            this.Identifier = data.Identifier;
            this.PlannedWorkload = data.PlannedWorkload;
            this.Name = data.Name;
            this.DerivedRequirementIds = data.DerivedRequirementIds;
            this.StereoTypeName = data.StereoTypeName;
            this.CurrentStateIcon = data.CurrentStateIcon;
            this.CurrentStatePosition = data.CurrentStatePosition;
            this.CurrentStateName = data.CurrentStateName;
            this.StereoTypeId = data.StereoTypeId;
            this.CurrentStateId = data.CurrentStateId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
            this.RelativeRank = data.RelativeRank;
            this.ElementRankId = data.ElementRankId;
            this.IsFixed = data.IsFixed;
            this.VariationAssetIds = data.VariationAssetIds;
            this.TimeStamp = data.TimeStamp;
            // The child rows are copied before AdditionalValues so the cell values are set after
            // the rows beneath this one already exist.
            this._additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);
            this.AdditionalValues = data.AdditionalValues;
            // State is rebuilt from the three current-state values just copied, so it must come
            // after them; a new StateData object is assigned on every copy.
            this.State = new StateData(this.CurrentStateId, this.CurrentStateName, this.CurrentStatePosition);
            // A PlannedWorkload or IsFixed change that could not refresh the parent package at
            // once is caught up here, after all values, including State, are copied, so the
            // package refresh sees the finished row. The flag is cleared only when that refresh
            // actually runs; if the parent is still refreshing, it stays set for the next copy.
            if (this._parentUpdateSkipped && this.ParentViewModel is RequirementsBacklogPackageViewModel backlogViewModel && !backlogViewModel.IsRefreshing)
            {
                ViewModelService.RefreshViewModel(backlogViewModel, 0, true);
                this._parentUpdateSkipped = false;
            }
        }

        /// <summary>
        /// Copies values to the specified view data.
        /// </summary>
        /// <param name="viewData">The view data being used as data destination.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the values the user can edit are written back; state names, icons, stereotype
            // names, hierarchy, derived ids, variation assets and the timestamp are read-only
            // here.
            RequirementsBacklogUseCaseViewData data = (RequirementsBacklogUseCaseViewData)viewData;

            data.Identifier = this.Identifier;
            data.PlannedWorkload = this.PlannedWorkload;
            data.Name = this.Name;
            data.StereoTypeId = this.StereoTypeId;
            data.CurrentStateId = this.CurrentStateId;
            data.RelativeRank = this.RelativeRank;
            data.ElementRankId = this.ElementRankId;
            data.IsFixed = this.IsFixed;
            data.AdditionalValues = this.AdditionalValues;
        }

        #endregion CopyToViewData / CopyFromViewData

        /// <summary>
        /// Gets the entity ids used by the view model.
        /// Used to determine the entities that should be observed in order to trigger a refresh in case of entity invalidation.
        /// </summary>
        /// <returns>The entity ids used by the view model.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only non-null ids are yielded, so entities that are not set are not observed. A
            // change to any of these four entities triggers a refresh of this row.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }

            if (this.CurrentStateId != null)
            {
                yield return this.CurrentStateId;
            }

            if (this.ElementRankId != null)
            {
                yield return this.ElementRankId;
            }

        }

        /// <summary>
        /// Gets or sets the derived requirement ids.
        /// </summary>
        /// <value>
        /// The derived requirement ids.
        /// </value>
        public List<EntityId> DerivedRequirementIds
        {
            get
            {
                return this._derivedRequirementIds;
            }

            set
            {
                if (this._derivedRequirementIds != value)
                {
                    this._derivedRequirementIds = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.DerivedRequirementIds));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validates the property <see cref="DerivedRequirementIds" />.
        /// </summary>
        private void ValidateDerivedRequirementIds()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.DerivedRequirementIds), validationError);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this use-case is derived from selected requirement.
        /// </summary>
        /// <value>
        /// <c>true</c> if this use-case is derived from selected requirement; otherwise, <c>false</c>.
        /// </value>
        public bool IsBaseFromSelectedRequirement
        {
            get
            {
                return this._isBaseFromSelectedRequirement;
            }

            set
            {
                if (this._isBaseFromSelectedRequirement != value)
                {
                    this._isBaseFromSelectedRequirement = value;
                    this.FirePropertyChanged(nameof(this.IsBaseFromSelectedRequirement));
                }
            }
        }

        /// <summary>
        /// Sets the use case relation properties, which are only relevant if a UseCase is selected.
        /// </summary>
        /// <param name="selectedItemId">The selected use-case item identifier, which is dependancy parent.</param>
        internal void SetUseCaseRelationProperties(EntityId selectedItemId)
        {
            // A null selected id means nothing is selected, so the marker is cleared instead of
            // being searched for.
            if (selectedItemId == null)
            {
                this.IsBaseFromSelectedRequirement = false;
                return;
            }

            // Ids are compared ignoring version, so a derived id that points to another version of
            // the selected item still counts as a match. DerivedRequirementIds must not be null
            // here, otherwise Contains throws.
            this.IsBaseFromSelectedRequirement = this.DerivedRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
        }

        /// <summary>
        /// Validates the property <see cref="IsBaseFromSelectedRequirement" />.
        /// </summary>
        private void ValidateIsBaseFromSelectedRequirement()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.IsBaseFromSelectedRequirement), validationError);
        }

        /// <summary>
        /// Gets the stereotype name for use with extensions (metatype.metaattribute)
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }

            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged(nameof(this.StereoTypeName));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the icon of the current state.
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get
            {
                return this._currentStateIcon;
            }

            internal set
            {
                if (this._currentStateIcon != value)
                {
                    this._currentStateIcon = value;
                    this.FirePropertyChanged(nameof(this.CurrentStateIcon));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the position of the current state.
        /// </summary>
        public long CurrentStatePosition
        {
            get
            {
                return this._currentStatePosition;
            }

            internal set
            {
                if (this._currentStatePosition != value)
                {
                    this._currentStatePosition = value;
                    this.FirePropertyChanged(nameof(this.CurrentStatePosition));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the name of the current state.
        /// </summary>
        public string CurrentStateName
        {
            get
            {
                return this._currentStateName;
            }

            internal set
            {
                if (this._currentStateName != value)
                {
                    this._currentStateName = value;
                    this.FirePropertyChanged(nameof(this.CurrentStateName));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets the stereotype id.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }

            set
            {
                // The new id is always stored and validated, but PropertyChanged for the id fires
                // only when the id changes ignoring version; a version-only change, or setting
                // null over null, raises just "Item[]". Setting null over a non-null id also
                // fires, because EqualsIgnoreVersion then returns false.
                var oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                this.Validate();
                if ((oldValue == null && this._stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged(nameof(this.StereoTypeId));
                }

                this.FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Gets or sets the id of the current state.
        /// </summary>
        public EntityId CurrentStateId
        {
            get
            {
                return this._currentStateId;
            }

            set
            {
                // Same rule as StereoTypeId: the value is always stored, but a version-only change
                // raises only "Item[]" and not CurrentStateId.
                var oldValue = this._currentStateId;
                this._currentStateId = value;
                this.Validate();
                if ((oldValue == null && this._currentStateId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._currentStateId)))
                {
                    this.FirePropertyChanged(nameof(this.CurrentStateId));
                }

                this.FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Validates the property <see cref="StereoTypeName" />.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.StereoTypeName), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="CurrentStateIcon" />.
        /// </summary>
        private void ValidateCurrentStateIcon()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.CurrentStateIcon), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="CurrentStatePosition" />.
        /// </summary>
        private void ValidateCurrentStatePosition()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.CurrentStatePosition), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="CurrentStateName" />.
        /// </summary>
        private void ValidateCurrentStateName()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.CurrentStateName), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="StereoTypeId" />.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.StereoTypeId), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="CurrentStateId" />.
        /// </summary>
        private void ValidateCurrentStateId()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.CurrentStateId), validationError);
        }

        /// <summary>
        /// Gets or sets the StereoType hierarchy.
        /// </summary>
        /// <value>
        /// The StereoType hierarchy.
        /// </value>
        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }

            set
            {
                if (this._stereoTypeHierarchy != value)
                {
                    this._stereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.StereoTypeHierarchy));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validates the property <see cref="StereoTypeHierarchy" />.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.StereoTypeHierarchy), validationError);
        }

        /// <summary>
        /// Implement the <see cref="System.IComparable"/> interface to be able to sort.
        /// </summary>
        /// <param name="obj">The object to compare to</param>
        /// <returns>
        ///   The result of the comparison.
        /// </returns>
        public int CompareTo(object obj)
        {
            // Sorting is delegated to the backlog's shared comparison, so use cases sort together
            // with the other backlog items by the same rules.
            return RequirementsBacklogViewModel.CompareRequirementBacklogItems(this, obj);
        }

        /// <summary>
        /// Gets or sets the relative rank.
        /// </summary>
        /// <value>
        /// The relative rank.
        /// </value>
        public long RelativeRank
        {
            get { return this._relativeRank; }
            set
            {
                if (this._relativeRank != value)
                {
                    this._relativeRank = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.RelativeRank));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ElementRank Id.
        /// </summary>
        /// <value>
        /// The ElementRank Id.
        /// </value>
        public EntityId ElementRankId
        {
            get { return this._elementRankId; }
            set
            {
                // Same rule as StereoTypeId: the value is always stored, but a version-only change
                // raises only "Item[]" and not ElementRankId.
                var oldValue = this._elementRankId;
                this._elementRankId = value;
                this.Validate();
                if ((oldValue == null && this._elementRankId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._elementRankId)))
                {
                    this.FirePropertyChanged(nameof(this.ElementRankId));
                }

                this.FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Validates the property <see cref="RelativeRank" />.
        /// </summary>
        private void ValidateRelativeRank()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.RelativeRank), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="ElementRankId" />.
        /// </summary>
        private void ValidateElementRankId()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.ElementRankId), validationError);
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        public StateData State
        {
            get
            {
                return this._state;
            }

            set
            {
                // State has no equality check, so every assignment fires PropertyChanged,
                // including the one on each CopyFromViewData.
                this._state = value;
                this.FirePropertyChanged(nameof(this.State));
            }
        }

        /// <summary>
        /// Validates the property <see cref="State" />.
        /// </summary>
        private void ValidateState()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.State), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="RelatedSelectionKind" />.
        /// </summary>
        private void ValidateRelatedSelectionKind()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.RelatedSelectionKind), validationError);
        }

        /// <summary>
        /// Gets or sets the isFixed.
        /// </summary>
        public bool IsFixed
        {
            get
            {
                return this._isFixed;
            }

            set
            {
                if (this._isFixed != value)
                {
                    this._isFixed = value;
                    // Same rule as for PlannedWorkload: refresh the parent package now only when
                    // this row is refreshing and the package is not, otherwise mark the refresh as
                    // skipped so CopyFromViewData can do it later.
                    if (this.IsRefreshing && this.ParentViewModel is RequirementsBacklogPackageViewModel && !this.ParentViewModel.IsRefreshing)
                    {
                        ViewModelService.RefreshViewModel(this.ParentViewModel, 0, true);
                    }
                    else
                    {
                        this._parentUpdateSkipped = true;
                    }

                    this.Validate();
                    this.FirePropertyChanged(nameof(this.IsFixed));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validates the property <see cref="IsFixed" />.
        /// </summary>
        private void ValidateIsFixed()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.IsFixed), validationError);
        }

        /// <summary>
        /// Gets or sets the information if a certain element has a dependency to this element, 
        /// which cause a related selection highlighting.
        /// </summary>
        /// <value>
        /// The information if a certain element has a dependency to this element, 
        /// which cause a related selection highlighting.
        /// </value>
        public RelatedSelectionKind RelatedSelectionKind
        {
            get { return this.relatedSelectionKind; }
            set
            {
                if (this.relatedSelectionKind == value)
                {
                    return;
                }

                // The flag is first cleared and announced, then set again only for a kind other
                // than None. A binding therefore always sees a false value before any new true
                // value.
                this.relatedSelectionKind = value;
                this.FirePropertyChanged(nameof(this.RelatedSelectionKind));
                // hasRelatedHighlighting is always false exactly when RelatedSelectionKind is
                // None.
                this.hasRelatedHighlighting = false;
                this.FirePropertyChanged(nameof(this.HasRelativeHighlighting));

                if (this.relatedSelectionKind == RelatedSelectionKind.Default)
                {
                    return;
                }

                this.hasRelatedHighlighting = true;
                this.FirePropertyChanged(nameof(this.HasRelativeHighlighting));
            }
        }

        /// <summary>
        /// Gets the is related highlighting (allowed)
        /// </summary>
        public bool HasRelativeHighlighting
        {
            get { return this.hasRelatedHighlighting; }
        }

        /// <summary>
        /// Property for saving the related dependencies.
        /// </summary>
        private IList<string> relatedDependencies = new List<string>();

        /// <summary>
        /// Gets RelatedDependencies to another model element as a requirements
        /// </summary>
        public IList<string> RelatedDependencies
        {
            get { return this.relatedDependencies; }
        }

        /// <summary>
        /// Returs the number of related dependencies.
        /// </summary>
        public long RelatedDependenciesCount
        {
            get
            {
                // relatedDependencies is set once at construction and never replaced in the code
                // shown; this check only protects the count.
                if (this.relatedDependencies == null)
                {
                    return 0;
                }

                return this.relatedDependencies.Count;
            }
        }

        /// <summary>
        /// Updates the related dependencies. 
        /// The dependencies are shown as tooltip in the display element.
        /// </summary>
        /// <param name="newDependencies">The new dependencies.</param>
        public void UpdateRelatedDependencies(IList<string> newDependencies)
        {
            // The existing list is cleared and refilled, not replaced, so anyone holding the
            // RelatedDependencies reference sees the new contents. A null or empty argument leaves
            // the list empty.
            this.relatedDependencies.Clear();

            if (newDependencies != null && newDependencies.Any())
            {
                foreach (string dependency in newDependencies)
                {
                    this.relatedDependencies.Add(dependency);
                }
            }

            this.FirePropertyChanged(nameof(this.RelatedDependenciesCount));
            this.FirePropertyChanged(nameof(this.RelatedDependencies));
        }

        /// <summary>
        /// Gets a value indicating whether this use case is planned in target backlog.
        /// </summary>
        /// <value>
        /// <c>true</c> if this use case is in target backlog; otherwise, <c>false</c>.
        /// </value>
        public bool IsPlannedInTargetBacklog
        {
            get { return this.IsUseCasePlannedInTargetBacklog(this.EntityId); }
        }

        /// <summary>
        /// Gets the use case instance ids of references to the same use cases that are in the same backlog.
        /// </summary>
        /// <value>
        /// The reference or original instance ids.
        /// </value>
        public List<long> ReferenceOrOriginalInstanceIds
        {
            get
            {
                // The whole tree grid is scanned, including nested children, for use case
                // references whose UseCaseId matches this row's EntityId regardless of version.
                // This is done on every read and nothing is cached.
                return this.GetTreeGridViewModel().GetAllChildren(true).OfType<RequirementsBacklogUseCaseReferenceViewModel>().Where(reqRef => reqRef.UseCaseId.EqualsIgnoreVersion(this.EntityId)).Select(vm => vm.InstanceId).ToList();
            }
        }

        /// <summary>
        /// Gets the derives from selected use case instance id.
        /// </summary>
        /// <value>
        /// The derives from selected use case instance ids.
        /// </value>
        public List<long> DerivesFromSelectedUseCaseInstanceIds
        {
            get
            {
                return this.GetRequirementInstanceList(this.DerivedRequirementIds);
            }
        }

        /// <summary>
        /// Gets or sets the IDs of the assets to trigger the wizards for a variant creation.
        /// </summary>
        /// <value>
        /// The asset ids associated with use case, to open specific variant wizards.
        /// </value>
        public List<EntityId> VariationAssetIds
        {
            get
            {
                return _variationAssetIds;
            }

            set
            {
                if (this._variationAssetIds != value)
                {
                    this._variationAssetIds = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.VariationAssetIds));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validates the property <see cref="VariationAssetIds" />.
        /// </summary>
        private void ValidateVariationAssetIds()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.VariationAssetIds), validationError);
        }

        /// <summary>
        /// Gets the not valid target backlog ids.
        /// </summary>
        /// <value>
        /// The not valid target backlog ids.
        /// </value>
        public List<long> NotValidTargetBacklogIds
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the timestamp representing the last time the use case was changed.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        public DateTime TimeStamp
        {
            get
            {
                return this._timeStamp;
            }

            internal set
            {
                if (this._timeStamp != value)
                {
                    this._timeStamp = value;
                    this.FirePropertyChanged(nameof(this.TimeStamp));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validates the property <see cref="TimeStamp" />.
        /// </summary>
        private void ValidateTimeStamp()
        {
            string validationError = null;

            this.SetValidationError(nameof(this.TimeStamp), validationError);
        }

        #endregion Validation

        #region Additional values

        /// <summary>
        /// Gets or sets the additional values.
        /// </summary>
        /// <value>
        /// The additional values.
        /// </value>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return this._additionalValues;
            }

            private set
            {
                if (this._additionalValues != value)
                {
                    this._additionalValues = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.AdditionalValues));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets an additional value.
        /// </summary>
        /// <param name="index">The index of the value.</param>
        /// <returns>An additional value</returns>
        public object this[string index]
        {
            get
            {
                // Entries in AdditionalValues take precedence over the named properties, so an
                // extra column with the same name as a property hides that property when read
                // through the indexer.
                if (this._additionalValues != null && this._additionalValues.ContainsKey(index))
                {
                    return this._additionalValues[index];
                }

                if (index == nameof(this.Identifier))
                {
                    return this.Identifier;
                }

                if (index == nameof(this.PlannedWorkload))
                {
                    return this.PlannedWorkload;
                }

                if (index == nameof(this.Name))
                {
                    return this.Name;
                }

                if (index == nameof(this.DerivedRequirementIds))
                {
                    return this.DerivedRequirementIds;
                }

                if (index == nameof(this.StereoTypeName))
                {
                    return this.StereoTypeName;
                }

                if (index == nameof(this.CurrentStateIcon))
                {
                    return this.CurrentStateIcon;
                }

                if (index == nameof(this.CurrentStatePosition))
                {
                    return this.CurrentStatePosition;
                }

                if (index == nameof(this.CurrentStateName))
                {
                    return this.CurrentStateName;
                }

                if (index == nameof(this.StereoTypeId))
                {
                    return this.StereoTypeId;
                }

                if (index == nameof(this.CurrentStateId))
                {
                    return this.CurrentStateId;
                }

                if (index == nameof(this.StereoTypeHierarchy))
                {
                    return this.StereoTypeHierarchy;
                }

                if (index == nameof(this.RelativeRank))
                {
                    return this.RelativeRank;
                }

                if (index == nameof(this.ElementRankId))
                {
                    return this.ElementRankId;
                }

                if (index == nameof(this.IsFixed))
                {
                    return this.IsFixed;
                }

                if (index == nameof(this.VariationAssetIds))
                {
                    return this.VariationAssetIds;
                }

                if (index == nameof(this.TimeStamp))
                {
                    return this.TimeStamp;
                }

                // An unknown name returns null rather than throwing.
                return null;
            }

            set
            {
                // The casts throw if the value has the wrong type; for example, a PlannedWorkload
                // must be given a boxed long, not an int.
                if (index == nameof(this.Identifier))
                {
                    this.Identifier = (string)value;
                }
                else if (index == nameof(this.PlannedWorkload))
                {
                    this.PlannedWorkload = (long)value;
                }
                else if (index == nameof(this.Name))
                {
                    this.Name = (string)value;
                }
                else if (index == nameof(this.DerivedRequirementIds))
                {
                    this.DerivedRequirementIds = (List<EntityId>)value;
                }
                else if (index == nameof(this.StereoTypeId))
                {
                    this.StereoTypeId = (EntityId)value;
                }
                else if (index == nameof(this.CurrentStateId))
                {
                    this.CurrentStateId = (EntityId)value;
                }
                else if (index == nameof(this.StereoTypeHierarchy))
                {
                    this.StereoTypeHierarchy = (string)value;
                }
                else if (index == nameof(this.RelativeRank))
                {
                    this.RelativeRank = (long)value;
                }
                else if (index == nameof(this.ElementRankId))
                {
                    this.ElementRankId = (EntityId)value;
                }
                else if (index == nameof(this.IsFixed))
                {
                    this.IsFixed = (bool)value;
                }
                else if (index == nameof(this.VariationAssetIds))
                {
                    this.VariationAssetIds = (List<EntityId>)value;
                }
                else
                {
                    // Names that do not match a writable property go into AdditionalValues, which
                    // is created here if null. Read-only properties such as StereoTypeName or
                    // TimeStamp therefore land in this dictionary as extra entries, and those
                    // entries then take precedence when the same name is read back.
                    (this._additionalValues ??= new Dictionary<string, object>())[index] = value;
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        #region Additional child rows

        /// <summary>
        /// Gets the Additional view models that should be present as rows in a TreeGridView associated
        /// with this view model.
        /// </summary>
        /// <value>
        /// A collection of additional ViewModels that contains information to be displayed in a TreeGrid view.
        /// </value>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                // A new read-only wrapper is created on every read; it shows changes to the live
                // collection but does not allow it to be modified.
                return new System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);
            }
        }

        /// <summary>
        /// Gets the tree grid child rows.
        /// </summary>
        /// <returns>
        /// The tree grid child rows.
        /// </returns>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> children = new List<ViewModel>();
            // The list is a copy, so changing it does not change the additional child rows.
            children.AddRange(from ViewModel viewModel in this._additionalChildRows select viewModel);
            return children;
        }

        /// <summary>
        /// Backing field for the <see cref="AdditionalChildRows"/> property.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();


        #endregion Additional child rows
        #endregion Additional values
    }
}
