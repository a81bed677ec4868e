/*
 * Holds the plain attributes and entity ids of one contained-requirement row, each kept in a
 * private field behind a property. The string, number, byte-array and time-stamp setters compare
 * the new value with the stored one. On a change they store it, call Validate and raise events
 * both for the property and for "Item[]", so bindings that read through the string indexer in the
 * other partial refresh too. The three EntityId setters compare ignoring version, always call
 * Validate and always raise "Item[]". Each per-property Validate method here is called from the
 * class's Validate override and passes a null message to SetValidationError under its property
 * name.
 */
using System;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	public partial class RequirementsHierarchyContainedRequirementViewModel
	{
		#region BaseAttributes

		private string _stereoTypeHierarchy;

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				// For strings, != compares content, so assigning an equal string returns at once
				// with no Validate call and no events.
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					// Validation state is updated before any listener hears of the change.
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
						// "Item[]" is raised because the same value can also be read as
						// this["StereoTypeHierarchy"] through the indexer.
						FirePropertyChanged("Item[]");					
				}
			}
		}

		/// <summary>
		/// Validation hook for StereoTypeHierarchy, called from Validate; it passes a null message,
		/// so it adds no rule of its own.
		/// </summary>
		private void ValidateStereoTypeHierarchy()
		{
			String message = null;
			SetValidationError("StereoTypeHierarchy", message);
		}

		private DateTime _timeStamp;

		public DateTime TimeStamp
		{
			get { return _timeStamp; }
			// The setter is internal and does not call Validate; CopyFromViewData assigns it.
			internal set
			{
				if (_timeStamp != value)
				{
					_timeStamp = value;
					FirePropertyChanged("TimeStamp");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		/// <summary>
		/// Auto-property with no change event and no Validate call. The indexer has no branch for
		/// it, so this["IsExpanded"] reads and writes AdditionalValues instead of this property.
		/// </summary>
		public Boolean IsExpanded { get; set; }

		/// <summary>
		/// Called from Validate even though the setter above never triggers validation itself.
		/// </summary>
		private void ValidateIsExpanded()
		{
			String message = null;
			SetValidationError("IsExpanded", message);
		}

		private string _identifier;

		public string Identifier
		{
			get { return _identifier; }
			set
			{
				if (_identifier != value)
				{
					_identifier = value;
					Validate();
					FirePropertyChanged("Identifier");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _content;

		public string Content
		{
			get { return _content; }
			set
			{
				if (_content != value)
				{
					_content = value;
					Validate();
					FirePropertyChanged("Content");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _sourceOther;

		public string SourceOther
		{
			get { return _sourceOther; }
			set
			{
				if (_sourceOther != value)
				{
					_sourceOther = value;
					Validate();
					FirePropertyChanged("SourceOther");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _associatedProjectUsers;

		public string AssociatedProjectUsers
		{
			get { return _associatedProjectUsers; }
			set
			{
				if (_associatedProjectUsers != value)
				{
					_associatedProjectUsers = value;
					Validate();
					FirePropertyChanged("AssociatedProjectUsers");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		/// <summary>
		/// Hook for AssociatedProjectUsers; a null message means no rule is applied here.
		/// </summary>
		private void ValidateAssociatedProjectUsers()
		{
			String message = null;
			SetValidationError("AssociatedProjectUsers", message);
		}

		private string _approachAndReason;

		public string ApproachAndReason
		{
			get { return _approachAndReason; }
			set
			{
				if (_approachAndReason != value)
				{
					_approachAndReason = value;
					Validate();
					FirePropertyChanged("ApproachAndReason");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _riskDescription;

		public string RiskDescription
		{
			get { return _riskDescription; }
			set
			{
				if (_riskDescription != value)
				{
					_riskDescription = value;
					Validate();
					FirePropertyChanged("RiskDescription");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _riskEstimation;

		public string RiskEstimation
		{
			get { return _riskEstimation; }
			set
			{
				if (_riskEstimation != value)
				{
					_riskEstimation = value;
					Validate();
					FirePropertyChanged("RiskEstimation");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _procedures;

		public string Procedures
		{
			get { return _procedures; }
			set
			{
				if (_procedures != value)
				{
					_procedures = value;
					Validate();
					FirePropertyChanged("Procedures");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _otherAcceptanceCriteria;

		public string OtherAcceptanceCriteria
		{
			get { return _otherAcceptanceCriteria; }
			set
			{
				if (_otherAcceptanceCriteria != value)
				{
					_otherAcceptanceCriteria = value;
					Validate();
					FirePropertyChanged("OtherAcceptanceCriteria");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _remarksToAcceptance;

		public string RemarksToAcceptance
		{
			get { return _remarksToAcceptance; }
			set
			{
				if (_remarksToAcceptance != value)
				{
					_remarksToAcceptance = value;
					Validate();
					FirePropertyChanged("RemarksToAcceptance");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		/// <summary>
		/// Int64 value; the indexer setter can only assign it from a boxed long.
		/// </summary>
		private Int64 _workload;

		public Int64 Workload
		{
			get { return _workload; }
			set
			{
				// Value comparison: setting 5 when 5 is stored does nothing.
				if (_workload != value)
				{
					_workload = value;
					Validate();
					FirePropertyChanged("Workload");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _name;

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _stereoTypeName;

		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					Validate();
					FirePropertyChanged("StereoTypeName");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private Byte[] _currentStateIcon;

		public Byte[] CurrentStateIcon
		{
			get { return _currentStateIcon; }
			set
			{
				// Arrays compare by reference here, so a new array with the same bytes still
				// counts as a change and raises both events.
				if (_currentStateIcon != value)
				{
					_currentStateIcon = value;
					Validate();
					FirePropertyChanged("CurrentStateIcon");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		private string _currentStateName;

		public string CurrentStateName
		{
			get { return _currentStateName; }
			set
			{
				if (_currentStateName != value)
				{
					_currentStateName = value;
					Validate();
					FirePropertyChanged("CurrentStateName");
						FirePropertyChanged("Item[]");					
				}
			}
		}
		#endregion

		#region DerivedAttributes
		private EntityId _targetRequirementId;

		/// <summary>
		/// Id of the target requirement.
		/// </summary>
		public EntityId TargetRequirementId
		{
			get { return _targetRequirementId; }
			set
			{
				// The old id is kept only to decide below whether to raise the named event; the
				// field is overwritten and Validate runs on every set.
				EntityId oldValue = _targetRequirementId;
				_targetRequirementId = value;
				Validate();
				// The named event fires when going from null to an id, or when the old id differs
				// ignoring version. For example, replacing an id with the same id at a newer
				// version updates the field but raises only "Item[]".
				if ((oldValue == null && _targetRequirementId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_targetRequirementId)))
				{
					FirePropertyChanged("TargetRequirementId");
				}
				// "Item[]" is raised on every set, even when the same id is assigned again.
				FirePropertyChanged("Item[]");
			}
		}

		private EntityId _stereoTypeId;

		/// <summary>
		/// Id of the stereotype of the contained requirement.
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				// Same pattern as TargetRequirementId: the field always updates and Validate
				// always runs.
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				// The version-insensitive comparison decides whether "StereoTypeId" is raised.
				if ((oldValue == null && _stereoTypeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
				FirePropertyChanged("Item[]");
			}
		}
		private EntityId _currentStateId;

		/// <summary>
		/// Id of the current state of this requirement.
		/// </summary>
		public EntityId CurrentStateId
		{
			get { return _currentStateId; }
			set
			{
				// Same pattern: store, validate, then compare the old id with the new one ignoring
				// version.
				EntityId oldValue = _currentStateId;
				_currentStateId = value;
				Validate();
				if ((oldValue == null && _currentStateId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
				{
					FirePropertyChanged("CurrentStateId");
				}
				// Raised unconditionally, like the other id setters.
				FirePropertyChanged("Item[]");
			}
		}


		/// <summary>
		/// Hooks from here down are called in order by Validate; each hands a null message for its
		/// property name.
		/// </summary>
		private void ValidateIdentifier()
		{
			String message = null;
			SetValidationError("Identifier", message);
		}

		private void ValidateContent()
		{
			String message = null;
			SetValidationError("Content", message);
		}

		private void ValidateSourceOther()
		{
			String message = null;
			SetValidationError("SourceOther", message);
		}

		private void ValidateApproachAndReason()
		{
			String message = null;
			SetValidationError("ApproachAndReason", message);
		}

		private void ValidateRiskDescription()
		{
			String message = null;
			SetValidationError("RiskDescription", message);
		}

		private void ValidateRiskEstimation()
		{
			String message = null;
			SetValidationError("RiskEstimation", message);
		}

		private void ValidateProcedures()
		{
			String message = null;
			SetValidationError("Procedures", message);
		}

		private void ValidateOtherAcceptanceCriteria()
		{
			String message = null;
			SetValidationError("OtherAcceptanceCriteria", message);
		}

		private void ValidateRemarksToAcceptance()
		{
			String message = null;
			SetValidationError("RemarksToAcceptance", message);
		}

		private void ValidateWorkload()
		{
			String message = null;
			SetValidationError("Workload", message);
		}

		private void ValidateName()
		{
			String message = null;
			SetValidationError("Name", message);
		}

		private void ValidateStereoTypeName()
		{
			String message = null;
			SetValidationError("StereoTypeName", message);
		}

		private void ValidateCurrentStateIcon()
		{
			String message = null;
			SetValidationError("CurrentStateIcon", message);
		}

		private void ValidateCurrentStateName()
		{
			String message = null;
			SetValidationError("CurrentStateName", message);
		}

		/// <summary>
		/// Id hooks; they run after the attribute hooks in Validate.
		/// </summary>
		private void ValidateTargetRequirementId()
		{
			String message = null;
			SetValidationError("TargetRequirementId", message);
		}

		private void ValidateStereoTypeId()
		{
			String message = null;
			SetValidationError("StereoTypeId", message);
		}

		private void ValidateCurrentStateId()
		{
			String message = null;
			SetValidationError("CurrentStateId", message);
		}

		/// <summary>
		/// DateTime compares by value; the indexer setter needs a boxed DateTime and throws on
		/// null.
		/// </summary>
		private DateTime _targetRequirementTimeStamp;

		public DateTime TargetRequirementTimeStamp
		{
			get { return _targetRequirementTimeStamp; }
			set
			{
				if (_targetRequirementTimeStamp != value)
				{
					_targetRequirementTimeStamp = value;
					Validate();
					FirePropertyChanged("TargetRequirementTimeStamp");
						FirePropertyChanged("Item[]");					
				}
			}
		}

		/// <summary>
		/// Last hook called by Validate.
		/// </summary>
		private void ValidateTargetRequirementTimeStamp()
		{
			String message = null;
			SetValidationError("TargetRequirementTimeStamp", message);
		}
		#endregion
	}
}
