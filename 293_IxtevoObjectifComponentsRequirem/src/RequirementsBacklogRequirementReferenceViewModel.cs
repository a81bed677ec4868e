/*
 * Keeps one requirement-reference row of a backlog tree grid in step with its view data:
 * CopyFromViewData fills the properties, CopyToViewData writes back only the editable subset, and
 * a string indexer exposes every column by name, with unknown names falling into a dynamic value
 * dictionary. Selecting or deselecting the row recomputes relation flags on every requirement and
 * use case row in all backlogs of the tree, and SetRequirementRelationProperties does the per-row
 * matching. Changes to PlannedWorkload or IsFixed either refresh the parent package at once or set
 * _parentUpdateSkipped, which the next CopyFromViewData consumes. Most setters call Validate and
 * raise both their own name and "Item[]" so that indexer bindings refresh too.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Pairs this view model with the view data type that CopyFromViewData and CopyToViewData cast
    /// to; passing any other ViewData there throws InvalidCastException at the cast.
    /// </summary>
    [ViewModel(typeof(RequirementsBacklogRequirementReferenceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public class RequirementsBacklogRequirementReferenceViewModel : ValidatingViewModel, IComparable
    {
        /// <summary>
        /// Backing store for AdditionalChildRows; it is readonly, so every wrapper handed out by
        /// that property keeps tracking the same collection, which CopyFromViewData and AddChild
        /// fill.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private string _identifier;
        private long _plannedWorkload;
        private string _name;
        private string _stereoTypeName;
        private byte[] _currentStateIcon;
        private long _currentStatePosition;
        private string _currentStateName;
        private EntityId _requirementId;
        private EntityId _stereoTypeId;
        private EntityId _currentStateId;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Dynamic column values keyed by column name; the indexer getter looks here before any
        /// named property, so a key equal to a property name is what reads through the indexer
        /// return.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        /// <summary>
        /// The seven relation lists below are tested with Contains in
        /// SetRequirementRelationProperties, so they must be non-null whenever a non-null selection
        /// id is applied, or Enumerable.Contains throws ArgumentNullException.
        /// </summary>
        private List<EntityId> _containedRequirementIds;
        private List<EntityId> _containedInRequirementIds;
        private List<EntityId> _baseRequirementIds;
        private List<EntityId> _derivedRequirementIds;
        private List<EntityId> _dependsOnRequirementIds;
        private List<EntityId> _dependentRequirementIds;
        private List<EntityId> _baseUseCaseIds;
        private string _associatedProjectUsers;
        /// <summary>
        /// The seven flags below describe this row's relation to the currently selected row; they
        /// are written only through SetRequirementRelationProperties and
        /// ResetRequirementRelationProperties in this class.
        /// </summary>
        private bool _containsSelectedRequirement;
        private bool _isContainedInSelectedRequirement;
        private bool _derivesFromSelectedRequirement;
        private bool _isBaseFromSelectedRequirement;
        private bool _dependsOnSelectedRequirement;
        private bool _isDependentFromSelectedRequirement;
        private bool _isBaseFromSelectedUseCase;
        /// <summary>
        /// RelativeRank and ElementRankId travel both ways through view data, and ElementRankId is
        /// also one of the ids this row observes.
        /// </summary>
        private long _relativeRank;
        private EntityId _elementRankId;
        private AssociatedProjectUserRequirementViewModel _requirement;
        private StateData _state;
        private bool _isFixed;
        /// <summary>
        /// Starts at Default with hasRelatedHighlighting false, which matches the invariant kept by
        /// the RelatedSelectionKind setter that highlighting is on exactly when the kind is not
        /// Default.
        /// </summary>
        private RelatedSelectionKind relatedSelectionKind = RelatedSelectionKind.Default;
        /// <summary>
        /// Created once and never reassigned here; UpdateRelatedDependencies only clears and
        /// refills it, so RelatedDependencies always hands out this same list instance.
        /// </summary>
        private IList<string> relatedDependencies = new List<string>();
        private bool hasRelatedHighlighting;
        /// <summary>
        /// Set by the PlannedWorkload and IsFixed setters when they cannot refresh the parent
        /// package at once; CopyFromViewData refreshes the parent and clears it when the parent is
        /// a package that is not refreshing.
        /// </summary>
        private bool _parentUpdateSkipped;
        private List<EntityId> _variationAssetIds;

        /// <summary>
        /// TimeStamp is filled from view data only and never written back, while
        /// RequirementTimeStamp below goes both ways.
        /// </summary>
        private DateTime _timeStamp;

        private DateTime _requirementTimeStamp;

        /// <summary>
        /// Subscribing the row to its own PropertyChanged means every FirePropertyChanged raised on
        /// it passes through OnIsSelectedChanged, which filters for the selection change.
        /// </summary>
        public RequirementsBacklogRequirementReferenceViewModel()
        {
            this.PropertyChanged += this.OnIsSelectedChanged;
        }

        /// <summary>
        /// Runs on every PropertyChanged of this row but acts only when IsSelected changes. It then
        /// recomputes the relation flags of every requirement, reference, use case and use case
        /// reference in all backlogs of the tree against this row's RequirementId when it is
        /// selected, or clears them when it is deselected and no other row is selected.
        /// </summary>
        private void OnIsSelectedChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // The match is on the literal property name, so only a notification raised as
            // "IsSelected" triggers the recomputation below.
            if (propertyChangedEventArgs.PropertyName != "IsSelected")
            {
                return;
            }

            // Outside a RequirementsBacklogViewModel tree there are no backlogs to scan, so the
            // selection change affects no other rows.
            if (!(RequirementBacklogsSelectionHelper.GetTreeGridViewModel(this) is RequirementsBacklogViewModel backlogViewModel))
            {
                return;
            }

            // The four groups are copied into lists now, so the dispatched actions later work on
            // the rows present at this moment and can use List.ForEach.
            var requirements = backlogViewModel.RequirementsBacklogs.SelectMany(backlog => backlog.Requirements).ToList();
            var requirementReferences = backlogViewModel.RequirementsBacklogs.SelectMany(backlog => backlog.RequirementReferences).ToList();
            var useCases = backlogViewModel.RequirementsBacklogs.SelectMany(backlog => backlog.UseCases).ToList();
            var useCaseReferences = backlogViewModel.RequirementsBacklogs.SelectMany(backlog => backlog.UseCaseReferences).ToList();

            // Another selected row already drives the highlighting, so a late deselection leaves it.
            if (!this.IsSelected && requirements.OfType<ViewModel>().Concat(requirementReferences.OfType<ViewModel>())
                .Concat(useCases.OfType<ViewModel>()).Concat(useCaseReferences.OfType<ViewModel>()).Any(vm => vm.IsSelected))
            {
                return;
            }

            // Each group is posted separately through the view service dispatcher instead of being
            // updated inline inside the property change. A deselection passes a null id, which
            // clears the markers.
            var selectedItemId = this.IsSelected ? this.RequirementId : null;
            // selectedItemId is captured by value in each closure, so a later selection change
            // does not alter what these queued actions apply.
            ViewModelService.ViewService.Dispatch(new Action(() => requirements.ForEach(requirement => requirement.SetRequirementRelationProperties(selectedItemId))));
            ViewModelService.ViewService.Dispatch(new Action(() => requirementReferences.ForEach(requirement => requirement.SetRequirementRelationProperties(selectedItemId))));
            ViewModelService.ViewService.Dispatch(new Action(() => useCases.ForEach(useCase => useCase.SetUseCaseRelationProperties(selectedItemId))));
            ViewModelService.ViewService.Dispatch(new Action(() => useCaseReferences.ForEach(useCase => useCase.SetUseCaseRelationProperties(selectedItemId))));
        }

        /// <summary>
        /// Identifier has an internal setter and, unlike most setters here, does not run Validate;
        /// it still raises "Item[]" so indexer bindings reading Identifier refresh.
        /// </summary>
        public string Identifier
        {
            get => this._identifier;
            internal set
            {
                if (this._identifier != value)
                {
                    this._identifier = value;

                    this.FirePropertyChanged(nameof(this.Identifier));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Besides storing the value, a change either refreshes the parent package right away or
        /// marks the refresh as deferred for the next CopyFromViewData.
        /// </summary>
        public long PlannedWorkload
        {
            get => this._plannedWorkload;
            set
            {
                if (this._plannedWorkload != value)
                {
                    this._plannedWorkload = value;

                    // The immediate parent refresh needs all three: this row is itself refreshing,
                    // its parent is a package, and that parent is not already refreshing; an edit
                    // made outside a refresh, for example a user typing a workload, takes the
                    // deferred branch.
                    if (this.IsRefreshing
                        && this.ParentViewModel is RequirementsBacklogPackageViewModel
                        && !this.ParentViewModel.IsRefreshing)
                    {
                        ViewModelService.RefreshViewModel(this.ParentViewModel, 0, true);
                    }
                    else
                    {
                        // The flag is also set when the parent is not a package at all;
                        // CopyFromViewData then leaves it set, because its own check requires a
                        // package parent.
                        this._parentUpdateSkipped = true;
                    }

                    // Validate reruns every per-property validator, not just the one for
                    // PlannedWorkload.
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.PlannedWorkload));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Name is writable and is sent back by CopyToViewData; a change validates and notifies
        /// both the property and the indexer.
        /// </summary>
        public string Name
        {
            get => this._name;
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
        /// Display-only value from view data: it has no public setter and is not written back by
        /// CopyToViewData.
        /// </summary>
        public string StereoTypeName
        {
            get => this._stereoTypeName;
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
        /// Arrays are compared by reference here, so a new array with identical bytes still counts
        /// as a change and raises notifications.
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get => this._currentStateIcon;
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
        /// CurrentStatePosition, together with CurrentStateId and CurrentStateName, is folded into
        /// State by CopyFromViewData.
        /// </summary>
        public long CurrentStatePosition
        {
            get => this._currentStatePosition;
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
        /// Display-only like StereoTypeName; it is read-only through the indexer too, since the
        /// indexer setter has no branch for it.
        /// </summary>
        public string CurrentStateName
        {
            get => this._currentStateName;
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
        /// The value is always stored and validated, but the RequirementId notification fires only
        /// when the identity changes ignoring version, while "Item[]" fires on every assignment,
        /// even of the same id.
        /// </summary>
        public EntityId RequirementId
        {
            get => this._requirementId;
            set
            {
                var oldValue = this._requirementId;
                this._requirementId = value;
                this.Validate();
                // Worked cases: null to X raises RequirementId; X version 1 to X version 2 stores
                // the new version silently apart from "Item[]"; null to null raises only "Item[]".
                if (oldValue == null && this._requirementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._requirementId))
                {
                    this.FirePropertyChanged(nameof(this.RequirementId));
                }


                this.FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Same change rule as RequirementId: a version-only change to the stereotype id stores the
        /// value but raises only "Item[]".
        /// </summary>
        public EntityId StereoTypeId
        {
            get => this._stereoTypeId;
            set
            {
                var oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                this.Validate();
                if (oldValue == null && this._stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))
                {
                    this.FirePropertyChanged(nameof(this.StereoTypeId));
                }


                this.FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Same change rule as RequirementId; the new id also feeds State the next time
        /// CopyFromViewData rebuilds it.
        /// </summary>
        public EntityId CurrentStateId
        {
            get => this._currentStateId;
            set
            {
                var oldValue = this._currentStateId;
                this._currentStateId = value;
                this.Validate();
                if (oldValue == null && this._currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._currentStateId))
                {
                    this.FirePropertyChanged(nameof(this.CurrentStateId));
                }


                this.FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Writable through the indexer but not sent back by CopyToViewData.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => this._stereoTypeHierarchy;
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
        /// Compared by reference, so mutating the current dictionary in place raises nothing; the
        /// indexer setter writes into the dictionary directly and bypasses this setter, raising
        /// only "Item[]".
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get => this._additionalValues;
            private set
            {
                if (!ReferenceEquals(this._additionalValues, value))
                {
                    this._additionalValues = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.AdditionalValues));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Reads resolve in this order: a matching key in AdditionalValues, then a named property,
        /// then null; the setter accepts fewer names, so Identifier, StereoTypeName,
        /// CurrentStateIcon, CurrentStatePosition, CurrentStateName and TimeStamp written through
        /// it land in AdditionalValues, and later reads return that stored value.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // Checking the dictionary first lets view data supply dynamic columns without any
                // property for them here.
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

                if (index == nameof(this.RequirementId))
                {
                    return this.RequirementId;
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

                if (index == nameof(this.ContainedRequirementIds))
                {
                    return this.ContainedRequirementIds;
                }

                if (index == nameof(this.ContainedInRequirementIds))
                {
                    return this.ContainedInRequirementIds;
                }

                if (index == nameof(this.BaseRequirementIds))
                {
                    return this.BaseRequirementIds;
                }

                if (index == nameof(this.DerivedRequirementIds))
                {
                    return this.DerivedRequirementIds;
                }

                if (index == nameof(this.DependsOnRequirementIds))
                {
                    return this.DependsOnRequirementIds;
                }

                if (index == nameof(this.DependentRequirementIds))
                {
                    return this.DependentRequirementIds;
                }

                if (index == nameof(this.BaseUseCaseIds))
                {
                    return this.BaseUseCaseIds;
                }

                if (index == nameof(this.AssociatedProjectUsers))
                {
                    return this.AssociatedProjectUsers;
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

                if (index == nameof(this.RequirementTimeStamp))
                {
                    return this.RequirementTimeStamp;
                }

                // An unknown name with no dictionary entry yields null rather than throwing.
                return null;
            }

            // Each branch casts directly, so the value must be exactly the property's type:
            // setting "PlannedWorkload" to a boxed int 5 throws InvalidCastException while 5L
            // works, and null for a long or bool property throws on unboxing.
            set
            {
                if (index == nameof(this.PlannedWorkload))
                {
                    this.PlannedWorkload = (long)value;
                    return;
                }

                if (index == nameof(this.Name))
                {
                    this.Name = (string)value;
                    return;
                }

                if (index == nameof(this.RequirementId))
                {
                    this.RequirementId = (EntityId)value;
                    return;
                }

                if (index == nameof(this.StereoTypeId))
                {
                    this.StereoTypeId = (EntityId)value;
                    return;
                }

                if (index == nameof(this.CurrentStateId))
                {
                    this.CurrentStateId = (EntityId)value;
                    return;
                }

                if (index == nameof(this.StereoTypeHierarchy))
                {
                    this.StereoTypeHierarchy = (string)value;
                    return;
                }

                if (index == nameof(this.ContainedRequirementIds))
                {
                    this.ContainedRequirementIds = (List<EntityId>)value;
                    return;
                }

                if (index == nameof(this.ContainedInRequirementIds))
                {
                    this.ContainedInRequirementIds = (List<EntityId>)value;
                    return;
                }

                if (index == nameof(this.BaseRequirementIds))
                {
                    this.BaseRequirementIds = (List<EntityId>)value;
                    return;
                }

                if (index == nameof(this.DerivedRequirementIds))
                {
                    this.DerivedRequirementIds = (List<EntityId>)value;
                    return;
                }

                if (index == nameof(this.DependsOnRequirementIds))
                {
                    this.DependsOnRequirementIds = (List<EntityId>)value;
                    return;
                }

                if (index == nameof(this.DependentRequirementIds))
                {
                    this.DependentRequirementIds = (List<EntityId>)value;
                    return;
                }

                if (index == nameof(this.BaseUseCaseIds))
                {
                    this.BaseUseCaseIds = (List<EntityId>)value;
                    return;
                }

                if (index == nameof(this.AssociatedProjectUsers))
                {
                    this.AssociatedProjectUsers = (string)value;
                    return;
                }

                if (index == nameof(this.RelativeRank))
                {
                    this.RelativeRank = (long)value;
                    return;
                }

                if (index == nameof(this.ElementRankId))
                {
                    this.ElementRankId = (EntityId)value;
                    return;
                }

                if (index == nameof(this.IsFixed))
                {
                    this.IsFixed = (bool)value;
                    return;
                }

                if (index == nameof(this.VariationAssetIds))
                {
                    this.VariationAssetIds = (List<EntityId>)value;
                    return;
                }

                if (index == nameof(this.RequirementTimeStamp))
                {
                    this.RequirementTimeStamp = (DateTime)value;
                    return;
                }

                // Any other name is stored as a dynamic column value, adding the key if it is new;
                // AdditionalValues is created here if it has not been set.
                (this._additionalValues ??= new Dictionary<string, object>())[index] = value;
                // Only the indexer notification is raised for a dynamic value; AdditionalValues
                // listeners are not notified.
                this.FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Each read builds a fresh read-only wrapper over the same backing collection, so a
        /// wrapper kept by a caller still shows later additions.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                return new ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);
            }
        }

        /// <summary>
        /// Returns a new list holding only the additional child rows; the Requirement child is not
        /// included, unlike in GetChildren.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var children = new List<ViewModel>();
            children.AddRange(this._additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Runs every per-property validator in turn; each one shown here reports a null error, so
        /// a call clears validation errors on all these properties, including ones whose setters
        /// never call Validate.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateIdentifier();
            this.ValidatePlannedWorkload();
            this.ValidateName();
            this.ValidateStereoTypeName();
            this.ValidateCurrentStateIcon();
            this.ValidateCurrentStatePosition();
            this.ValidateCurrentStateName();
            this.ValidateRequirementId();
            this.ValidateStereoTypeId();
            this.ValidateCurrentStateId();
            this.ValidateStereoTypeHierarchy();
            this.ValidateAdditionalValues();
            this.ValidateContainedRequirementIds();
            this.ValidateContainedInRequirementIds();
            this.ValidateBaseRequirementIds();
            this.ValidateDerivedRequirementIds();
            this.ValidateDependsOnRequirementIds();
            this.ValidateDependentRequirementIds();
            this.ValidateBaseUseCaseIds();
            this.ValidateAssociatedProjectUsers();
            this.ValidateContainsSelectedRequirement();
            this.ValidateIsContainedInSelectedRequirement();
            this.ValidateDerivesFromSelectedRequirement();
            this.ValidateIsBaseFromSelectedRequirement();
            this.ValidateDependsOnSelectedRequirement();
            this.ValidateIsDependentFromSelectedRequirement();
            this.ValidateIsBaseFromSelectedUseCase();
            this.ValidateRelativeRank();
            this.ValidateElementRankId();
            this.ValidateRequirement();
            this.ValidateState();
            this.ValidateRelatedSelectionKind();
            this.ValidateIsFixed();
            this.ValidateVariationAssetIds();
            this.ValidateTimeStamp();
            this.ValidateRequirementTimeStamp();
        }

        /// <summary>
        /// Like the other Validate methods in this class, it passes a null error to
        /// SetValidationError, which leaves the property without an error; a rule for a property
        /// would go in the matching method.
        /// </summary>
        private void ValidateIdentifier()
        {
            string error = null;
            this.SetValidationError(nameof(this.Identifier), error);
        }

        /// <summary>
        /// No range check is applied to PlannedWorkload, so negative or zero workloads pass
        /// validation.
        /// </summary>
        private void ValidatePlannedWorkload()
        {
            string error = null;
            this.SetValidationError(nameof(this.PlannedWorkload), error);
        }

        private void ValidateName()
        {
            string error = null;
            this.SetValidationError(nameof(this.Name), error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            this.SetValidationError(nameof(this.StereoTypeName), error);
        }

        private void ValidateCurrentStateIcon()
        {
            string error = null;
            this.SetValidationError(nameof(this.CurrentStateIcon), error);
        }

        private void ValidateCurrentStatePosition()
        {
            string error = null;
            this.SetValidationError(nameof(this.CurrentStatePosition), error);
        }

        private void ValidateCurrentStateName()
        {
            string error = null;
            this.SetValidationError(nameof(this.CurrentStateName), error);
        }

        private void ValidateRequirementId()
        {
            string error = null;
            this.SetValidationError(nameof(this.RequirementId), error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            this.SetValidationError(nameof(this.StereoTypeId), error);
        }

        private void ValidateCurrentStateId()
        {
            string error = null;
            this.SetValidationError(nameof(this.CurrentStateId), error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            this.SetValidationError(nameof(this.StereoTypeHierarchy), error);
        }

        private void ValidateAdditionalValues()
        {
            string error = null;
            this.SetValidationError(nameof(this.AdditionalValues), error);
        }

        /// <summary>
        /// Order matters: the scalar and id properties are set first so that State can be built
        /// from CurrentStateId, CurrentStateName and CurrentStatePosition, and the deferred parent
        /// refresh runs last, after the PlannedWorkload and IsFixed setters here may have set
        /// _parentUpdateSkipped.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A ViewData of another type makes this cast throw InvalidCastException before any
            // property changes.
            var viewDataTyped = (RequirementsBacklogRequirementReferenceViewData)viewData;

            this.Identifier = viewDataTyped.Identifier;
            this.PlannedWorkload = viewDataTyped.PlannedWorkload;
            this.Name = viewDataTyped.Name;
            this.StereoTypeName = viewDataTyped.StereoTypeName;
            this.CurrentStateIcon = viewDataTyped.CurrentStateIcon;
            this.CurrentStatePosition = viewDataTyped.CurrentStatePosition;
            this.CurrentStateName = viewDataTyped.CurrentStateName;
            this.RequirementId = viewDataTyped.RequirementId;
            this.StereoTypeId = viewDataTyped.StereoTypeId;
            this.CurrentStateId = viewDataTyped.CurrentStateId;
            this.StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
            this.ContainedRequirementIds = viewDataTyped.ContainedRequirementIds;
            this.ContainedInRequirementIds = viewDataTyped.ContainedInRequirementIds;
            this.BaseRequirementIds = viewDataTyped.BaseRequirementIds;
            this.DerivedRequirementIds = viewDataTyped.DerivedRequirementIds;
            this.DependsOnRequirementIds = viewDataTyped.DependsOnRequirementIds;
            this.DependentRequirementIds = viewDataTyped.DependentRequirementIds;
            this.BaseUseCaseIds = viewDataTyped.BaseUseCaseIds;
            this.AssociatedProjectUsers = viewDataTyped.AssociatedProjectUsers;
            this.RelativeRank = viewDataTyped.RelativeRank;
            this.ElementRankId = viewDataTyped.ElementRankId;
            this.IsFixed = viewDataTyped.IsFixed;
            this.VariationAssetIds = viewDataTyped.VariationAssetIds;
            this.TimeStamp = viewDataTyped.TimeStamp;
            this.RequirementTimeStamp = viewDataTyped.RequirementTimeStamp;

            // A null Requirement in the view data clears the child here; otherwise the factory
            // returns an existing or new view model, and the Requirement setter then makes this
            // row its parent.
            this.Requirement = viewDataTyped.Requirement != null ? ViewModelFactory.GetOrCreate<AssociatedProjectUserRequirementViewModel>(this, viewDataTyped.Requirement) : null;
            // The additional child rows are synchronised from the view data collection, with this
            // row passed as their owner.
            this._additionalChildRows.CopyFromViewDataCollection(this, viewDataTyped.AdditionalChildRows);
            this.AdditionalValues = viewDataTyped.AdditionalValues;
            // A new StateData is built on every copy, and the State setter notifies
            // unconditionally, so each copy raises State even when nothing changed.
            this.State = new StateData(this.CurrentStateId, this.CurrentStateName, this.CurrentStatePosition);
            // The flag is cleared only when the refresh actually runs; if the parent is not a
            // package, or is refreshing, it stays set for a later copy.
            if (this._parentUpdateSkipped && this.ParentViewModel is RequirementsBacklogPackageViewModel && !this.ParentViewModel.IsRefreshing)
            {
                ViewModelService.RefreshViewModel(this.ParentViewModel, 0, true);
                this._parentUpdateSkipped = false;
            }
        }

        /// <summary>
        /// Writes back only the editable fields; display values, relation lists,
        /// AssociatedProjectUsers, VariationAssetIds and TimeStamp are not copied, and
        /// AdditionalValues is handed over as the same dictionary reference.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (RequirementsBacklogRequirementReferenceViewData)viewData;

            viewDataTyped.PlannedWorkload = this.PlannedWorkload;
            viewDataTyped.Name = this.Name;
            viewDataTyped.RequirementId = this.RequirementId;
            viewDataTyped.StereoTypeId = this.StereoTypeId;
            viewDataTyped.CurrentStateId = this.CurrentStateId;
            viewDataTyped.RelativeRank = this.RelativeRank;
            viewDataTyped.ElementRankId = this.ElementRankId;
            viewDataTyped.IsFixed = this.IsFixed;
            viewDataTyped.RequirementTimeStamp = this.RequirementTimeStamp;
            // The child requirement is converted to its own view data; a null Requirement writes
            // null.
            viewDataTyped.Requirement = this.Requirement != null ? this.Requirement.GetViewData<AssociatedProjectUserRequirementViewData>() : null;
            viewDataTyped.AdditionalValues = this.AdditionalValues;
        }

        /// <summary>
        /// Yields this row's own EntityId and then each referenced id that is set, skipping nulls,
        /// so a row with only EntityId and RequirementId observes two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.RequirementId != null)
            {
                yield return this.RequirementId;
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
        /// List properties compare by reference, so adding to or removing from the current list
        /// raises nothing; a caller must assign a new list for bindings and the indexer to refresh.
        /// </summary>
        public List<EntityId> ContainedRequirementIds
        {
            get => this._containedRequirementIds;
            set
            {
                if (!ReferenceEquals(this._containedRequirementIds, value))
                {
                    this._containedRequirementIds = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.ContainedRequirementIds));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same reference rule as ContainedRequirementIds; this list drives
        /// IsContainedInSelectedRequirement.
        /// </summary>
        public List<EntityId> ContainedInRequirementIds
        {
            get => this._containedInRequirementIds;
            set
            {
                if (!ReferenceEquals(this._containedInRequirementIds, value))
                {
                    this._containedInRequirementIds = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.ContainedInRequirementIds));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same reference rule; this list drives DerivesFromSelectedRequirement, since a row
        /// derives from the selected one when the selected id is among its bases.
        /// </summary>
        public List<EntityId> BaseRequirementIds
        {
            get => this._baseRequirementIds;
            set
            {
                if (!ReferenceEquals(this._baseRequirementIds, value))
                {
                    this._baseRequirementIds = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.BaseRequirementIds));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same reference rule; this list drives IsBaseFromSelectedRequirement, the inverse of
        /// BaseRequirementIds.
        /// </summary>
        public List<EntityId> DerivedRequirementIds
        {
            get => this._derivedRequirementIds;
            set
            {
                if (!ReferenceEquals(this._derivedRequirementIds, value))
                {
                    this._derivedRequirementIds = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.DerivedRequirementIds));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same reference rule; this list drives DependsOnSelectedRequirement.
        /// </summary>
        public List<EntityId> DependsOnRequirementIds
        {
            get => this._dependsOnRequirementIds;
            set
            {
                if (!ReferenceEquals(this._dependsOnRequirementIds, value))
                {
                    this._dependsOnRequirementIds = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.DependsOnRequirementIds));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same reference rule; this list drives IsDependentFromSelectedRequirement.
        /// </summary>
        public List<EntityId> DependentRequirementIds
        {
            get => this._dependentRequirementIds;
            set
            {
                if (!ReferenceEquals(this._dependentRequirementIds, value))
                {
                    this._dependentRequirementIds = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.DependentRequirementIds));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same reference rule; this list drives IsBaseFromSelectedUseCase.
        /// </summary>
        public List<EntityId> BaseUseCaseIds
        {
            get => this._baseUseCaseIds;
            set
            {
                if (!ReferenceEquals(this._baseUseCaseIds, value))
                {
                    this._baseUseCaseIds = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.BaseUseCaseIds));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// A plain string compared by value, so it raises change notifications only when the text
        /// differs.
        /// </summary>
        public string AssociatedProjectUsers
        {
            get => this._associatedProjectUsers;
            set
            {
                if (this._associatedProjectUsers != value)
                {
                    this._associatedProjectUsers = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.AssociatedProjectUsers));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateContainedRequirementIds()
        {
            string error = null;
            this.SetValidationError(nameof(this.ContainedRequirementIds), error);
        }

        private void ValidateContainedInRequirementIds()
        {
            string error = null;
            this.SetValidationError(nameof(this.ContainedInRequirementIds), error);
        }

        private void ValidateBaseRequirementIds()
        {
            string error = null;
            this.SetValidationError(nameof(this.BaseRequirementIds), error);
        }

        private void ValidateDerivedRequirementIds()
        {
            string error = null;
            this.SetValidationError(nameof(this.DerivedRequirementIds), error);
        }

        private void ValidateDependsOnRequirementIds()
        {
            string error = null;
            this.SetValidationError(nameof(this.DependsOnRequirementIds), error);
        }

        private void ValidateDependentRequirementIds()
        {
            string error = null;
            this.SetValidationError(nameof(this.DependentRequirementIds), error);
        }

        private void ValidateBaseUseCaseIds()
        {
            string error = null;
            this.SetValidationError(nameof(this.BaseUseCaseIds), error);
        }

        private void ValidateAssociatedProjectUsers()
        {
            string error = null;
            this.SetValidationError(nameof(this.AssociatedProjectUsers), error);
        }

        /// <summary>
        /// The relation flags notify only their own name: they skip Validate and "Item[]", since
        /// the indexer does not expose them.
        /// </summary>
        public bool ContainsSelectedRequirement
        {
            get => this._containsSelectedRequirement;
            set
            {
                if (this._containsSelectedRequirement != value)
                {
                    this._containsSelectedRequirement = value;

                    this.FirePropertyChanged(nameof(this.ContainsSelectedRequirement));
                }
            }
        }

        public bool IsContainedInSelectedRequirement
        {
            get => this._isContainedInSelectedRequirement;
            set
            {
                if (this._isContainedInSelectedRequirement != value)
                {
                    this._isContainedInSelectedRequirement = value;

                    this.FirePropertyChanged(nameof(this.IsContainedInSelectedRequirement));
                }
            }
        }

        public bool DerivesFromSelectedRequirement
        {
            get => this._derivesFromSelectedRequirement;
            set
            {
                if (this._derivesFromSelectedRequirement != value)
                {
                    this._derivesFromSelectedRequirement = value;

                    this.FirePropertyChanged(nameof(this.DerivesFromSelectedRequirement));
                }
            }
        }

        public bool IsBaseFromSelectedRequirement
        {
            get => this._isBaseFromSelectedRequirement;
            set
            {
                if (this._isBaseFromSelectedRequirement != value)
                {
                    this._isBaseFromSelectedRequirement = value;

                    this.FirePropertyChanged(nameof(this.IsBaseFromSelectedRequirement));
                }
            }
        }

        public bool DependsOnSelectedRequirement
        {
            get => this._dependsOnSelectedRequirement;
            set
            {
                if (this._dependsOnSelectedRequirement != value)
                {
                    this._dependsOnSelectedRequirement = value;

                    this.FirePropertyChanged(nameof(this.DependsOnSelectedRequirement));
                }
            }
        }

        public bool IsDependentFromSelectedRequirement
        {
            get => this._isDependentFromSelectedRequirement;
            set
            {
                if (this._isDependentFromSelectedRequirement != value)
                {
                    this._isDependentFromSelectedRequirement = value;

                    this.FirePropertyChanged(nameof(this.IsDependentFromSelectedRequirement));
                }
            }
        }

        public bool IsBaseFromSelectedUseCase
        {
            get => this._isBaseFromSelectedUseCase;
            set
            {
                if (this._isBaseFromSelectedUseCase != value)
                {
                    this._isBaseFromSelectedUseCase = value;

                    this.FirePropertyChanged(nameof(this.IsBaseFromSelectedUseCase));
                }
            }
        }

        /// <summary>
        /// A null id clears every flag; otherwise each flag becomes whether the matching list holds
        /// the selected id under the version-independent comparer, so a selected id X version 3
        /// still matches X version 2 in BaseRequirementIds and sets DerivesFromSelectedRequirement.
        /// </summary>
        internal void SetRequirementRelationProperties(EntityId selectedItemId)
        {
            if (selectedItemId == null)
            {
                this.ResetRequirementRelationProperties();
                return;
            }

            // All seven lists are read unguarded, so any of them being null throws here; setting a
            // flag to its current value raises no notification.
            this.ContainsSelectedRequirement = this.ContainedRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
            this.IsContainedInSelectedRequirement = this.ContainedInRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
            this.DerivesFromSelectedRequirement = this.BaseRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
            this.IsBaseFromSelectedRequirement = this.DerivedRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
            this.DependsOnSelectedRequirement = this.DependsOnRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
            this.IsDependentFromSelectedRequirement = this.DependentRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
            this.IsBaseFromSelectedUseCase = this.BaseUseCaseIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
        }

        /// <summary>
        /// Sets the seven flags to false; flags already false raise no notification.
        /// </summary>
        private void ResetRequirementRelationProperties()
        {
            this.ContainsSelectedRequirement = false;
            this.IsContainedInSelectedRequirement = false;
            this.DerivesFromSelectedRequirement = false;
            this.IsBaseFromSelectedRequirement = false;
            this.DependsOnSelectedRequirement = false;
            this.IsDependentFromSelectedRequirement = false;
            this.IsBaseFromSelectedUseCase = false;
        }

        /// <summary>
        /// Ordering is delegated to the shared backlog comparison so that reference rows sort
        /// consistently with the other backlog item types.
        /// </summary>
        public int CompareTo(object obj) => RequirementsBacklogViewModel.CompareRequirementBacklogItems(this, obj);

        /// <summary>
        /// Travels both ways through view data and the indexer; an indexer write must pass a boxed
        /// long.
        /// </summary>
        public long RelativeRank
        {
            get => this._relativeRank;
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
        /// Same change rule as RequirementId: a version-only change is stored and raises only
        /// "Item[]".
        /// </summary>
        public EntityId ElementRankId
        {
            get => this._elementRankId;
            set
            {
                var oldValue = this._elementRankId;
                this._elementRankId = value;
                this.Validate();
                if (oldValue == null && this._elementRankId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._elementRankId))
                {
                    this.FirePropertyChanged(nameof(this.ElementRankId));
                }


                this.FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Assigning a non-null requirement makes this row its parent; assigning null just drops
        /// the reference and does not detach the previous child.
        /// </summary>
        public AssociatedProjectUserRequirementViewModel Requirement
        {
            get => this._requirement;
            set
            {
                if (!ReferenceEquals(this._requirement, value))
                {
                    this._requirement = value;
                    if (this._requirement != null)
                    {
                        this._requirement.SetParentViewModel(this);
                    }

                    this.Validate();

                    this.FirePropertyChanged(nameof(this.Requirement));
                }
            }
        }

        /// <summary>
        /// Each flag validator below also passes a null error, so the flags never carry validation
        /// errors.
        /// </summary>
        private void ValidateContainsSelectedRequirement()
        {
            string error = null;
            this.SetValidationError(nameof(this.ContainsSelectedRequirement), error);
        }

        private void ValidateIsContainedInSelectedRequirement()
        {
            string error = null;
            this.SetValidationError(nameof(this.IsContainedInSelectedRequirement), error);
        }

        private void ValidateDerivesFromSelectedRequirement()
        {
            string error = null;
            this.SetValidationError(nameof(this.DerivesFromSelectedRequirement), error);
        }

        private void ValidateIsBaseFromSelectedRequirement()
        {
            string error = null;
            this.SetValidationError(nameof(this.IsBaseFromSelectedRequirement), error);
        }

        private void ValidateDependsOnSelectedRequirement()
        {
            string error = null;
            this.SetValidationError(nameof(this.DependsOnSelectedRequirement), error);
        }

        private void ValidateIsDependentFromSelectedRequirement()
        {
            string error = null;
            this.SetValidationError(nameof(this.IsDependentFromSelectedRequirement), error);
        }

        private void ValidateIsBaseFromSelectedUseCase()
        {
            string error = null;
            this.SetValidationError(nameof(this.IsBaseFromSelectedUseCase), error);
        }

        private void ValidateRelativeRank()
        {
            string error = null;
            this.SetValidationError(nameof(this.RelativeRank), error);
        }

        private void ValidateElementRankId()
        {
            string error = null;
            this.SetValidationError(nameof(this.ElementRankId), error);
        }

        private void ValidateRequirement()
        {
            string error = null;
            this.SetValidationError(nameof(this.Requirement), error);
        }

        /// <summary>
        /// The requirement child is added even when it is null, so consumers of this list can
        /// receive a null entry before the additional child rows.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.Add(this._requirement);

            list.AddRange(this._additionalChildRows.Cast<ViewModel>());

            return list;
        }

        /// <summary>
        /// A Requirement child is stored in the field directly, bypassing the property setter, so
        /// no Validate or Requirement notification occurs; every branch, including the base one,
        /// ends with this row set as the child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(this.Requirement))
            {
                this._requirement = (AssociatedProjectUserRequirementViewModel)childViewModel;
            }
            else if (propertyName == nameof(this.AdditionalChildRows))
            {
                this._additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// No equality check: every assignment, including CopyFromViewData's rebuilt StateData,
        /// raises State.
        /// </summary>
        public StateData State
        {
            get => this._state;
            set
            {
                this._state = value;
                this.FirePropertyChanged(nameof(this.State));
            }
        }

        private void ValidateState()
        {
            string error = null;
            this.SetValidationError(nameof(this.State), error);
        }

        /// <summary>
        /// Only the referenced requirement supplies context for deviance commands; this row's own
        /// EntityId is not yielded, and nothing is yielded while RequirementId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (this.RequirementId != null)
            {
                yield return this.RequirementId;
            }
        }

        private void ValidateRelatedSelectionKind()
        {
            string error = null;
            this.SetValidationError(nameof(this.RelatedSelectionKind), error);
        }

        /// <summary>
        /// Uses the same immediate-or-deferred parent refresh rule as PlannedWorkload, so a
        /// fixed-flag change made outside a refresh waits for the next CopyFromViewData.
        /// </summary>
        public bool IsFixed
        {
            get => this._isFixed;
            set
            {
                if (this._isFixed != value)
                {
                    this._isFixed = value;

                    // Worked case: during this row's own refresh with an idle package parent, the
                    // parent is refreshed at once; in any other case _parentUpdateSkipped is set.
                    if (this.IsRefreshing
                        && this.ParentViewModel is RequirementsBacklogPackageViewModel
                        && !this.ParentViewModel.IsRefreshing)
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

        private void ValidateIsFixed()
        {
            string error = null;
            this.SetValidationError(nameof(this.IsFixed), error);
        }

        /// <summary>
        /// Keeps HasRelativeHighlighting equal to whether the kind is not Default: it is first
        /// cleared and notified, then set and notified again for any non-Default kind, so Default
        /// to another kind raises two highlighting notifications and a change back to Default
        /// raises one.
        /// </summary>
        public RelatedSelectionKind RelatedSelectionKind
        {
            get => this.relatedSelectionKind;
            set
            {
                if (this.relatedSelectionKind == value)
                {
                    return;
                }

                this.relatedSelectionKind = value;
                this.FirePropertyChanged(nameof(this.RelatedSelectionKind));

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
        /// Read from the field kept in step by the RelatedSelectionKind setter; it raises no
        /// notification of its own.
        /// </summary>
        public bool HasRelativeHighlighting => this.hasRelatedHighlighting;

        /// <summary>
        /// Returns the live list, so callers see the in-place refill that UpdateRelatedDependencies
        /// performs.
        /// </summary>
        public IList<string> RelatedDependencies
        {
            get => this.relatedDependencies;
        }

        /// <summary>
        /// Counts the current entries, with 0 for a null list.
        /// </summary>
        public long RelatedDependenciesCount => this.relatedDependencies == null ? 0 : this.relatedDependencies.Count;

        /// <summary>
        /// Clears and then copies, so null or empty input leaves the list empty; passing
        /// RelatedDependencies itself also ends empty, because the clear runs before the copy.
        /// </summary>
        public void UpdateRelatedDependencies(IList<string> newDependencies)
        {
            this.relatedDependencies.Clear();

            if (newDependencies != null && newDependencies.Any())
            {
                foreach (var newDependency in newDependencies)
                {
                    this.relatedDependencies.Add(newDependency);
                }
            }

            // The count is notified before the list itself so count bindings and list bindings
            // both refresh after every update, even when nothing changed.
            this.FirePropertyChanged(nameof(this.RelatedDependenciesCount));
            this.FirePropertyChanged(nameof(this.RelatedDependencies));
        }

        /// <summary>
        /// Computed on each read by the selection helper; no change notification is raised for it
        /// here.
        /// </summary>
        public bool IsPlannedInTargetBacklog => RequirementBacklogsSelectionHelper.IsRequirementPlannedInTargetBacklog(this, this.RequirementId);

        /// <summary>
        /// Gets the scheduled requirement instance identifers in the same container.
        /// </summary>
        /// <value>A list of requirement instance identifiers which are scheduled in other higher planning backlogs.</value>
        public List<long> ScheduledInRequirementInstanceIds => RequirementBacklogsSelectionHelper.GetScheduledReqInstanceList(this, this.RequirementId, this.InstanceId);

        /// <summary>
        /// Gets the instance identifers of original and other references in the container.
        /// </summary>
        /// <value>Gets the instance identifers of original and other references in the container.</value>
        public List<long> ReferenceOrOriginalInstanceIds => RequirementBacklogsSelectionHelper.GetTreeGridViewModel(this).GetAllChildren(true)
                .Where(vm => IsOriginalOrReference(this.EntityId, this.RequirementId, vm))
                .Select(vm => vm.InstanceId).ToList();

        /// <summary>
        /// Gets the requirement instance identifers which are referenced in the current.
        /// </summary>
        /// <value>A list of requirement instance identifiers.</value>
        public List<long> ContainsSelectedRequirementInstanceIds => RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, this.ContainedRequirementIds);

        /// <summary>
        /// Gets the requirement instance identifers which are referenced in the current.
        /// </summary>
        /// <value>A list of requirement instance identifiers.</value>
        public List<long> IsContainedInSelectedRequirementInstanceIds => RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, this.ContainedInRequirementIds);

        /// <summary>
        /// Gets the requirement instance identifers which are referenced in the current.
        /// </summary>
        /// <value>A list of requirement instance identifiers.</value>
        public List<long> DerivesFromSelectedRequirementInstanceIds => RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, this.BaseRequirementIds);

        /// <summary>
        /// Gets the requirement instance identifers which are referenced in the current.
        /// </summary>
        /// <value>A list of requirement instance identifiers.</value>
        public List<long> IsBaseFromSelectedRequirementInstanceIds => RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, this.DerivedRequirementIds);

        /// <summary>
        /// Gets the requirement instance identifers which are referenced in the current.
        /// </summary>
        /// <value>A list of requirement instance identifiers.</value>
        public List<long> DependsOnSelectedRequirementInstanceIds => RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, this.DependsOnRequirementIds);

        /// <summary>
        /// Gets the requirement instance identifers which are referenced in the current.
        /// </summary>
        /// <value>A list of requirement instance identifiers.</value>
        public List<long> IsDependentFromSelectedRequirementInstanceIds => RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, this.DependentRequirementIds);

        /// <summary>
        /// Gets the use case instance identifers which are referenced in the current.
        /// </summary>
        /// <value>A list of use case instance identifiers.</value>
        public List<long> IsBaseFromSelectedUseCaseInstanceIds => RequirementBacklogsSelectionHelper.GetUseCaseInstanceList(this, this.BaseUseCaseIds);

        /// <summary>
        /// A standard requirement row matches when its own EntityId equals devianceId ignoring
        /// version; a reference row matches when its RequirementId does, except the row whose
        /// EntityId.Id equals contextEntityId.Id; any other view model type never matches.
        /// </summary>
        private static bool IsOriginalOrReference(EntityId contextEntityId, EntityId devianceId, ViewModel modelToCheck)
        {
            EntityId idToCheck = null;
            // For a standard requirement row the row itself is the original, so its EntityId is
            // the id to compare.
            if (modelToCheck is RequirementsBacklogRequirementViewModel standardModel)
            {
                idToCheck = standardModel.EntityId;
            }
            else if (modelToCheck is RequirementsBacklogRequirementReferenceViewModel referenceModel && referenceModel.EntityId.Id != contextEntityId.Id)
            {
                // For another reference row its RequirementId is compared; for example a second
                // reference to requirement R matches devianceId R, while the calling row, which
                // also points at R, is skipped by the Id comparison.
                idToCheck = referenceModel.RequirementId;
            }

            // idToCheck stays null for unmatched types or the excluded row, giving false;
            // devianceId itself must be non-null, since it is dereferenced here.
            return idToCheck != null && devianceId.EqualsIgnoreVersion(idToCheck);
        }

        /// <summary>
        /// Same reference rule as the other list properties; it travels from view data and through
        /// the indexer but is not written back.
        /// </summary>
        public List<EntityId> VariationAssetIds
        {
            get => this._variationAssetIds;
            set
            {
                if (!ReferenceEquals(this._variationAssetIds, value))
                {
                    this._variationAssetIds = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.VariationAssetIds));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Passes a null error like the other validators, so VariationAssetIds never carries a
        /// validation error.
        /// </summary>
        private void ValidateVariationAssetIds()
        {
            string error = null;
            this.SetValidationError(nameof(this.VariationAssetIds), error);
        }

        /// <summary>
        /// Computed on every read by the selection helper from this row's tree position.
        /// </summary>
        public List<long> NotValidTargetBacklogIds => RequirementBacklogsSelectionHelper.GetNotValidTargetBacklogIds(this);

        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        public DateTime TimeStamp
        {
            // TimeStamp is filled only from view data and its setter does not run Validate.
            get => this._timeStamp;

            // Internal, so only code in this assembly can change it; the indexer can read it but a
            // write through the indexer lands in AdditionalValues.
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

        private void ValidateTimeStamp()
        {
            string error = null;
            this.SetValidationError(nameof(this.TimeStamp), error);
        }

        /// <summary>
        /// Unlike TimeStamp it is public, validated, settable through the indexer as a boxed
        /// DateTime, and written back by CopyToViewData.
        /// </summary>
        public DateTime RequirementTimeStamp
        {
            get => this._requirementTimeStamp;
            set
            {
                if (this._requirementTimeStamp != value)
                {
                    this._requirementTimeStamp = value;
                    this.Validate();

                    this.FirePropertyChanged(nameof(this.RequirementTimeStamp));
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateRequirementTimeStamp()
        {
            string error = null;
            this.SetValidationError(nameof(this.RequirementTimeStamp), error);
        }
    }
}
