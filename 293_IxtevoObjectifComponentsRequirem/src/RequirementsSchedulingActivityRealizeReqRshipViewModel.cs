/*
 * A row view model for a grid of requirements with their workload, state, stereotype and relation
 * data, filled from a paired view data object. CopyFromViewData pushes every value through the
 * property setters, so each change raises its own notification plus "Item[]". That lets bindings
 * on the string indexer refresh, and the indexer exposes the same values by name, along with extra
 * keyed values held in a dictionary. Edits come back through setters or the indexer, and
 * CopyToViewData writes only the editable subset back. The relation lists and RelatedSelectionKind
 * feed properties that a selection helper resolves against the surrounding tree grid on each read.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Pairs this view model with its view data type. The command settings take All and XOR away
    /// the Generic flag, which clears that bit when All contains it.
    /// </summary>
    [ViewModel(typeof(RequirementsSchedulingActivityRealizeReqRshipViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All ^ SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementsSchedulingActivityRealizeReqRshipViewModel : ValidatingViewModel
    {
        private double _relativeWorkload;
        private string _identifier;
        private long _plannedWorkload;
        private string _name;
        private string _stereoTypeName;
        private byte[] _currentStateIcon;
        private string _currentStateName;
        private EntityId _requirementId;
        private EntityId _stereoTypeId;
        private EntityId _currentStateId;
        /// <summary>
        /// Stays null until CopyFromViewData assigns it or the indexer setter stores a key that has
        /// no matching property case. Readers must therefore allow for null.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        private long _currentStatePosition;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// The relation lists are held and compared by reference. Changing a list in place raises
        /// no notification; only assigning a different instance does.
        /// </summary>
        private List<EntityId> _containedRequirementIds;
        private List<EntityId> _containedInRequirementIds;
        private List<EntityId> _baseRequirementIds;
        private List<EntityId> _derivedRequirementIds;
        private List<EntityId> _dependsOnRequirementIds;
        private List<EntityId> _dependentRequirementIds;
        private List<EntityId> _baseUseCaseIds;
        /// <summary>
        /// Written only by the RelatedSelectionKind setter, which also derives
        /// hasRelatedHighlighting from it.
        /// </summary>
        private RelatedSelectionKind relatedSelectionKind;
        /// <summary>
        /// Is true exactly when RelatedSelectionKind is not Default, because the
        /// RelatedSelectionKind setter keeps the two in step.
        /// </summary>
        private bool hasRelatedHighlighting;
        private DateTime _timeStamp;
        private DateTime _requirementTimeStamp;

        /// <summary>
        /// Setters with public access, and the private AdditionalValues setter, run Validate before
        /// notifying. Setters with internal access skip it.
        /// </summary>
        public double RelativeWorkload
        {
            get
            {
                return _relativeWorkload;
            }
            set
            {
                // Equal values return without side effects, so assigning the same number raises no
                // notifications and no revalidation.
                if (_relativeWorkload != value)
                {
                    var oldValue = _relativeWorkload;

                    _relativeWorkload = value;
                    // Validate reruns every per-property validator, not only the one for this
                    // property. Each of those validators passes a null error to
                    // SetValidationError.
                    Validate();
                    FirePropertyChanged(nameof(RelativeWorkload));
                    // "Item[]" is the binding name for the indexer. Raising it makes any binding
                    // of the form [RelativeWorkload] re-read the value through this[string].
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public string Identifier
        {
            get
            {
                return _identifier;
            }
            // Only code in this assembly, such as CopyFromViewData, can set this. The indexer
            // setter has no case for Identifier, so a write under that key lands in
            // AdditionalValues instead.
            internal set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                    FirePropertyChanged(nameof(Identifier));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        public long PlannedWorkload
        {
            get
            {
                return _plannedWorkload;
            }
            set
            {
                if (_plannedWorkload != value)
                {
                    var oldValue = _plannedWorkload;

                    _plannedWorkload = value;
                    Validate();
                    FirePropertyChanged(nameof(PlannedWorkload));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;

                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }
            internal set
            {
                // Arrays are compared by reference. A new array holding the same bytes still
                // counts as a change and raises both notifications.
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged(nameof(CurrentStateIcon));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public string CurrentStateName
        {
            get
            {
                return _currentStateName;
            }
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged(nameof(CurrentStateName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The same setter pattern is used by StereoTypeId and CurrentStateId. The field and
        /// Validate always run, but the named notification is raised only when the identity
        /// changes, not the version.
        /// </summary>
        public EntityId RequirementId
        {
            get
            {
                return _requirementId;
            }
            set
            {
                var oldValue = _requirementId;

                _requirementId = value;
                Validate();
                // Example: replacing an id with one of the same entity but a newer version makes
                // EqualsIgnoreVersion true. The RequirementId notification is then skipped, while
                // "Item[]" below still fires. Going from null to a non-null id always notifies.
                if ((oldValue == null && _requirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
                {
                    FirePropertyChanged(nameof(RequirementId));
                }
                // Raised on every assignment, even an identical one, so indexer bindings refresh
                // whenever this setter runs.
                FirePropertyChanged("Item[]");
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                var oldValue = _stereoTypeId;

                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            set
            {
                var oldValue = _currentStateId;

                _currentStateId = value;
                Validate();
                if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
                FirePropertyChanged("Item[]");
            }
        }


        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            // Private setter. It is reached from CopyFromViewData and from the indexer setter when
            // that setter first creates the dictionary.
            private set
            {
                if (_additionalValues != value)
                {
                    var oldValue = _additionalValues;

                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The getter consults AdditionalValues first. The setter routes known writable names to
        /// their typed properties and stores any other key in the dictionary.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // A dictionary entry shadows a property of the same name. For example, if
                // AdditionalValues holds "Name", this[Name] returns that entry and not the Name
                // property.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                switch (index)
                {
                    case nameof(RelativeWorkload):
                        return RelativeWorkload;
                    case nameof(Identifier):
                        return Identifier;
                    case nameof(PlannedWorkload):
                        return PlannedWorkload;
                    case nameof(Name):
                        return Name;
                    case nameof(StereoTypeName):
                        return StereoTypeName;
                    case nameof(CurrentStateIcon):
                        return CurrentStateIcon;
                    case nameof(CurrentStateName):
                        return CurrentStateName;
                    case nameof(RequirementId):
                        return RequirementId;
                    case nameof(StereoTypeId):
                        return StereoTypeId;
                    case nameof(CurrentStateId):
                        return CurrentStateId;
                    case nameof(CurrentStatePosition):
                        return CurrentStatePosition;
                    case nameof(StereoTypeHierarchy):
                        return StereoTypeHierarchy;
                    case nameof(ContainedRequirementIds):
                        return ContainedRequirementIds;
                    case nameof(ContainedInRequirementIds):
                        return ContainedInRequirementIds;
                    case nameof(BaseRequirementIds):
                        return BaseRequirementIds;
                    case nameof(DerivedRequirementIds):
                        return DerivedRequirementIds;
                    case nameof(DependsOnRequirementIds):
                        return DependsOnRequirementIds;
                    case nameof(DependentRequirementIds):
                        return DependentRequirementIds;
                    case nameof(BaseUseCaseIds):
                        return BaseUseCaseIds;
                    case nameof(TimeStamp):
                        return TimeStamp;
                    case nameof(RequirementTimeStamp):
                        return RequirementTimeStamp;
                }

                // Unknown keys that are not in the dictionary yield null rather than throwing.
                return null;
            }
            set
            {
                // Only names whose properties have public setters have cases here. Identifier,
                // StereoTypeName, CurrentStateIcon, CurrentStateName, CurrentStatePosition and
                // TimeStamp fall through to the dictionary. Once stored there, they shadow the
                // real property in the getter.
                switch (index)
                {
                    case nameof(RelativeWorkload):
                        // The casts are unboxing or reference conversions. A boxed int passed for
                        // RelativeWorkload, or an int for PlannedWorkload, throws
                        // InvalidCastException. A null passed for a value-type property throws
                        // NullReferenceException.
                        RelativeWorkload = (double)value;
                        return;
                    case nameof(PlannedWorkload):
                        PlannedWorkload = (long)value;
                        return;
                    case nameof(Name):
                        Name = (string)value;
                        return;
                    case nameof(RequirementId):
                        RequirementId = (EntityId)value;
                        return;
                    case nameof(StereoTypeId):
                        StereoTypeId = (EntityId)value;
                        return;
                    case nameof(CurrentStateId):
                        CurrentStateId = (EntityId)value;
                        return;
                    case nameof(StereoTypeHierarchy):
                        StereoTypeHierarchy = (string)value;
                        return;
                    case nameof(ContainedRequirementIds):
                        ContainedRequirementIds = (List<EntityId>)value;
                        return;
                    case nameof(ContainedInRequirementIds):
                        ContainedInRequirementIds = (List<EntityId>)value;
                        return;
                    case nameof(BaseRequirementIds):
                        BaseRequirementIds = (List<EntityId>)value;
                        return;
                    case nameof(DerivedRequirementIds):
                        DerivedRequirementIds = (List<EntityId>)value;
                        return;
                    case nameof(DependsOnRequirementIds):
                        DependsOnRequirementIds = (List<EntityId>)value;
                        return;
                    case nameof(DependentRequirementIds):
                        DependentRequirementIds = (List<EntityId>)value;
                        return;
                    case nameof(BaseUseCaseIds):
                        BaseUseCaseIds = (List<EntityId>)value;
                        return;
                    case nameof(RequirementTimeStamp):
                        RequirementTimeStamp = (DateTime)value;
                        return;
                }
                // The first unknown key creates the dictionary through the AdditionalValues
                // setter, which also validates and raises its own notifications.
                if (_additionalValues == null)
                {
                    AdditionalValues = new Dictionary<string, object>();
                }
                // The indexer assignment adds a new key or overwrites an existing one, so
                // duplicate keys simply replace the old value. Only "Item[]" is raised here, not a
                // named property notification.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Child rows shown beneath this row in a tree grid. The collection is refilled by
        /// CopyFromViewData and is never replaced.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// Creates a fresh read-only wrapper on each read over the same backing collection. Changes
        /// to the children still surface through the wrapper, but two reads return different
        /// wrapper objects.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);

        /// <summary>
        /// Returns a new list holding the current child rows. Later changes to the children do not
        /// affect a list already returned.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var result = new List<ViewModel>();
            result.AddRange(_additionalChildRows.Cast<ViewModel>());
            return result;
        }

        public RequirementsSchedulingActivityRealizeReqRshipViewModel() { }

        /// <summary>
        /// Calls every validator in a fixed order. Any setter that calls Validate refreshes the
        /// error state of all listed properties, including RelatedSelectionKind, which has no
        /// validating setter of its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateRelativeWorkload();
            ValidateIdentifier();
            ValidatePlannedWorkload();
            ValidateName();
            ValidateStereoTypeName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateRequirementId();
            ValidateStereoTypeId();
            ValidateCurrentStateId();
            ValidateAdditionalValues();
            ValidateCurrentStatePosition();
            ValidateStereoTypeHierarchy();
            ValidateRelatedSelectionKind();
            ValidateContainedRequirementIds();
            ValidateContainedInRequirementIds();
            ValidateBaseRequirementIds();
            ValidateDerivedRequirementIds();
            ValidateDependsOnRequirementIds();
            ValidateDependentRequirementIds();
            ValidateBaseUseCaseIds();
            ValidateTimeStamp();
            ValidateRequirementTimeStamp();
        }

        private void ValidateRelativeWorkload()
        {
            string validationError = null;
            SetValidationError(nameof(RelativeWorkload), validationError);
        }

        private void ValidateIdentifier()
        {
            string validationError = null;
            SetValidationError(nameof(Identifier), validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateCurrentStateIcon()
        {
            string validationError = null;
            SetValidationError(nameof(CurrentStateIcon), validationError);
        }

        private void ValidateCurrentStateName()
        {
            string validationError = null;
            SetValidationError(nameof(CurrentStateName), validationError);
        }

        private void ValidateRequirementId()
        {
            string validationError = null;
            SetValidationError(nameof(RequirementId), validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        private void ValidateCurrentStateId()
        {
            string validationError = null;
            SetValidationError(nameof(CurrentStateId), validationError);
        }

        private void ValidateAdditionalValues()
        {
            string validationError = null;
            SetValidationError(nameof(AdditionalValues), validationError);
        }

        /// <summary>
        /// The view data is cast directly, so passing another ViewData type throws
        /// InvalidCastException. Values go through the setters, so each real change raises its
        /// notifications and, for public setters, a full Validate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (RequirementsSchedulingActivityRealizeReqRshipViewData)viewData;

            RelativeWorkload = data.RelativeWorkload;
            Identifier = data.Identifier;
            PlannedWorkload = data.PlannedWorkload;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            // Uses the version-insensitive id setters. Reloading data that differs only in entity
            // version therefore raises only "Item[]" for these ids.
            RequirementId = data.RequirementId;
            StereoTypeId = data.StereoTypeId;
            CurrentStateId = data.CurrentStateId;
            CurrentStatePosition = data.CurrentStatePosition;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            ContainedRequirementIds = data.ContainedRequirementIds;
            ContainedInRequirementIds = data.ContainedInRequirementIds;
            BaseRequirementIds = data.BaseRequirementIds;
            DerivedRequirementIds = data.DerivedRequirementIds;
            DependsOnRequirementIds = data.DependsOnRequirementIds;
            DependentRequirementIds = data.DependentRequirementIds;
            BaseUseCaseIds = data.BaseUseCaseIds;
            TimeStamp = data.TimeStamp;
            RequirementTimeStamp = data.RequirementTimeStamp;
            // This row is passed as the parent when the child row view models are built from the
            // view data's child collection.
            _additionalChildRows.CopyFromViewDataCollection(this,
                data.AdditionalChildRows);
            // Assigned last, after all typed properties. Until then, indexer reads still resolve
            // to the freshly copied properties.
            AdditionalValues = data.AdditionalValues;
        }

        /// <summary>
        /// Writes back the values that have public setters, plus AdditionalValues. Identifier, the
        /// state and stereotype display values, StereoTypeHierarchy, the relation lists and the
        /// timestamps other than RequirementTimeStamp are not written to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (RequirementsSchedulingActivityRealizeReqRshipViewData)viewData;

            data.RelativeWorkload = RelativeWorkload;
            data.PlannedWorkload = PlannedWorkload;
            data.Name = Name;
            data.RequirementId = RequirementId;
            data.StereoTypeId = StereoTypeId;
            data.CurrentStateId = CurrentStateId;
            data.RequirementTimeStamp = RequirementTimeStamp;
            data.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Yields lazily, in a fixed order, the base EntityId, RequirementId, StereoTypeId and
        /// CurrentStateId, skipping nulls. With only EntityId and RequirementId set, the sequence
        /// has two items.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (RequirementId != null)
            {
                yield return RequirementId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }

        /// <summary>
        /// Has an internal setter that raises notifications but never calls Validate, so the value
        /// is set only from within the assembly, such as by CopyFromViewData.
        /// </summary>
        public long CurrentStatePosition
        {
            get
            {
                return _currentStatePosition;
            }
            internal set
            {
                if (_currentStatePosition != value)
                {
                    _currentStatePosition = value;
                    FirePropertyChanged(nameof(CurrentStatePosition));
                    FirePropertyChanged("Item[]");
                }
            }

        }

        private void ValidateCurrentStatePosition()
        {
            string validationError = null;
            SetValidationError(nameof(CurrentStatePosition), validationError);
        }

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;

                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeHierarchy), validationError);
        }

        /// <summary>
        /// Yields at most one id: RequirementId when it is set, and nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (RequirementId != null)
            {
                yield return RequirementId;
            }
        }

        private void ValidatePlannedWorkload()
        {
            string validationError = null;
            SetValidationError(nameof(PlannedWorkload), validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateRelatedSelectionKind()
        {
            string validationError = null;
            SetValidationError(nameof(RelatedSelectionKind), validationError);
        }

        /// <summary>
        /// These lists are returned as is, so callers share the same instance. Equality is by
        /// reference, as with the other list properties that follow.
        /// </summary>
        public List<EntityId> ContainedRequirementIds
        {
            get
            {
                return _containedRequirementIds;
            }
            set
            {
                if (_containedRequirementIds != value)
                {
                    var oldValue = _containedRequirementIds;

                    _containedRequirementIds = value;
                    Validate();
                    FirePropertyChanged(nameof(ContainedRequirementIds));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public List<EntityId> ContainedInRequirementIds
        {
            get
            {
                return _containedInRequirementIds;
            }
            set
            {
                if (_containedInRequirementIds != value)
                {
                    var oldValue = _containedInRequirementIds;

                    _containedInRequirementIds = value;
                    Validate();
                    FirePropertyChanged(nameof(ContainedInRequirementIds));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public List<EntityId> BaseRequirementIds
        {
            get
            {
                return _baseRequirementIds;
            }
            set
            {
                if (_baseRequirementIds != value)
                {
                    var oldValue = _baseRequirementIds;

                    _baseRequirementIds = value;
                    Validate();
                    FirePropertyChanged(nameof(BaseRequirementIds));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public List<EntityId> DerivedRequirementIds
        {
            get
            {
                return _derivedRequirementIds;
            }
            set
            {
                if (_derivedRequirementIds != value)
                {
                    var oldValue = _derivedRequirementIds;

                    _derivedRequirementIds = value;
                    Validate();
                    FirePropertyChanged(nameof(DerivedRequirementIds));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public List<EntityId> DependsOnRequirementIds
        {
            get
            {
                return _dependsOnRequirementIds;
            }
            set
            {
                if (_dependsOnRequirementIds != value)
                {
                    var oldValue = _dependsOnRequirementIds;

                    _dependsOnRequirementIds = value;
                    Validate();
                    FirePropertyChanged(nameof(DependsOnRequirementIds));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public List<EntityId> DependentRequirementIds
        {
            get
            {
                return _dependentRequirementIds;
            }
            set
            {
                if (_dependentRequirementIds != value)
                {
                    var oldValue = _dependentRequirementIds;

                    _dependentRequirementIds = value;
                    Validate();
                    FirePropertyChanged(nameof(DependentRequirementIds));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public List<EntityId> BaseUseCaseIds
        {
            get
            {
                return _baseUseCaseIds;
            }
            set
            {
                if (_baseUseCaseIds != value)
                {
                    var oldValue = _baseUseCaseIds;

                    _baseUseCaseIds = value;
                    Validate();
                    FirePropertyChanged(nameof(BaseUseCaseIds));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateContainedRequirementIds()
        {
            string validationError = null;
            SetValidationError(nameof(ContainedRequirementIds), validationError);
        }

        private void ValidateContainedInRequirementIds()
        {
            string validationError = null;
            SetValidationError(nameof(ContainedInRequirementIds), validationError);
        }

        private void ValidateBaseRequirementIds()
        {
            string validationError = null;
            SetValidationError(nameof(BaseRequirementIds), validationError);
        }

        private void ValidateDerivedRequirementIds()
        {
            string validationError = null;
            SetValidationError(nameof(DerivedRequirementIds), validationError);
        }

        private void ValidateDependsOnRequirementIds()
        {
            string validationError = null;
            SetValidationError(nameof(DependsOnRequirementIds), validationError);
        }

        private void ValidateDependentRequirementIds()
        {
            string validationError = null;
            SetValidationError(nameof(DependentRequirementIds), validationError);
        }

        private void ValidateBaseUseCaseIds()
        {
            string validationError = null;
            SetValidationError(nameof(BaseUseCaseIds), validationError);
        }

        /// <summary>
        /// Setting the same value returns at once. A new value always raises
        /// HasRelativeHighlighting false first, then true again unless the new kind is Default.
        /// </summary>
        public RelatedSelectionKind RelatedSelectionKind
        {
            get
            {
                return relatedSelectionKind;
            }
            set
            {
                if (relatedSelectionKind == value)
                {
                    return;
                }

                relatedSelectionKind = value;
                FirePropertyChanged(nameof(RelatedSelectionKind));

                // Reset highlighting by default.
                hasRelatedHighlighting = false;
                FirePropertyChanged(nameof(HasRelativeHighlighting));


                // Example: changing from Default to any other kind raises HasRelativeHighlighting
                // twice, first with false and then with true. Changing to Default raises it only
                // once, with false.
                if (relatedSelectionKind == RelatedSelectionKind.Default)
                {
                    // There is no highlighting enabled.
                    return;
                }

                hasRelatedHighlighting = true;
                FirePropertyChanged(nameof(HasRelativeHighlighting));
            }
        }

        /// <summary>
        /// Read-only. It changes only through the RelatedSelectionKind setter, which raises its
        /// notification.
        /// </summary>
        public bool HasRelativeHighlighting
        {
            get { return hasRelatedHighlighting; }
        }

        /// <summary>
        /// Exposes the live list that UpdateRelatedDependencies refills. Callers see later updates
        /// through the same reference.
        /// </summary>
        public IList<string> RelatedDependencies
        {
            get { return relatedDependencies; }
        }

        /// <summary>
        /// Guards against null and returns 0 in that case. Otherwise it returns the list's current
        /// Count widened to long.
        /// </summary>
        public long RelatedDependenciesCount
        {
            get { return relatedDependencies == null ? 0 : relatedDependencies.Count; }
        }

        /// <summary>
        /// Replaces the contents of the existing list in place and keeps the same instance. Null or
        /// empty input leaves the list empty. Both notifications fire in every case, even when
        /// nothing changed.
        /// </summary>
        public void UpdateRelatedDependencies(IList<string> newDependencies)
        {
            // The list is cleared before the null check, so a null argument still empties the
            // current dependencies.
            relatedDependencies.Clear();

            if (newDependencies != null && newDependencies.Any())
            {
                foreach (var dependency in newDependencies)
                {
                    relatedDependencies.Add(dependency);
                }
            }
            FirePropertyChanged(nameof(RelatedDependenciesCount));
            FirePropertyChanged(nameof(RelatedDependencies));
        }

        /// <summary>
        /// Created once, when the object is built. UpdateRelatedDependencies only clears and
        /// refills it and never reassigns it.
        /// </summary>
        IList<string> relatedDependencies = new List<string>();


        /// <summary>
        /// Computed on every read by the selection helper from RequirementId and this row's
        /// InstanceId. Nothing is cached, so each binding read queries again.
        /// </summary>
        public List<long> ScheduledInRequirementInstanceIds
        {
            get
            {
                return RequirementBacklogsSelectionHelper.GetScheduledReqInstanceList(this, RequirementId, this.InstanceId);
            }
        }

        /// <summary>
        /// Walks every row that GetAllChildren returns from the tree grid holding this row. It
        /// keeps the rows that IsOriginalOrReference matches against this row's EntityId and
        /// RequirementId, and returns their instance ids.
        /// </summary>
        public List<long> ReferenceOrOriginalInstanceIds
        {
            get
            {
                return RequirementBacklogsSelectionHelper.GetTreeGridViewModel(this).GetAllChildren(true).
                    Where(vm => IsOriginalOrReference(EntityId, RequirementId, vm))
                    .Select(vm => vm.InstanceId).ToList();
            }
        }

        /// <summary>
        /// Each of these relation properties maps one id list to grid instance ids through the
        /// helper on every read. They pass the list reference as it stands, which may be null.
        /// </summary>
        public List<long> ContainsSelectedRequirementInstanceIds
        {
            get
            {
                return RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, ContainedRequirementIds);
            }
        }

        public List<long> IsContainedInSelectedRequirementInstanceIds
        {
            get
            {
                return RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, ContainedInRequirementIds);
            }
        }

        public List<long> DerivesFromSelectedRequirementInstanceIds
        {
            get
            {
                return RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, BaseRequirementIds);
            }
        }

        public List<long> IsBaseFromSelectedRequirementInstanceIds
        {
            get
            {
                return RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, DerivedRequirementIds);
            }
        }

        public List<long> DependsOnSelectedRequirementInstanceIds
        {
            get
            {
                return RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, DependsOnRequirementIds);
            }
        }

        public List<long> IsDependentFromSelectedRequirementInstanceIds
        {
            get
            {
                return RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, DependentRequirementIds);
            }
        }

        public List<long> IsBaseFromSelectedUseCaseInstanceIds
        {
            get
            {
                return RequirementBacklogsSelectionHelper.GetUseCaseInstanceList(this, BaseUseCaseIds);
            }
        }

        /// <summary>
        /// Resolves the requirement that a candidate row represents, then compares it with
        /// devianceId while ignoring version. Rows of any other type resolve to null and never
        /// match.
        /// </summary>
        private static bool IsOriginalOrReference(EntityId contextEntityId, EntityId devianceId, ViewModel modelToCheck)
        {
            EntityId referenceOfOriginalId = null;
            var original = modelToCheck as RequirementsBacklogRequirementViewModel;
            if (original != null)
            {
                referenceOfOriginalId = original.EntityId;
            }
            else
            {
                var reference = modelToCheck as RequirementsBacklogRequirementReferenceViewModel;
                // A reference row counts only when its own Id differs from the context id, which
                // keeps the row from matching itself. Example: with context Id 7, a reference row
                // whose Id is 7 is skipped, while one whose Id is 9 and points at the same
                // requirement matches.
                if (reference != null && reference.EntityId.Id != contextEntityId.Id)
                {
                    referenceOfOriginalId = reference.RequirementId;
                }
            }

            // Both sides must be non-null. Example: a backlog row whose EntityId has the same Id
            // as devianceId but a newer version still matches, because EqualsIgnoreVersion skips
            // the version.
            return referenceOfOriginalId != null && devianceId != null && devianceId.EqualsIgnoreVersion(referenceOfOriginalId);
        }

        /// <summary>
        /// The current state is resolved in the context of the requirement, not of this row's own
        /// EntityId.
        /// </summary>
        public EntityId CurrentStateContextEntityId => RequirementId;

        /// <summary>
        /// False when RequirementId is null. Otherwise the answer comes from the access kind
        /// carried by RequirementId.
        /// </summary>
        public override bool HasChangeStateAccessKind =>
            RequirementId != null && RequirementId.HasChangeStateAccessKind();

        /// <summary>
        /// Has an internal setter that neither calls Validate nor can be written through the
        /// indexer; CopyFromViewData sets it.
        /// </summary>
        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged(nameof(TimeStamp));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateTimeStamp()
        {
            string validationError = null;
            SetValidationError(nameof(TimeStamp), validationError);
        }

        /// <summary>
        /// This is the one timestamp with a public setter, an indexer case and a copy back in
        /// CopyToViewData, so it is the timestamp that edits carry back to the view data.
        /// </summary>
        public DateTime RequirementTimeStamp
        {
            get
            {
                return _requirementTimeStamp;
            }
            set
            {
                if (_requirementTimeStamp != value)
                {
                    var oldValue = _requirementTimeStamp;

                    _requirementTimeStamp = value;
                    Validate();
                    FirePropertyChanged(nameof(RequirementTimeStamp));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateRequirementTimeStamp()
        {
            string validationError = null;
            SetValidationError(nameof(RequirementTimeStamp), validationError);
        }
    }
}
