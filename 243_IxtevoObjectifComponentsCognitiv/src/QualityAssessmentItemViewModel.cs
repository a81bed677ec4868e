/*
 * Holds one assessed element for display: its name, identifiers, stereotype and state, plus the
 * wording findings reported for its name and description, and a child list of similar elements.
 * Data arrives through CopyFromViewData from a QualityAssessmentItemViewData, and CopyToViewData
 * writes back only the name, Uuid, time stamp and similar elements. Most public setters run
 * Validate and then raise a change notification. The analysis setters discard new values once
 * ViewModelWasSynchronizedAtLeastOnce is true, so the findings keep their first loaded values.
 * Read-only properties combine these fields into localized info texts and visibility flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    /// <summary>
    /// Binds this view model to QualityAssessmentItemViewData, and CopyFromViewData and
    /// CopyToViewData cast to that type, so passing another view data type throws
    /// InvalidCastException. Extends ValidatingViewModel, whose SetValidationError is fed by the
    /// per-property validators below.
    /// </summary>
    [ViewModel(typeof(QualityAssessmentItemViewData))]
	
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class QualityAssessmentItemViewModel : ValidatingViewModel
    {
		#region Properties

        private String _name;
        public String Name
        {
            get
            {
                return _name;
            }
            // The new value is stored and Validate runs before FirePropertyChanged, so a listener
            // reacting to the notification already sees the updated validation state.
            set
            {
                // String != compares by value, so assigning an equal string skips both validation
                // and notification.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                FirePropertyChanged("Name");
                }
            }
        }

        private Guid _uuid;
        public Guid Uuid
        {
            get
            {
                return _uuid;
            }
            // Same pattern as Name: validate, then notify, and only when the Guid actually
            // differs.
            set
            {
                if (_uuid != value)
                {
                    var oldValue = _uuid;
                    _uuid = value;
                    Validate();
                FirePropertyChanged("Uuid");
                }
            }
        }

        private String _stereoTypeName;
        public String StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // Only code in this assembly can assign the value, in practice CopyFromViewData.
            // Unlike Name, the setter does not call Validate.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private byte[] _currentStateIcon;
        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }
            // A byte array is compared by reference, so a new array with identical content still
            // counts as a change and raises a notification. DominantStateColor is not recomputed
            // here, only at the end of CopyFromViewData.
            internal set
            {
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                FirePropertyChanged("CurrentStateIcon");
                }
            }
        }

        private String _currentStateName;
        public String CurrentStateName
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
                FirePropertyChanged("CurrentStateName");
                }
            }
        }

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // The field is always overwritten, but the notification fires only when the id changes
            // ignoring its version. Null to null fires nothing, null to an id fires, and a change
            // in version alone is stored silently.
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private EntityId _currentStateId;
        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            // Same rule as StereoTypeId: always stored, and notified only when the id differs from
            // the old one ignoring its version.
            internal set
            {
                var oldValue = _currentStateId;
                _currentStateId = value;
                if ((oldValue == null && _currentStateId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged("CurrentStateId");
                }
            }
        }

        private DateTime _timeStamp;
        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            // DateTime comparison is by value, so re-assigning the same instant causes no
            // validation or notification.
            set
            {
                if (_timeStamp != value)
                {
                    var oldValue = _timeStamp;
                    _timeStamp = value;
                    Validate();
                FirePropertyChanged("TimeStamp");
                }
            }
        }

        private String _identifier;
        public String Identifier
        {
            get
            {
                return _identifier;
            }
            // Internal and unvalidated, like the other display fields filled from view data.
            internal set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                FirePropertyChanged("Identifier");
                }
            }
        }

        private String _qualifiedTechnicalName;
        public String QualifiedTechnicalName
        {
            get
            {
                return _qualifiedTechnicalName;
            }
            // Filled from view data only; a change notifies listeners without running Validate.
            internal set
            {
                if (_qualifiedTechnicalName != value)
                {
                    _qualifiedTechnicalName = value;
                FirePropertyChanged("QualifiedTechnicalName");
                }
            }
        }

        /// <summary>
        /// Backing store for the similar elements. Every change goes through this collection via
        /// CreateItemInSimilarElements, RemoveItemFromSimilarElements, AddChild or
        /// CopyFromViewData, and the public property only wraps it.
        /// </summary>
        readonly ViewModelCollection<QualityAssessmentSimilarityItemViewModel> _similarElements = new ViewModelCollection<QualityAssessmentSimilarityItemViewModel>();
        /// <summary>
        /// Read-only wrapper over _similarElements, created once in the constructor. It reflects
        /// later changes to the backing collection, but consumers cannot add or remove through it.
        /// </summary>
        public ReadOnlyObservableCollection<QualityAssessmentSimilarityItemViewModel> SimilarElements
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a similar-element child, adds it to the collection and returns it. With
        /// localInitialization the child is built and initialised here with this item's EntityId
        /// and this as parent; otherwise ViewModelService builds it with this as parent.
        /// </summary>
        public QualityAssessmentSimilarityItemViewModel CreateItemInSimilarElements(bool localInitialization)
        {
            QualityAssessmentSimilarityItemViewModel newItem;
            if (localInitialization)
            {
                newItem = new QualityAssessmentSimilarityItemViewModel();
                // InitNew receives this item's EntityId and this instance, linking the new child
                // to this item before it enters the collection.
                newItem.InitNew(this.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<QualityAssessmentSimilarityItemViewModel>(this);
            }

            // Added through the overload that also takes this view model, unlike AddChild, which
            // uses the single-argument Add and sets the parent separately.
            _similarElements.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromSimilarElements(QualityAssessmentSimilarityItemViewModel item)
        {
            // Removes the given child from the backing collection; the read-only SimilarElements
            // view shows the removal.
            _similarElements.Remove(item);
        }

		#endregion Properties

        /// <summary>
        /// The wrapper must exist before any consumer reads SimilarElements, so it is created here
        /// instead of lazily.
        /// </summary>
        public QualityAssessmentItemViewModel()
        {
			SimilarElements = new ReadOnlyObservableCollection<QualityAssessmentSimilarityItemViewModel>(_similarElements);
		}

		
		#region Methods


        /// <summary>
        /// Starts from the base children and appends every similar element, so code that walks the
        /// tree through GetChildren also reaches these items.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange( _similarElements.Cast<ViewModel>() );
            return children;
        }

        /// <summary>
        /// Routes a child by the name of the property it belongs to: "SimilarElements" goes into
        /// the backing collection, and any other name goes to the base implementation.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
            case "SimilarElements":
                // The cast throws InvalidCastException if a child of another type arrives under
                // "SimilarElements".
                _similarElements.Add((QualityAssessmentSimilarityItemViewModel)childViewModel);
                break;

            default:
                base.AddChild(childViewModel, propertyName);
                break;
            }

            // Runs after either branch, so every child added this way gets this instance as its
            // parent, including children the base class handles.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads all state from the view data. Order matters: HasInconsistentPercentageScore is
        /// copied before SimilaritySearchString, whose setter can overwrite it, and
        /// DominantStateColor is computed last from the icon assigned above.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var qualityAssessmentItemInfoViewData = (QualityAssessmentItemViewData)viewData;

            // Name, Uuid and TimeStamp each call Validate when they change, so a full load can run
            // Validate several times.
            Name = qualityAssessmentItemInfoViewData.Name;
            Uuid = qualityAssessmentItemInfoViewData.Uuid;
            StereoTypeName = qualityAssessmentItemInfoViewData.StereoTypeName;
            CurrentStateIcon = qualityAssessmentItemInfoViewData.CurrentStateIcon;
            CurrentStateName = qualityAssessmentItemInfoViewData.CurrentStateName;
            StereoTypeId = qualityAssessmentItemInfoViewData.StereoTypeId;
            CurrentStateId = qualityAssessmentItemInfoViewData.CurrentStateId;
            TimeStamp = qualityAssessmentItemInfoViewData.TimeStamp;
            Identifier = qualityAssessmentItemInfoViewData.Identifier;
            QualifiedTechnicalName = qualityAssessmentItemInfoViewData.QualifiedTechnicalName;

            // Set before SimilaritySearchString on purpose. If the search string changes after the
            // first synchronization, its setter forces this flag to true. Once the flag is true,
            // its own setter keeps it true.
            HasInconsistentPercentageScore = qualityAssessmentItemInfoViewData.HasInconsistentPercentageScore;
            SimilaritySearchString = qualityAssessmentItemInfoViewData.SimilaritySearchString;
            // From here the analysis setters keep their old values once
            // ViewModelWasSynchronizedAtLeastOnce is true. Only the first load fills them, except
            // RewordingSuggestions and RefinementSuggestions, which always take the new value.
            SubClauses = qualityAssessmentItemInfoViewData.SubClauses;
            Conjunctions = qualityAssessmentItemInfoViewData.Conjunctions;
            FuzzyWords = qualityAssessmentItemInfoViewData.FuzzyWords;
            UnknownEntities = qualityAssessmentItemInfoViewData.UnknownEntities;
            ModalVerb = qualityAssessmentItemInfoViewData.ModalVerb;
            IsPassiveSentence = qualityAssessmentItemInfoViewData.IsPassiveSentence;
            SentenceExtent = qualityAssessmentItemInfoViewData.SentenceExtent;
            RewordingSuggestions = qualityAssessmentItemInfoViewData.RewordingSuggestions;
            RefinementSuggestions = qualityAssessmentItemInfoViewData.RefinementSuggestions;
            Description = qualityAssessmentItemInfoViewData.Description;
            NameContainsErrors = qualityAssessmentItemInfoViewData.NameContainsErrors;
            NameImproved = qualityAssessmentItemInfoViewData.NameImproved;
            DescriptionContradictions = qualityAssessmentItemInfoViewData.DescriptionContradictions;
            DescriptionContainsErrors = qualityAssessmentItemInfoViewData.DescriptionContainsErrors;
            DescriptionPassivePercentage = qualityAssessmentItemInfoViewData.DescriptionPassivePercentage;
            DescriptionIsShort = qualityAssessmentItemInfoViewData.DescriptionIsShort;
            DescriptionUnknownEntities = qualityAssessmentItemInfoViewData.DescriptionUnknownEntities;
            IncompleteList = qualityAssessmentItemInfoViewData.IncompleteList;
            // Rebuilds the child collection from the view data's similar elements, with this as
            // owning view model.
            _similarElements.CopyFromViewDataCollection( this, qualityAssessmentItemInfoViewData.SimilarElements );

            // The icon bytes have just been assigned, so the colour derived from them matches the
            // current state icon.
            DominantStateColor = ImageService.GetDominantColorBitwise(CurrentStateIcon);
        }

        /// <summary>
        /// Yields this item's own id, its stereotype id and its current state id, each only when
        /// not null, so zero to three ids are returned. The ids are read when the sequence is
        /// enumerated, not when the method is called.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (StereoTypeId != null)
                yield return StereoTypeId;

            if (CurrentStateId != null)
                yield return CurrentStateId;
        }

        /// <summary>
        /// Runs every per-property validator in turn. Each one passes a null message to
        /// SetValidationError for its property, so a full Validate leaves no validation message on
        /// any of these properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();

            ValidateUuid();

            ValidateStereoTypeName();

            ValidateCurrentStateIcon();

            ValidateCurrentStateName();

            ValidateStereoTypeId();

            ValidateCurrentStateId();

            ValidateTimeStamp();

            ValidateIdentifier();

            ValidateQualifiedTechnicalName();

            ValidateSimilarElements();

            ValidateDominantStateColor();

            ValidateOutputViewModel();

            ValidateHasInconsistentPercentageScore();

            ValidateSimilaritySearchString();

            ValidateSubClauses();

            ValidateConjunctions();

            ValidateFuzzyWords();

            ValidateUnknownEntities();

            ValidateModalVerb();

            ValidateIsPassiveSentence();

            ValidateSentenceExtent();

            ValidateRewordingSuggestions();

            ValidateRefinementSuggestions();

            ValidateDescription();

            ValidateNameContainsErrors();

            ValidateNameImproved();

            ValidateDescriptionContradictions();

            ValidateDescriptionContainsErrors();

            ValidateDescriptionPassivePercentage();

            ValidateDescriptionIsShort();

            ValidateDescriptionUnknownEntities();

            ValidateIncompleteList();

        }

        /// <summary>
        /// Same pattern as the other validators: a null error for the property name given.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;

            SetValidationError("Name", validationError);
        }

        private void ValidateUuid()
        {
            string validationError = null;

            SetValidationError("Uuid", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;

            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateCurrentStateIcon()
        {
            string validationError = null;

            SetValidationError("CurrentStateIcon", validationError);
        }

        private void ValidateCurrentStateName()
        {
            string validationError = null;

            SetValidationError("CurrentStateName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;

            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateCurrentStateId()
        {
            string validationError = null;

            SetValidationError("CurrentStateId", validationError);
        }

        private void ValidateTimeStamp()
        {
            string validationError = null;

            SetValidationError("TimeStamp", validationError);
        }

        private void ValidateIdentifier()
        {
            string validationError = null;

            SetValidationError("Identifier", validationError);
        }

        private void ValidateQualifiedTechnicalName()
        {
            string validationError = null;

            SetValidationError("QualifiedTechnicalName", validationError);
        }

        private void ValidateSimilarElements()
        {
            string validationError = null;

            SetValidationError("SimilarElements", validationError);
        }


		
		/// <summary>
		/// Writes back only Name, Uuid, TimeStamp and the similar elements. Every other property
		/// here is filled only from view data and stays unchanged in the target.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var qualityAssessmentItemInfoViewData = (QualityAssessmentItemViewData)viewData;		
			qualityAssessmentItemInfoViewData.Name = this.Name;
			qualityAssessmentItemInfoViewData.Uuid = this.Uuid;
			qualityAssessmentItemInfoViewData.TimeStamp = this.TimeStamp;
			// Builds a fresh view data collection from the child view models and replaces the
			// target's list with it.
			qualityAssessmentItemInfoViewData.SimilarElements = _similarElements.GetViewDataCollection<QualityAssessmentSimilarityItemViewData>();
        }



        /// <summary>
        /// Stays null until CopyFromViewData first computes a colour. The private setter takes a
        /// non-nullable Color, so once set it never returns to null.
        /// </summary>
        private Color? _dominantStateColor;
        public Color DominantStateColor
        {
            get
            {
                // Without a computed colour the getter falls back to white. For example, a new
                // instance reports Color.White before any data is loaded.
                if (!_dominantStateColor.HasValue)
                    return Color.White;
                return _dominantStateColor.Value;
            }
            private set
            {
                // Nullable comparison: a colour equal to the stored one returns early without
                // notification, and the first assignment always notifies because null differs from
                // any Color.
                if (_dominantStateColor == value)
                    return;
                _dominantStateColor = value;
                FirePropertyChanged("DominantStateColor");
            }
        }

        private void ValidateDominantStateColor()
        {
            string validationError = null;

            SetValidationError("DominantStateColor", validationError);
        }

        /// <summary>
        /// Plain reference with no notification and no validation. Assigning it does not raise
        /// FirePropertyChanged.
        /// </summary>
        private QualityAssessmentOutputViewModel _outputViewModel;
        public QualityAssessmentOutputViewModel OutputViewModel
        {
            get
            {
                return _outputViewModel;
            }
            set
            {
                _outputViewModel = value;
            }
        }

        /// <summary>
        /// Returns an empty list, so no child view models, including the similar elements, are
        /// reported as observed from here.
        /// </summary>
        protected override List<ViewModel> GetObservedChildren()
        {
            return Enumerable.Empty<ViewModel>().ToList();
        }

        /// <summary>
        /// Forwards the depth and out parameters but always passes false for
        /// refreshLoadedCompleteSubTree, whatever the caller asked.
        /// </summary>
        public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed)
        {
            return base.GetRefreshQueryRequest(depth, false, out queryRequest, out viewModelToBeRefreshed);
        }

        private bool _hasInconsistentPercentageScore;

        public bool HasInconsistentPercentageScore
        {
            get
            {
                return _hasInconsistentPercentageScore;
            }
            // Acts as a one-way latch. If the old value was true, the field is reset to true, so
            // once set it stays true. Validate and the notification still run on the rejected
            // assignment.
            set
            {
                if (_hasInconsistentPercentageScore != value)
                {
                    bool oldValue = _hasInconsistentPercentageScore;
                    _hasInconsistentPercentageScore = value;
                    // Example: old true, new false. The field briefly becomes false, this line
                    // restores true, and listeners are told "HasInconsistentPercentageScore"
                    // changed although it reads true.
                    if (oldValue)
                        _hasInconsistentPercentageScore = true;

                    Validate();
                FirePropertyChanged("HasInconsistentPercentageScore");
                }
            }
        }

        private void ValidateOutputViewModel()
        {
            string validationError = null;

            SetValidationError("OutputViewModel", validationError);
        }

        private void ValidateHasInconsistentPercentageScore()
        {
            string validationError = null;

            SetValidationError("HasInconsistentPercentageScore", validationError);
        }

        private string _similaritySearchString;

        public string SimilaritySearchString
        {
            get
            {
                return _similaritySearchString;
            }
            // A changed search string marks the score as inconsistent only after the first
            // synchronization. Before that, ViewModelWasSynchronizedAtLeastOnce is false, and
            // false is assigned, which the latch ignores if the flag is already true.
            set
            {
                if (_similaritySearchString != value)
                {
                    var oldValue = _similaritySearchString;
                    _similaritySearchString = value;
                    HasInconsistentPercentageScore = ViewModelWasSynchronizedAtLeastOnce;
                    Validate();
                FirePropertyChanged("SimilaritySearchString");
                }
            }
        }

        private void ValidateSimilaritySearchString()
        {
            string validationError = null;

            SetValidationError("SimilaritySearchString", validationError);
        }

        private List<string> _subClauses;

        public List<string> SubClauses
        {
            get
            {
                return _subClauses;
            }
            // Compared by reference, so a different list with the same strings counts as a change,
            // and mutating the current list in place goes unnoticed.
            set
            {
                if (ReferenceEquals(_subClauses, value) == false)
                {
                    var oldValue = _subClauses;
                    _subClauses = value;
                    // Once ViewModelWasSynchronizedAtLeastOnce is true the old list is restored,
                    // so later assignments are discarded. Validate and FirePropertyChanged still
                    // run, reporting a change that did not stick.
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _subClauses = oldValue;

                    Validate();
                FirePropertyChanged("SubClauses");
                }
            }
        }

        private List<string> _conjunctions;

        public List<string> Conjunctions
        {
            get
            {
                return _conjunctions;
            }
            // Same rule as SubClauses: reference comparison, and after the first synchronization
            // the previous list is kept.
            set
            {
                if (ReferenceEquals(_conjunctions, value) == false)
                {
                    var oldValue = _conjunctions;
                    _conjunctions = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _conjunctions = oldValue;

                    Validate();
                FirePropertyChanged("Conjunctions");
                }
            }
        }

        private List<string> _fuzzyWords;

        public List<string> FuzzyWords
        {
            get
            {
                return _fuzzyWords;
            }
            // Same rule as SubClauses. FuzzyWordingInfo reads this list with Any, so it must not
            // be null when that property is read.
            set
            {
                if (ReferenceEquals(_fuzzyWords, value) == false)
                {
                    var oldValue = _fuzzyWords;
                    _fuzzyWords = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _fuzzyWords = oldValue;

                    Validate();
                FirePropertyChanged("FuzzyWords");
                }
            }
        }

        private List<string> _unknownEntities;

        public List<string> UnknownEntities
        {
            get
            {
                return _unknownEntities;
            }
            // Same rule as SubClauses. UnknownEntitiesInfo and UnknownEntitiesIsVisible call Any
            // on it, so it must not be null when they are read.
            set
            {
                if (ReferenceEquals(_unknownEntities, value) == false)
                {
                    var oldValue = _unknownEntities;
                    _unknownEntities = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _unknownEntities = oldValue;

                    Validate();
                FirePropertyChanged("UnknownEntities");
                }
            }
        }

        private string _modalVerb;

        public string ModalVerb
        {
            get
            {
                return _modalVerb;
            }
            // Compared by string value, and frozen after the first synchronization. IsPassiveInfo
            // adds a modal verb line only when this is neither null nor empty.
            set
            {
                if (_modalVerb != value)
                {
                    var oldValue = _modalVerb;
                    _modalVerb = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _modalVerb = oldValue;

                    Validate();
                FirePropertyChanged("ModalVerb");
                }
            }
        }

        private bool _isPassiveSentence;

        public bool IsPassiveSentence
        {
            get
            {
                return _isPassiveSentence;
            }
            // Frozen after the first synchronization like the other findings; it feeds IsPassive
            // and IsPassiveInfo.
            set
            {
                if (_isPassiveSentence != value)
                {
                    bool oldValue = _isPassiveSentence;
                    _isPassiveSentence = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _isPassiveSentence = oldValue;

                    Validate();
                FirePropertyChanged("IsPassiveSentence");
                }
            }
        }

        private string _sentenceExtent;

        public string SentenceExtent
        {
            get
            {
                return _sentenceExtent;
            }
            // Frozen after the first synchronization. Its raw value becomes part of localization
            // keys in SentenceExtentLabel and SentenceExtentInfo.
            set
            {
                if (_sentenceExtent != value)
                {
                    var oldValue = _sentenceExtent;
                    _sentenceExtent = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _sentenceExtent = oldValue;

                    Validate();
                FirePropertyChanged("SentenceExtent");
                }
            }
        }

        private void ValidateSubClauses()
        {
            string validationError = null;

            SetValidationError("SubClauses", validationError);
        }

        private void ValidateConjunctions()
        {
            string validationError = null;

            SetValidationError("Conjunctions", validationError);
        }

        private void ValidateFuzzyWords()
        {
            string validationError = null;

            SetValidationError("FuzzyWords", validationError);
        }

        private void ValidateUnknownEntities()
        {
            string validationError = null;

            SetValidationError("UnknownEntities", validationError);
        }

        private void ValidateModalVerb()
        {
            string validationError = null;

            SetValidationError("ModalVerb", validationError);
        }

        private void ValidateIsPassiveSentence()
        {
            string validationError = null;

            SetValidationError("IsPassiveSentence", validationError);
        }

        private void ValidateSentenceExtent()
        {
            string validationError = null;

            SetValidationError("SentenceExtent", validationError);
        }

        /// <summary>
        /// Builds the key by appending SentenceExtent. For example, "Complete" looks up
        /// "ComprehensibilityService_SentenceExtent_Complete". A null SentenceExtent interpolates
        /// as an empty string, giving a key that ends in an underscore.
        /// </summary>
        public string SentenceExtentLabel
        {
            get
            {
                return LocalizationService.Localize($"ComprehensibilityService_SentenceExtent_{SentenceExtent}");
            }
        }

        /// <summary>
        /// For "Complete" or "Comprehensive" only the description text is returned. Any other value
        /// gets the description, a CR LF, then the matching solution text. For example, "Partial"
        /// yields the "_Partial_Description" text, a line break, then the "_Partial_Solution" text.
        /// </summary>
        public string SentenceExtentInfo
        {
            get
            {
                return SentenceExtent == "Complete" || SentenceExtent == "Comprehensive"
                    ? $"{LocalizationService.Localize($"ComprehensibilityService_SentenceExtent_{SentenceExtent}_Description")}"
                    : $"{LocalizationService.Localize($"ComprehensibilityService_SentenceExtent_{SentenceExtent}_Description")}\r\n{LocalizationService.Localize($"ComprehensibilityService_SentenceExtent_{SentenceExtent}_Solution")}";
            }
        }

        /// <summary>
        /// Builds up to four lines: the name-passive text, an optional modal verb line, the
        /// description-passive text with the percentage, and a closing solution line. The solution
        /// line is added only if at least one earlier line exists, so the result is empty when
        /// neither part is passive.
        /// </summary>
        public string IsPassiveInfo
        {
            get
            {
                var sbInfo = new StringBuilder();

                if (IsPassiveSentence)
                {
                    sbInfo.Append(LocalizationService.Localize("ComprehensibilityService_SentenceType_NameIsPassive_Description"));
                    if (!string.IsNullOrEmpty(ModalVerb))
                    {
                        sbInfo.Append(Environment.NewLine);
                        // The localized text is used as a format string with ModalVerb as argument
                        // {0}.
                        sbInfo.Append(string.Format(LocalizationService.Localize("ComprehensibilityService_SentenceType_PassiveModal"), ModalVerb));
                    }
                }

                // Only a strictly positive percentage adds text. A newline is inserted only if the
                // name part already wrote something, so the description text can be the first
                // line.
                if (DescriptionPassivePercentage > 0)
                {
                    if (sbInfo.Length > 0)
                        sbInfo.Append(Environment.NewLine);

                    sbInfo.Append(string.Format(LocalizationService.Localize("ComprehensibilityService_SentenceType_DescriptionIsPassive_Description"), DescriptionPassivePercentage));
                }

                // Example: IsPassiveSentence false and percentage 40 give the description-passive
                // text formatted with 40, a newline, then the solution text.
                if (sbInfo.Length > 0)
                {
                    sbInfo.Append(Environment.NewLine);
                    sbInfo.Append(LocalizationService.Localize("ComprehensibilityService_SentenceType_Passive_Solution"));
                }

                return sbInfo.ToString();
            }
        }

        /// <summary>
        /// Requires a non-null FuzzyWords. With any entries it returns the description, CR LF, and
        /// the solution text with the words joined by ", ". For example, two words "a" and "b" fill
        /// the placeholder with "a, b". With an empty list it returns an empty string.
        /// </summary>
        public string FuzzyWordingInfo
        {
            get
            {
                if (FuzzyWords.Any())
                    return $"{LocalizationService.Localize($"ComprehensibilityService_FuzzyWording_Description")}\r\n{string.Format(LocalizationService.Localize($"ComprehensibilityService_FuzzyWording_Solution"), string.Join(", ", FuzzyWords))}";
                return string.Empty;
            }
        }

        /// <summary>
        /// Combines name and description findings under one shared description text. That text
        /// appears once, before the name part if there is one, otherwise before the description
        /// part. Both lists must be non-null.
        /// </summary>
        public string UnknownEntitiesInfo
        {
            get
            {
                var sbInfo = new StringBuilder();
                if (UnknownEntities.Any())
                {
                    sbInfo.Append(LocalizationService.Localize($"ComprehensibilityService_UnknownEntities_Description"));
                    sbInfo.Append(" ");
                    sbInfo.Append(string.Format(LocalizationService.Localize($"ComprehensibilityService_NameUnknownEntities_Solution"), string.Join(", ", UnknownEntities)));
                }

                // If the name part wrote text, the description part starts on a new line without
                // repeating the description text. Otherwise the description text and a space come
                // first.
                if (DescriptionUnknownEntities.Any())
                {
                    if (sbInfo.Length > 0)
                    {
                        sbInfo.Append(Environment.NewLine);
                    }
                    else
                    {
                        sbInfo.Append(LocalizationService.Localize($"ComprehensibilityService_UnknownEntities_Description"));
                        sbInfo.Append(" ");
                    }

                    sbInfo.Append(string.Format(LocalizationService.Localize($"ComprehensibilityService_DescriptionUnknownEntities_Solution"), string.Join(", ", DescriptionUnknownEntities)));
                }

                return sbInfo.ToString();
            }
        }

        /// <summary>
        /// Unlike the analysis findings, this list is never frozen after synchronization; a
        /// different list reference always replaces it.
        /// </summary>
        private List<string> _rewordingSuggestions;

        public List<string> RewordingSuggestions
        {
            get
            {
                return _rewordingSuggestions;
            }
            set
            {
                if (ReferenceEquals(_rewordingSuggestions, value) == false)
                {
                    var oldValue = _rewordingSuggestions;
                    _rewordingSuggestions = value;
                    Validate();
                FirePropertyChanged("RewordingSuggestions");
                }
            }
        }

        private List<string> _refinementSuggestions;

        public List<string> RefinementSuggestions
        {
            get
            {
                return _refinementSuggestions;
            }
            // Same as RewordingSuggestions: any new list reference is accepted at any time.
            set
            {
                if (ReferenceEquals(_refinementSuggestions, value) == false)
                {
                    var oldValue = _refinementSuggestions;
                    _refinementSuggestions = value;
                    Validate();
                FirePropertyChanged("RefinementSuggestions");
                }
            }
        }

        private void ValidateRewordingSuggestions()
        {
            string validationError = null;

            SetValidationError("RewordingSuggestions", validationError);
        }

        private void ValidateRefinementSuggestions()
        {
            string validationError = null;

            SetValidationError("RefinementSuggestions", validationError);
        }

        private string _description;

        public string Description
        {
            get
            {
                return _description;
            }
            // Frozen after the first synchronization. DescriptionIsEmpty is derived from it and
            // gates several visibility and summary properties.
            set
            {
                if (_description != value)
                {
                    var oldValue = _description;
                    _description = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _description = oldValue;

                    Validate();
                FirePropertyChanged("Description");
                }
            }
        }

        private void ValidateDescription()
        {
            string validationError = null;

            SetValidationError("Description", validationError);
        }

        private bool _nameContainsErrors;

        public bool NameContainsErrors
        {
            get
            {
                return _nameContainsErrors;
            }
            // Frozen after the first synchronization; it feeds ContainsErrors and
            // ContainsErrorsInfo regardless of the description.
            set
            {
                if (_nameContainsErrors != value)
                {
                    bool oldValue = _nameContainsErrors;
                    _nameContainsErrors = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _nameContainsErrors = oldValue;

                    Validate();
                FirePropertyChanged("NameContainsErrors");
                }
            }
        }

        private string _nameImproved;

        public string NameImproved
        {
            get
            {
                return _nameImproved;
            }
            // Compared by string value and frozen after the first synchronization.
            set
            {
                if (_nameImproved != value)
                {
                    var oldValue = _nameImproved;
                    _nameImproved = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _nameImproved = oldValue;

                    Validate();
                FirePropertyChanged("NameImproved");
                }
            }
        }

        private string _descriptionContradictions;

        public string DescriptionContradictions
        {
            get
            {
                return _descriptionContradictions;
            }
            // Frozen after the first synchronization. Its text is inserted into
            // DescriptionContradictionsInfo.
            set
            {
                if (_descriptionContradictions != value)
                {
                    var oldValue = _descriptionContradictions;
                    _descriptionContradictions = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _descriptionContradictions = oldValue;

                    Validate();
                FirePropertyChanged("DescriptionContradictions");
                }
            }
        }

        private bool _descriptionContainsErrors;

        public bool DescriptionContainsErrors
        {
            get
            {
                return _descriptionContainsErrors;
            }
            // Frozen after the first synchronization. It counts for ContainsErrors only when the
            // description is not empty.
            set
            {
                if (_descriptionContainsErrors != value)
                {
                    bool oldValue = _descriptionContainsErrors;
                    _descriptionContainsErrors = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _descriptionContainsErrors = oldValue;

                    Validate();
                FirePropertyChanged("DescriptionContainsErrors");
                }
            }
        }

        private long _descriptionPassivePercentage;

        public long DescriptionPassivePercentage
        {
            get
            {
                return _descriptionPassivePercentage;
            }
            // Frozen after the first synchronization. Only values above zero trigger passive
            // output in IsPassive and IsPassiveInfo, so zero and negative values both mean no
            // passive finding.
            set
            {
                if (_descriptionPassivePercentage != value)
                {
                    var oldValue = _descriptionPassivePercentage;
                    _descriptionPassivePercentage = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _descriptionPassivePercentage = oldValue;

                    Validate();
                FirePropertyChanged("DescriptionPassivePercentage");
                }
            }
        }

        private bool _descriptionIsShort;

        public bool DescriptionIsShort
        {
            get
            {
                return _descriptionIsShort;
            }
            // Frozen after the first synchronization; it is shown only through
            // DescriptionIsShortIsVisible, which also requires a non-empty description.
            set
            {
                if (_descriptionIsShort != value)
                {
                    bool oldValue = _descriptionIsShort;
                    _descriptionIsShort = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _descriptionIsShort = oldValue;

                    Validate();
                FirePropertyChanged("DescriptionIsShort");
                }
            }
        }

        private List<string> _descriptionUnknownEntities;

        public List<string> DescriptionUnknownEntities
        {
            get
            {
                return _descriptionUnknownEntities;
            }
            // Reference comparison and frozen after the first synchronization. It must be non-null
            // for UnknownEntitiesInfo and UnknownEntitiesIsVisible.
            set
            {
                if (ReferenceEquals(_descriptionUnknownEntities, value) == false)
                {
                    var oldValue = _descriptionUnknownEntities;
                    _descriptionUnknownEntities = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _descriptionUnknownEntities = oldValue;

                    Validate();
                FirePropertyChanged("DescriptionUnknownEntities");
                }
            }
        }

        private string _incompleteList;

        public string IncompleteList
        {
            get
            {
                return _incompleteList;
            }
            // Frozen after the first synchronization. Null or empty means no incomplete list was
            // reported, which hides the related info.
            set
            {
                if (_incompleteList != value)
                {
                    var oldValue = _incompleteList;
                    _incompleteList = value;
                    if (ViewModelWasSynchronizedAtLeastOnce)
                        _incompleteList = oldValue;

                    Validate();
                FirePropertyChanged("IncompleteList");
                }
            }
        }

        private void ValidateNameContainsErrors()
        {
            string validationError = null;

            SetValidationError("NameContainsErrors", validationError);
        }

        private void ValidateNameImproved()
        {
            string validationError = null;

            SetValidationError("NameImproved", validationError);
        }

        private void ValidateDescriptionContradictions()
        {
            string validationError = null;

            SetValidationError("DescriptionContradictions", validationError);
        }

        private void ValidateDescriptionContainsErrors()
        {
            string validationError = null;

            SetValidationError("DescriptionContainsErrors", validationError);
        }

        private void ValidateDescriptionPassivePercentage()
        {
            string validationError = null;

            SetValidationError("DescriptionPassivePercentage", validationError);
        }

        private void ValidateDescriptionIsShort()
        {
            string validationError = null;

            SetValidationError("DescriptionIsShort", validationError);
        }

        private void ValidateDescriptionUnknownEntities()
        {
            string validationError = null;

            SetValidationError("DescriptionUnknownEntities", validationError);
        }

        private void ValidateIncompleteList()
        {
            string validationError = null;

            SetValidationError("IncompleteList", validationError);
        }

        /// <summary>
        /// True for any value other than "SentenceExtentDefault", including null.
        /// </summary>
        public bool SentenceExtentIsVisible => SentenceExtent != "SentenceExtentDefault";

        public bool DescriptionIsShortIsVisible => !DescriptionIsEmpty && DescriptionIsShort;

        /// <summary>
        /// A name error always counts, but a description error counts only when a description
        /// exists.
        /// </summary>
        public bool ContainsErrors => NameContainsErrors || (!DescriptionIsEmpty && DescriptionContainsErrors);

        /// <summary>
        /// Lists name and description errors on separate lines. Unlike ContainsErrors, it does not
        /// check DescriptionIsEmpty, so it can include the description error text even for an empty
        /// description.
        /// </summary>
        public string ContainsErrorsInfo
        {
            get
            {
                var sbInfo = new StringBuilder();

                if (NameContainsErrors)
                {
                    sbInfo.Append(LocalizationService.Localize("ComprehensibilityService_NameContainsErrors_Description"));
                }

                if (DescriptionContainsErrors)
                {
                    if (sbInfo.Length > 0)
                        sbInfo.Append(Environment.NewLine);

                    sbInfo.Append(LocalizationService.Localize("ComprehensibilityService_DescriptionContainsErrors_Description"));
                }

                return sbInfo.ToString();
            }
        }

        /// <summary>
        /// True if the name is passive, or if the description has a passive percentage above zero
        /// and is not empty. For example, 30 with an empty description yields false.
        /// </summary>
        public bool IsPassive => IsPassiveSentence || (DescriptionPassivePercentage > 0 && !DescriptionIsEmpty);

        public bool DescriptionIsEmpty => string.IsNullOrEmpty(Description);

        /// <summary>
        /// Calls Any on both lists, so neither may be null. Description findings count only when
        /// the description is non-empty, while name findings always count.
        /// </summary>
        public bool UnknownEntitiesIsVisible => 
            UnknownEntities.Any() || (DescriptionUnknownEntities.Any() && !DescriptionIsEmpty);

        /// <summary>
        /// The localized text is a format string that receives IncompleteList as {0}. An empty or
        /// null value returns an empty string instead.
        /// </summary>
        public string IncompleteListInfo
        {
            get
            {
                if (!string.IsNullOrEmpty(IncompleteList))
                    return string.Format(LocalizationService.Localize("ComprehensibilityService_IncompleteList_Description"), IncompleteList);

                return string.Empty;
            }
        }

        public bool IncompleteListIsVisible => !string.IsNullOrEmpty(IncompleteList);

        /// <summary>
        /// Requires both a contradiction text and a non-empty description, while
        /// DescriptionContradictionsInfo below checks only the contradiction text.
        /// </summary>
        public bool DescriptionContradictionsIsVisible => !string.IsNullOrEmpty(DescriptionContradictions) && !DescriptionIsEmpty;

        public string DescriptionContradictionsInfo
        {
            get
            {
                if (!string.IsNullOrEmpty(DescriptionContradictions))
                    return string.Format(LocalizationService.Localize("ComprehensibilityService_DescriptionContradictions_Description"), DescriptionContradictions);

                return string.Empty;
            }
        }

		#endregion Methods
    }
}
