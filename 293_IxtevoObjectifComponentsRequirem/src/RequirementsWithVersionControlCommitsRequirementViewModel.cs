/*
 * A view model for one requirement row, holding nineteen scalar fields, a string-keyed property
 * bag and three child collections: associated project users, version control commit revisions and
 * extra rows. CopyFromViewData fills the row from its view data through the public setters. Each
 * setter that runs calls Validate and raises change notifications for its own name and for
 * "Item[]". The indexer gives callers and bindings access by name. Children arrive through the
 * CreateItemIn methods or AddChild and are listed by GetChildren, GetTreeGridChildRows and
 * SubElements. CopyToViewData writes the row back into a view data object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Viewmodel für Anforderung mit Versionsverwaltungs-Commits
    /// </summary>
    [ViewModel(typeof(RequirementsWithVersionControlCommitsRequirementViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public class RequirementsWithVersionControlCommitsRequirementViewModel : ValidatingViewModel
    {
        #region SubElements(filled with version control commit revisions)

        /// <summary>
        /// Wird generiert
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Set once by InitSubElements in the constructor and never replaced, so bindings to
        /// SubElements keep seeing the same composite list.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Wird generiert
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }
        /// <summary>
        /// Builds the composite list from the read-only revisions view rather than the private
        /// collection. It therefore depends on VersionControlCommitRevisions having been assigned
        /// first.
        /// </summary>
        private void InitSubElements()
        {
            ObservableCompositeList subElements = new ObservableCompositeList();
            // Only commit revisions go into the composite list. Project users and additional child
            // rows are not part of SubElements.
            subElements.AddList(VersionControlCommitRevisions);
            _subElements = subElements;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Backing fields for the scalar properties. Writing them directly skips Validate and every
        /// change notification, so code outside the getters should go through the property setters.
        /// </summary>
        private string _identifier;
        private string _content;
        private string _sourceOther;
        private string _approachAndReason;
        private string _riskDescription;
        private string _riskEstimation;
        private string _procedures;
        private string _otherAcceptanceCriteria;
        private string _remarksToAcceptance;
        /// <summary>
        /// Starts at 0, so setting PlannedWorkload to 0 on a fresh instance counts as no change: no
        /// validation and no notification.
        /// </summary>
        private long _plannedWorkload;
        private string _name;
        /// <summary>
        /// Starts at default(DateTime). Assigning that same value on a fresh instance is treated as
        /// unchanged.
        /// </summary>
        private System.DateTime _timeStamp;
        private string _stereoTypeName;
        /// <summary>
        /// Held by reference. The setter compares array references, not contents.
        /// </summary>
        private byte[] _currentStateIcon;
        private string _currentStateName;
        /// <summary>
        /// Both ids start null. GetObservedEntityIds skips them until a setter or CopyFromViewData
        /// supplies a value.
        /// </summary>
        private EntityId _stereoTypeId;
        private EntityId _currentStateId;
        private string _stereoTypeHierarchy;
        private string _associatedProjectUsers;
        /// <summary>
        /// Stays null until the indexer stores an unknown key or CopyFromViewData assigns the view
        /// data's bag. The getters and the indexer check for null before using it.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        #endregion

        #region Fields for 'key' constraints of CompositionInverseOneMorePropertySettings
        /// <summary>
        /// Mutable child collections kept private. The public properties expose them only through
        /// ReadOnlyObservableCollection wrappers, so adding or removing must go through the Create,
        /// Remove or AddChild methods.
        /// </summary>
        private readonly ViewModelCollection<RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel> _associatedProjectUserViews = new ViewModelCollection<RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel>();
        private readonly ViewModelCollection<RequirementsWithVersionControlCommitsRevisionViewModel> _versionControlCommitRevisions = new ViewModelCollection<RequirementsWithVersionControlCommitsRevisionViewModel>();
        /// <summary>
        /// Holds child rows of any ViewModel type that arrive through AddChild under
        /// "AdditionalChildRows" or from CopyFromViewData. No Create method adds to it.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        #endregion

        #region Properties 
        #region Standard Properties
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string Identifier
        {
            get
            {
                return _identifier;
            }
            set
            {
                // String inequality compares contents. Assigning "A" when the field already holds
                // "A" does nothing, while assigning "B" stores it, runs the full Validate pass and
                // raises "Identifier" and "Item[]". The same pattern holds for the other string
                // setters below.
                if (_identifier != value)
                {
                    string oldValue = _identifier;
                    _identifier = value;
                    Validate();
                    FirePropertyChanged("Identifier");
                    // "Item[]" is the name WPF bindings use for indexer paths. Raising it makes
                    // any binding such as [Identifier] re-read the indexer after this change.
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                if (_content != value)
                {
                    string oldValue = _content;
                    _content = value;
                    Validate();
                    FirePropertyChanged("Content");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string SourceOther
        {
            get
            {
                return _sourceOther;
            }
            set
            {
                if (_sourceOther != value)
                {
                    string oldValue = _sourceOther;
                    _sourceOther = value;
                    Validate();
                    FirePropertyChanged("SourceOther");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string ApproachAndReason
        {
            get
            {
                return _approachAndReason;
            }
            set
            {
                if (_approachAndReason != value)
                {
                    string oldValue = _approachAndReason;
                    _approachAndReason = value;
                    Validate();
                    FirePropertyChanged("ApproachAndReason");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string RiskDescription
        {
            get
            {
                return _riskDescription;
            }
            set
            {
                if (_riskDescription != value)
                {
                    string oldValue = _riskDescription;
                    _riskDescription = value;
                    Validate();
                    FirePropertyChanged("RiskDescription");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string RiskEstimation
        {
            get
            {
                return _riskEstimation;
            }
            set
            {
                if (_riskEstimation != value)
                {
                    string oldValue = _riskEstimation;
                    _riskEstimation = value;
                    Validate();
                    FirePropertyChanged("RiskEstimation");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string Procedures
        {
            get
            {
                return _procedures;
            }
            set
            {
                if (_procedures != value)
                {
                    string oldValue = _procedures;
                    _procedures = value;
                    Validate();
                    FirePropertyChanged("Procedures");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string OtherAcceptanceCriteria
        {
            get
            {
                return _otherAcceptanceCriteria;
            }
            set
            {
                if (_otherAcceptanceCriteria != value)
                {
                    string oldValue = _otherAcceptanceCriteria;
                    _otherAcceptanceCriteria = value;
                    Validate();
                    FirePropertyChanged("OtherAcceptanceCriteria");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string RemarksToAcceptance
        {
            get
            {
                return _remarksToAcceptance;
            }
            set
            {
                if (_remarksToAcceptance != value)
                {
                    string oldValue = _remarksToAcceptance;
                    _remarksToAcceptance = value;
                    Validate();
                    FirePropertyChanged("RemarksToAcceptance");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public long PlannedWorkload
        {
            get
            {
                return _plannedWorkload;
            }
            set
            {
                // Compared by value: going from 5 to 5 is ignored, going from 5 to 6 validates and
                // notifies.
                if (_plannedWorkload != value)
                {
                    long oldValue = _plannedWorkload;
                    _plannedWorkload = value;
                    Validate();
                    FirePropertyChanged("PlannedWorkload");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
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
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public System.DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            set
            {
                // DateTime inequality compares the stored tick value and kind is not part of the
                // comparison, so two instants with equal ticks but different Kind count as the
                // same value.
                if (_timeStamp != value)
                {
                    System.DateTime oldValue = _timeStamp;
                    _timeStamp = value;
                    Validate();
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            set
            {
                if (_stereoTypeName != value)
                {
                    string oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged("StereoTypeName");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }
            set
            {
                // Array inequality is a reference check. Assigning a new array with the same bytes
                // counts as a change and notifies, and changing bytes inside the current array
                // raises nothing.
                if (_currentStateIcon != value)
                {
                    byte[] oldValue = _currentStateIcon;
                    _currentStateIcon = value;
                    Validate();
                    FirePropertyChanged("CurrentStateIcon");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string CurrentStateName
        {
            get
            {
                return _currentStateName;
            }
            set
            {
                if (_currentStateName != value)
                {
                    string oldValue = _currentStateName;
                    _currentStateName = value;
                    Validate();
                    FirePropertyChanged("CurrentStateName");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // Unlike the other setters, this one always stores the value and runs Validate,
                // even when it is identical. Only the notification for this property is guarded.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Traced cases: old null and new X raises the notification. Old null and new null
                // raises nothing. When old X and new Y are reported equal by EqualsIgnoreVersion,
                // nothing is raised. When old is non-null, oldValue.EqualsIgnoreVersion decides,
                // including for a null new value.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
                // Raised on every assignment, changed or not, so indexer bindings refresh even
                // when the named notification is suppressed.
                FirePropertyChanged("Item[]");
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            set
            {
                EntityId oldValue = _currentStateId;
                // Same rule as StereoTypeId: the value is always stored and validated, and
                // "CurrentStateId" is raised only when EqualsIgnoreVersion reports a difference or
                // the old value was null and the new one is not.
                _currentStateId = value;
                Validate();
                if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged("CurrentStateId");
                }
                FirePropertyChanged("Item[]");
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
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
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public string AssociatedProjectUsers
        {
            get
            {
                return _associatedProjectUsers;
            }
            set
            {
                if (_associatedProjectUsers != value)
                {
                    string oldValue = _associatedProjectUsers;
                    _associatedProjectUsers = value;
                    Validate();
                    FirePropertyChanged("AssociatedProjectUsers");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        #endregion

        #region CompositionInverseOneMoreProperty

        /// <summary>
        /// Wird generiert
        /// </summary>
        public ReadOnlyObservableCollection<RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel> AssociatedProjectUserViews { get; private set; }

        /// <summary>
        /// Wird generiert
        /// </summary>
        public RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel CreateItemInAssociatedProjectUserViews(bool localInitialization)
        {
            // Two ways to build the child. With localInitialization the child is constructed here
            // and InitNew gets this row's EntityId and this row as parent. Otherwise
            // ViewModelService.InitViewModel builds it with this row as argument. Either way the
            // child is added before it is returned.
            RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel>(this);
            }
            // Uses the two-argument Add with this row, unlike AddChild, which uses the
            // one-argument Add and then sets the parent itself.
            _associatedProjectUserViews.Add(this, viewModel);
            return viewModel;
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public void RemoveItemFromAssociatedProjectUserViews(RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel item)
        {
            // Removes the given child through the collection's Remove. This method raises no
            // notification itself; any change notice comes from the collection behind the
            // read-only view.
            _associatedProjectUserViews.Remove(item);
        }

        /// <summary>
        /// Wird generiert
        /// </summary>
        public ReadOnlyObservableCollection<RequirementsWithVersionControlCommitsRevisionViewModel> VersionControlCommitRevisions { get; private set; }

        /// <summary>
        /// Wird generiert
        /// </summary>
        public RequirementsWithVersionControlCommitsRevisionViewModel CreateItemInVersionControlCommitRevisions(bool localInitialization)
        {
            // Same creation paths as CreateItemInAssociatedProjectUserViews. The new revision also
            // appears in SubElements and GetTreeGridChildRows, because both read this collection.
            RequirementsWithVersionControlCommitsRevisionViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new RequirementsWithVersionControlCommitsRevisionViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<RequirementsWithVersionControlCommitsRevisionViewModel>(this);
            }
            // Adding here updates VersionControlCommitRevisions and SubElements at once, since
            // both wrap this same collection.
            _versionControlCommitRevisions.Add(this, viewModel);
            return viewModel;
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public void RemoveItemFromVersionControlCommitRevisions(RequirementsWithVersionControlCommitsRevisionViewModel item)
        {
            // Removing also drops the revision from SubElements and from later
            // GetTreeGridChildRows and GetChildren results.
            _versionControlCommitRevisions.Remove(item);
        }
		#endregion

        #region PropertyBag
        /// <summary>
        /// Wird generiert
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                // Private setter, reached only from the indexer's default branch and from
                // CopyFromViewData. The reference check means assigning the same dictionary
                // instance again does nothing.
                if (_additionalValues != value)
                {
                    Dictionary<string, object> oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public object this[string index]
        {
            get
            {
                // The bag is checked first, so a bag entry whose key matches a named property
                // hides that property on reads. Example: if the bag holds "Name", this["Name"]
                // returns the bag entry even after Name is set.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                // A key that is neither in the bag nor a known property name yields null, just
                // like a bag key whose stored value is null.
                switch (index)
                {
                    case "Identifier": return Identifier;
                    case "Content": return Content;
                    case "SourceOther": return SourceOther;
                    case "ApproachAndReason": return ApproachAndReason;
                    case "RiskDescription": return RiskDescription;
                    case "RiskEstimation": return RiskEstimation;
                    case "Procedures": return Procedures;
                    case "OtherAcceptanceCriteria": return OtherAcceptanceCriteria;
                    case "RemarksToAcceptance": return RemarksToAcceptance;
                    // PlannedWorkload is returned as a boxed long, TimeStamp as a boxed DateTime,
                    // so readers must unbox to those exact types.
                    case "PlannedWorkload": return PlannedWorkload;
                    case "Name": return Name;
                    case "TimeStamp": return TimeStamp;
                    case "StereoTypeName": return StereoTypeName;
                    case "CurrentStateIcon": return CurrentStateIcon;
                    case "CurrentStateName": return CurrentStateName;
                    case "StereoTypeId": return StereoTypeId;
                    case "CurrentStateId": return CurrentStateId;
                    case "StereoTypeHierarchy": return StereoTypeHierarchy;
                    case "AssociatedProjectUsers": return AssociatedProjectUsers;
                    default: return null;
                }
            }
            set
            {
                // The setter never consults the bag for known names. Those names always go to the
                // typed properties, with their validation and notifications.
                switch (index)
                {
                    case "Identifier":
                        Identifier = (string)value;
                        break;
                    case "Content":
                        Content = (string)value;
                        break;
                    case "SourceOther":
                        SourceOther = (string)value;
                        break;
                    case "ApproachAndReason":
                        ApproachAndReason = (string)value;
                        break;
                    case "RiskDescription":
                        RiskDescription = (string)value;
                        break;
                    case "RiskEstimation":
                        RiskEstimation = (string)value;
                        break;
                    case "Procedures":
                        Procedures = (string)value;
                        break;
                    case "OtherAcceptanceCriteria":
                        OtherAcceptanceCriteria = (string)value;
                        break;
                    case "RemarksToAcceptance":
                        RemarksToAcceptance = (string)value;
                        break;
                    case "PlannedWorkload":
                        // Unboxing to long needs a boxed long. A boxed int throws
                        // InvalidCastException, and null throws a NullReferenceException.
                        PlannedWorkload = (long)value;
                        break;
                    case "Name":
                        Name = (string)value;
                        break;
                    case "TimeStamp":
                        // Like PlannedWorkload, null or a value that is not a boxed DateTime
                        // throws here, while string, byte[] and EntityId casts accept null.
                        TimeStamp = (System.DateTime)value;
                        break;
                    case "StereoTypeName":
                        StereoTypeName = (string)value;
                        break;
                    case "CurrentStateIcon":
                        CurrentStateIcon = (byte[])value;
                        break;
                    case "CurrentStateName":
                        CurrentStateName = (string)value;
                        break;
                    case "StereoTypeId":
                        // A non-null object of another type throws InvalidCastException. Null
                        // passes through and follows the EntityId setter's null rules.
                        StereoTypeId = (EntityId)value;
                        break;
                    case "CurrentStateId":
                        CurrentStateId = (EntityId)value;
                        break;
                    case "StereoTypeHierarchy":
                        StereoTypeHierarchy = (string)value;
                        break;
                    case "AssociatedProjectUsers":
                        AssociatedProjectUsers = (string)value;
                        break;
                    default:
                        // Unknown keys go into the bag. The first such write creates the
                        // dictionary through the AdditionalValues setter, which runs Validate and
                        // raises "AdditionalValues" and "Item[]" before the value is stored.
                        if (_additionalValues == null)
                        {
                            AdditionalValues = new Dictionary<string, object>();
                        }
                        // The indexer assignment overwrites any existing entry with the same key.
                        // Storing null keeps the key present, so the getter returns null from the
                        // bag instead of falling through to the switch.
                        _additionalValues[index] = value;
                        // Raised after the value is stored, so bindings re-read the new value. No
                        // per-key notification exists for bag entries.
                        FirePropertyChanged("Item[]");
                        break;
                }
            }
        }
        /// <summary>
        /// Wird generiert
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                // Each call builds a new read-only wrapper around the same collection, so two
                // reads return different objects over the same items.
                return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }
        #region Treegrid Child Rows
        /// <summary>
        ///Nur für das TreegridLooks und muss nur hier stehen
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            // Produces a new list on each call: commit revisions first, then additional child
            // rows. Project users are not included, so the tree grid shows only those two groups
            // under this row.
            List<ViewModel> result = new List<ViewModel>();
            result.AddRange(_versionControlCommitRevisions.Cast<ViewModel>());
            result.AddRange(_additionalChildRows);
            return result;
        }
        #endregion
        #endregion
        #endregion Properties
        /// <summary>
        /// Darf nicht aufgerufen werden
        /// </summary>
        public RequirementsWithVersionControlCommitsRequirementViewModel()
        {
            // The wrappers are created once here. Because ReadOnlyObservableCollection wraps the
            // live list, later adds and removes show through without reassigning the properties.
            AssociatedProjectUserViews = new ReadOnlyObservableCollection<RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel>(_associatedProjectUserViews);
            VersionControlCommitRevisions = new ReadOnlyObservableCollection<RequirementsWithVersionControlCommitsRevisionViewModel>(_versionControlCommitRevisions);

            // Must follow the wrapper assignments: InitSubElements reads
            // VersionControlCommitRevisions, which would still be null if this ran first.
            InitSubElements();


            // Only the project-user collection is passed to ObserveChildren. The commit revisions
            // and additional child rows collections are not passed.
            ObserveChildren<RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel>(_associatedProjectUserViews);
        }

        #region Validation
        /// <summary>
        /// Wird generiert
        /// </summary>
        protected override void Validate()
        {
            // Runs all 23 per-property checks in a fixed order. Every changed setter calls this,
            // so one property change reruns the checks for all properties, not just the changed
            // one.
            ValidateIdentifier();
            ValidateContent();
            ValidateSourceOther();
            ValidateApproachAndReason();
            ValidateRiskDescription();
            ValidateRiskEstimation();
            ValidateProcedures();
            ValidateOtherAcceptanceCriteria();
            ValidateRemarksToAcceptance();
            ValidatePlannedWorkload();
            ValidateName();
            ValidateTimeStamp();
            ValidateStereoTypeName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateStereoTypeId();
            ValidateCurrentStateId();
            ValidateStereoTypeHierarchy();
            ValidateAssociatedProjectUsers();
            ValidateAssociatedProjectUserViews();
            ValidateVersionControlCommitRevisions();
            ValidateAdditionalValues();
            ValidateIsExpanded();
        }
        /// <summary>
        /// Validation for property Identifier
        /// </summary>
        private void ValidateIdentifier()
        {
            //Wird generiert
            string error = null;
            // The error stays null, so SetValidationError receives null for "Identifier". The
            // remaining Validate methods follow the same pattern under their own property names.
            SetValidationError("Identifier", error);
        }
        /// <summary>
        /// Validation for property Content
        /// </summary>
        private void ValidateContent()
        {
            //Wird generiert
            string error = null;
            SetValidationError("Content", error);
        }
        /// <summary>
        /// Validation for property SourceOther
        /// </summary>
        private void ValidateSourceOther()
        {
            //Wird generiert
            string error = null;
            SetValidationError("SourceOther", error);
        }
        /// <summary>
        /// Validation for property ApproachAndReason
        /// </summary>
        private void ValidateApproachAndReason()
        {
            //Wird generiert
            string error = null;
            SetValidationError("ApproachAndReason", error);
        }
        /// <summary>
        /// Validation for property RiskDescription
        /// </summary>
        private void ValidateRiskDescription()
        {
            //Wird generiert
            string error = null;
            SetValidationError("RiskDescription", error);
        }
        /// <summary>
        /// Validation for property RiskEstimation
        /// </summary>
        private void ValidateRiskEstimation()
        {
            //Wird generiert
            string error = null;
            SetValidationError("RiskEstimation", error);
        }
        /// <summary>
        /// Validation for property Procedures
        /// </summary>
        private void ValidateProcedures()
        {
            //Wird generiert
            string error = null;
            SetValidationError("Procedures", error);
        }
        /// <summary>
        /// Validation for property OtherAcceptanceCriteria
        /// </summary>
        private void ValidateOtherAcceptanceCriteria()
        {
            //Wird generiert
            string error = null;
            SetValidationError("OtherAcceptanceCriteria", error);
        }
        /// <summary>
        /// Validation for property RemarksToAcceptance
        /// </summary>
        private void ValidateRemarksToAcceptance()
        {
            //Wird generiert
            string error = null;
            SetValidationError("RemarksToAcceptance", error);
        }
        /// <summary>
        /// Validation for property PlannedWorkload
        /// </summary>
        private void ValidatePlannedWorkload()
        {
            //Wird generiert
            string error = null;
            SetValidationError("PlannedWorkload", error);
        }
        /// <summary>
        /// Validation for property Name
        /// </summary>
        private void ValidateName()
        {
            //Wird generiert
            string error = null;
            SetValidationError("Name", error);
        }
        /// <summary>
        /// Validation for property TimeStamp
        /// </summary>
        private void ValidateTimeStamp()
        {
            //Wird generiert
            string error = null;
            SetValidationError("TimeStamp", error);
        }
        /// <summary>
        /// Validation for property StereoTypeName
        /// </summary>
        private void ValidateStereoTypeName()
        {
            //Wird generiert
            string error = null;
            SetValidationError("StereoTypeName", error);
        }
        /// <summary>
        /// Validation for property CurrentStateIcon
        /// </summary>
        private void ValidateCurrentStateIcon()
        {
            //Wird generiert
            string error = null;
            SetValidationError("CurrentStateIcon", error);
        }
        /// <summary>
        /// Validation for property CurrentStateName
        /// </summary>
        private void ValidateCurrentStateName()
        {
            //Wird generiert
            string error = null;
            SetValidationError("CurrentStateName", error);
        }
        /// <summary>
        /// Validation for property StereoTypeId
        /// </summary>
        private void ValidateStereoTypeId()
        {
            //Wird generiert
            string error = null;
            SetValidationError("StereoTypeId", error);
        }
        /// <summary>
        /// Validation for property CurrentStateId
        /// </summary>
        private void ValidateCurrentStateId()
        {
            //Wird generiert
            string error = null;
            SetValidationError("CurrentStateId", error);
        }
        /// <summary>
        /// Validation for property StereoTypeHierarchy
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            //Wird generiert
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }
        /// <summary>
        /// Validation for property AssociatedProjectUsers
        /// </summary>
        private void ValidateAssociatedProjectUsers()
        {
            //Wird generiert
            string error = null;
            SetValidationError("AssociatedProjectUsers", error);
        }
        /// <summary>
        /// Validation for property AssociatedProjectUserViews
        /// </summary>
        private void ValidateAssociatedProjectUserViews()
        {
            //Wird generiert
            string error = null;
            // Also checks the child collections by name, but only records a null error. Adding or
            // removing children does not call Validate.
            SetValidationError("AssociatedProjectUserViews", error);
        }
        /// <summary>
        /// Validation for property VersionControlCommitRevisions
        /// </summary>
        private void ValidateVersionControlCommitRevisions()
        {
            //Wird generiert
            string error = null;
            SetValidationError("VersionControlCommitRevisions", error);
        }
        /// <summary>
        /// Validation for property AdditionalValues
        /// </summary>
        private void ValidateAdditionalValues()
        {
            //Wird generiert
            string error = null;
            SetValidationError("AdditionalValues", error);
        }

        #endregion Validation
        #region ViewData Child Methods

        /// <summary>
        /// Wird generiert
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base class's list and appends, in order, project users, commit
            // revisions and additional child rows. This is broader than GetTreeGridChildRows,
            // which leaves out project users.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_associatedProjectUserViews.Cast<ViewModel>());
            children.AddRange(_versionControlCommitRevisions.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Wird generiert
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes by the exact, case-sensitive property name. A child whose type doesn't match
            // the named collection throws InvalidCastException before it is added, and any other
            // name goes to the base class.
            if (propertyName == "AssociatedProjectUserViews")
            {
                _associatedProjectUserViews.Add((RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel)childViewModel);
            }
            else if (propertyName == "VersionControlCommitRevisions")
            {
                _versionControlCommitRevisions.Add((RequirementsWithVersionControlCommitsRevisionViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalChildRows")
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                // Names not handled here, including misspellings, fall through to the base class
                // and are not added to any collection in this class.
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the base-class branch, so the child's parent is
            // always set to this row once it has been added.
            childViewModel.SetParentViewModel(this);
        }

		/// <summary>
        /// Wird generiert
        /// </summary>
        //Kompletter Code
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type. Each property is
            // assigned through its setter, so changed values run Validate and raise notifications
            // one property at a time.
            RequirementsWithVersionControlCommitsRequirementViewData source = (RequirementsWithVersionControlCommitsRequirementViewData)viewData;
            Identifier = source.Identifier;
            Content = source.Content;
            SourceOther = source.SourceOther;
            ApproachAndReason = source.ApproachAndReason;
            RiskDescription = source.RiskDescription;
            RiskEstimation = source.RiskEstimation;
            Procedures = source.Procedures;
            OtherAcceptanceCriteria = source.OtherAcceptanceCriteria;
            RemarksToAcceptance = source.RemarksToAcceptance;
            PlannedWorkload = source.PlannedWorkload;
            Name = source.Name;
            TimeStamp = source.TimeStamp;
            StereoTypeName = source.StereoTypeName;
            CurrentStateIcon = source.CurrentStateIcon;
            CurrentStateName = source.CurrentStateName;
            // The two EntityId setters always store, validate and raise "Item[]", even when the
            // copied id equals the current one.
            StereoTypeId = source.StereoTypeId;
            CurrentStateId = source.CurrentStateId;
            StereoTypeHierarchy = source.StereoTypeHierarchy;
            AssociatedProjectUsers = source.AssociatedProjectUsers;
            // The child collections are filled from the matching view data collections, with this
            // row passed to each copy call. The scalar properties are set before the collections.
            _associatedProjectUserViews.CopyFromViewDataCollection<RequirementsWithVersionControlCommitsAssociatedProjectUserViewData>(this, source.AssociatedProjectUserViews);
            _versionControlCommitRevisions.CopyFromViewDataCollection<RequirementsWithVersionControlCommitsRevisionViewData>(this, source.VersionControlCommitRevisions);
            _additionalChildRows.CopyFromViewDataCollection<ViewData>(this, source.AdditionalChildRows);
            // Assigned last through the private setter. If the view data's bag is the same
            // instance already held, nothing happens; otherwise validation runs and
            // "AdditionalValues" and "Item[]" are raised.
            AdditionalValues = source.AdditionalValues;
        }

        /// <summary>
        /// Wird generiert
        /// </summary>
        //Kompletter Code
        protected override void CopyToViewData(ViewData viewData)
        {
            // Casts the target like CopyFromViewData and writes the typed properties straight into
            // it. No validation or notification happens on this side.
            RequirementsWithVersionControlCommitsRequirementViewData target = (RequirementsWithVersionControlCommitsRequirementViewData)viewData;
            target.Identifier = Identifier;
            target.Content = Content;
            target.SourceOther = SourceOther;
            target.ApproachAndReason = ApproachAndReason;
            target.RiskDescription = RiskDescription;
            target.RiskEstimation = RiskEstimation;
            target.Procedures = Procedures;
            target.OtherAcceptanceCriteria = OtherAcceptanceCriteria;
            target.RemarksToAcceptance = RemarksToAcceptance;
            target.PlannedWorkload = PlannedWorkload;
            target.Name = Name;
            target.TimeStamp = TimeStamp;
            target.StereoTypeName = StereoTypeName;
            target.CurrentStateIcon = CurrentStateIcon;
            target.CurrentStateName = CurrentStateName;
            target.StereoTypeId = StereoTypeId;
            target.CurrentStateId = CurrentStateId;
            // Project users are written back as a view data collection produced by
            // GetViewDataCollection from the child view models.
            target.AssociatedProjectUserViews = _associatedProjectUserViews.GetViewDataCollection<RequirementsWithVersionControlCommitsAssociatedProjectUserViewData>();
            target.AdditionalValues = AdditionalValues;
        }

        #endregion ViewData Child Methods

        #region Observed EntityIds

        /// <summary>
        /// Returns all EntityIds observed by the ViewModel.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazily yields up to three ids in this order: EntityId, StereoTypeId, CurrentStateId,
            // skipping any that are null. Example: with both ids unset, only EntityId is returned,
            // or nothing at all if EntityId is also null.
            if (EntityId != null)
            {
                yield return EntityId;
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

        #endregion

        /// <summary>
        /// The last check in Validate. IsExpanded is a plain auto-property whose setter neither
        /// calls Validate nor raises a change notification.
        /// </summary>
        private void ValidateIsExpanded()
        {
            string error = null;

            SetValidationError("IsExpanded", error);
        }
    }
}
