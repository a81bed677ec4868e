/*
 * Holds the editable fields of a relationship from a source stakeholder to a target goal, loaded
 * from and written back to a GoalOwnsRelationshipViewData. Every public setter stores the new
 * value, reruns the full Validate pass and then raises a change notification, so validation state
 * is updated before listeners react. EntityId properties notify by entity identity ignoring
 * version, while string, number and flag properties notify on plain inequality.
 * GetObservedEntityIds reports the relationship's own id plus each non-null referenced id.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Validation;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System;
	using System.Collections.Generic;
	
	/// <summary>
	/// The attribute ties this model to GoalOwnsRelationshipViewData; CopyFromViewData and
	/// CopyToViewData cast to that type, so passing any other ViewData throws InvalidCastException.
	/// </summary>
	[ViewModelAttribute(typeof(GoalOwnsRelationshipViewData))]
	public class GoalOwnsRelationshipViewModel : ValidatingViewModel
	{
		#region Private Data
		private System.String _name;
		private EntityId _sourceStakeholderId;
		private EntityId _targetGoalId;
		private EntityId _stereoTypeId;
		private System.String _stereoTypeName;
		private System.String _content;
		private System.Int64 _weight;
		private System.Boolean _isQueryOnly;
		#endregion Private Data
		#region Public Constructors
		
		public GoalOwnsRelationshipViewModel()
		{
        }
		#endregion Public Constructors
		#region Public Properties
		
		public System.String Name
		{
			get
			{
				return _name;
			}
			
			set
			{
				// String inequality compares by value, so assigning the same text again skips both
				// validation and notification.
				if (_name != value)
				{
					System.String oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		
		public EntityId SourceStakeholderId
		{
			get
			{
				return _sourceStakeholderId;
			}
			
			set
			{
				// Id setters always store and revalidate, but raise the event only when the entity
				// changes, not its version: an old and new id for the same entity differing only
				// in version are stored silently, while null to a non-null id always notifies and
				// null to null never does.
				EntityId oldValue = _sourceStakeholderId;
				_sourceStakeholderId = value;
				Validate();
				if ((oldValue == null && _sourceStakeholderId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_sourceStakeholderId) == false))
				{
					FirePropertyChanged("SourceStakeholderId");
				}
			}
		}
		
		public EntityId TargetGoalId
		{
			get
			{
				return _targetGoalId;
			}
			
			set
			{
				EntityId oldValue = _targetGoalId;
				_targetGoalId = value;
				Validate();
				if ((oldValue == null && _targetGoalId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_targetGoalId) == false))
				{
					FirePropertyChanged("TargetGoalId");
				}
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
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		
		public System.String StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			
			// Internal setter that skips Validate; the name is only received from view data and is
			// not written back in CopyToViewData.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		#endregion Public Properties
		#region Private And Protected Methods
		
		/// <summary>
		/// Runs every field validator on each change, not only the one touched; each passes its
		/// property name and an error string, null when no rule applies, to SetValidationError.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateSourceStakeholderId();
			ValidateTargetGoalId();
			ValidateStereoTypeId();
			ValidateStereoTypeName();
			ValidateContent();
			ValidateWeight();
			ValidateIsQueryOnly();
		}
		
		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}
		
		private void ValidateSourceStakeholderId()
		{
			string error = null;
			SetValidationError("SourceStakeholderId", error);
		}
		
		private void ValidateTargetGoalId()
		{
			string error = null;
			SetValidationError("TargetGoalId", error);
		}
		
		private void ValidateStereoTypeId()
		{
			string error = null;
			SetValidationError("StereoTypeId", error);
		}
		
		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError("StereoTypeName", error);
		}
		
		/// <summary>
		/// Assigns through the setters so each differing value revalidates and notifies;
		/// StereoTypeName arrives through its internal setter without validation.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			GoalOwnsRelationshipViewData data = (GoalOwnsRelationshipViewData)viewData;

			Name = data.Name;
			SourceStakeholderId = data.SourceStakeholderId;
			TargetGoalId = data.TargetGoalId;
			StereoTypeId = data.StereoTypeId;
			StereoTypeName = data.StereoTypeName;
			Content = data.Content;
			Weight = data.Weight;
			IsQueryOnly = data.IsQueryOnly;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			GoalOwnsRelationshipViewData data = (GoalOwnsRelationshipViewData)viewData;

			data.Name = Name;
			data.SourceStakeholderId = SourceStakeholderId;
			data.TargetGoalId = TargetGoalId;
			data.StereoTypeId = StereoTypeId;
			data.Content = Content;
			data.Weight = Weight;
			data.IsQueryOnly = IsQueryOnly;
		}
		
		/// <summary>
		/// Yields lazily in a fixed order: own id, source stakeholder, target goal, stereotype;
		/// null ids are skipped, so a model with all ids null yields nothing.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (SourceStakeholderId != null)
			{
				yield return SourceStakeholderId;
			}
			if (TargetGoalId != null)
			{
				yield return TargetGoalId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
		#endregion Private And Protected Methods

		#region Public Properties

		public System.String Content
		{
			get
			{
				return _content;
			}

			set
			{
				if (_content != value)
				{
					System.String oldValue = _content;
					_content = value;
					Validate();
					FirePropertyChanged("Content");
				}
			}
		}

		public System.Int64 Weight
		{
			get
			{
				return _weight;
			}

			set
			{
				if (_weight != value)
				{
					System.Int64 oldValue = _weight;
					_weight = value;
					Validate();
					FirePropertyChanged("Weight");
				}
			}
		}

		#endregion Public Properties

		#region Private And Protected Methods

		private void ValidateContent()
		{
			string error = null;
			SetValidationError("Content", error);
		}

		/// <summary>
		/// The only field here checked by a real rule: GoalOwnsRshipValidator fills error from
		/// _weight, so the Weight setter must assign the field before calling Validate, as it does.
		/// </summary>
		private void ValidateWeight()
		{
			string error = null;
			GoalOwnsRshipValidator.ValidateWeight(_weight, out error);
			SetValidationError("Weight", error);
		}

		#endregion Private And Protected Methods

		#region Public Properties

		public System.Boolean IsQueryOnly
		{
			get
			{
				return _isQueryOnly;
			}

			set
			{
				if (_isQueryOnly != value)
				{
					System.Boolean oldValue = _isQueryOnly;
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged("IsQueryOnly");
				}
			}
		}

		#endregion Public Properties

		#region Private And Protected Methods

		private void ValidateIsQueryOnly()
		{
			string error = null;
			SetValidationError("IsQueryOnly", error);
		}

		#endregion Private And Protected Methods
	}
}
