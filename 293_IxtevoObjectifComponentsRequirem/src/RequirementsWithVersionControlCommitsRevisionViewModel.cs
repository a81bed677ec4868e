/*
 * Holds one revision row that joins a requirement's text fields and state with the data of a
 * version control commit, for binding in a view. Values arrive through CopyFromViewData, which
 * pushes each one through its property setter and refills the child collections, and they leave
 * through CopyToViewData. Most setters run Validate on a change, which re-runs the validator of
 * every property, and then raise the property's own name and "Item[]" so that bindings going
 * through the string indexer refresh too. The indexer maps property names onto the typed
 * properties and sends any other name to AdditionalValues. Child view models (the history entry,
 * the commit files and the additional rows) get this object as their parent and are reported
 * through GetChildren.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Objectif.Components.CoreComponent.CoreViewServices;

    /// <summary>
    /// Pairs this view model with RequirementsWithVersionControlCommitsRevisionViewData.
    /// CopyFromViewData and CopyToViewData cast their argument to that type, so passing view data
    /// of any other type throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(RequirementsWithVersionControlCommitsRevisionViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic, SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementsWithVersionControlCommitsRevisionViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Unlike the other properties, this one runs no validation and raises no change
        /// notification when set. Views are therefore not told about changes made in code. It is
        /// also not copied to or from view data and cannot be reached through the indexer.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Backing store for AdditionalChildRows and GetTreeGridChildRows. It is filled by AddChild
        /// under the name AdditionalChildRows and by CopyFromViewData, and GetChildren reports its
        /// items as children.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Inner, writable store behind VersionControlCommitFiles. It is changed only by
        /// CreateItemInVersionControlCommitFiles, RemoveItemFromVersionControlCommitFiles, AddChild
        /// and CopyFromViewData, and the read-only wrapper shows each of those changes.
        /// </summary>
        readonly ViewModelCollection<VersionControlCommitFileViewModel> _versionControlCommitFiles = new ViewModelCollection<VersionControlCommitFileViewModel>();
        /// <summary>
        /// Composite list built by InitSubElements. It is null until the constructor has run
        /// InitSubElements.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// InitSubElements replaces this list with a new instance, and no change notification is
        /// raised for SubElements when that happens. Code that keeps a reference to the old list is
        /// not told to switch to the new one.
        /// </summary>
        public ObservableCompositeList SubElements => _subElements;

        /// <summary>
        /// Wraps VersionControlCommitFiles in a fresh composite list. The wrapper must already be
        /// assigned when this runs, which is why the constructor creates it first. CopyFromViewData
        /// calls this again after the files have been reloaded.
        /// </summary>
        private void InitSubElements()
        {
            var versionControlCommitFiles = new ObservableCompositeList();
            versionControlCommitFiles.AddList(VersionControlCommitFiles);
            _subElements = versionControlCommitFiles;
        }

        private string _identifier;
        /// <summary>
        /// Shows the setter pattern that most properties here follow. An equal value returns at
        /// once, with no validation and no events. A new value is stored, then Validate re-runs
        /// every validator, and then both the property name and "Item[]" are raised. For example,
        /// setting "A" twice fires events only on the first assignment.
        /// </summary>
        public string Identifier
        {
            get { return _identifier; }
            set
            {
                // string == compares the text and not the reference, so assigning an equal string
                // from another instance changes nothing. Null and the empty string count as
                // different values.
                if (_identifier == value)
                    return;

                string _oldvalue = _identifier;
                _identifier = value;

                // Validation runs before the events are raised, so handlers that react to the
                // change already see the updated error state.
                Validate();
                FirePropertyChanged(nameof(Identifier));
                // "Item[]" is the change name that indexer bindings listen for. It makes a binding
                // such as this["Identifier"] read the new value.
                FirePropertyChanged("Item[]");
            }
        }

        private string _content;
        public string Content
        {
            get { return _content; }
            set
            {
                if (_content == value)
                    return;

                string _oldvalue = _content;
                _content = value;

                Validate();
                FirePropertyChanged(nameof(Content));
                FirePropertyChanged("Item[]");
            }
        }

        private string _sourceOther;
        public string SourceOther
        {
            get { return _sourceOther; }
            set
            {
                if (_sourceOther == value)
                    return;

                string _oldvalue = _sourceOther;
                _sourceOther = value;

                Validate();
                FirePropertyChanged(nameof(SourceOther));
                FirePropertyChanged("Item[]");
            }
        }

        private string _approachAndReason;
        public string ApproachAndReason
        {
            get { return _approachAndReason; }
            set
            {
                if (_approachAndReason == value)
                    return;

                string _oldvalue = _approachAndReason;
                _approachAndReason = value;

                Validate();
                FirePropertyChanged(nameof(ApproachAndReason));
                FirePropertyChanged("Item[]");
            }
        }

        private string _riskDescription;
        public string RiskDescription
        {
            get { return _riskDescription; }
            set
            {
                if (_riskDescription == value)
                    return;

                string _oldvalue = _riskDescription;
                _riskDescription = value;

                Validate();
                FirePropertyChanged(nameof(RiskDescription));
                FirePropertyChanged("Item[]");
            }
        }

        private string _riskEstimation;
        public string RiskEstimation
        {
            get { return _riskEstimation; }
            set
            {
                if (_riskEstimation == value)
                    return;

                string _oldvalue = _riskEstimation;
                _riskEstimation = value;

                Validate();
                FirePropertyChanged(nameof(RiskEstimation));
                FirePropertyChanged("Item[]");
            }
        }

        private string _procedures;
        public string Procedures
        {
            get { return _procedures; }
            set
            {
                if (_procedures == value)
                    return;

                string _oldvalue = _procedures;
                _procedures = value;

                Validate();
                FirePropertyChanged(nameof(Procedures));
                FirePropertyChanged("Item[]");
            }
        }

        private string _otherAcceptanceCriteria;
        public string OtherAcceptanceCriteria
        {
            get { return _otherAcceptanceCriteria; }
            set
            {
                if (_otherAcceptanceCriteria == value)
                    return;

                string _oldvalue = _otherAcceptanceCriteria;
                _otherAcceptanceCriteria = value;

                Validate();
                FirePropertyChanged(nameof(OtherAcceptanceCriteria));
                FirePropertyChanged("Item[]");
            }
        }

        private string _remarksToAcceptance;
        public string RemarksToAcceptance
        {
            get { return _remarksToAcceptance; }
            set
            {
                if (_remarksToAcceptance == value)
                    return;

                string _oldvalue = _remarksToAcceptance;
                _remarksToAcceptance = value;

                Validate();
                FirePropertyChanged(nameof(RemarksToAcceptance));
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// long values are compared by value. Setting the same workload again, for example 8 after
        /// 8, is a no-op.
        /// </summary>
        private long _plannedWorkload;
        public long PlannedWorkload
        {
            get { return _plannedWorkload; }
            set
            {
                if (_plannedWorkload == value)
                    return;

                long _oldvalue = _plannedWorkload;
                _plannedWorkload = value;

                Validate();
                FirePropertyChanged(nameof(PlannedWorkload));
                FirePropertyChanged("Item[]");
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;

                string _oldvalue = _name;
                _name = value;

                Validate();
                FirePropertyChanged(nameof(Name));
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// DateTime == compares only the ticks, not the Kind. A Utc value and a Local value with
        /// the same ticks count as equal, so the Kind is not updated and no event fires.
        /// </summary>
        private DateTime _timeStamp;
        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                if (_timeStamp == value)
                    return;

                DateTime _oldvalue = _timeStamp;
                _timeStamp = value;

                Validate();
                FirePropertyChanged(nameof(TimeStamp));
                FirePropertyChanged("Item[]");
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            set
            {
                if (_stereoTypeName == value)
                    return;

                string _oldvalue = _stereoTypeName;
                _stereoTypeName = value;

                Validate();
                FirePropertyChanged(nameof(StereoTypeName));
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// byte[] == compares references. A new array holding the same bytes still counts as a
        /// change and fires events, while changing bytes inside the stored array fires nothing.
        /// </summary>
        private byte[] _currentStateIcon;
        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            set
            {
                if (_currentStateIcon == value)
                    return;

                byte[] _oldvalue = _currentStateIcon;
                _currentStateIcon = value;

                Validate();
                FirePropertyChanged(nameof(CurrentStateIcon));
                FirePropertyChanged("Item[]");
            }
        }

        private string _currentStateName;
        public string CurrentStateName
        {
            get { return _currentStateName; }
            set
            {
                if (_currentStateName == value)
                    return;

                string _oldvalue = _currentStateName;
                _currentStateName = value;

                Validate();
                FirePropertyChanged(nameof(CurrentStateName));
                FirePropertyChanged("Item[]");
            }
        }

        private EntityId _stereoTypeId;
        /// <summary>
        /// Entity id setters have no early return. Validate and "Item[]" run on every assignment,
        /// even when the same id is assigned again.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId _oldvalue = _stereoTypeId;
                _stereoTypeId = value;

                Validate();
                // Traced cases: going from null to an id raises StereoTypeId. Going from an id to
                // the same id with another version does not raise it, because EqualsIgnoreVersion
                // matches. Going from null to null does not raise it. In all of these cases
                // "Item[]" is still raised below.
                if ((_oldvalue == null && _stereoTypeId != null) || (_oldvalue != null && !_oldvalue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        private EntityId _currentStateId;
        /// <summary>
        /// Follows the same unconditional pattern as StereoTypeId. The property name is raised only
        /// when the id differs while ignoring its version.
        /// </summary>
        public EntityId CurrentStateId
        {
            get { return _currentStateId; }
            set
            {
                EntityId _oldvalue = _currentStateId;
                _currentStateId = value;

                Validate();
                if ((_oldvalue == null && _currentStateId != null) || (_oldvalue != null && !_oldvalue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Compared like TimeStamp, so only a change in ticks counts as a change.
        /// </summary>
        private DateTime _date;
        public DateTime Date
        {
            get { return _date; }
            set
            {
                if (_date == value)
                    return;

                DateTime _oldvalue = _date;
                _date = value;

                Validate();
                FirePropertyChanged(nameof(Date));
                FirePropertyChanged("Item[]");
            }
        }

        private string _userName;
        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName == value)
                    return;

                string _oldvalue = _userName;
                _userName = value;

                Validate();
                FirePropertyChanged(nameof(UserName));
                FirePropertyChanged("Item[]");
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                    return;

                string _oldvalue = _description;
                _description = value;

                Validate();
                FirePropertyChanged(nameof(Description));
                FirePropertyChanged("Item[]");
            }
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy == value)
                    return;

                string _oldvalue = _stereoTypeHierarchy;
                _stereoTypeHierarchy = value;

                Validate();
                FirePropertyChanged(nameof(StereoTypeHierarchy));
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// A plain long property in the usual change-checked pattern. It is copied in both
        /// directions and indexed like the others, and it is separate from the EntityId that
        /// GetObservedEntityIds yields.
        /// </summary>
        private long _entityVersion;
        public long EntityVersion
        {
            get { return _entityVersion; }
            set
            {
                if (_entityVersion == value)
                    return;

                long _oldvalue = _entityVersion;
                _entityVersion = value;

                Validate();
                FirePropertyChanged(nameof(EntityVersion));
                FirePropertyChanged("Item[]");
            }
        }

        private string _commitUrl;
        public string CommitUrl
        {
            get { return _commitUrl; }
            set
            {
                if (_commitUrl == value)
                    return;

                string _oldvalue = _commitUrl;
                _commitUrl = value;

                Validate();
                FirePropertyChanged(nameof(CommitUrl));
                FirePropertyChanged("Item[]");
            }
        }

        private string _repositoryName;
        public string RepositoryName
        {
            get { return _repositoryName; }
            set
            {
                if (_repositoryName == value)
                    return;

                string _oldvalue = _repositoryName;
                _repositoryName = value;

                Validate();
                FirePropertyChanged(nameof(RepositoryName));
                FirePropertyChanged("Item[]");
            }
        }

        private string _author;
        public string Author
        {
            get { return _author; }
            set
            {
                if (_author == value)
                    return;

                string _oldvalue = _author;
                _author = value;

                Validate();
                FirePropertyChanged(nameof(Author));
                FirePropertyChanged("Item[]");
            }
        }

        private DateTime _commitTimeStamp;
        public DateTime CommitTimeStamp
        {
            get { return _commitTimeStamp; }
            set
            {
                if (_commitTimeStamp == value)
                    return;

                DateTime _oldvalue = _commitTimeStamp;
                _commitTimeStamp = value;

                Validate();
                FirePropertyChanged(nameof(CommitTimeStamp));
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// The single child history entry. The setter compares references and links a non-null
        /// value to this object as its parent.
        /// </summary>
        private ElementHistoryEntryViewModel _elementHistoryEntryView;
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            set
            {
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    if (_elementHistoryEntryView != null)
                    {
                        // The parent link is set only on the new value. Assigning null or a
                        // replacement leaves the earlier entry's parent link as it was.
                        _elementHistoryEntryView.SetParentViewModel(this);
                    }
                    Validate();
                    // Only the property name is raised here, not "Item[]", because the indexer has
                    // no case for this property.
                    FirePropertyChanged(nameof(ElementHistoryEntryView));
                }
            }
        }

        /// <summary>
        /// Holds the indexer entries whose names match no property. It stays null until
        /// CopyFromViewData assigns one or the indexer setter creates one.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            // Compares references, so assigning the same dictionary instance again fires nothing.
            // Only CopyFromViewData replaces the whole dictionary, and single entries are changed
            // through the indexer.
            private set
            {
                if (_additionalValues != value)
                {
                    Dictionary<string, object> _oldvalue = _additionalValues;
                    _additionalValues = value;

                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gives binding code access to every value by its name as a string. The getter looks in
        /// AdditionalValues first and then at the named properties, so a dictionary key that
        /// matches a property name hides that property on reads. For example, with
        /// AdditionalValues["Name"] = "X" and Name = "Y", this["Name"] returns "X". The setter
        /// checks property names first.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // With a dictionary present, a null index throws ArgumentNullException from
                // ContainsKey. Without a dictionary, a null index matches nothing and the getter
                // returns null.
                if ((_additionalValues != null) && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];

                // Value type properties such as PlannedWorkload, TimeStamp and Date come back
                // boxed as object.
                if (index == nameof(Identifier)) return Identifier;
                if (index == nameof(Content)) return Content;
                if (index == nameof(SourceOther)) return SourceOther;
                if (index == nameof(ApproachAndReason)) return ApproachAndReason;
                if (index == nameof(RiskDescription)) return RiskDescription;
                if (index == nameof(RiskEstimation)) return RiskEstimation;
                if (index == nameof(Procedures)) return Procedures;
                if (index == nameof(OtherAcceptanceCriteria)) return OtherAcceptanceCriteria;
                if (index == nameof(RemarksToAcceptance)) return RemarksToAcceptance;
                if (index == nameof(PlannedWorkload)) return PlannedWorkload;
                if (index == nameof(Name)) return Name;
                if (index == nameof(TimeStamp)) return TimeStamp;
                if (index == nameof(StereoTypeName)) return StereoTypeName;
                if (index == nameof(CurrentStateIcon)) return CurrentStateIcon;
                if (index == nameof(CurrentStateName)) return CurrentStateName;
                if (index == nameof(StereoTypeId)) return StereoTypeId;
                if (index == nameof(CurrentStateId)) return CurrentStateId;
                if (index == nameof(Date)) return Date;
                if (index == nameof(UserName)) return UserName;
                if (index == nameof(Description)) return Description;
                if (index == nameof(StereoTypeHierarchy)) return StereoTypeHierarchy;
                if (index == nameof(EntityVersion)) return EntityVersion;
                if (index == nameof(CommitUrl)) return CommitUrl;
                if (index == nameof(RepositoryName)) return RepositoryName;
                if (index == nameof(Author)) return Author;
                if (index == nameof(CommitTimeStamp)) return CommitTimeStamp;
                if (index == nameof(CommitMessage)) return CommitMessage;
                if (index == nameof(VersionControlCommitName)) return VersionControlCommitName;
                if (index == nameof(RevisionPointId)) return RevisionPointId;

                // Names that match no property and no dictionary key give null. This includes
                // IsExpanded, ElementHistoryEntryView and VersionControlCommitFiles.
                return null;
            }
            // Assigns through the typed setters, so a change validates and raises events as usual.
            // The casts have to match exactly, otherwise they throw: for example, a string passed
            // for PlannedWorkload throws InvalidCastException.
            set
            {
                if (index == nameof(Identifier))
                {
                    Identifier = (string)value;
                    return;
                }
                if (index == nameof(Content))
                {
                    Content = (string)value;
                    return;
                }
                if (index == nameof(SourceOther))
                {
                    SourceOther = (string)value;
                    return;
                }
                if (index == nameof(ApproachAndReason))
                {
                    ApproachAndReason = (string)value;
                    return;
                }
                if (index == nameof(RiskDescription))
                {
                    RiskDescription = (string)value;
                    return;
                }
                if (index == nameof(RiskEstimation))
                {
                    RiskEstimation = (string)value;
                    return;
                }
                if (index == nameof(Procedures))
                {
                    Procedures = (string)value;
                    return;
                }
                if (index == nameof(OtherAcceptanceCriteria))
                {
                    OtherAcceptanceCriteria = (string)value;
                    return;
                }
                if (index == nameof(RemarksToAcceptance))
                {
                    RemarksToAcceptance = (string)value;
                    return;
                }
                // Unboxing needs a boxed long. A boxed int throws InvalidCastException, and null
                // throws NullReferenceException.
                if (index == nameof(PlannedWorkload))
                {
                    PlannedWorkload = (long)value;
                    return;
                }
                if (index == nameof(Name))
                {
                    Name = (string)value;
                    return;
                }
                if (index == nameof(TimeStamp))
                {
                    TimeStamp = (DateTime)value;
                    return;
                }
                if (index == nameof(StereoTypeName))
                {
                    StereoTypeName = (string)value;
                    return;
                }
                if (index == nameof(CurrentStateIcon))
                {
                    // The cast keeps the array reference, so the property holds the caller's array
                    // itself and not a copy.
                    CurrentStateIcon = (byte[])value;
                    return;
                }
                if (index == nameof(CurrentStateName))
                {
                    CurrentStateName = (string)value;
                    return;
                }
                if (index == nameof(StereoTypeId))
                {
                    // EntityId is a class here, so null passes the cast and reaches the setter,
                    // which then raises "Item[]" but not StereoTypeId when the old value was also
                    // null.
                    StereoTypeId = (EntityId)value;
                    return;
                }
                if (index == nameof(CurrentStateId))
                {
                    CurrentStateId = (EntityId)value;
                    return;
                }
                if (index == nameof(Date))
                {
                    Date = (DateTime)value;
                    return;
                }
                if (index == nameof(UserName))
                {
                    UserName = (string)value;
                    return;
                }
                if (index == nameof(Description))
                {
                    Description = (string)value;
                    return;
                }
                if (index == nameof(StereoTypeHierarchy))
                {
                    StereoTypeHierarchy = (string)value;
                    return;
                }
                if (index == nameof(EntityVersion))
                {
                    EntityVersion = (long)value;
                    return;
                }
                if (index == nameof(CommitUrl))
                {
                    CommitUrl = (string)value;
                    return;
                }
                if (index == nameof(RepositoryName))
                {
                    RepositoryName = (string)value;
                    return;
                }
                if (index == nameof(Author))
                {
                    Author = (string)value;
                    return;
                }
                if (index == nameof(CommitTimeStamp))
                {
                    CommitTimeStamp = (DateTime)value;
                    return;
                }
                if (index == nameof(CommitMessage))
                {
                    CommitMessage = (string)value;
                    return;
                }
                if (index == nameof(VersionControlCommitName))
                {
                    VersionControlCommitName = (string)value;
                    return;
                }
                if (index == nameof(RevisionPointId))
                {
                    RevisionPointId = (EntityId)value;
                    return;
                }

                // Any name not matched above goes into AdditionalValues, adding a new key or
                // replacing an existing one. Only "Item[]" is raised; no AdditionalValues change
                // is raised, because the dictionary instance stays the same once it exists.
                (_additionalValues ??= new Dictionary<string, object>())[index] = value;

                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Each read returns a new read-only wrapper over the same inner collection. The contents
        /// stay live, but two reads do not return the same instance.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);

        /// <summary>
        /// Returns a snapshot list made only of the additional rows. Commit files and the history
        /// entry are left out, and later changes to the rows do not show in a list already
        /// returned.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var result = new List<ViewModel>();
            result.AddRange(_additionalChildRows.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// The order here matters: InitSubElements reads VersionControlCommitFiles, so the wrapper
        /// has to be created first.
        /// </summary>
        public RequirementsWithVersionControlCommitsRevisionViewModel()
        {
            #region Init derived commands

            VersionControlCommitFiles = new ReadOnlyObservableCollection<VersionControlCommitFileViewModel>(_versionControlCommitFiles);
            InitSubElements();
            #endregion
        }

        /// <summary>
        /// Every setter that runs validation calls this method, so each single property change
        /// re-evaluates all validators. CopyFromViewData therefore runs it once for each assignment
        /// that triggers validation.
        /// </summary>
        protected override void Validate()
        {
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
            ValidateDate();
            ValidateUserName();
            ValidateDescription();
            ValidateStereoTypeHierarchy();
            ValidateEntityVersion();
            ValidateCommitUrl();
            ValidateRepositoryName();
            ValidateAuthor();
            ValidateCommitTimeStamp();
            ValidateElementHistoryEntryView();
            ValidateAdditionalValues();
            ValidateVersionControlCommitFiles();
            ValidateIsExpanded();
            #region Validate own commands

            ValidateCommitMessage();
            ValidateVersionControlCommitName();
            ValidateRevisionPointId();
            #endregion
        }

        /// <summary>
        /// Each validator passes a null message under its property's key, as a string literal.
        /// Renaming a property does not update that literal, so the key has to be changed by hand
        /// to stay aligned.
        /// </summary>
        private void ValidateIdentifier()
        {
            string errorMessage = null;
            SetValidationError("Identifier", errorMessage);
        }

        private void ValidateContent()
        {
            string errorMessage = null;
            SetValidationError("Content", errorMessage);
        }

        private void ValidateSourceOther()
        {
            string errorMessage = null;
            SetValidationError("SourceOther", errorMessage);
        }

        private void ValidateApproachAndReason()
        {
            string errorMessage = null;
            SetValidationError("ApproachAndReason", errorMessage);
        }

        private void ValidateRiskDescription()
        {
            string errorMessage = null;
            SetValidationError("RiskDescription", errorMessage);
        }

        private void ValidateRiskEstimation()
        {
            string errorMessage = null;
            SetValidationError("RiskEstimation", errorMessage);
        }

        private void ValidateProcedures()
        {
            string errorMessage = null;
            SetValidationError("Procedures", errorMessage);
        }

        private void ValidateOtherAcceptanceCriteria()
        {
            string errorMessage = null;
            SetValidationError("OtherAcceptanceCriteria", errorMessage);
        }

        private void ValidateRemarksToAcceptance()
        {
            string errorMessage = null;
            SetValidationError("RemarksToAcceptance", errorMessage);
        }

        /// <summary>
        /// The key is the property name even though the value is a long, so a rule added here
        /// should set errorMessage before the call.
        /// </summary>
        private void ValidatePlannedWorkload()
        {
            string errorMessage = null;
            SetValidationError("PlannedWorkload", errorMessage);
        }

        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        private void ValidateTimeStamp()
        {
            string errorMessage = null;
            SetValidationError("TimeStamp", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        /// <summary>
        /// The value is a byte array, so a rule here would have to handle a null icon as well as an
        /// empty array.
        /// </summary>
        private void ValidateCurrentStateIcon()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateIcon", errorMessage);
        }

        private void ValidateCurrentStateName()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateName", errorMessage);
        }

        /// <summary>
        /// Runs on every StereoTypeId assignment, including those that raise no StereoTypeId event
        /// because only the version differs.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateCurrentStateId()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateId", errorMessage);
        }

        private void ValidateDate()
        {
            string errorMessage = null;
            SetValidationError("Date", errorMessage);
        }

        private void ValidateUserName()
        {
            string errorMessage = null;
            SetValidationError("UserName", errorMessage);
        }

        private void ValidateDescription()
        {
            string errorMessage = null;
            SetValidationError("Description", errorMessage);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        private void ValidateEntityVersion()
        {
            string errorMessage = null;
            SetValidationError("EntityVersion", errorMessage);
        }

        private void ValidateCommitUrl()
        {
            string errorMessage = null;
            SetValidationError("CommitUrl", errorMessage);
        }

        private void ValidateRepositoryName()
        {
            string errorMessage = null;
            SetValidationError("RepositoryName", errorMessage);
        }

        private void ValidateAuthor()
        {
            string errorMessage = null;
            SetValidationError("Author", errorMessage);
        }

        private void ValidateCommitTimeStamp()
        {
            string errorMessage = null;
            SetValidationError("CommitTimeStamp", errorMessage);
        }

        /// <summary>
        /// Covers the child reference only. The entry's own fields are validated by that child view
        /// model, not here.
        /// </summary>
        private void ValidateElementHistoryEntryView()
        {
            string errorMessage = null;
            SetValidationError("ElementHistoryEntryView", errorMessage);
        }

        /// <summary>
        /// Reports under the dictionary's key only. The entries that the indexer stores are not
        /// checked one by one.
        /// </summary>
        private void ValidateAdditionalValues()
        {
            string errorMessage = null;
            SetValidationError("AdditionalValues", errorMessage);
        }

        /// <summary>
        /// Returns, in this order, the base children, then the history entry, then every commit
        /// file, then every additional row.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();

            // Added even when no history entry is set, so the list then contains a null element at
            // this position.
            result.Add(_elementHistoryEntryView);
            result.AddRange(_versionControlCommitFiles.Cast<ViewModel>());
            result.AddRange(_additionalChildRows.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Sends a child to its slot by the name of the property it belongs to. Names that are not
        /// known here go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ElementHistoryEntryView))
            {
                // Assigns the field directly and skips the property setter, so no validation runs
                // and no ElementHistoryEntryView event fires. A child of another type throws
                // InvalidCastException.
                _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
            }
            else if (propertyName == nameof(VersionControlCommitFiles))
            {
                // Uses the single-argument Add, while CreateItemInVersionControlCommitFiles uses
                // Add(this, newItem). The parent link for this route is set below instead.
                _versionControlCommitFiles.Add((VersionControlCommitFileViewModel)childViewModel);
            }
            else if (propertyName == nameof(AdditionalChildRows))
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for every route, including the base class route, so each added child ends up
            // pointing to this view model.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads the state from view data through the setters. Each changed value validates and
        /// fires its events, while equal values are skipped, except the entity ids, which always
        /// run validation. The child collections are then refilled, the sub-elements list is
        /// rebuilt, and the commit files are cached.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var requirementsWithVersionControlCommitsRevisionViewData = (RequirementsWithVersionControlCommitsRevisionViewData)viewData;
            Identifier = requirementsWithVersionControlCommitsRevisionViewData.Identifier;
            Content = requirementsWithVersionControlCommitsRevisionViewData.Content;
            SourceOther = requirementsWithVersionControlCommitsRevisionViewData.SourceOther;
            ApproachAndReason = requirementsWithVersionControlCommitsRevisionViewData.ApproachAndReason;
            RiskDescription = requirementsWithVersionControlCommitsRevisionViewData.RiskDescription;
            RiskEstimation = requirementsWithVersionControlCommitsRevisionViewData.RiskEstimation;
            Procedures = requirementsWithVersionControlCommitsRevisionViewData.Procedures;
            OtherAcceptanceCriteria = requirementsWithVersionControlCommitsRevisionViewData.OtherAcceptanceCriteria;
            RemarksToAcceptance = requirementsWithVersionControlCommitsRevisionViewData.RemarksToAcceptance;
            PlannedWorkload = requirementsWithVersionControlCommitsRevisionViewData.PlannedWorkload;
            Name = requirementsWithVersionControlCommitsRevisionViewData.Name;
            TimeStamp = requirementsWithVersionControlCommitsRevisionViewData.TimeStamp;
            StereoTypeName = requirementsWithVersionControlCommitsRevisionViewData.StereoTypeName;
            CurrentStateIcon = requirementsWithVersionControlCommitsRevisionViewData.CurrentStateIcon;
            CurrentStateName = requirementsWithVersionControlCommitsRevisionViewData.CurrentStateName;
            // Entity id setters run Validate and raise "Item[]" on every load, even when the id
            // has not changed.
            StereoTypeId = requirementsWithVersionControlCommitsRevisionViewData.StereoTypeId;
            CurrentStateId = requirementsWithVersionControlCommitsRevisionViewData.CurrentStateId;
            Date = requirementsWithVersionControlCommitsRevisionViewData.Date;
            UserName = requirementsWithVersionControlCommitsRevisionViewData.UserName;
            Description = requirementsWithVersionControlCommitsRevisionViewData.Description;
            StereoTypeHierarchy = requirementsWithVersionControlCommitsRevisionViewData.StereoTypeHierarchy;
            EntityVersion = requirementsWithVersionControlCommitsRevisionViewData.EntityVersion;
            CommitUrl = requirementsWithVersionControlCommitsRevisionViewData.CommitUrl;
            RepositoryName = requirementsWithVersionControlCommitsRevisionViewData.RepositoryName;
            Author = requirementsWithVersionControlCommitsRevisionViewData.Author;
            CommitTimeStamp = requirementsWithVersionControlCommitsRevisionViewData.CommitTimeStamp;
            CommitMessage = requirementsWithVersionControlCommitsRevisionViewData.CommitMessage;
            VersionControlCommitName = requirementsWithVersionControlCommitsRevisionViewData.VersionControlCommitName;
            RevisionPointId = requirementsWithVersionControlCommitsRevisionViewData.RevisionPointId;
            // A history entry in the view data gets a view model from GetOrCreate with this object
            // as owner. A missing entry sets null, which leaves any earlier entry's parent link
            // untouched.
            ElementHistoryEntryView = requirementsWithVersionControlCommitsRevisionViewData.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, requirementsWithVersionControlCommitsRevisionViewData.ElementHistoryEntryView) : null;
            // The collections are refilled before InitSubElements runs, so the rebuilt composite
            // list wraps the reloaded files.
            _versionControlCommitFiles.CopyFromViewDataCollection(this, requirementsWithVersionControlCommitsRevisionViewData.VersionControlCommitFiles);
            _additionalChildRows.CopyFromViewDataCollection(this, requirementsWithVersionControlCommitsRevisionViewData.AdditionalChildRows);
            // Takes the view data's dictionary as it is returned. Because the setter compares
            // references, getting the same instance back again fires nothing.
            AdditionalValues = requirementsWithVersionControlCommitsRevisionViewData.AdditionalValues;
            // Creates a new SubElements instance without raising a change event for it.
            InitSubElements();

            // Only the commit files are put in the view model cache here. The history entry and
            // the additional rows are not.
            foreach (var versionControlCommitFile in _versionControlCommitFiles)
            {
                ViewModelCache.CacheViewModel(versionControlCommitFile);
            }
        }

        /// <summary>
        /// Writes the state back into the given view data, property by property, in the same order
        /// as CopyFromViewData. IsExpanded and SubElements are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var requirementsWithVersionControlCommitsRevisionViewData = (RequirementsWithVersionControlCommitsRevisionViewData)viewData;
            requirementsWithVersionControlCommitsRevisionViewData.Identifier = Identifier;
            requirementsWithVersionControlCommitsRevisionViewData.Content = Content;
            requirementsWithVersionControlCommitsRevisionViewData.SourceOther = SourceOther;
            requirementsWithVersionControlCommitsRevisionViewData.ApproachAndReason = ApproachAndReason;
            requirementsWithVersionControlCommitsRevisionViewData.RiskDescription = RiskDescription;
            requirementsWithVersionControlCommitsRevisionViewData.RiskEstimation = RiskEstimation;
            requirementsWithVersionControlCommitsRevisionViewData.Procedures = Procedures;
            requirementsWithVersionControlCommitsRevisionViewData.OtherAcceptanceCriteria = OtherAcceptanceCriteria;
            requirementsWithVersionControlCommitsRevisionViewData.RemarksToAcceptance = RemarksToAcceptance;
            requirementsWithVersionControlCommitsRevisionViewData.PlannedWorkload = PlannedWorkload;
            requirementsWithVersionControlCommitsRevisionViewData.Name = Name;
            requirementsWithVersionControlCommitsRevisionViewData.TimeStamp = TimeStamp;
            requirementsWithVersionControlCommitsRevisionViewData.StereoTypeName = StereoTypeName;
            requirementsWithVersionControlCommitsRevisionViewData.CurrentStateIcon = CurrentStateIcon;
            requirementsWithVersionControlCommitsRevisionViewData.CurrentStateName = CurrentStateName;
            requirementsWithVersionControlCommitsRevisionViewData.StereoTypeId = StereoTypeId;
            requirementsWithVersionControlCommitsRevisionViewData.CurrentStateId = CurrentStateId;
            requirementsWithVersionControlCommitsRevisionViewData.Date = Date;
            requirementsWithVersionControlCommitsRevisionViewData.UserName = UserName;
            requirementsWithVersionControlCommitsRevisionViewData.Description = Description;
            requirementsWithVersionControlCommitsRevisionViewData.StereoTypeHierarchy = StereoTypeHierarchy;
            requirementsWithVersionControlCommitsRevisionViewData.EntityVersion = EntityVersion;
            requirementsWithVersionControlCommitsRevisionViewData.CommitUrl = CommitUrl;
            requirementsWithVersionControlCommitsRevisionViewData.RepositoryName = RepositoryName;
            requirementsWithVersionControlCommitsRevisionViewData.Author = Author;
            requirementsWithVersionControlCommitsRevisionViewData.CommitTimeStamp = CommitTimeStamp;
            requirementsWithVersionControlCommitsRevisionViewData.CommitMessage = CommitMessage;
            requirementsWithVersionControlCommitsRevisionViewData.VersionControlCommitName = VersionControlCommitName;
            requirementsWithVersionControlCommitsRevisionViewData.RevisionPointId = RevisionPointId;
            // The history entry is converted through its own GetViewData, and a missing entry is
            // written as null.
            requirementsWithVersionControlCommitsRevisionViewData.ElementHistoryEntryView = ElementHistoryEntryView != null ? ElementHistoryEntryView.GetViewData<ElementHistoryEntryViewData>() : null;
            // The file collection is turned into a view data collection. AdditionalChildRows has
            // no counterpart here and is not written back.
            requirementsWithVersionControlCommitsRevisionViewData.VersionControlCommitFiles = _versionControlCommitFiles.GetViewDataCollection<VersionControlCommitFileViewData>();
            // Hands over the dictionary reference that this object holds, including any entries
            // the indexer has added since it was loaded.
            requirementsWithVersionControlCommitsRevisionViewData.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Lazily yields this object's own EntityId followed by the three referenced ids, leaving
        /// out any that are null. For example, with EntityId and StereoTypeId set and the other two
        /// null, it yields two ids. Ids of children are not included.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (StereoTypeId != null)
                yield return StereoTypeId;

            if (CurrentStateId != null)
                yield return CurrentStateId;

            if (RevisionPointId != null)
                yield return RevisionPointId;
        }

        /// <summary>
        /// Assigned once in the constructor and never replaced afterwards, so bindings can keep
        /// this reference.
        /// </summary>
        public ReadOnlyObservableCollection<VersionControlCommitFileViewModel> VersionControlCommitFiles { get; private set; }

        /// <summary>
        /// Creates a new item for the collection VersionControlCommitFiles.
        /// </summary>
        /// <param name="localInitialization">Flag if the item should be initialized for local creation or not.</param>
        /// <returns>The newly created item.</returns>
        public VersionControlCommitFileViewModel CreateItemInVersionControlCommitFiles(bool localInitialization)
        {
            // Both branches add the new item through Add(this, newItem) and return it to the
            // caller for further setup.
            VersionControlCommitFileViewModel newItem;
            if (localInitialization)
            {
                newItem = new VersionControlCommitFileViewModel();
                // Local initialization passes this object's EntityId and this object itself to the
                // new item.
                newItem.InitNew(EntityId, this);
            }
            else
            {
                // The other branch leaves construction to ViewModelService, with this object
                // passed as owner.
                newItem = ViewModelService.InitViewModel<VersionControlCommitFileViewModel>(this, 0, null);
            }
            // The item is added to the inner collection, so VersionControlCommitFiles and
            // GetChildren include it straight away.
            _versionControlCommitFiles.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Removes the given item from the collection VersionControlCommitFiles.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        public void RemoveItemFromVersionControlCommitFiles(VersionControlCommitFileViewModel item)
        {
            // Removes the item from the inner collection. The read-only wrapper shows the removal,
            // and GetChildren stops reporting the item.
            _versionControlCommitFiles.Remove(item);
        }

        #region Component Extensions

        /// <summary>
        /// Returns a list with one element, the history entry's EntityId, when an entry is set, and
        /// an empty list otherwise. With no entry, for example, the result has 0 items.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (ElementHistoryEntryView != null)
            {
                return new List<EntityId>() { ElementHistoryEntryView.EntityId };
            }
            return new List<EntityId>();
        }

        /// <summary>
        /// Validates the collection under its own key. The individual files are not checked here.
        /// </summary>
        private void ValidateVersionControlCommitFiles()
        {
            string errorMessage = null;
            SetValidationError("VersionControlCommitFiles", errorMessage);
        }

        #endregion

        #region Custom Code

        #region Properties

        /// <summary>
        /// Follows the usual change-checked string pattern. It can be reached through the indexer
        /// and is copied in both directions with the view data.
        /// </summary>
        private string _commitMessage;
        /// <summary>
        /// The model class property CommitMessage.
        /// </summary>
        public string CommitMessage
        {
            get { return _commitMessage; }
            set
            {
                if (_commitMessage == value)
                    return;

                string _oldvalue = _commitMessage;
                _commitMessage = value;

                Validate();
                FirePropertyChanged(nameof(CommitMessage));
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Same pattern as CommitMessage. It is loaded and saved alongside CommitMessage and
        /// RevisionPointId.
        /// </summary>
        private string _versionControlCommitName;
        /// <summary>
        /// The model class property VersionControlCommitName.
        /// </summary>
        public string VersionControlCommitName
        {
            get { return _versionControlCommitName; }
            set
            {
                if (_versionControlCommitName == value)
                    return;

                string _oldvalue = _versionControlCommitName;
                _versionControlCommitName = value;

                Validate();
                FirePropertyChanged(nameof(VersionControlCommitName));
                FirePropertyChanged("Item[]");
            }
        }

        #endregion

        #region Property Validations

        /// <summary>
        /// The IsExpanded setter does not call Validate, so this runs only when some other property
        /// triggers validation.
        /// </summary>
        private void ValidateIsExpanded()
        {
            string errorMessage = null;
            SetValidationError("IsExpanded", errorMessage);
        }

        private void ValidateCommitMessage()
        {
            string errorMessage = null;
            SetValidationError("CommitMessage", errorMessage);
        }

        private void ValidateVersionControlCommitName()
        {
            string errorMessage = null;
            SetValidationError("VersionControlCommitName", errorMessage);
        }

        #endregion

        /// <summary>
        /// Follows the entity id pattern: no early return, and the name event fires only when the
        /// id changes while ignoring its version. GetObservedEntityIds also yields this id when it
        /// is set.
        /// </summary>
        private EntityId _revisionPointId;
        /// <summary>
        /// The model class property RevisionPointId.
        /// </summary>
        public EntityId RevisionPointId
        {
            get { return _revisionPointId; }
            set
            {
                EntityId _oldvalue = _revisionPointId;
                _revisionPointId = value;

                Validate();
                // Going from an id to null calls EqualsIgnoreVersion with null, and the name event
                // depends on what that call returns.
                if ((_oldvalue == null && _revisionPointId != null) || (_oldvalue != null && !_oldvalue.EqualsIgnoreVersion(_revisionPointId)))
                {
                    FirePropertyChanged(nameof(RevisionPointId));
                }
                FirePropertyChanged("Item[]");
            }
        }


        private void ValidateVersionControlCommitId()
        {
            string errorMessage = null;
            SetValidationError("VersionControlCommitId", errorMessage);
        }

        #region Property Validations

        /// <summary>
        /// Runs on every RevisionPointId assignment, because that setter never returns early.
        /// </summary>
        private void ValidateRevisionPointId()
        {
            string errorMessage = null;
            SetValidationError("RevisionPointId", errorMessage);
        }

        #endregion

        #endregion Custom Code

    }
}
