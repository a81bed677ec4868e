/*
 * Holds one similarity result of a quality assessment as a bindable view model. CopyFromViewData
 * fills every property from a QualityAssessmentSimilarityItemViewData, and CopyToViewData writes
 * back only Name, Uuid and TimeStamp. Setters with a public setter run Validate and then raise a
 * change notification, while internal setters only notify. Several setters guard state across
 * updates: PercentageScore ignores zero, HasInconsistentPercentageScore stays true once set, and
 * DiscrepancyTextExcerpts is frozen once ViewModelWasSynchronizedAtLeastOnce is true.
 * DominantStateColor is derived from CurrentStateIcon through ImageService.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using Ixtevo.RiaFramework.RiaFilter;
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{ 
	/// <summary>
	/// The view data type named here is the one cast in CopyFromViewData and CopyToViewData, so
	/// passing any other ViewData type to them throws an InvalidCastException.
	/// </summary>
	[ViewModel(typeof(QualityAssessmentSimilarityItemViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class QualityAssessmentSimilarityItemViewModel : ValidatingViewModel
	{
		#region Properties

		private string _name;
		public String Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (this._name != value)
				{
					String oldValue = _name;
					_name = value;

                    // Validate runs before the notification, so listeners reacting to "Name"
                    // already see the updated validation state.
                    Validate();

					FirePropertyChanged("Name");
				}
			}
		}

		private System.Guid _uuid;
		public System.Guid Uuid
		{
			get
			{
				return _uuid;
			}
			set
			{
				if (this._uuid != value)
				{
					System.Guid oldValue = _uuid;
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
			// This setter is internal and skips Validate, so only code in this assembly, such as
			// CopyFromViewData, can change it.
			internal set
			{
				if (this._stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		private byte[] _currentStateIcon;
		public Byte[] CurrentStateIcon
		{
			get
			{
				return _currentStateIcon;
			}
			internal set
			{
				if (this._currentStateIcon != value)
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
				if (this._currentStateName != value)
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
			internal set
			{
				// The new id is always stored, but "StereoTypeId" is raised only when the identity
				// differs ignoring version: replacing an id with the same id at a newer version
				// updates the field silently.
				EntityId original = _stereoTypeId;
				_stereoTypeId = value;
				if (!(
					(original == null && _stereoTypeId == null) ||
					(original != null && original.EqualsIgnoreVersion(_stereoTypeId))))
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
			internal set
			{
				EntityId original = _currentStateId;
				_currentStateId = value;
				if (!(
					(original == null && _currentStateId == null) ||
					(original != null && original.EqualsIgnoreVersion(_currentStateId))))
				{
					FirePropertyChanged("CurrentStateId");
				}
			}
		}

		private System.DateTime _timeStamp;
		public System.DateTime TimeStamp
		{
			get
			{
				return _timeStamp;
			}
			set
			{
				if (this._timeStamp != value)
				{
					System.DateTime oldValue = _timeStamp;
					_timeStamp = value;

                    Validate();

					FirePropertyChanged("TimeStamp");
				}
			}
		}

		private long _percentageScore;
		public long PercentageScore
		{
			get
			{
				return _percentageScore;
			}
			set
			{
				if (this._percentageScore != value)
				{
					long oldValue = _percentageScore;
					_percentageScore = value;
					// Zero is refused: with the score at 40, setting 0 stores 0 briefly, restores
					// 40, and still runs Validate and raises "PercentageScore". Setting 0 while
					// the field is already 0 does nothing.
					if (value == 0) 
					{
						_percentageScore = oldValue;
					}

                    Validate();

					FirePropertyChanged("PercentageScore");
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
			internal set
			{
				if (this._identifier != value)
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
			internal set
			{
				if (this._qualifiedTechnicalName != value)
				{
					_qualifiedTechnicalName = value;
					FirePropertyChanged("QualifiedTechnicalName");
				}
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Constructor
		/// </summary>
		public QualityAssessmentSimilarityItemViewModel()
			: base()
		{
		}

		/// <summary>
		/// Assignment order matters: SimilaritySearchString comes after
		/// HasInconsistentPercentageScore because its setter rewrites that flag, and
		/// DominantStateColor comes last because it is computed from the CurrentStateIcon assigned
		/// above. Each public setter calls Validate, so validation runs several times during one
		/// copy.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			QualityAssessmentSimilarityItemViewData data = (QualityAssessmentSimilarityItemViewData)viewData;
			this.Name = data.Name;
			this.Uuid = data.Uuid;
			this.StereoTypeName = data.StereoTypeName;
			this.CurrentStateIcon = data.CurrentStateIcon;
			this.CurrentStateName = data.CurrentStateName;
			this.StereoTypeId = data.StereoTypeId;
			this.CurrentStateId = data.CurrentStateId;
			this.TimeStamp = data.TimeStamp;
			this.PercentageScore = data.PercentageScore;
			this.Identifier = data.Identifier;
			this.QualifiedTechnicalName = data.QualifiedTechnicalName;
			this.HasInconsistentPercentageScore = data.HasInconsistentPercentageScore;
			this.SimilaritySearchString = data.SimilaritySearchString;
			this.DiscrepancyTextExcerpts = data.DiscrepancyTextExcerpts;
            this.Description = data.Description;
            // Recomputed on every copy from the icon bytes just assigned. DominantStateColor has a
            // private setter, so this is the only place it changes.
            DominantStateColor = ImageService.GetDominantColorBitwise(CurrentStateIcon);
		}

		/// <summary>
		/// Yields the item's own EntityId, then the stereotype id, then the current state id,
		/// skipping any that are null, so the sequence can be empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
			if (CurrentStateId != null)
				yield return CurrentStateId;
		}
		
        /// <summary>
        /// Runs each per-property check in turn. Every check passes a null error to
        /// SetValidationError under its property name.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateUuid();
            this.ValidateStereoTypeName();
            this.ValidateCurrentStateIcon();
            this.ValidateCurrentStateName();
            this.ValidateStereoTypeId();
            this.ValidateCurrentStateId();
            this.ValidateTimeStamp();
            this.ValidatePercentageScore();
            this.ValidateIdentifier();
            this.ValidateQualifiedTechnicalName();
            ValidateDominantStateColor();
            ValidateHasInconsistentPercentageScore();
            ValidateSimilaritySearchString();
            ValidateDiscrepancyTextExcerpts();
            ValidateDescription();
        }

		private void ValidateName()
		{
			string error = null;
			this.SetValidationError("Name", error);
		}

		private void ValidateUuid()
		{
			string error = null;
			this.SetValidationError("Uuid", error);
		}

		private void ValidateStereoTypeName()
		{
			string error = null;
			this.SetValidationError("StereoTypeName", error);
		}

		private void ValidateCurrentStateIcon()
		{
			string error = null;
			this.SetValidationError("CurrentStateIcon", error);
		}

		private void ValidateCurrentStateName()
		{
			string error = null;
			this.SetValidationError("CurrentStateName", error);
		}

		private void ValidateStereoTypeId()
		{
			string error = null;
			this.SetValidationError("StereoTypeId", error);
		}

		private void ValidateCurrentStateId()
		{
			string error = null;
			this.SetValidationError("CurrentStateId", error);
		}

		private void ValidateTimeStamp()
		{
			string error = null;
			this.SetValidationError("TimeStamp", error);
		}

		private void ValidatePercentageScore()
		{
			string error = null;
			this.SetValidationError("PercentageScore", error);
		}

		private void ValidateIdentifier()
		{
			string error = null;
			this.SetValidationError("Identifier", error);
		}

		private void ValidateQualifiedTechnicalName()
		{
			string error = null;
			this.SetValidationError("QualifiedTechnicalName", error);
		}

        /// <summary>
        /// Only Name, Uuid and TimeStamp go back to the view data. Changes to any other property
        /// stay in the view model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            QualityAssessmentSimilarityItemViewData data = (QualityAssessmentSimilarityItemViewData)viewData;
            data.Name = this.Name;
            data.Uuid = this.Uuid;
            data.TimeStamp = this.TimeStamp;
        }

		/// <summary>
		/// The nullable field separates "not yet computed" from a real color. The getter reports
		/// White until CopyFromViewData assigns a value.
		/// </summary>
		private Color? _dominantStateColor;
		public Color DominantStateColor
		{
			get
			{
				return _dominantStateColor ?? Color.White;
			}
			private set
			{
				// The non-nullable value is lifted to Color? for this comparison, so the first
				// assignment always notifies, because null never equals a color.
				if (_dominantStateColor == value)
				{
					return;
				}

				_dominantStateColor = value;
				FirePropertyChanged("DominantStateColor");
			}
		}

		private void ValidateDominantStateColor()
		{
			string error = null; // Color cannot be invalid.
			SetValidationError("DominantStateColor", error);
		}

		private bool _hasInconsistentPercentageScore = false;
		public bool HasInconsistentPercentageScore
		{
			get
			{
				return _hasInconsistentPercentageScore;
			}
			// False cannot win against true: with the flag true, setting false restores true, yet
			// Validate still runs and "HasInconsistentPercentageScore" is still raised. Only
			// ResetHasInconsistentPercentageScore clears it.
			set
			{
				if (this._hasInconsistentPercentageScore != value)
				{
					bool oldValue = _hasInconsistentPercentageScore;
					_hasInconsistentPercentageScore = value;

					if (oldValue) // Once set to true, it shall NEVER be set to false to avoid losing user information. Once similarity search has been performed and results are shown, user shall proceed with quality assessment. 
					{
						_hasInconsistentPercentageScore = true;
					}

                    Validate();

					FirePropertyChanged("HasInconsistentPercentageScore");
				}
			}
		}

		/// <summary>
		/// Writes the field directly, bypassing the sticky-true rule in the setter and skipping
		/// Validate. Only the change notification is raised.
		/// </summary>
		public void ResetHasInconsistentPercentageScore()
		{
			_hasInconsistentPercentageScore = false;
			FirePropertyChanged("HasInconsistentPercentageScore");
		}

		private void ValidateHasInconsistentPercentageScore()
		{
			string error = null;
			SetValidationError("HasInconsistentPercentageScore", error);
		}

		private string _similaritySearchString;
		public string SimilaritySearchString
		{
			get
			{
				return _similaritySearchString;
			}
			set
			{
				if (this._similaritySearchString != value)
				{
					string oldValue = _similaritySearchString;
					_similaritySearchString = value;

					// After every change the flag takes ViewModelWasSynchronizedAtLeastOnce.
					// Because of the sticky rule this can raise it to true but never lower it: if
					// it is already true and the value is false, it stays true.
					HasInconsistentPercentageScore = ViewModelWasSynchronizedAtLeastOnce;

					Validate();

					FirePropertyChanged("SimilaritySearchString");
				}
			}
		}

		private void ValidateSimilaritySearchString()
		{
			string error = null;
			SetValidationError("SimilaritySearchString", error);
		}

		/// <summary>
		/// The setter compares list references, not contents, so assigning a new list with equal
		/// items still counts as a change.
		/// </summary>
		private List<List<string>> _discrepancyTextExcerpts;
		public List<List<string>> DiscrepancyTextExcerpts
		{
			get
			{
				return _discrepancyTextExcerpts;
			}
			set
			{
				if (this._discrepancyTextExcerpts != value)
				{
					List<List<string>> oldValue = _discrepancyTextExcerpts;
					_discrepancyTextExcerpts = value;

					// Once the view model has synchronized at least once, the incoming list is
					// discarded and the previous one kept, though Validate and the notification
					// still run. Only before that first synchronization does an assignment take
					// effect.
					if (ViewModelWasSynchronizedAtLeastOnce)
					{
						_discrepancyTextExcerpts = oldValue;
					}

					Validate();

					FirePropertyChanged("DiscrepancyTextExcerpts");
				}
			}
		}

		private void ValidateDiscrepancyTextExcerpts()
		{
			string error = null;
			SetValidationError("DiscrepancyTextExcerpts", error);
		}

		private string _description;
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (this._description != value)
				{
					string oldValue = _description;
					// Unlike the internal setters, Description can be set from any caller and
					// always triggers Validate before notifying.
					_description = value;

					Validate();

					FirePropertyChanged("Description");
				}
			}
		}

		private void ValidateDescription()
		{
			string error = null;
			SetValidationError("Description", error);
		}
		#endregion Methods
	}
}
