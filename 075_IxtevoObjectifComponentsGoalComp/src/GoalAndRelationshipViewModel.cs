using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	/// <summary>
	/// View model fpr GoalAndRelationship
	/// </summary>
	[ViewModel(typeof(GoalAndRelationshipViewData))]
	public class GoalAndRelationshipViewModel : ValidatingViewModel
	{
        
#region Properties

        private string _name;
        /// <summary>
        /// Gets or sets the Name property.
        /// </summary>
		public string Name
		{
			get { return _name; }
			set 
			{
				// The guard makes repeated assignment of the same name a no-op: no validation and
				// no change event.
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate(); 
					FirePropertyChanged("Name"); 
				} 
			}
		}

        private string _stereoTypeName;
        /// <summary>
        /// Gets or sets the StereoTypeName property.
        /// </summary>
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			// Only code in this assembly can set the stereotype name; views get it as read-only
			// text.
			internal set 
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName"); 
				} 
			}
		}

        private EntityId _targetGoalId;
        /// <summary>
        /// Gets or sets the TargetGoalId property.
        /// </summary>
		public EntityId TargetGoalId
		{
			get { return _targetGoalId; }
			set 
			{
				// The field is assigned and validated before the comparison, so validation always
				// runs even when the id is unchanged. The event fires only when the id actually
				// differs, ignoring version: null to non-null fires, non-null to null fires, and
				// null to null stays silent.
				var oldValue = _targetGoalId;
				_targetGoalId = value;
				Validate();
				// EqualsIgnoreVersion means a new version of the same goal raises no change event,
				// although the stored id is still replaced with the newer instance.
				if ((oldValue == null && _targetGoalId != null)
				||  (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetGoalId))
				)
				{
					FirePropertyChanged("TargetGoalId");
				}
			}
		}

        private EntityId _sourceGoalId;
        /// <summary>
        /// Gets or sets the SourceGoalId property.
        /// </summary>
		public EntityId SourceGoalId
		{
			get { return _sourceGoalId; }
			set 
			{
				var oldValue = _sourceGoalId;
				_sourceGoalId = value;
				Validate();
				if ((oldValue == null && _sourceGoalId != null)
				||  (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceGoalId))
				)
				{
					FirePropertyChanged("SourceGoalId");
				}
			}
		}

        private EntityId _stereoTypeId;
        /// <summary>
        /// Gets or sets the StereoTypeId property.
        /// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set 
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null)
				||  (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				)
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

        private bool _isQueryOnly;
        /// <summary>
        /// Gets or sets the IsQueryOnly property.
        /// </summary>
		public bool IsQueryOnly
		{
			get { return _isQueryOnly; }
			set 
			{
				if (_isQueryOnly != value)
				{
					var oldValue = _isQueryOnly;
					_isQueryOnly = value;
					Validate(); 
					FirePropertyChanged("IsQueryOnly"); 
				} 
			}
		}
#endregion // Properties

#region Validation

		/// <inheritdoc/>
		protected override void Validate()
		{
			// Every property setter calls this, so it re-runs all six checks on any single change.
			// Each check currently sets a null error, which clears whatever error was recorded for
			// that property.
			ValidateName();
			ValidateStereoTypeName();
			ValidateTargetGoalId();
			ValidateSourceGoalId();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
		}

		private void ValidateName()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("Name", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateStereoTypeName()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("StereoTypeName", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateTargetGoalId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("TargetGoalId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateSourceGoalId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("SourceGoalId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateStereoTypeId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("StereoTypeId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateIsQueryOnly()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("IsQueryOnly", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
#endregion // Validation

#region Copy from / to view data

		/// <inheritdoc />
		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (GoalAndRelationshipViewData) viewData;

			// Assigning through the properties rather than the fields means each copied value goes
			// through validation and raises its own change event when it differs.
			Name = vd.Name;	
			StereoTypeName = vd.StereoTypeName;	
			TargetGoalId = vd.TargetGoalId;	
			SourceGoalId = vd.SourceGoalId;	
			StereoTypeId = vd.StereoTypeId;	
			IsQueryOnly = vd.IsQueryOnly;	
		}

		/// <inheritdoc />
		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (GoalAndRelationshipViewData) viewData;

			// StereoTypeName is not written back; it is read from the view data but treated as
			// display-only here.
			vd.Name = Name;
			vd.TargetGoalId = TargetGoalId;
			vd.SourceGoalId = SourceGoalId;
			vd.StereoTypeId = StereoTypeId;
			vd.IsQueryOnly = IsQueryOnly;
		}

		/// <inheritdoc />
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields only the ids that are set; a relationship with no goals assigned yet observes
			// just itself, or nothing before it has an entity id.
			if (EntityId != null)
			{
				yield return EntityId; // observed entity is always the entity of the view model itself
			}
			if (TargetGoalId != null)
			{
				yield return TargetGoalId;
			}
			if (SourceGoalId != null)
			{
				yield return SourceGoalId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

#endregion 
	}
}
