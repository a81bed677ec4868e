/*
 * Holds the editable state of one derived relationship between a source and a target requirement,
 * filled from a DerivedReqRshipViewData by CopyFromViewData and written back to one by
 * CopyToViewData. A setter raises FirePropertyChanged only when its value really changes. The
 * public setters also run Validate, which passes a null error to SetValidationError for each
 * property. The names and stereotype are internally set display values, while the two requirement
 * ids, Name and IsQueryOnly are what goes back out.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// Binds this view model to DerivedReqRshipViewData, the type both copy methods cast their
	/// argument to; any other ViewData type makes those casts throw InvalidCastException.
	/// </summary>
	[ViewModel(typeof(DerivedReqRshipViewData))]
	public class DerivedReqRshipViewModel: ValidatingViewModel
	{
		public DerivedReqRshipViewModel()
		{

		}

		public string SourceRequirementName
		{
			get
			{
				return _sourceRequirementName;
			}
			// This internal setter raises a change event when the string differs but does not run
			// Validate, unlike the public setters.
			internal set
			{
				if (_sourceRequirementName != value)
				{
					_sourceRequirementName = value;
					FirePropertyChanged("SourceRequirementName");
				}
			}
		}

		public string TargetRequirementName
		{
			get
			{
				return _targetRequirementName;
			}
			internal set
			{
				if (_targetRequirementName != value)
				{
					_targetRequirementName = value;
					FirePropertyChanged("TargetRequirementName");
				}
			}
		}

		public EntityId SourceRequirementId
		{
			get
			{
				return _sourceRequirementId;
			}
			set
			{
				// The new id is stored before Validate runs, so the validators see it, and the
				// change event comes after validation.
				var oldValue = _sourceRequirementId;
				_sourceRequirementId = value;
				Validate();
				// The event fires when an id appears where there was none, or when the old id
				// names a different entity. Setting null over null raises nothing, and an id for
				// the same entity at a newer version is stored without an event.
				if ((oldValue == null && _sourceRequirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceRequirementId)))
				{
					FirePropertyChanged("SourceRequirementId");
				}
			}
		}

		public EntityId TargetRequirementId
		{
			get
			{
				return _targetRequirementId;
			}
			set
			{
				var oldValue = _targetRequirementId;
				_targetRequirementId = value;
				Validate();
				if ((oldValue == null && _targetRequirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetRequirementId)))
				{
					FirePropertyChanged("TargetRequirementId");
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
					FirePropertyChanged("Name");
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
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// Unlike the requirement ids, this setter skips Validate and only applies the
				// version-insensitive change check.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Runs every property validator in turn, and each passes null as the error for its own
		/// property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateSourceRequirementName();
			ValidateTargetRequirementName();
			ValidateSourceRequirementId();
			ValidateTargetRequirementId();
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
		}

		private void ValidateSourceRequirementName()
		{
			string validationError = null;
			SetValidationError("SourceRequirementName", validationError);
		}

		private void ValidateTargetRequirementName()
		{
			string validationError = null;
			SetValidationError("TargetRequirementName", validationError);
		}

		private void ValidateSourceRequirementId()
		{
			string validationError = null;
			SetValidationError("SourceRequirementId", validationError);
		}

		private void ValidateTargetRequirementId()
		{
			string validationError = null;
			SetValidationError("TargetRequirementId", validationError);
		}

		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}

		private void ValidateStereoTypeName()
		{
			string validationError = null;
			SetValidationError("StereoTypeName", validationError);
		}

		private void ValidateStereoTypeId()
		{
			string validationError = null;
			SetValidationError("StereoTypeId", validationError);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (DerivedReqRshipViewData) viewData;

			// Copying goes through the property setters, not the fields, so each differing value
			// raises its event, and the public setters validate along the way.
			SourceRequirementName = data.SourceRequirementName;
			TargetRequirementName = data.TargetRequirementName;
			SourceRequirementId = data.SourceRequirementId;
			TargetRequirementId = data.TargetRequirementId;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			IsQueryOnly = data.IsQueryOnly;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (DerivedReqRshipViewData) viewData;

			// Only the two requirement ids, Name and IsQueryOnly are written; the requirement
			// names, StereoTypeName and StereoTypeId are read in but not written out here.
			data.SourceRequirementId = SourceRequirementId;
			data.TargetRequirementId = TargetRequirementId;
			data.Name = Name;
			data.IsQueryOnly = IsQueryOnly;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the model's own EntityId, then the source, target and stereotype ids,
			// skipping each null one, so a model with no ids set yields nothing.
			if(EntityId != null)
			{
				yield return EntityId;
			}
			if (SourceRequirementId != null)
			{
				yield return SourceRequirementId;
			}
			if (TargetRequirementId != null)
			{
				yield return TargetRequirementId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		public bool IsQueryOnly
		{
			get
			{
				return _isQueryOnly;
			}
			set
			{
				// A real change reruns Validate before notifying; assigning the current value does
				// nothing.
				if (_isQueryOnly != value)
				{
					var oldValue = _isQueryOnly;
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged("IsQueryOnly");
				}
			}
		}

		private void ValidateIsQueryOnly()
		{
			string validationError = null;
			SetValidationError("IsQueryOnly", validationError);
		}

		private string _sourceRequirementName;

		private string _targetRequirementName;

		private EntityId _sourceRequirementId = null;

		private EntityId _targetRequirementId = null;

		private string _name;

		private string _stereoTypeName;

		private EntityId _stereoTypeId = null;

		private bool _isQueryOnly;

	}
}
